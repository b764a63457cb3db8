// Stands in for Firebase.RemoteConfig.FirebaseRemoteConfig (Firebase Remote Config, legacy static API): no server, so it answers the defaults the game set.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, object> _defaults = new Dictionary<string, object>();

        /// <summary>
        /// Keeps the given values; a key set again takes the new value.
        /// </summary>
        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            foreach (KeyValuePair<string, object> pair in defaults)
                _defaults[pair.Key] = pair.Value;
        }

        /// <summary>
        /// Completes at once: there is no server, so nothing new is fetched.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// No fetched values are waiting, so nothing changes and the answer is false.
        /// </summary>
        public static bool ActivateFetched()
        {
            return false;
        }

        /// <summary>
        /// The default set for the key; an unknown key answers an empty value.
        /// </summary>
        public static ConfigValue GetValue(string key)
        {
            object value;
            _defaults.TryGetValue(key, out value);
            return new ConfigValue(value);
        }
    }
}

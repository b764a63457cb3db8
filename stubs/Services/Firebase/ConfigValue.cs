// Stands in for Firebase.RemoteConfig.ConfigValue (Firebase Remote Config): one value read as a number or a string.
using System;
using System.Globalization;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly object _value;

        internal ConfigValue(object value)
        {
            _value = value;
        }

        /// <summary>
        /// The value as a number; 0 when it is missing or not a number.
        /// </summary>
        public double DoubleValue
        {
            get
            {
                if (_value == null)
                    return 0;

                if (_value is IConvertible && !(_value is string))
                    return Convert.ToDouble(_value, CultureInfo.InvariantCulture);

                double result;
                return double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
            }
        }

        /// <summary>
        /// The value as text (numbers in invariant culture); empty when it is missing.
        /// </summary>
        public string StringValue
        {
            get { return _value == null ? string.Empty : Convert.ToString(_value, CultureInfo.InvariantCulture); }
        }
    }
}

// Stands in for a cloud saved-games platform (player sign-in plus named saves on a server); the server is a folder "cloud" under Application.persistentDataPath.
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace CloudSave
{
    /// <summary>
    /// Sign-in succeeds once the platform is initialized. Each save is one string kept in the file
    /// "&lt;persistentDataPath&gt;/cloud/&lt;saveName&gt;.txt", which stands for the server copy and
    /// lasts between runs. Reads and writes need a signed-in player and answer through their
    /// callbacks before returning.
    /// </summary>
    public static class CloudSaveService
    {
        private const string FolderName = "cloud";

        public static bool IsInitialized { get; private set; }

        public static bool IsSignedIn { get; private set; }

        public static void Initialize()
        {
            IsInitialized = true;
        }

        /// <summary>
        /// Signs the player in and answers true; answers false when the platform was not
        /// initialized.
        /// </summary>
        public static void SignIn(Action<bool> callback)
        {
            if (IsInitialized)
                IsSignedIn = true;

            if (callback != null)
                callback(IsSignedIn);
        }

        public static void SignOut()
        {
            IsSignedIn = false;
        }

        /// <summary>
        /// Answers (true, data) with the stored string, (true, null) when there is no save of that
        /// name yet, and (false, null) when no player is signed in or the server copy can't be read.
        /// </summary>
        public static void Read(string saveName, Action<bool, string> callback)
        {
            if (!IsSignedIn)
            {
                callback(false, null);
                return;
            }

            string path = GetPath(saveName);
            if (!File.Exists(path))
            {
                callback(true, null);
                return;
            }

            string data;
            try
            {
                data = File.ReadAllText(path, Encoding.UTF8);
            }
            catch (IOException)
            {
                callback(false, null);
                return;
            }
            callback(true, data);
        }

        /// <summary>
        /// Replaces the save of that name; answers false when no player is signed in or the server
        /// copy can't be written.
        /// </summary>
        public static void Write(string saveName, string data, Action<bool> callback)
        {
            if (!IsSignedIn)
            {
                callback(false);
                return;
            }

            string path = GetPath(saveName);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, data ?? string.Empty, Encoding.UTF8);
            }
            catch (IOException)
            {
                callback(false);
                return;
            }
            callback(true);
        }

        private static string GetPath(string saveName)
        {
            return Path.Combine(Application.persistentDataPath, FolderName, saveName + ".txt");
        }
    }
}

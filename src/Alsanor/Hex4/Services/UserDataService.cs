using System.IO;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The user's save: a JSON file under persistentDataPath, and newer data the server handed over.
    /// </summary>
    public interface IUserDataService
    {
        /// <summary>Newer user data from the server, or null.</summary>
        JSONNode data { get; set; }
        /// <summary>The saved user, or null when there is none; throws when the file can't be read.</summary>
        JSONNode LoadFromDisk();
        void WriteToDisk(JSONNode user);
    }

    public class UserDataService : MonoBehaviour, IUserDataService
    {
        public const string FILE_NAME = "user.json";

        private readonly object fileLock = new object();

        public JSONNode data { get; set; }

        public static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
        }

        public JSONNode LoadFromDisk()
        {
            lock (fileLock) {
                return File.Exists(FilePath) ? JSON.Deserialize(File.ReadAllText(FilePath)) : null;
            }
        }

        public void WriteToDisk(JSONNode user)
        {
            lock (fileLock) {
                File.WriteAllText(FilePath, JSON.Serialize(user));
            }
        }
    }
}

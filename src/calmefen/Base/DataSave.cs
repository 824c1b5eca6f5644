using UnityEngine;

namespace calmefen.Base
{
    /// <summary>
    /// Small key/value settings kept in PlayerPrefs.
    /// </summary>
    public static class DataSave
    {
        public static void Write(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}

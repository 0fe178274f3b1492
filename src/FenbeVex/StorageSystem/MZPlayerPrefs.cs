/*
 * Passes int and string preferences straight through to Unity's PlayerPrefs, so a missing key
 * reads as 0 or as an empty string.
 */
using UnityEngine;

namespace FenbeVex.StorageSystem {

    public class MZPlayerPrefs : IMZPlayerPrefs
    {
        public int GetInt(string name)
        {
            var result = PlayerPrefs.GetInt(name);
            return result;
        }

        public void SetInt(string name, int value)
        {
            // Unity writes the value to disk only on PlayerPrefs.Save or on application quit.
            PlayerPrefs.SetInt(name, value);
        }

        public string GetString(string name)
        {
            var result = PlayerPrefs.GetString(name);
            return result;
        }
        public void SetString(string name, string value)
        {
            PlayerPrefs.SetString(name, value);
        }
    }

}

/*
 * Each call passes straight to PlayerPrefs with the same key, adding no caching or key prefix of
 * its own.
 */
using UnityEngine;

namespace Dismount
{
    // The game's saved settings, kept in the engine's PlayerPrefs.
    public static class Prefs
    {
        /// <summary>
        /// Returns defaultValue when the key has never been set.
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}

/*
 * Forwards setting writes to StoredPreferences and applies them only when Apply calls
 * GameSettings.ApplySettings; the dropdowns reach it with GetComponentInParent, so they must sit
 * under it.
 */
using UnityEngine;

namespace Settings
{
    public class SettingsMenu : MonoBehaviour
    {
        public void SetStr(string key, string val)
        {
            StoredPreferences.Instance.SetStr(key, val);
        }

        public void SetInt(string key, int val)
        {
            StoredPreferences.Instance.SetInt(key, val);
        }

        public void Apply()
        {
            GameSettings.Instance.ApplySettings();
        }
    }
}

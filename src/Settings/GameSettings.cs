/*
 * Keeps one persistent instance that seeds the stored display, quality and volume preferences and
 * pushes them to the screen, QualitySettings and an AudioMixer. Awake keeps the first instance
 * across scene loads and destroys later copies. Start passes defaults to PresetInt and then calls
 * ApplySettings, which SettingsMenu.Apply calls again after the menu has stored new values.
 * Volumes are small integers that SetVolume turns into mixer decibels.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Settings
{
    public class GameSettings : MonoBehaviour
    {
        /// <summary>
        /// Preference keys shared by the settings dropdowns and ApplySettings.
        /// </summary>
        public static readonly string
            ResWidth = "screen.width",
            ResHeight = "screen.height",
            Fullscreen = "screen.fullscreen",
            Quality = "graphics.quality",
            MasterVolume = "audio.volume.master",
            SfxVolume = "audio.volume.sfx",
            MusicVolume = "audio.volume.music";

        [SerializeField] private AudioMixer mixer;

        public static GameSettings Instance { get; private set; }

        private void Awake()
        {
            // A later copy destroys itself, so Instance stays the first object.
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            StoredPreferences.Instance.PresetInt(ResWidth, Screen.currentResolution.width);
            StoredPreferences.Instance.PresetInt(ResHeight, Screen.currentResolution.height);
            StoredPreferences.Instance.PresetInt(Fullscreen, 1);
            StoredPreferences.Instance.PresetInt(Quality, QualitySettings.GetQualityLevel());
            StoredPreferences.Instance.PresetInt(MasterVolume, 5);
            StoredPreferences.Instance.PresetInt(SfxVolume, 5);
            StoredPreferences.Instance.PresetInt(MusicVolume, 5);
            
            ApplySettings();
        }

        public void ApplySettings()
        {
            // A stored fullscreen value of 1 selects FullScreenWindow and any other value selects
            // Windowed; the refresh rate is always the current one.
            Screen.SetResolution(
                StoredPreferences.Instance.GetInt(ResWidth, Screen.currentResolution.width),
                StoredPreferences.Instance.GetInt(ResHeight, Screen.currentResolution.height),
                StoredPreferences.Instance.GetInt(Fullscreen, 1) == 1
                    ? FullScreenMode.FullScreenWindow
                    : FullScreenMode.Windowed,
                Screen.currentResolution.refreshRateRatio);
            
            QualitySettings.SetQualityLevel(
                StoredPreferences.Instance.GetInt(Quality, 0));

            SetVolume("Master", StoredPreferences.Instance.GetInt(MasterVolume, 5));
            SetVolume("Music", StoredPreferences.Instance.GetInt(MusicVolume, 5));
            SetVolume("Sound", StoredPreferences.Instance.GetInt(SfxVolume, 5));
        }

        private void SetVolume(string channel, float volumeDecimal)
        {
            // The stored level maps to 20·log10(v) − 5 dB, so 5 gives about 8.98 dB and 1 gives −5
            // dB, while 0 falls below 0.001 and is muted at −80 dB.
            if (volumeDecimal < 0.001f)
            {
                mixer.SetFloat(channel, -80f);
            }
            else
            {
                mixer.SetFloat(channel, Mathf.Log10(volumeDecimal) * 20 - 5);
            }
        }
    }
}

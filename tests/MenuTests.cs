/*
 * Drives the Menu scene and the game's settings: the pulsing Play button and scene load, the
 * settings panel applying to the screen, quality level and audio mixer, and the prefs.txt file of
 * key=value lines. It also checks how that file is read over defaults and the key code that
 * returns from the game to the menu.
 */
using System.IO;
using Settings;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MenuTests : Play
    {
        static string Prefs => Path.Combine(Application.persistentDataPath, "prefs.txt");

        [Fact]
        public void PlayPulsesAndLoadsTheGame()
        {
            Boot("Menu");
            Do("wait 0.5");
            Assert.True(Obj("Canvas/MainArea/Play").transform.localScale.x > 1.02f);
            Do("click Canvas/MainArea/Play");
            Assert.Equal("Game_Rose", SceneManager.GetActiveScene().name);
            NoErrors();
        }

        [Fact]
        public void SettingsAreStoredAndApplied()
        {
            Boot("Menu");
            // Booting alone writes the default master volume, 5, to the file.
            Assert.Contains("audio.volume.master=5", File.ReadAllText(Prefs));
            Do(@"click Canvas/MainArea/Settings
                 set Canvas/SettingsArea/Resolution 0
                 set Canvas/SettingsArea/Fullscreen 0
                 set Canvas/SettingsArea/Graphics 0
                 set Canvas/SettingsArea/Master 3
                 set Canvas/SettingsArea/Sfx 0");
            Assert.False(Obj("Canvas/MainArea").activeSelf);
            // Changes wait for Apply: the screen is still 1920 wide.
            Assert.Equal(1920, Screen.width);
            Do("click Canvas/SettingsArea/Apply");
            Assert.Equal((1280, 720, FullScreenMode.Windowed, 0), (Screen.width, Screen.height, Screen.fullScreenMode, QualitySettings.GetQualityLevel()));
            var mixer = Field<AudioMixer>(Get<GameSettings>("GameSettings"), "mixer");
            Assert.True(mixer.GetFloat("Master", out var master));
            Assert.True(mixer.GetFloat("Sound", out var sound));
            // A volume v becomes 20·log10(v) − 5 dB, so 3 gives about 9.54 − 5 = 4.54 dB, and 0
            // gives the −80 dB floor.
            Assert.Equal((Mathf.Log10(3) * 20 - 5, -80f), (master, sound));
            Assert.Contains("audio.volume.sfx=0", File.ReadAllText(Prefs));
            Do("click Canvas/SettingsArea/Back");
            Assert.True(Obj("Canvas/MainArea").activeSelf && !Obj("Canvas/SettingsArea").activeSelf);
            NoErrors();
        }

        [Fact]
        public void StoredPreferencesKeepTheFileOverDefaults()
        {
            // Music 7 comes from the file and master falls back to its default 5; "high" is no
            // number, so GetInt reads -1 and the quality level stays 0; a value keeps everything
            // after the first '='.
            File.WriteAllText(Prefs, "audio.volume.music=7\ngraphics.quality=high\nnot a pair\nkey=with=equals");
            Boot("Menu");
            var prefs = StoredPreferences.Instance;
            Assert.Equal((7, 5, -1), (prefs.GetInt(GameSettings.MusicVolume), prefs.GetInt(GameSettings.MasterVolume), prefs.GetInt(GameSettings.Quality)));
            Assert.Equal("with=equals", prefs.GetStr("key"));
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Do("click Canvas/MainArea/Play");
            // The same StoredPreferences instance survives loading the game scene.
            Assert.Same(prefs, StoredPreferences.Instance);
        }

        [Fact]
        public void RestartCodeReturnsToMenu()
        {
            BootWithoutTutorial();
            // RightShift, 6, 9, 9, RightShift is not the code; the second sequence, 6, 9, 6, 9
            // then RightShift, loads Menu and frees the cursor.
            Do("key RightShift\nkey Alpha6\nkey Alpha9\nkey Alpha9\nkey RightShift");
            Assert.Equal("Game_Rose", SceneManager.GetActiveScene().name);
            Do("key Alpha6\nkey Alpha9\nkey Alpha6\nkey Alpha9\nkey RightShift");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            NoErrors();
        }
    }
}

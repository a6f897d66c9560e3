/*
 * Sets a slider from a stored integer preference and forwards each change to the parent
 * SettingsMenu under the same key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Settings
{
    public class VolumeSlider : MonoBehaviour
    {
        [SerializeField] private string target;

        private SettingsMenu _menu;
        private Slider _slider;

        private void Start()
        {
            _menu = GetComponentInParent<SettingsMenu>();
            _slider = GetComponent<Slider>();
            // A missing key returns GetInt's default of -1.
            _slider.value = StoredPreferences.Instance.GetInt(target);
            // The slider value is truncated to an int before it is passed on.
            _slider.onValueChanged.AddListener(v => _menu.SetInt(target, (int)v));
        }
    }
}

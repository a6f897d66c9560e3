/*
 * Offers two display modes and stores the picked index as the fullscreen setting through the
 * parent SettingsMenu.
 */
using System.Linq;
using TMPro;
using UnityEngine;

namespace Settings
{
    public class FullscreenDropdown : MonoBehaviour
    {
        private SettingsMenu _menu;
        private TMP_Dropdown _dropdown;

        private void Start()
        {
            _menu = GetComponentInParent<SettingsMenu>();
            _dropdown = GetComponent<TMP_Dropdown>();

            _dropdown.options = new[] { "Оконный", "Полный" }
                .Select(it => new TMP_Dropdown.OptionData(it)).ToList();
            // The value is set before the listener is added, so this preselection is not stored;
            // index 1 is what GameSettings reads as FullScreenWindow.
            _dropdown.value = Screen.fullScreenMode == FullScreenMode.FullScreenWindow ? 1 : 0;
            _dropdown.onValueChanged.AddListener(v => { _menu.SetInt(GameSettings.Fullscreen, v); });
        }
    }
}

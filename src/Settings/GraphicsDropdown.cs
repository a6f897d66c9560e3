/*
 * Lists the quality level names, preselects the active one, and stores the picked index through
 * the parent SettingsMenu.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Settings
{
    public class GraphicsDropdown : MonoBehaviour
    {
        private SettingsMenu _menu;
        private TMP_Dropdown _dropdown;

        private void Start()
        {
            _menu = GetComponentInParent<SettingsMenu>();
            _dropdown = GetComponent<TMP_Dropdown>();

            _dropdown.options = QualitySettings.names.Select(it => new TMP_Dropdown.OptionData(it)).ToList();
            _dropdown.value = QualitySettings.GetQualityLevel();
            // The listener is added after the value is set, so the preselection is not stored.
            _dropdown.onValueChanged.AddListener(v => { _menu.SetInt(GameSettings.Quality, v); });
        }
    }
}

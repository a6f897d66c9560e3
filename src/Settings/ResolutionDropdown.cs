/*
 * Builds a width-by-height dropdown from the display modes that share the current refresh rate and
 * preselects the current mode. The chosen width and height are stored as two settings through the
 * parent SettingsMenu.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Settings
{
    public class ResolutionDropdown : MonoBehaviour
    {
        private SettingsMenu _menu;
        private TMP_Dropdown _dropdown;

        private void Start()
        {
            _menu = GetComponentInParent<SettingsMenu>();
            _dropdown = GetComponent<TMP_Dropdown>();

            var resolutions = Screen.resolutions;

            List<Resolution> filteredRes = new List<Resolution>();
            var currentRes = Screen.currentResolution;
            for (var i = 0; i < resolutions.Length; i++)
            {
                // Screen.resolutions may list the same size at several refresh rates; only modes
                // at the current rate are kept.
                if (currentRes.refreshRateRatio.Equals(resolutions[i].refreshRateRatio))
                {
                    filteredRes.Add(resolutions[i]);
                }
            }

            var resString = new List<string>();
            int currentResIndex = 0;
            for (int i = 0; i < filteredRes.Count; i++)
            {
                Resolution r = filteredRes[i];
                resString.Add($"{r.width}x{r.height}");
                // Resolution equality also compares refresh rate; if nothing matches, the first
                // entry stays preselected.
                if (r.Equals(currentRes)) currentResIndex = i;
            }

            _dropdown.options = resString.Select(it => new TMP_Dropdown.OptionData(it)).ToList();
            _dropdown.value = currentResIndex;
            _dropdown.onValueChanged.AddListener(v =>
            {
                // The listener reuses filteredRes, so index v lines up with the option built from
                // that same list.
                var r = filteredRes[v];
                _menu.SetInt(GameSettings.ResWidth, r.width);
                _menu.SetInt(GameSettings.ResHeight, r.height);
            });
        }
    }
}

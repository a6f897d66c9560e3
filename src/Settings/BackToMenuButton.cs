/*
 * Switches the menu back from the settings panel to the main panel when this UI element is
 * clicked, the reverse of SettingsButton.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Settings
{
    public class BackToMenuButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private GameObject mainArea;
        [SerializeField] private GameObject settingsArea;
        public void OnPointerClick(PointerEventData eventData)
        {
            mainArea.SetActive(true);
            settingsArea.SetActive(false);
        }
    }
}

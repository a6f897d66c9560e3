/*
 * Opens the settings panel and hides the main panel when clicked, the reverse of BackToMenuButton.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Settings
{
    public class SettingsButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private GameObject mainArea;
        [SerializeField] private GameObject settingsArea;
        public void OnPointerClick(PointerEventData eventData)
        {
            mainArea.SetActive(false);
            settingsArea.SetActive(true);
        }
    }
}

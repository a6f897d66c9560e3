/*
 * Watches the keyboard for the sequence RightShift, 6, 9, 6, 9, RightShift. When it sees it, the
 * code frees the cursor and loads the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Misc
{
    public class RestartCode: MonoBehaviour
    {
        /// <summary>
        /// Holds the keys typed so far. Digits are recorded only after a RightShift has set the
        /// leading "&gt;".
        /// </summary>
        private string _sequence = "";
        
        public void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.RightShift))
            {
                Debug.Log(_sequence);
                // Any other content, such as ">69" or ">96969", is not a match. The buffer then
                // restarts at ">", so this same press also begins a new attempt.
                if (_sequence == ">6969")
                {
                    _sequence = "";
                    // The cursor is unlocked and shown so the menu can be used with the mouse.
                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.None;
                    SceneManager.LoadScene("Menu");
                }
                else
                {
                    _sequence = ">";
                }
            }

            if (_sequence.StartsWith(">"))
            {
                if (UnityEngine.Input.GetKeyDown(KeyCode.Alpha6))
                {
                    _sequence += "6";
                }
                else if (UnityEngine.Input.GetKeyDown(KeyCode.Alpha9))
                {
                    _sequence += "9";
                }
            }
        }
    }
}

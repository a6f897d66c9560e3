/*
 * On start, finds the game's own window by its title through the Windows API and renames it to
 * that title plus a phrase picked at random from a fixed list.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Extra
{
    public class EasterEgg : MonoBehaviour
    {
        private void Start()
        {
            // FindWindow with a null class matches any top-level window whose title is exactly
            // this text; when none matches it returns a zero handle.
            var window = EasterEggUtil.FindWindow(
                null,
                "frogguccino"
            );
            var phrases = new[]
            {
                "фрогучино", "жабка с большим ротиком", "вы разблокировали пасхалку!",
                "также поиграйте в Urbanaria", "также поиграйте в Disem-bear",
                "также поиграйте в Overcheck", "классное окно, что за игра?",
                "что это такое и как с этим бороться?", "нет, это фича", "by cysania",
            };

            EasterEggUtil.SetWindowText(
                window,
                "frogguccino - " + phrases[Random.Range(0, phrases.Length)]
            );
        }

        private static class EasterEggUtil
        {
            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern bool SetWindowText(
                System.IntPtr hwnd,
                string lpString
            );

            [DllImport("user32.dll")]
            public static extern System.IntPtr FindWindow(
                string className,
                string windowName
            );
        }
    }
}

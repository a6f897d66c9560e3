/*
 * Adds a typewriter effect to TextMeshPro text by tweening a progress value from 0 to 1 and
 * showing that fraction of the target string.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Misc
{
    public static class TextExtensions
    {
        public static Tween DOAnimateText(this TMP_Text self, string to, float duration)
        {
            var floatIndex = 0f;
            // The text is cleared at once, before the tween starts, so old text never shows.
            self.text = "";
            return DOTween.To(() => floatIndex, (newVal) =>
            {
                floatIndex = newVal;
                // For example, with a 10-character string and progress 0.3, the first 3 characters
                // show. Mathf.Min keeps the length within bounds.
                self.text = to.Substring(0, Mathf.Min(Mathf.RoundToInt(floatIndex * to.Length), to.Length));
            }, 1, duration);
        }
    }
}

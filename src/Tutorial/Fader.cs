/*
 * Keeps an image fully visible for 2 s, fades it out over 1 s and then destroys its object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    public class Fader: MonoBehaviour
    {
        private void Start()
        {
            GetComponent<Image>().DOFade(0, 1f)
                .SetDelay(2f)
                .Play()
                .OnComplete(() => Destroy(gameObject));
        }
    }
}

/*
 * Shows short pop-up messages as child objects of this transform, each with a sound, and limits
 * how many can be on screen at once. Each toast scales in over 0.25 s, stays for 2 s, scales out
 * over 0.25 s and is then destroyed, which frees its slot.
 */
using Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using VContainer;

namespace Misc
{
    public class ToastController: MonoBehaviour
    {
        private const int MaxToastCount = 5;
        [SerializeField] private GameObject toastPrefab;
        [SerializeField] private AudioResource toastSound;
        /// <summary>
        /// The audio manager is set by VContainer injection, not by the inspector.
        /// </summary>
        [Inject] private readonly AudioManager _audio;
        
        public void ShowToast(string text)
        {
            // When 5 toasts are already showing, a new one is dropped silently rather than queued.
            if (transform.childCount >= MaxToastCount) return;
            var toast = Instantiate(toastPrefab, transform);
            toast.GetComponentInChildren<TMP_Text>().text = text;
            // The toast starts at zero scale, so it is invisible until the sequence grows it.
            toast.transform.localScale = Vector3.zero;
            
            var seq = DOTween.Sequence();
            _audio.PlaySound2D(toastSound);
            seq.Append(toast.transform.DOScale(Vector3.one, 0.25f));
            seq.AppendInterval(2f);
            seq.Append(toast.transform.DOScale(Vector3.zero, 0.25f));
            // Destroying the toast at the end removes it as a child, which lowers childCount for
            // the limit check.
            seq.OnComplete(() => Destroy(toast));
            seq.Play();
        }
    }
}

/*
 * Makes a button pulse forever by scaling it to 1.2 and back, one second each way, and loads the
 * Game_Rose scene when it is clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Misc
{
    public class PulseButton: MonoBehaviour
    {
        private void Start()
        {
            var seq = DOTween.Sequence();
            seq.Append(transform.DOScale(Vector3.one*1.2f, 1f));
            seq.Append(transform.DOScale(Vector3.one, 1f));
            // A loop count of -1 repeats the two-second grow-and-shrink cycle with no end.
            seq.SetLoops(-1);
            seq.Play();
            
            GetComponent<Button>().onClick.AddListener((delegate {
                SceneManager.LoadScene("Game_Rose");
            }));
        }
    }
}

/*
 * Animates a frog by tweening an inner transform and swapping face textures. Start drops the frog
 * from fallingHeight, then starts a breathing loop after 5 s and a blinking loop after 6 s, and
 * both loops check _stopBreathing once per cycle. Explode sets that flag, swells the frog and
 * destroys its parent object. BigFrog triggers Explode and changes standardFace, which the blink
 * loop restores after each blink.
 */
using System.Collections;
using DG.Tweening;
using Misc;
using UnityEngine;
using VContainer;

namespace Tasks
{
    public class BigFrogAnimator : MonoBehaviour
    {
        [Header("Base config")] [SerializeField]
        private Transform innerFrog;

        [SerializeField] private Renderer body;
        [SerializeField] private Renderer face;
        [SerializeField] private Color faceColor;

        [Header("Breathe")] [SerializeField] private float breathingFrequency = 1f;
        [SerializeField] private float breathingSpeed = 1f;
        [SerializeField] [Range(0f, 1.5f)] private float breathingPower = 0.7f;

        [SerializeField] private float blinkingFrequency = 1.5f;
        [Header("Blinking")] [SerializeField] private Texture blinkingFace;
        [SerializeField] public Texture standardFace;

        [Header("Falling")] [SerializeField] private float fallingHeight = 100f;
        [SerializeField] private float fallingTime = 2f;
        [SerializeField] [Range(0f, 1.5f)] private float airSquish = 0.5f;
        [SerializeField] [Range(0f, 1f)] private float landSquish = 0.3f;

        [Header("Explosion")] [SerializeField] private float explosionTime = 2f;
        [SerializeField] [Range(0f, 3f)] private float explosionAmount = 0.5f;
        [SerializeField] private ParticleSystem explosionParticles;


        private Coroutine _breathing;
        private bool _stopBreathing;
        private Vector3 _faceBaseSize;

        [Inject] private readonly Audio.AudioManager _audio;
        [Inject] private readonly MiscAssets _misc;

        private static readonly int BaseColor = Shader.PropertyToID("_BaseColor");

        private void Start()
        {
            _faceBaseSize = face.transform.localScale;
            face.material.SetColor(BaseColor, faceColor);

            Fall();
            // Both loops start after the fall, which with defaults lasts about 2.85 s: a 2 s drop,
            // a 0.15 s squash and a 0.7 s settle.
            StartCoroutine(Coroutines.Delayed(() =>
            {
                _breathing = StartCoroutine(BreatheRoutine());
            }, 5f));
            StartCoroutine(Coroutines.Delayed(() =>
            {
                _breathing = StartCoroutine(BlinkRoutine());
            }, 6f));
        }


        private IEnumerator SwitchFace(Texture to)
        {
            face.transform.DOKill();
            var s = DOTween.Sequence(face);
            s.Append(face.transform.DOScale(new Vector3(_faceBaseSize.x * 0.9f, _faceBaseSize.y, _faceBaseSize.z), 0.15f).SetEase(Ease.InQuad));
            s.AppendInterval(0.25f);
            s.Append(face.transform.DOScale(_faceBaseSize, 0.15f).SetEase(Ease.OutQuad));
            // OnKill runs whenever the sequence ends or is killed, so the face never stays
            // squashed.
            s.OnKill(() => face.transform.localScale = _faceBaseSize);
            s.Play();

            // The texture changes at once, at the start of the 0.55 s squash, not when the face is
            // thinnest.
            face.material.mainTexture = to;
            
            yield return s.WaitForCompletion();
        }

        private IEnumerator BreatheRoutine()
        {
            // The flag is read only when a cycle begins.
            if (_stopBreathing) yield break;
            yield return Breathe();
            yield return new WaitForSeconds(breathingFrequency);
            // Each cycle nests a fresh routine that Unity runs before resuming this one; with
            // defaults a cycle is a 0.6 s squash, a 0.4 s restore and a 1 s wait.
            yield return BreatheRoutine();
        }
        
        private IEnumerator BlinkRoutine()
        {
            if (_stopBreathing) yield break;
            yield return SwitchFace(blinkingFace);
            yield return new WaitForSeconds(0.15f);
            // Restores the current standardFace, so a face set by BigFrog shows after the next
            // blink.
            yield return SwitchFace(standardFace);
            yield return new WaitForSeconds(blinkingFrequency);
            yield return BlinkRoutine();
        }

        /// <summary>
        /// Rest pose for the inner frog, called by every sequence on kill; Unity also calls Reset
        /// when the component is reset in the editor.
        /// </summary>
        private void Reset()
        {
            innerFrog.localScale = Vector3.one;
            innerFrog.localPosition = Vector3.zero;
        }

        public IEnumerator Breathe()
        {
            var s = DOTween.Sequence(innerFrog);
            // With breathingPower 0.7 the frog squashes to (1, 1.3, 0.7) over 0.6 ×
            // breathingSpeed, then returns to unit scale over 0.4 × breathingSpeed.
            s.Append(innerFrog
                .DOScale(new Vector3(1, 2 - breathingPower, breathingPower),
                    breathingSpeed * .6f).SetEase(Ease.InQuad));
            s.Append(innerFrog.DOScale(Vector3.one,
                breathingSpeed * .4f).SetEase(Ease.OutQuad));
            s.OnKill(Reset);
            s.Play();

            yield return s.WaitForCompletion();
        }

        [ContextMenu("Animator/Fall")]
        public void Fall()
        {
            innerFrog.DOKill();
            innerFrog.localPosition = new Vector3(0f, fallingHeight, 0f);
            innerFrog.localScale = new Vector3(1f, 1f, airSquish);

            var s = DOTween.Sequence(innerFrog);
            StartCoroutine(Coroutines.Delayed(() =>
            {
                _audio.PlaySound3D(_misc.audio.swoosh, transform.position);
            }, fallingTime*.7f));
            
            StartCoroutine(Coroutines.Delayed(() =>
            {
                // The splat is timed at fallingTime, when the InQuad drop reaches y = 0; the
                // swoosh comes at 70 % of the drop.
                _audio.PlaySound3D(_misc.audio.splat, transform.position);
            }, fallingTime));
            
            s.Append(innerFrog.DOLocalMoveY(0,
                fallingTime).SetEase(Ease.InQuad));
            // With landSquish 0.3 the landing scale becomes (1, 0.3, 1.3) in 0.15 s, and then
            // OutBack overshoots slightly on the way back to one.
            s.Append(innerFrog.DOScale(new Vector3(1f, landSquish, landSquish + 1f), 0.15f).SetEase(Ease.InQuad));
            s.Append(innerFrog.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack));
            s.OnKill(Reset);
            s.Play();
        }

        [ContextMenu("Animator/Explode")]
        public void Explode()
        {
            innerFrog.DOKill();

            _stopBreathing = true;
            var s = DOTween.Sequence(innerFrog);
            // With defaults the frog swells to 1.5× over 2.2 s, but the parent is destroyed at 2
            // s, so it vanishes mid-swell.
            s.Append(innerFrog
                .DOScale(Vector3.one * (1 + explosionAmount),
                    explosionTime*1.1f).SetEase(Ease.InBack));

            StartCoroutine(Coroutines.Delayed(() =>
            {
                _audio.PlaySound3D(_misc.audio.explode, transform.position);
                Instantiate(explosionParticles, transform.position, Quaternion.Euler(-90f, 0, 0));
                Destroy(transform.parent.gameObject);
            }, explosionTime));
        }
    }
}

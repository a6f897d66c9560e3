// Small working replacement of the tween library's shortcuts (DG.Tweening): the transform, UI and
// kill calls the game makes. Shakes and punches move the value randomly and end where they began.
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Vector(Component target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            var start = Vector3.zero;
            return new Tweener(target, duration, () => start = get(), p => set(Vector3.LerpUnclamped(start, end, p)));
        }

        static Tweener Rotation(Component target, float duration, Func<Quaternion> get, Action<Quaternion> set, Func<Quaternion> end)
        {
            Quaternion start = Quaternion.identity, to = Quaternion.identity;
            return new Tweener(target, duration, () => { start = get(); to = end(); }, p => set(Quaternion.SlerpUnclamped(start, to, p)));
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.localScale, v => t.localScale = v, endValue);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            var start = 0f;
            return new Tweener(t, duration, () => start = t.localPosition.y,
                p => t.localPosition = new Vector3(t.localPosition.x, Mathf.LerpUnclamped(start, endValue, p), t.localPosition.z));
        }

        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration) =>
            Rotation(t, duration, () => t.rotation, q => t.rotation = q, () => Quaternion.LookRotation(towards - t.position));

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            Rotation(t, duration, () => t.rotation, q => t.rotation = q, () => endValue);

        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            Rotation(t, duration, () => t.localRotation, q => t.localRotation = q, () => endValue);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) =>
            t.DOLocalRotateQuaternion(Quaternion.Euler(endValue), duration);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
        {
            var start = 0f;
            return new Tweener(t, duration, () => start = t.anchoredPosition.y,
                p => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Mathf.LerpUnclamped(start, endValue, p)));
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            var start = 0f;
            return new Tweener(g, duration, () => start = g.color.a,
                p => g.color = new Color(g.color.r, g.color.g, g.color.b, Mathf.LerpUnclamped(start, endValue, p)));
        }

        /// <summary>Random offsets, one per vibration, fading to nothing at the end.</summary>
        static Func<float, Vector3> Shake(float duration, Vector3 strength, int vibrato, bool fadeOut)
        {
            var count = Math.Max(2, (int)(vibrato * duration) + 1);
            var points = new Vector3[count + 1];
            for (var i = 1; i < count; i++)
            {
                var fade = fadeOut ? 1f - (float)i / count : 1f;
                points[i] = Vector3.Scale(Random.onUnitSphere, strength) * fade;
            }
            return p =>
            {
                var x = p * count;
                var i = Math.Min((int)x, count - 1);
                return Vector3.LerpUnclamped(points[i], points[i + 1], x - i);
            };
        }

        /// <summary>
        /// randomness is ignored in this stub; in DOTween it limits how far each shake direction
        /// may vary.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10, float randomness = 90)
        {
            var start = Quaternion.identity;
            var offset = Shake(duration, Vector3.one * strength, vibrato, true);
            return new Tweener(t, duration, () => start = t.localRotation, p => t.localRotation = start * Quaternion.Euler(offset(p)), true);
        }

        /// <summary>
        /// randomness is ignored here, while DOTween uses it to vary each shake's direction.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            var start = Vector3.zero;
            var offset = Shake(duration, Vector3.one * strength, vibrato, fadeOut);
            return new Tweener(t, duration, () => start = t.localScale, p => t.localScale = start + offset(p), true);
        }

        /// <summary>
        /// The shake always fades out here; DOTween takes fadeOut, randomness and snapping as
        /// further arguments.
        /// </summary>
        public static Tweener DOShakeAnchorPos(this RectTransform t, float duration, float strength = 100, int vibrato = 10)
        {
            var start = Vector2.zero;
            var offset = Shake(duration, new Vector3(strength, strength, 0), vibrato, true);
            return new Tweener(t, duration, () => start = t.anchoredPosition, p => t.anchoredPosition = start + (Vector2)offset(p), true);
        }

        /// <summary>Swings towards punch and back, each swing smaller, ending where it began.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // elasticity is ignored in this stub; in DOTween it sets how far the punch swings back
            // past its start.
            var start = Vector3.zero;
            return new Tweener(t, duration, () => start = t.localScale,
                p => t.localScale = start + punch * (MathF.Sin(p * vibrato * Mathf.PI) * (1 - p)), true);
        }

        /// <summary>Kills the tweens whose target this is; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}

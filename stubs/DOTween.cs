// Stand-in for DOTween (DG.Tweening): each tween moves its value from where it starts to its end over its
// duration on the engine's frames (unscaled after SetUpdate(true)), after its delay and loops, then calls
// onComplete. Shakes and punches end where they started. Easing stays linear.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutSine, OutElastic, OutCubic, InOutBounce }
    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled, done;
        internal UnityEngine.Object target;
        internal Func<Action<float>> start;
        Action<float> apply;
        public TweenCallback onComplete;

        // Returns the time left over once the tween has ended, or -1 while it runs.
        internal virtual float Update(float dt)
        {
            if (target is object && !target) { done = true; return -1; }
            delay -= dt;
            if (delay > 0) return -1;
            elapsed -= delay;
            delay = 0;
            apply ??= start?.Invoke() ?? (_ => { });
            float cycles = duration <= 0 ? loops : elapsed / duration;
            bool finished = loops > 0 && cycles >= loops;
            if (finished) cycles = loops - 1e-6f;
            int k = (int)cycles;
            float t = finished ? 1 : cycles - k;
            if (loopType == LoopType.Yoyo && k % 2 == 1) t = 1 - t;
            apply(t);
            if (!finished) return -1;
            done = true;
            onComplete?.Invoke();
            return elapsed - duration * loops;
        }

        public CustomYieldInstruction WaitForCompletion() => new Completion(this);

        class Completion : CustomYieldInstruction
        {
            readonly Tween tween;
            public Completion(Tween t) { tween = t; }
            public override bool keepWaiting => !tween.done;
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        readonly Queue<Tween> items = new Queue<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Enqueue(t);
            return this;
        }

        public Sequence AppendInterval(float seconds) => Append(new Tween { duration = seconds });

        internal override float Update(float dt)
        {
            while (items.Count > 0)
            {
                dt = items.Peek().Update(dt);
                if (dt < 0) return -1;
                items.Dequeue();
            }
            done = true;
            onComplete?.Invoke();
            return dt;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new Sequence();
            tweens.Add(s);
            return s;
        }

        internal static Tweener To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, Func<T, float, T> at, float duration)
        {
            var t = new Tweener { target = target, duration = duration };
            t.start = () => { var from = get(); return k => set(at(from, k)); };
            tweens.Add(t);
            return t;
        }

        internal static void Step()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.done) t.Update(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                if (t.done) tweens.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float t) => a + (b - a) * t;
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        static float Wave(float t, int vibrato) => (float)Math.Sin(t * Math.PI * 2 * Math.Max(1, vibrato)) * (1 - t);
        static float Noise() => UnityEngine.Random.Range(-1f, 1f);

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }

        public static Tweener DOFade(this Image image, float end, float duration) =>
            DOTween.To(image, () => image.color.a, a => image.color.a = a, (from, k) => Lerp(from, end, k), duration);
        public static Tweener DOFade(this Material m, float end, float duration) =>
            DOTween.To(m, () => m.color.a, a => m.color.a = a, (from, k) => Lerp(from, end, k), duration);
        public static Tweener DOFillAmount(this Image image, float end, float duration) =>
            DOTween.To(image, () => image.fillAmount, f => image.fillAmount = f, (from, k) => Lerp(from, end, k), duration);
        public static Tweener DOFloat(this Material m, float end, string property, float duration) =>
            DOTween.To(m, () => m.GetFloat(property), f => m.SetFloat(property, f), (from, k) => Lerp(from, end, k), duration);
        public static Tweener DOColor(this Material m, Color end, string property, float duration) =>
            DOTween.To(m, () => m.GetColor(property), c => m.SetColor(property, c), (from, k) => Color.Lerp(from, end, k), duration);
        public static Tweener DOColor(this SpriteRenderer r, Color end, float duration) =>
            DOTween.To(r, () => r.color, c => r.color = c, (from, k) => Color.Lerp(from, end, k), duration);
        public static Tweener DOAnchorPosY(this RectTransform r, float end, float duration) =>
            DOTween.To(r, () => r.anchoredPosition.y, y => r.anchoredPosition.y = y, (from, k) => Lerp(from, end, k), duration);
        public static Tweener DOScale(this Transform tr, Vector3 end, float duration) =>
            DOTween.To(tr, () => tr.localScale, s => tr.localScale = s, (from, k) => Lerp(from, end, k), duration);
        public static Tweener DOMoveX(this Transform tr, float end, float duration) =>
            DOTween.To(tr, () => tr.position.x, x => tr.position = new Vector3(x, tr.position.y, tr.position.z), (from, k) => Lerp(from, end, k), duration);
        /// <summary>
        /// DOTween's DOJump returns a Sequence. Here it is one Tweener whose height above the
        /// straight path is power times |sin(k·π·numJumps)|, so with 2 jumps it touches down at k =
        /// 0.5.
        /// </summary>
        public static Tweener DOJump(this Transform tr, Vector3 end, float power, int numJumps, float duration) =>
            DOTween.To(tr, () => tr.position, p => tr.position = p, (from, k) => Lerp(from, end, k) + Vector3.up * power * (float)Math.Abs(Math.Sin(k * Math.PI * numJumps)), duration);
        /// <summary>
        /// elasticity is ignored here; in DOTween it sets how far the punch swings back past the
        /// start when bouncing.
        /// </summary>
        public static Tweener DOPunchScale(this Transform tr, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            DOTween.To(tr, () => tr.localScale, s => tr.localScale = s, (from, k) => from + punch * Wave(k, vibrato), duration);
        public static Tweener DOPunchPosition(this Transform tr, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            DOTween.To(tr, () => tr.localPosition, p => tr.localPosition = p, (from, k) => from + punch * Wave(k, vibrato), duration);
        /// <summary>
        /// vibrato is ignored here, and each frame takes a new random offset scaled by strength and
        /// 1 - k; in DOTween vibrato sets how many shakes there are.
        /// </summary>
        public static Tweener DOShakePosition(this Camera cam, float duration, float strength = 3, int vibrato = 10) =>
            DOTween.To(cam, () => cam.transform.localPosition, p => cam.transform.localPosition = p, (from, k) => k >= 1 ? from : from + new Vector3(Noise(), Noise()) * strength * (1 - k), duration);
        /// <summary>
        /// randomness, snapping and fadeOut are ignored, so the shake always fades; in DOTween,
        /// fadeOut false keeps full strength to the end.
        /// </summary>
        public static Tweener DOShakeAnchorPos(this RectTransform r, float duration, Vector2 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            DOTween.To(r, () => r.anchoredPosition, p => r.anchoredPosition = p, (from, k) => k >= 1 ? from : from + strength * (Noise() * (1 - k)), duration);
    }
}

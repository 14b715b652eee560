// Stand-in for DOTween (DG.Tweening), not DOTween's code: sequences of timed callbacks, moves and
// jumps of a transform, ids to kill or look up tweens by. A hidden object advances every tween once
// a frame by Time.deltaTime; a tween is gone once it completes or is killed.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object _id;
        internal TweenCallback _onComplete;
        internal float _elapsed;
        internal bool _active = true;
        internal abstract float Duration { get; }
        internal abstract void Apply(float elapsed);
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, TweenCallback callback)> _callbacks = new List<(float, TweenCallback)>();
        private float _applied = -1f;

        internal override float Duration
        {
            get
            {
                float end = 0f;
                foreach ((float at, TweenCallback _) in _callbacks) end = Mathf.Max(end, at);
                return end;
            }
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            _callbacks.Add((atPosition, callback));
            return this;
        }

        internal override void Apply(float elapsed)
        {
            foreach ((float at, TweenCallback callback) in _callbacks.ToArray())
                if (_active && at > _applied && at <= elapsed) callback();
            _applied = elapsed;
        }
    }

    /// <summary>Moves a transform from where it was when the tween was made; a jump adds arcs that land on the end.</summary>
    public sealed class Tweener : Tween
    {
        private readonly Transform _target;
        private readonly Vector3 _from, _to;
        private readonly float _duration, _jumpPower;
        private readonly int _jumps;

        internal Tweener(Transform target, Vector3 to, float duration, float jumpPower = 0f, int jumps = 0)
        {
            _target = target;
            _from = target.position;
            _to = to;
            _duration = duration;
            _jumpPower = jumpPower;
            _jumps = jumps;
        }

        internal override float Duration { get { return _duration; } }

        internal override void Apply(float elapsed)
        {
            if (_target == null) { _active = false; return; }
            float t = _duration > 0f ? Mathf.Clamp01(elapsed / _duration) : 1f;
            Vector3 position = Vector3.Lerp(_from, _to, t);
            float arc = t * _jumps - (int)(t * _jumps);
            position.y += _jumpPower * 4f * arc * (1f - arc);
            _target.position = position;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _runner;

        public static Sequence Sequence() { return Add(new Sequence()); }

        /// <summary>
        /// Only a tween whose id was set with SetId matches here, unlike DOTween, which also
        /// matches tweens whose target is the given object, so Kill(transform) stops no DOMove in
        /// this stub; Complete and IsTweening match the same way.
        /// </summary>
        public static int Kill(object targetOrId)
        {
            int killed = 0;
            foreach (Tween t in _tweens.ToArray())
                if (Equals(t._id, targetOrId)) { t._active = false; _tweens.Remove(t); killed++; }
            return killed;
        }

        /// <summary>Sends tweens with this id to their end; a sequence's callbacks fire only withCallbacks.</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int completed = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t._active || !Equals(t._id, targetOrId)) continue;
                if (withCallbacks || !(t is Sequence)) t.Apply(t.Duration);
                t._active = false;
                _tweens.Remove(t);
                t._onComplete?.Invoke();
                completed++;
            }
            return completed;
        }

        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween t in _tweens)
                if (t._active && Equals(t._id, targetOrId)) return true;
            return false;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (_runner == null)
            {
                _tweens.Clear();
                _runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            _tweens.Add(tween);
            return tween;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t._active) continue;
                t._elapsed += deltaTime;
                t.Apply(Mathf.Min(t._elapsed, t.Duration));
                if (t._active && t._elapsed < t.Duration) continue;
                bool completed = t._active;
                t._active = false;
                _tweens.Remove(t);
                if (completed) t._onComplete?.Invoke();
            }
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        private void Update() { DOTween.Step(Time.deltaTime); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T tween, object id) where T : Tween { tween._id = id; return tween; }
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween { tween._onComplete = action; return tween; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, endValue, duration));
        }

        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return DOTween.Add(new Tweener(target, endValue, duration, jumpPower, numJumps));
        }
    }
}

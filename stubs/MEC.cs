// Stand-in for More Effective Coroutines (MovementEffects.Timing), not its code. A coroutine yields
// the time at which it wants to go on: WaitForSeconds(s) is now + s; WaitForOneFrame and DeltaTime
// (a time already past) go on next frame. A hidden object steps the coroutines once a frame.
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public class Timing : MonoBehaviour
    {
        public const float WaitForOneFrame = float.NegativeInfinity;
        private static float LocalTime { get { return Time.time; } }
        public static float DeltaTime { get { return Time.deltaTime; } }
        public static float WaitForSeconds(float waitTime) { return LocalTime + waitTime; }

        private class Routine
        {
            public IEnumerator<float> body;
            public string tag;
            public float resumeAt;
            public int frame;
            public bool killed;
        }

        private static readonly List<Routine> _routines = new List<Routine>();
        private static Timing _instance;

        /// <summary>Runs the first step at once.</summary>
        public static void RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            if (_instance == null)
            {
                _routines.Clear();
                _instance = new GameObject("[Timing]").AddComponent<Timing>();
            }
            Routine routine = new Routine { body = coroutine, tag = tag };
            _routines.Add(routine);
            Step(routine);
        }

        /// <summary>Ends every coroutine with this tag, the one that is running now included.</summary>
        public static int KillCoroutines(string tag)
        {
            int killed = 0;
            foreach (Routine r in _routines.ToArray())
                if (r.tag == tag) { r.killed = true; _routines.Remove(r); killed++; }
            return killed;
        }

        private static void Step(Routine routine)
        {
            routine.frame = Time.frameCount;
            if (!routine.body.MoveNext() || routine.killed)
            {
                routine.killed = true;
                _routines.Remove(routine);
                return;
            }
            routine.resumeAt = routine.body.Current;
        }

        private void Update()
        {
            foreach (Routine r in _routines.ToArray())
                if (!r.killed && r.frame != Time.frameCount && LocalTime >= r.resumeAt) Step(r);
        }
    }
}

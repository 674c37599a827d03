// Replacement for the MEC coroutine library (MovementEffects.Timing), written from the scripts' calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    // Runs IEnumerator<float> coroutines. A coroutine yields the game time (Time.time) at which it resumes;
    // any time already reached (0, float.NegativeInfinity) means the next frame.
    public static class Timing
    {
        sealed class Routine
        {
            public IEnumerator<float> body;
            public bool hasLayer;
            public int layer;
            public string tag;
            public float resumeAt;
            public bool dead;
        }

        static readonly List<Routine> running = new List<Routine>();

        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine) => Start(coroutine, false, 0, null);

        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, int layer, string tag) => Start(coroutine, true, layer, tag);

        // The value to yield to wait this many seconds of game time.
        public static float WaitForSeconds(float waitTime) => Time.time + waitTime;

        // Each Kill returns how many coroutines it stopped.
        public static int KillCoroutines() => Kill(r => true);

        public static int KillCoroutines(string tag) => Kill(r => r.tag == tag);

        public static int KillCoroutines(int layer, string tag) => Kill(r => r.hasLayer && r.layer == layer && r.tag == tag);

        // Called by the frame loop once per frame, after Unity coroutines: resumes every coroutine whose time has come.
        internal static void Tick()
        {
            foreach (var r in running.ToArray())
                if (!r.dead && r.resumeAt <= Time.time)
                    Step(r);
            running.RemoveAll(r => r.dead);
        }

        internal static void ResetTiming()
        {
            foreach (var r in running) r.dead = true;
            running.Clear();
        }

        static IEnumerator<float> Start(IEnumerator<float> coroutine, bool hasLayer, int layer, string tag)
        {
            if (coroutine == null) return null;
            var r = new Routine { body = coroutine, hasLayer = hasLayer, layer = layer, tag = tag };
            running.Add(r);
            Step(r); // MEC runs the first step at once, up to the first yield
            if (r.dead) running.Remove(r);
            return coroutine;
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e)
            {
                more = false;
                Debug.LogError(e.ToString());
            }
            if (!more) r.dead = true;
            else r.resumeAt = float.IsNaN(r.body.Current) ? float.NegativeInfinity : r.body.Current;
        }

        static int Kill(Predicate<Routine> match)
        {
            int n = 0;
            foreach (var r in running)
                if (!r.dead && match(r)) { r.dead = true; n++; }
            return n;
        }
    }
}

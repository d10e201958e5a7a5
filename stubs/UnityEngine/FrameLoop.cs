// Stand-in for the Unity engine (a host that is not rebuilt): the frame loop. Each frame advances
// Time by a fixed step, runs Start (once) and Update on active components, steps coroutines and
// tweens, then LateUpdate; runs are repeatable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class FrameLoop
    {
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>True while a coroutine or a tween is still running.</summary>
        public static bool pending => coroutines.Count > 0 || LeanTween.tweensRunning > 0;

        public static void Step()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            List<Behaviour> behaviours = GameObject.roots.ToList()
                .SelectMany(root => root.GetComponentsInChildren<Behaviour>()).ToList();
            foreach (Behaviour b in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                b.sendMessage("Start");
            }
            foreach (Behaviour b in behaviours.Where(b => b.started && b.isActiveAndEnabled)) b.sendMessage("Update");
            foreach (Coroutine c in coroutines.ToList()) c.step();
            LeanTween.update();
            foreach (Behaviour b in behaviours.Where(b => b.started && b.isActiveAndEnabled)) b.sendMessage("LateUpdate");
            Input.endFrame();
        }

        /// <summary>Runs frames until no coroutine or tween is pending, at most maxFrames.</summary>
        public static int RunUntilIdle(int maxFrames = 3600)
        {
            int frames = 0;
            do
            {
                Step();
                frames++;
            } while (pending && frames < maxFrames);
            return frames;
        }

        /// <summary>Destroys every object of the scene, for a fresh one.</summary>
        public static void Clear()
        {
            foreach (GameObject root in GameObject.roots.ToList()) Object.Destroy(root);
            coroutines.Clear();
        }

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.step();
            return c;
        }

        internal static void stopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner).ToList()) c.finish();
        }

        internal static void remove(Coroutine c) => coroutines.Remove(c);
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object waitingOn;
        private float resumeAt;
        internal bool done;
        private int steppedInFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void finish()
        {
            done = true;
            FrameLoop.remove(this);
        }

        private bool ready()
        {
            switch (waitingOn)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case Coroutine other: return other.done;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                default: return true;
            }
        }

        internal void step()
        {
            if (done) return;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                finish();
                return;
            }
            if (!ready() || steppedInFrame == Time.frameCount) return;
            steppedInFrame = Time.frameCount;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                finish();
                return;
            }
            waitingOn = routine.Current;
            if (waitingOn is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
            if (waitingOn is IEnumerator nested) waitingOn = owner.StartCoroutine(nested);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// This stub gives it no special handling, so a routine yielding it resumes at the next frame's
    /// coroutine step; Unity resumes it at the end of the current frame.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Unlike Unity's class of the same name, this one does not implement IEnumerator; it has only
    /// keepWaiting, which Coroutine.ready polls.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second, whereas Unity measures the real length of the
        /// previous frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float time { get; internal set; }
        /// <summary>
        /// Follows the simulated game time, unlike Unity, where it counts real seconds since
        /// startup whatever the frame timing.
        /// </summary>
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; internal set; }
    }
}

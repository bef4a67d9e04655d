// Stand-in for UnityEngine's MonoBehaviour, coroutines, Time and the player loop (Unity can't be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal MethodInfo awake, start, fixedUpdate, update;

        public static void print(object message) => Console.Out.WriteLine(message);

        // Runs the routine up to its first yield at once; the player loop resumes it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine, owner = this };
            PlayerLoop.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in PlayerLoop.coroutines)
                if (co.owner == (object)this) co.done = true;
        }

        internal bool Running => !destroyed && enabled && gameObject.activeInHierarchy;

        internal void Call(MethodInfo method)
        {
            // An exception from the message stops the rest of the frame here; Unity logs it and
            // goes on with the other behaviours.
            if (method != null) method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static MethodInfo Lifecycle(Type type, string name)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        int dueFrame;
        double dueTime;

        internal bool Due => PlayerLoop.frame >= dueFrame && PlayerLoop.Now >= dueTime - 1e-6;

        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch { done = true; throw; }
            if (!more) done = true;
            if (done) return;
            dueFrame = PlayerLoop.frame + 1;
            // Any other yielded value, a Coroutine or IEnumerator included, waits one frame only;
            // Unity waits for a yielded coroutine to finish.
            dueTime = routine.Current is WaitForSeconds w ? PlayerLoop.Now + w.seconds : 0;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        /// <summary>
        /// Game time steps by a fixed 0.02 per frame and does not follow the wall clock, unlike
        /// Unity's.
        /// </summary>
        public static float deltaTime => PlayerLoop.FrameTime;

        public static float time => (float)PlayerLoop.Now;
    }

    // What the Unity player does each frame, driven by the host.
    public static class PlayerLoop
    {
        public const float FrameTime = 0.02f;
        public const int Seed = 12345;

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<DG.Tweening.Tween> tweens = new List<DG.Tweening.Tween>();
        internal static int frame;

        internal static double Now => frame * 0.02;

        // Awake at once when the object is active, else when it first is.
        internal static void Register(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            // Only these four messages are ever sent; OnEnable, OnDisable, OnDestroy and
            // LateUpdate never are, unlike in Unity.
            mb.awake = MonoBehaviour.Lifecycle(type, "Awake");
            mb.start = MonoBehaviour.Lifecycle(type, "Start");
            mb.fixedUpdate = MonoBehaviour.Lifecycle(type, "FixedUpdate");
            mb.update = MonoBehaviour.Lifecycle(type, "Update");
            mb.awoken = mb.started = false;
            behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy)
            {
                mb.awoken = true;
                mb.Call(mb.awake);
            }
        }

        public static void RunFrame()
        {
            frame++;
            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] snapshot = behaviours.ToArray();
            foreach (MonoBehaviour mb in snapshot)
                if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.awoken = true;
                    mb.Call(mb.awake);
                }
            foreach (MonoBehaviour mb in snapshot)
                if (mb.awoken && !mb.started && mb.Running)
                {
                    mb.started = true;
                    mb.Call(mb.start);
                }
            // FixedUpdate runs exactly once per frame; Unity runs it zero or more times depending
            // on elapsed time.
            foreach (MonoBehaviour mb in snapshot)
                if (mb.started && mb.Running) mb.Call(mb.fixedUpdate);
            foreach (MonoBehaviour mb in snapshot)
                if (mb.started && mb.Running) mb.Call(mb.update);

            // Unity stops the coroutines of a destroyed or deactivated object.
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (co.Due) co.Step();
            }
            coroutines.RemoveAll(c => c.done);

            foreach (DG.Tweening.Tween t in tweens.ToArray())
                if (!t.done) t.Step(FrameTime);
            tweens.RemoveAll(t => t.done);
        }

        // A fresh start: no behaviours, coroutines, tweens, prefabs or Android statics; time 0; Random seeded with seed.
        public static void Reset(int seed)
        {
            behaviours.Clear();
            coroutines.Clear();
            tweens.Clear();
            Resources.prefabs.Clear();
            AndroidJavaClass.statics.Clear();
            frame = 0;
            Random.InitState(seed);
        }
    }
}

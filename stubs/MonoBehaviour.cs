// Stand-in for UnityEngine's Behaviour, MonoBehaviour, coroutines and Time, plus the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        internal bool enableCalled; // true once OnEnable has run and until OnDisable runs
        internal bool started;

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; Hierarchy.SyncComponent(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            EngineLoop.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }

        public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) co.Stop(); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Yielded like a nested IEnumerator: checked at once, then once a frame until it stops waiting.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool IsDone { get; private set; }
        readonly List<Coroutine> _waiters = new List<Coroutine>();
        int _resumeFrame;   // resumes at the coroutine phase of this frame or later
        double _resumeTime; // WaitForSeconds: and when the clock has reached this
        bool _endOfFrame;   // WaitForEndOfFrame: resumes in the end-of-frame phase instead
        Coroutine _awaited; // waits until that one has finished

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; _stack.Push(routine); }

        internal void Stop()
        {
            IsDone = true;
            _stack.Clear();
            owner.coroutines.Remove(this);
            EngineLoop.coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFramePhase)
        {
            if (IsDone || endOfFramePhase != _endOfFrame || EngineLoop.FrameCount < _resumeFrame) return false;
            if (EngineLoop.timeD + 1e-6 < _resumeTime) return false;
            return _awaited == null || _awaited.IsDone;
        }

        // Runs to the next yield; nested IEnumerators run inside, their first step at once.
        internal void Advance()
        {
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineLoop.Report(e); Stop(); return; }
                if (IsDone) return; // stopped from inside its own step
                if (!more) { _stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(top is CustomYieldInstruction)) { _stack.Push(nested); continue; }
                Wait(top is CustomYieldInstruction ? null : y);
                return;
            }
            Stop();
            // Coroutines waiting for this one go on in the same frame.
            foreach (var waiter in _waiters.ToArray())
                if (!waiter.IsDone && waiter._awaited == this) { waiter._awaited = null; waiter.Advance(); }
        }

        void Wait(object instruction)
        {
            _resumeTime = 0;
            _awaited = null;
            _endOfFrame = instruction is WaitForEndOfFrame;
            _resumeFrame = EngineLoop.FrameCount + 1;
            if (_endOfFrame && EngineLoop.inFrame && !EngineLoop.inEndOfFrame) _resumeFrame = EngineLoop.FrameCount;
            if (instruction is WaitForSeconds w) _resumeTime = EngineLoop.timeD + w.seconds;
            if (instruction is Coroutine c && !c.IsDone) { _awaited = c; c._waiters.Add(this); }
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is always the fixed EngineLoop.DeltaTime (0.1 unless the host sets it), unlike
        /// Unity, where it is the measured, time-scaled length of the previous frame.
        /// </summary>
        public static float deltaTime => EngineLoop.DeltaTime;
    }

    // The frame loop: host API for the console program and tests, not part of Unity. One Step:
    // the clock += DeltaTime; Start for scripts not yet started; Update; coroutines; animators;
    // LateUpdate; WaitForEndOfFrame coroutines; pending destroys.
    public static class EngineLoop
    {
        public static float DeltaTime = 0.1f;
        public static int FrameCount { get; private set; }
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static double timeD;
        internal static bool inFrame, inEndOfFrame;
        internal static int suppressActivation;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double time)> pendingDestroys = new List<(Object, double)>();
        internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void Step()
        {
            inFrame = true;
            try
            {
                FrameCount++;
                timeD += DeltaTime;
                foreach (var b in behaviours.ToArray())
                {
                    if (b.started || !b.enableCalled || b.destroyed) continue;
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
                foreach (var b in behaviours.ToArray())
                    if (b.started && b.enableCalled && !b.destroyed) Send(b, "Update");
                foreach (var co in coroutines.ToArray())
                    if (co.Ready(false)) co.Advance();
                foreach (var b in behaviours.ToArray())
                    if (b is Animator animator && b.enableCalled && !b.destroyed) Guard(() => animator.Tick(DeltaTime));
                foreach (var b in behaviours.ToArray())
                    if (b.started && b.enableCalled && !b.destroyed) Send(b, "LateUpdate");
                inEndOfFrame = true;
                foreach (var co in coroutines.ToArray())
                    if (co.Ready(true)) co.Advance();
                foreach (var pending in pendingDestroys.ToArray())
                {
                    if (pending.time > timeD + 1e-6) continue;
                    pendingDestroys.Remove(pending);
                    Guard(() => Hierarchy.DestroyNow(pending.obj));
                }
            }
            finally { inFrame = inEndOfFrame = false; }
        }

        public static void Run(float seconds)
        {
            double end = timeD + seconds - 1e-6;
            while (timeD < end) Step();
        }

        // Unloads the scene: every GameObject is destroyed (OnDisable/OnDestroy run), then the lists
        // and the clock are cleared.
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (go.transform != null && go.transform.parent == null) Guard(() => Hierarchy.DestroyNow(go));
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            Exceptions.Clear();
            timeD = 0;
            FrameCount = 0;
            suppressActivation = 0;
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        // Calls a message (Awake, Update...) if the object's type has one; exceptions are logged.
        internal static object Send(object target, string message)
        {
            var method = FindMessage(target.GetType(), message);
            if (method == null) return null;
            try { return method.Invoke(target, null); }
            catch (Exception e) { Report(e); return null; }
        }

        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        // The method of that name on the most derived type that declares one (public or private).
        static MethodInfo FindMessage(Type type, string message)
        {
            if (_messages.TryGetValue((type, message), out var found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethod(message, Declared, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            _messages[(type, message)] = found;
            return found;
        }
    }
}

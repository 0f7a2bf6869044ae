// Stands in for Unity 4's MonoBehaviour, coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // awoken: Awake ran; started: Start ran; isOn: OnEnable ran and OnDisable has not since.
        internal bool awoken, started, isOn;

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        // Runs the routine up to its first yield now; the frames resume it while the object stays active.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            c.Advance();
            if (!c.done) Engine.coroutines.Add(c);
            return c;
        }

        // Calls the parameterless method after time seconds of scaled time.
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.now + time));

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int yieldFrame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // Nothing resumes in the frame it yielded in.
        internal bool Ready => Engine.frame > yieldFrame && wait switch
        {
            WaitForSeconds _ => Time.now >= until - 1e-6,
            WWW w => w.isDone,
            Coroutine c => c.done,
            _ => true,
        };

        // A yielded IEnumerator runs nested, to its end, before the routine that yielded it goes on.
        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator inner) { stack.Push(inner); continue; }
                wait = top.Current;
                yieldFrame = Engine.frame;
                if (wait is WaitForSeconds w) until = Time.now + w.seconds;
                return;
            }
        }
    }
}

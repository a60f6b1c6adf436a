// Stand-in for the Unity engine (UnityEngine): coroutines and the things they wait on. A
// coroutine runs to its first yield when started and is resumed by the Host frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        internal string sceneName;
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        double resumeAt;
        int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame => !done && waitingOn is WaitForEndOfFrame;

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        // Called once a frame after Update; resumes the routine when what it waits on is over.
        internal void Tick()
        {
            if (done || waitingOn is WaitForEndOfFrame || yieldFrame >= Host.frame) return;
            switch (waitingOn)
            {
                case WaitForSeconds _ when Host.time + 1e-6 < resumeAt: return;
                case Coroutine c when !c.done: return;
                case AsyncOperation op when !op.isDone: return;
            }
            Step();
        }

        internal void EndOfFrame()
        {
            if (WaitsForEndOfFrame) Step();
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Host.Error(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                waitingOn = current;
                yieldFrame = Host.frame;
                if (current is WaitForSeconds w) resumeAt = Host.time + w.seconds;
                return;
            }
        }
    }
}

// Stand-in for the game client that loads the hot-update assembly: the one clock that the client and the
// game-server stand-in share, the frame loop, and the coroutines and timed calls that run on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>Something a coroutine can yield and that keeps it waiting until it is done.</summary>
public interface IClientWait
{
    bool IsDone { get; }
}

public static class ClientHost
{
    /// <summary>Length of one frame of the loop, in seconds.</summary>
    public const double FrameSeconds = 0.1;

    /// <summary>The data folder (tables, strings, server state).</summary>
    public static string DataDir = Path.Combine(AppContext.BaseDirectory, "data");

    /// <summary>The one clock of the client and the server stand-in.</summary>
    public static DateTime Now = DateTime.Now;

    static readonly List<Action> mFrameActions = new List<Action>();
    static readonly List<Routine> mRoutines = new List<Routine>();
    static readonly List<Timer> mTimers = new List<Timer>();

    public static string DataPath(string file)
    {
        return Path.Combine(DataDir, file);
    }

    /// <summary>Sets the stand-in client and server up afresh from the data folder.</summary>
    public static void Setup(string dataDir)
    {
        DataDir = dataDir;
        ResetLoop();
        GameUi.ResetStandIn();
        GameNet.Main.ResetStandIn();
        ClientManagers.ResetStandIn();
        TableLoader.ResetStandIn();
        GameServer.ResetStandIn();
    }

    /// <summary>Forgets every frame action, coroutine and timed call.</summary>
    public static void ResetLoop()
    {
        mFrameActions.Clear();
        mRoutines.Clear();
        mTimers.Clear();
    }

    /// <summary>Runs the action once every frame until removed.</summary>
    public static void AddFrameAction(Action action)
    {
        mFrameActions.Add(action);
    }

    public static void RemoveFrameAction(Action action)
    {
        mFrameActions.Remove(action);
    }

    /// <summary>Advances the clock one frame and runs what is due in it.</summary>
    public static void RunFrame()
    {
        Now = Now.AddSeconds(FrameSeconds);
        foreach (var action in mFrameActions.ToArray())
            action();
        foreach (var routine in mRoutines.ToArray())
        {
            if (mRoutines.Contains(routine) && !Step(routine))
                mRoutines.Remove(routine);
        }
        foreach (var timer in mTimers.ToArray())
        {
            if (!mTimers.Contains(timer) || timer.Due > Now)
                continue;
            if (timer.Repeat > 0)
                timer.Due = Now.AddSeconds(timer.Repeat);
            else
                mTimers.Remove(timer);
            timer.Action();
        }
    }

    /// <summary>Lets the given seconds pass, frame by frame.</summary>
    public static void Pass(double seconds)
    {
        var end = Now.AddSeconds(seconds);
        while (Now < end)
            RunFrame();
    }

    /// <summary>Runs frames until no coroutine is left, or the limit is reached.</summary>
    public static void RunUntilIdle(int maxFrames = 1000)
    {
        for (int i = 0; i < maxFrames && mRoutines.Count > 0; i++)
            RunFrame();
    }

    public static object StartCoroutine(object owner, IEnumerator routine)
    {
        var r = new Routine { Owner = owner, Stack = new Stack<IEnumerator>() };
        r.Stack.Push(routine);
        mRoutines.Add(r);
        // A coroutine runs up to its first yield at once, as the engine's does.
        if (!Step(r))
            mRoutines.Remove(r);
        return r;
    }

    public static void StopCoroutine(object owner, object routine)
    {
        mRoutines.RemoveAll(r => r.Owner == owner && (r == routine || r.Stack.Contains(routine as IEnumerator)));
    }

    public static void StopAllCoroutines(object owner)
    {
        mRoutines.RemoveAll(r => r.Owner == owner);
    }

    public static void Invoke(object owner, Action action, double delay, double repeat = 0)
    {
        mTimers.Add(new Timer { Owner = owner, Action = action, Due = Now.AddSeconds(delay), Repeat = repeat });
    }

    public static bool HasInvoke(object owner, Action action)
    {
        return mTimers.Exists(t => t.Owner == owner && t.Action == action);
    }

    public static void CancelInvoke(object owner, Action action)
    {
        mTimers.RemoveAll(t => t.Owner == owner && (action == null || t.Action == action));
    }

    /// <summary>Drops every coroutine and timed call of the owner.</summary>
    public static void Forget(object owner)
    {
        StopAllCoroutines(owner);
        CancelInvoke(owner, null);
    }

    // Moves the routine on; false once it has finished.
    static bool Step(Routine r)
    {
        if (r.Wait != null)
        {
            if (!r.Wait()) return true;
            r.Wait = null;
        }
        while (r.Stack.Count > 0)
        {
            var top = r.Stack.Peek();
            bool more;
            // An exception ends the coroutine and is logged, as the engine does; the program goes on.
            try { more = top.MoveNext(); }
            catch (Exception e) { DebugUtils.LogError(e); return false; }
            if (!more)
            {
                r.Stack.Pop();
                continue;
            }
            var current = top.Current;
            if (current is IEnumerator nested)
            {
                r.Stack.Push(nested);
                continue;
            }
            if (current is UnityEngine.WaitForSeconds wait)
            {
                var due = Now.AddSeconds(wait.Seconds);
                r.Wait = () => Now >= due;
            }
            else if (current is IClientWait clientWait)
            {
                r.Wait = () => clientWait.IsDone;
            }
            return true;
        }
        return false;
    }

    class Routine
    {
        public object Owner;
        public Stack<IEnumerator> Stack;
        public Func<bool> Wait;
    }

    class Timer
    {
        public object Owner;
        public Action Action;
        public DateTime Due;
        public double Repeat;
    }
}

// Shared test host: one game server stand-in for the whole run (GAME_SERVER_URL set before the game first reads it) and the Unity stand-in's frame loop.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using GameServer;
using UnityEngine;
using Xunit;

// The Unity stand-in and GameManager are process-wide singletons: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestServer
{
    public static readonly GameServerHost Host;
    static CoroutineRunner runner;

    static TestServer()
    {
        Host = new GameServerHost();
        Host.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Host.Url);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Host.Dispose();
    }

    // Runs when the test assembly loads, so the server is up before any test touches GameManager or ServerTime.
    [ModuleInitializer]
    internal static void Init() { RuntimeHelpers.RunClassConstructor(typeof(TestServer).TypeHandle); }

    public static string Url { get { return Host.Url; } }
    public static Store Store { get { return Host.Store; } }

    // A clean Unity stand-in (no objects, frame 0, no log noise).
    public static void ResetUnity()
    {
        PlayerLoop.Reset();
        PlayerLoop.Quiet = true;
    }

    // Runs frames until the condition holds (pending WWW requests are awaited between frames).
    public static bool RunUntil(Func<bool> cond, int maxFrames = 600) { return PlayerLoop.RunUntil(cond, maxFrames); }

    // Starts a coroutine (e.g. a GameManager call) on a scene object, as a caller's MonoBehaviour would, and runs frames until it ends.
    public static bool Run(IEnumerator routine, int maxFrames = 600)
    {
        if (runner == null) runner = new GameObject("TestRunner").AddComponent<CoroutineRunner>();
        bool finished = false;
        runner.StartCoroutine(Wrap(routine, () => finished = true));
        return RunUntil(() => finished, maxFrames);
    }

    static IEnumerator Wrap(IEnumerator routine, Action done)
    {
        yield return routine;
        done();
    }
}

public class CoroutineRunner : MonoBehaviour { }

using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on an empty level, and the server stand-in once, on a free loopback port that
/// HttpClient's proxy points at.
/// </summary>
public static class Scene
{
    private static GameServer server;

    public static GameServer Server
    {
        get
        {
            if (server == null)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                server = new GameServer();
                server.Start(port);
                HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
            }
            return server;
        }
    }

    public static void Reset()
    {
        Host.Reset();
        Debug.lines.Clear();
        new GameObject("Level").AddComponent<PauseState>().OnLevelWasLoaded(0);
    }

    public static void FramesUntil(Func<bool> done)
    {
        for (int i = 0; i < 3000 && !done(); i++)
        {
            Host.RunFrame();
            Thread.Sleep(1);
        }
        Assert.True(done());
    }

    public static bool Logged(string line)
    {
        return Debug.lines.Contains(line);
    }
}

extern alias server;
using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// A test against the server stand-in: it runs in-process on a free port, and the game is pointed
/// at it through its setting.
/// </summary>
public abstract class ServerTest : GameTest
{
    protected readonly server::GameServer.Server server = server::GameServer.Server.Start(0);

    protected ServerTest() => Environment.SetEnvironmentVariable(GameScenes.ServerUrlVariable, server.Url);

    public override void Dispose()
    {
        server.Dispose();
        base.Dispose();
    }

    /// <summary>Requests are real HTTP: frames go at about the player's pace until the condition holds.</summary>
    protected static bool RunReal(Func<bool> condition) => UnityHost.RunUntil(() => { if (condition()) return true; Thread.Sleep(2); return false; }, 30);
}

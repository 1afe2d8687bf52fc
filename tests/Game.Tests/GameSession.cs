using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using StandIn;
using UnityEngine;

/// <summary>
/// Boots the game through the start as ./play does, against the stand-in servers in-process on a
/// loopback port, and drives it with the commands a player types.
/// </summary>
public sealed class GameSession : IDisposable
{
    static readonly int port = FreePort();
    readonly StringWriter screen = new StringWriter();
    readonly Commands commands;

    public StandInServers Servers { get; }
    public string DataDir { get; }

    static GameSession()
    {
        Environment.SetEnvironmentVariable("GAME_API_URL", $"http://127.0.0.1:{port}/api");
        Environment.SetEnvironmentVariable("GAME_AUTH_URL", $"http://127.0.0.1:{port}/auth/realms/game");
        Environment.SetEnvironmentVariable("GAME_GRAPHQL_URL", $"http://127.0.0.1:{port}/graphql");
        Environment.SetEnvironmentVariable("GAME_IMAGES_URL", $"http://127.0.0.1:{port}");
        Environment.SetEnvironmentVariable("GAME_BROKER_URL", $"amqps://127.0.0.1:{port + 1}");
    }

    /// <summary>Fresh seed data on the servers and a fresh PlayerPrefs folder, unless one is given (a next launch).</summary>
    public GameSession(string dataDir = null)
    {
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-test").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Servers = StandInServers.Start(port, Path.Combine(GameStart.DataPath(), "Resources", "broker.crt"));
        GameStart.Boot();
        commands = new Commands(screen);
        Commands.Settle();
    }

    /// <summary>Boots the game again on the same servers and saved data, as a next launch.</summary>
    public void Relaunch()
    {
        GameStart.Boot();
        Commands.Settle();
    }

    /// <summary>Runs one command and returns what it printed.</summary>
    public string Do(string command)
    {
        screen.GetStringBuilder().Clear();
        commands.Execute(command);
        return screen.ToString();
    }

    public string Look() => Do("look");

    /// <summary>A loopback port free together with the next one (the broker's).</summary>
    internal static int FreePort()
    {
        for (int tries = 0; ; tries++)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int candidate = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            try
            {
                var next = new TcpListener(IPAddress.Loopback, candidate + 1);
                next.Start();
                next.Stop();
                return candidate;
            }
            catch (SocketException) when (tries < 20) { }
        }
    }

    public void Dispose()
    {
        Engine.Reset();
        Servers.Dispose();
    }
}

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as Main builds it, run in-process on input commands against the server stand-in,
/// with its own PlayerPrefs folder.
/// </summary>
public class Game
{
	static GameServer server;
	public readonly string Data;
	public readonly StringWriter Out = new StringWriter(), Log = new StringWriter();

	public Game(string data = null)
	{
		if(server == null)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = new GameServer(port);
			server.Start();
		}
		Data = data ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA", Data);
		Global.serverName = "http://127.0.0.1:" + server.Port;
		// One process runs one scene; in-process tests reset what the screens share statically.
		GameSelectionUI.disable = GameSelectionUI.headerDisable = GameSelectionUI.fromGuessScreen = false;
		HeaderMenuUI.turnlblEnable = DrawscreenUI.bombpurchase = false;
		GameIntializationUI.wordFetchingCurrently = GuessScreenUI.playingFirstVideo = GuessScreenUI.isBPattern1Null = false;
		BombPurchaseUI.colorpacklist.Clear();
		Scene.Build();
		Runtime.Out = Out;
		Runtime.Log = Log;
		Runtime.Frame();
	}

	/// <summary>
	/// Runs input commands, one a line, and returns what they printed.
	/// </summary>
	public string Run(string commands)
	{
		int start = Out.GetStringBuilder().Length;
		foreach(string line in commands.Split('\n'))
			Runtime.Execute(line.Trim());
		return Out.ToString().Substring(start);
	}

	public string Screen()
	{
		return string.Join("\n", Runtime.ScreenLines());
	}

	/// <summary>
	/// The account's password as the server stand-in holds it (the player keeps only a hash).
	/// </summary>
	public static string PasswordOf(string email)
	{
		foreach(object user in (System.Collections.IEnumerable)typeof(GameServer).GetField("users", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server))
			if((string)user.GetType().GetField("Email").GetValue(user) == email)
				return (string)user.GetType().GetField("Password").GetValue(user);
		return null;
	}

	/// <summary>
	/// A private instance field of a game object, read by name.
	/// </summary>
	public static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	public static T Get<T>() where T : Component
	{
		return Camera.main.GetComponent<T>();
	}
}

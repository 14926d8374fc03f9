using System;
using System.Diagnostics;
using System.IO;
using GameHost;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does (server stand-in first, then the loader scene up to the first panel)
// and drives it with the host's own commands.
public static class Juego
{
	/// <summary>
	/// All tests share one server and the process environment, hence test parallelization is
	/// disabled.
	/// </summary>
	static Process server;
	public static string url;
	public static StringWriter salida = new StringWriter();
	public static Commands cmds = new Commands(salida);

	public static string StartServer()
	{
		if (server != null)
			return url;
		string dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
		server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" 0 \"hola-+-mundo\"") { RedirectStandardOutput = true, UseShellExecute = false });
		// Kill can throw if the server has already exited, which is ignored.
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch (Exception) { } };
		string line;
		// Skips server output until the line that announces its address.
		while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("http://")) { }
		url = line.Substring(line.IndexOf("http://")).Trim().TrimEnd('/') + "/";
		return url;
	}

	// a new start; fresh = with an empty data folder (factory config)
	public static naveCtrlr Start(bool fresh = true)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", StartServer());
		// Without fresh, the previous folder is kept, so the saved config is read again.
		if (fresh || Environment.GetEnvironmentVariable("GAME_DATA_DIR") == null)
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		UnityEngine.Random.InitState(35);	// the same generated games on every run
		Scene.Start();
		Assert.True(Scene.RunUntilReady(), "the game did not reach its first panel");
		return naveCtrlr.instance;
	}

	// a player's command; returns what the host printed for it
	public static string Do(string line)
	{
		// Cleared first so the result holds only this command's output.
		salida.GetStringBuilder().Clear();
		cmds.Run(line);
		return salida.ToString();
	}

	// what the game logs (Debug.Log, the stand-ins) while a is run
	public static string Log(Action a)
	{
		TextWriter antes = Console.Error;
		StringWriter sw = new StringWriter();
		Console.SetError(sw);
		// Console.Error is restored even when a throws, as a failed Tap inside it does.
		try { a(); } finally { Console.SetError(antes); }
		return sw.ToString();
	}

	public static string DataFile(string name)
	{
		// Needs GAME_DATA_DIR, so call it only after Start.
		return Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), name);
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine: the engine stand-in and the game's singletons are
/// process-wide, so they are reset here, and the console is captured.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter output = new StringWriter();
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Engine.Reset();
		foreach (FieldInfo f in typeof(Res_Global).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
			if (f.GetValue(null) is IDictionary d) d.Clear();
		LevelController.updateTimer = null;
		Console.SetOut(output);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
	}

	/// <summary>Starts the player and waits through the splash to the start screen.</summary>
	protected void Boot()
	{
		Player.Start();
		Run("wait 2.5");
	}

	protected void Run(params string[] commands)
	{
		foreach (string c in commands) Player.Run(c);
	}

	protected string Look() { return Player.Look(); }

	/// <summary>From the start screen to level 1, ad panel closed.</summary>
	protected void StartLevel1()
	{
		Run("click PlayButtonPressed", "wait 1.5", "click 01", "wait 0.5", "click CloseButtonPressed");
	}

	protected void StopInLoadZone()
	{
		Run("key UpArrow down", "wait 1.5", "key UpArrow up", "wait 0.5", "key DownArrow down", "wait 1", "key DownArrow up", "wait 0.2");
	}

	protected void StopInUnloadZone()
	{
		Run("key UpArrow down", "wait 2", "key UpArrow up", "wait 1", "key DownArrow down", "wait 1", "key DownArrow up", "wait 0.2");
	}

	/// <summary>Runs frames until the condition holds, waiting in real time for downloads.</summary>
	protected static bool StepUntil(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
		{
			Engine.Step(1f / 30f);
			Thread.Sleep(10);
		}
		return done();
	}
}

/// <summary>An HTTP server on loopback serving the given files and keeping every request's path and query.</summary>
public sealed class LoopbackServer : IDisposable
{
	private readonly HttpListener listener = new HttpListener();
	public readonly List<string> Requests = new List<string>();
	public readonly string Url;

	public LoopbackServer(Dictionary<string, string> files)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					HttpListenerContext c = listener.GetContext();
					lock (Requests) Requests.Add(c.Request.Url.PathAndQuery);
					string body;
					c.Response.StatusCode = files.TryGetValue(c.Request.Url.AbsolutePath.TrimStart('/'), out body) ? 200 : 404;
					byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body ?? "not found");
					c.Response.OutputStream.Write(bytes, 0, bytes.Length);
					c.Response.Close();
				}
			}
			catch (Exception) { }
		}) { IsBackground = true }.Start();
	}

	public void Dispose() { listener.Close(); }
}

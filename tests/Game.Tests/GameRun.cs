using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandInServer;
using UnityEngine;

/// <summary>
/// One run of the game as the Launcher joins it: a fresh home, the game's static state as at a
/// fresh start, the stand-in server on a free loopback port (or none), and the Launcher's scenes.
/// </summary>
public sealed class GameRun : IDisposable
{
	static readonly List<KeyValuePair<FieldInfo, object>> initialStatics = new List<KeyValuePair<FieldInfo, object>>();

	[ModuleInitializer]
	internal static void SnapshotStatics()
	{
		foreach (Type t in typeof(Track).Assembly.GetTypes())
		{
			if (t.IsGenericTypeDefinition) continue;
			RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) initialStatics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
		}
	}

	static object Copy(object v)
	{
		if (v is System.Array) return ((System.Array)v).Clone();
		if (v is UnityScript.Lang.Array) return new UnityScript.Lang.Array((IEnumerable)v);
		if (v is IList && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), v);
		return v;
	}

	public readonly GameServer Server;

	public GameRun(bool withServer = true, string firstScene = "Intro", bool keepHome = false)
	{
		if (!keepHome) TestHome.Fresh();
		foreach (KeyValuePair<FieldInfo, object> s in initialStatics) s.Key.SetValue(null, Copy(s.Value));
		if (withServer) Server = GameServer.StartOnFreePort(GameServer.DefaultWwwRoot);
		Environment.SetEnvironmentVariable("GAME_SERVER", withServer ? Server.Prefix : "http://127.0.0.1:" + GameServer.FreePort());
		Launcher.Start(firstScene);
	}

	/// <summary>Runs frames until the condition holds; fails after the given game seconds.</summary>
	public void RunUntil(Func<bool> condition, float maxSeconds, string what)
	{
		float end = Time.time + maxSeconds;
		while (!condition())
		{
			if (Time.time > end) throw new TimeoutException("not reached in " + maxSeconds + " s: " + what);
			UnityPlayer.Frame();
		}
	}

	public void Run(float seconds) { Launcher.Run(seconds); }

	/// <summary>Runs the intro into Game until player one can ride; returns the bike.</summary>
	public GameObject Ride()
	{
		RunUntil(() => GUISettingss.canPlay, 120, "player one riding");
		return GameObject.Find("Moto(Clone)");
	}

	/// <summary>Carries the bike to a place, as the physics would have.</summary>
	public static void Carry(GameObject bike, Vector3 position)
	{
		bike.transform.position = position;
		bike.rigidbody.velocity = Vector3.zero;
	}

	public string Do(string command)
	{
		System.IO.StringWriter w = new System.IO.StringWriter();
		Launcher.Execute(command, w);
		return w.ToString();
	}

	public void Dispose()
	{
		if (Server != null) Server.Stop();
		UnityPlayer.Reset();
	}
}

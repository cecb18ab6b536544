// Runs the player as a user would, one command at a time, keeping what it prints; each test gets
// a fresh engine and its own data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Harness
{
	public readonly List<string> Lines = new List<string>();
	public readonly Player Player;
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	public Harness(string scene = null, bool android = false, Action beforeStart = null)
	{
		Player = new Player(Lines.Add);
		Player.Setup(DataPath, android);
		FreshStart();
		if (beforeStart != null) beforeStart();
		if (scene != "") Player.Start(scene);
	}

	/// <summary>The game's static state as a fresh start of the app has it: nothing unlocked, no demo sheet.</summary>
	static void FreshStart()
	{
		typeof(IAPHandler).GetField("_isFullModeUnlocked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		IAPHandler._AllUnlocked = false;
		MainController.isTrackingDemo = false;
	}

	public Harness Run(params string[] commands)
	{
		foreach (string command in commands) Player.Run(command);
		return this;
	}

	public GameObject Find(string name) { return Player.Find(name); }

	public T Get<T>(string name) { return Find(name).GetComponent<T>(); }

	public string Text(string name) { return Get<UILabel>(name).text; }

	public bool Shown(string name) { return Find(name).activeInHierarchy; }

	public bool Printed(string part) { return Lines.Exists(l => l.Contains(part)); }

	public void NoErrors() { Assert.DoesNotContain(Lines, l => l.Contains(" error: ")); }
}

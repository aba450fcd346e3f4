// The start program: plays the Unity player's part for the game's scripts. It builds the scene the code expects
// (the object tagged UIController, then the root object holding GameMgr), runs frames in real time at about
// 30 fps, and between frames runs the commands read from standard input:
//   tap <path> | hold <path> <seconds> | type <path> <text> | drag <path> <path> ... | key <KeyCode> | wait <seconds>
//   | screen | pause | resume | quit
// Paths are '/'-paths from the scene roots; quote a path that holds spaces ("UIController/UI Welcome(Clone)/Start").
// Siblings that share a name are told apart by an index from 1 after the name (Item(Clone)[2]).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

static class Program
{
	static readonly BlockingCollection<string> sCommands = new BlockingCollection<string>();
	// What a command holds down until a time: a pressed object (hold) or a key (key, one frame).
	static GameObject sHeld;
	static KeyCode? sKey;
	static double sReleaseAt;

	static void Main()
	{
		Console.OutputEncoding = Encoding.UTF8;
		Player.LevelBuilder = BuildLevel;
		BuildLevel(0);
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) sCommands.Add(line);
			sCommands.Add("quit");
		}) { IsBackground = true };
		reader.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double last = 0, waitUntil = 0;
		while (!Player.QuitRequested)
		{
			double now = clock.Elapsed.TotalSeconds;
			Player.Step((float)(now - last));
			last = now;
			if ((sHeld != null || sKey != null) && now >= sReleaseAt)
			{
				if (sHeld != null) sHeld.SendMessage("OnPress", false);
				if (sKey != null) Input.SetKey(sKey.Value, false);
				sHeld = null;
				sKey = null;
			}
			while (!Player.QuitRequested && now >= waitUntil && sCommands.TryTake(out string command))
				waitUntil = Execute(command.Trim(), now);
			int sleep = (int)((now + 1.0 / 30 - clock.Elapsed.TotalSeconds) * 1000);
			if (sleep > 0) Thread.Sleep(sleep);
		}
	}

	// Level 0 is the game's scene: the UI root tagged UIController, the root object with GameMgr, and the
	// camera that Camera.main finds.
	static void BuildLevel(int level)
	{
		if (level != 0) return;
		new GameObject("UIController").tag = "UIController";
		new GameObject("GameMgr").AddComponent<GameMgr>();
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
	}

	// Runs one command; returns the time until which the next command waits.
	static double Execute(string command, double now)
	{
		if (command.Length == 0 || command.StartsWith("#")) return now;
		Console.WriteLine("> " + command);
		List<string> args = Split(command);
		try
		{
			switch (args[0])
			{
				case "tap":
					GameObject go = Find(args.Count == 2 ? args[1] : command.Substring(4).Trim());
					if (go != null) Player.Tap(go);
					break;
				case "hold":
					sHeld = Find(args[1]);
					if (sHeld != null) sHeld.SendMessage("OnPress", true);
					sReleaseAt = now + double.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture);
					break;
				case "key":
					sKey = (KeyCode)Enum.Parse(typeof(KeyCode), args[1], true);
					Input.SetKey(sKey.Value, true);
					sReleaseAt = now;
					break;
				case "type":
					GameObject field = Find(args[1]);
					Component input = field?.GetComponent("UIInput");
					string text = string.Join(" ", args.Skip(2));
					if (field != null && input == null) Console.WriteLine("! no UIInput on " + args[1]);
					else if (input != null) SetValue(input, text);
					break;
				case "drag":
					GameObject[] path = args.Skip(1).Select(Find).ToArray();
					if (path.All(p => p != null)) Player.Drag(path);
					break;
				case "wait": return now + double.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture);
				case "screen": PrintScreen(); break;
				case "pause": Player.Pause(true); break;
				case "resume": Player.Pause(false); break;
				case "quit": Player.QuitRequested = true; break;
				default: Console.WriteLine("! unknown command: " + args[0]); break;
			}
		}
		catch (Exception e) { Console.WriteLine("! " + e.Message); }
		return now;
	}

	static List<string> Split(string line)
	{
		List<string> parts = new List<string>();
		StringBuilder cur = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char c in line)
		{
			if (c == '"') { quoted = !quoted; any = true; }
			else if (c == ' ' && !quoted) { if (any) parts.Add(cur.ToString()); cur.Clear(); any = false; }
			else { cur.Append(c); any = true; }
		}
		if (any) parts.Add(cur.ToString());
		return parts;
	}

	static GameObject Find(string path)
	{
		GameObject go = Player.Find(path.Trim('"'));
		if (go == null) Console.WriteLine("! not found: " + path);
		return go;
	}

	static void SetValue(Component c, string text)
	{
		PropertyInfo p = c.GetType().GetProperty("value", BindingFlags.Public | BindingFlags.Instance);
		if (p != null) p.SetValue(c, text);
		else c.GetType().GetField("value", BindingFlags.Public | BindingFlags.Instance)?.SetValue(c, text);
	}

	static string GetText(Component c)
	{
		foreach (string name in new[] { "text", "value" })
		{
			PropertyInfo p = c.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (p != null && p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0) return (string)p.GetValue(c);
			FieldInfo f = c.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
			if (f != null && f.FieldType == typeof(string)) return (string)f.GetValue(c);
		}
		return null;
	}

	// Lists the active screens under UIController, with the texts of their labels and inputs and the objects
	// that take a tap.
	static void PrintScreen()
	{
		GameObject ui = GameObject.FindGameObjectWithTag("UIController");
		if (ui == null) { Console.WriteLine("! no UIController"); return; }
		foreach (Transform screen in ui.transform)
		{
			if (!screen.gameObject.activeInHierarchy) continue;
			Console.WriteLine("[screen] " + PathOf(screen));
			PrintTree(screen);
		}
	}

	static void PrintTree(Transform t)
	{
		foreach (Component c in t.GetComponents<Component>())
		{
			if (c is Behaviour b && !b.enabled) continue;
			string text = GetText(c);
			if (text != null && (text.Length > 0 || c.GetType().Name == "UIInput"))
				Console.WriteLine("  " + PathOf(t) + " (" + c.GetType().Name + "): " + text.Replace("\n", "\\n"));
		}
		if (t.GetComponents<MonoBehaviour>().Any(m => m.enabled && m.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null))
			Console.WriteLine("  " + PathOf(t) + " [tap]");
		foreach (Transform child in t)
			if (child.gameObject.activeInHierarchy) PrintTree(child);
	}

	static string PathOf(Transform t)
	{
		string path = NameOf(t);
		for (Transform p = t.parent; p != null; p = p.parent) path = NameOf(p) + "/" + path;
		return path.Contains(' ') ? "\"" + path + "\"" : path;
	}

	// The name, with [n] after it when siblings share it: the n-th (from 1) of them.
	static string NameOf(Transform t)
	{
		if (t.parent == null) return t.name;
		List<Transform> same = t.parent.Cast<Transform>().Where(c => c.name == t.name).ToList();
		return same.Count > 1 ? t.name + "[" + (same.IndexOf(t) + 1) + "]" : t.name;
	}
}

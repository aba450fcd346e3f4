// Stand-in for the Unity player's main loop (UnityEngine): the host and tests drive frames, taps, drags
// and pause through this class.
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Player
	{
		public static bool QuitRequested { get; set; }

		// Builds the objects of a level when Application.LoadLevel loads it (the host sets this).
		public static System.Action<int> LevelBuilder { get; set; }

		// Runs one frame of dt seconds.
		public static void Step(float dt)
		{
			Time.Advance(dt);
			Scene.Frame();
		}

		// Runs frames of 1/30 s for the given game time.
		public static void Run(float seconds)
		{
			const float dt = 1f / 30f;
			for (float t = 0f; t < seconds - 1e-4f && !QuitRequested; t += dt) Step(dt);
		}

		// Clears the scene, time, input, the resource cache and the PlayerPrefs cache (a fresh start).
		public static void Reset()
		{
			Scene.Clear();
			Time.Reset();
			Input.Reset();
			Resources.ClearCache();
			PlayerPrefs.ClearCache();
			QuitRequested = false;
		}

		// Finds a GameObject (active or not) by '/'-path from the scene roots. A name followed by [n] is the
		// n-th (from 1) of the children sharing that name; a name alone is the first.
		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject root in Scene.sRoots.ToArray())
			{
				if (root.name != parts[0]) continue;
				Transform t = root.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					Match m = Regex.Match(parts[i], @"^(.*)\[(\d+)\]$");
					string name = m.Success ? m.Groups[1].Value : parts[i];
					int n = m.Success ? int.Parse(m.Groups[2].Value) : 1;
					t = t.Cast<Transform>().Where(c => c.name == name).Skip(n - 1).FirstOrDefault();
				}
				if (t != null) return t.gameObject;
			}
			return null;
		}

		// A tap: the NGUI press, release and click, and the mouse down, up and up-as-button that a touch
		// gives an object with a collider; a hidden object cannot be tapped.
		public static void Tap(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			go.SendMessage("OnPress", true);
			go.SendMessage("OnPress", false);
			go.SendMessage("OnClick");
			go.SendMessage("OnMouseDown");
			go.SendMessage("OnMouseUp");
			go.SendMessage("OnMouseUpAsButton");
		}

		// A mouse drag that presses the first object, passes over the others and releases over the last.
		// Mouse button 0 is held meanwhile, and one frame runs before each move, so behaviours that
		// poll the button in Update see the drag.
		public static void Drag(params GameObject[] path)
		{
			if (path.Length == 0) return;
			GameObject first = path[0], last = path[0];
			Input.SetMouseButton(0, true);
			first.SendMessage("OnMouseEnter");
			first.SendMessage("OnMouseOver");
			first.SendMessage("OnMouseDown");
			foreach (GameObject go in path.Skip(1))
			{
				Step(1f / 30f);
				first.SendMessage("OnMouseDrag");
				if (go != last) { last.SendMessage("OnMouseExit"); go.SendMessage("OnMouseEnter"); }
				go.SendMessage("OnMouseOver");
				last = go;
			}
			Input.SetMouseButton(0, false);
			first.SendMessage("OnMouseUp");
			if (last == first) first.SendMessage("OnMouseUpAsButton");
			last.SendMessage("OnMouseExit");
		}

		// Sends OnApplicationPause(paused) to every active behaviour.
		public static void Pause(bool paused)
		{
			foreach (GameObject go in Scene.AllInScene())
				if (go.activeInHierarchy)
					foreach (Component c in go.mComponents.ToArray())
						if (c is MonoBehaviour mb && !mb.mDestroyed && mb.mAwoken) Scene.Invoke(mb, "OnApplicationPause", paused, true);
		}
	}

	public sealed class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { deltaTime = time = realtimeSinceStartup = unscaledDeltaTime = 0f; frameCount = 0; timeScale = 1f; }
	}
}

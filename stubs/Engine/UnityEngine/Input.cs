// Stand-in for the Unity engine's Input (UnityEngine): there is no touch screen, so touchCount is 0; the mouse
// position, keys and mouse buttons are state that the host or a test sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281, F1 = 282,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6, JoystickButton0 = 330
	}

	public sealed class Input
	{
		static readonly Dictionary<KeyCode, int> sKeys = new Dictionary<KeyCode, int>();
		static readonly Dictionary<KeyCode, int> sReleased = new Dictionary<KeyCode, int>();

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		// Presses or releases a key or mouse button; a press counts as "down" during the next frame.
		public static void SetKey(KeyCode key, bool pressed)
		{
			lock (sKeys)
			{
				if (pressed) { if (!sKeys.ContainsKey(key)) sKeys[key] = Time.frameCount + 1; }
				else if (sKeys.Remove(key)) sReleased[key] = Time.frameCount + 1;
			}
		}
		public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }
		internal static void Reset() { lock (sKeys) { sKeys.Clear(); sReleased.Clear(); } mousePosition = Vector3.zero; }

		public static bool GetKey(KeyCode key) { lock (sKeys) return sKeys.ContainsKey(key); }
		public static bool GetKeyDown(KeyCode key) { lock (sKeys) return sKeys.TryGetValue(key, out int f) && f == Time.frameCount; }
		public static bool GetKeyUp(KeyCode key) { lock (sKeys) return sReleased.TryGetValue(key, out int f) && f == Time.frameCount; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
	}
}

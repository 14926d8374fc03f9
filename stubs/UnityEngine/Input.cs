// Stand-in for UnityEngine.Input and KeyCode: keys pressed by the host read as down for one frame; no mouse.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		/// <summary>
		/// GetKey is true only in the frame a key goes down here, unlike Unity, where it stays true
		/// while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) => down.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool anyKey => down.Count > 0;
		public static bool GetMouseButton(int button) => false;
		public static Vector3 mousePosition => Vector3.zero;
		public static string[] GetJoystickNames() => new string[0];

		internal static void NextFrame()
		{
			up.Clear();
			up.UnionWith(down);
			down.Clear();
			down.UnionWith(pressed);
			up.ExceptWith(down);
			pressed.Clear();
		}

		internal static void Reset() { pressed.Clear(); down.Clear(); up.Clear(); }
	}

	public struct Touch { }

	public enum KeyCode
	{
		None = 0, Tab = 9, Return = 13, Escape = 27, Space = 32,
		C = 99, P = 112, X = 120, Z = 122,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightControl = 305, LeftAlt = 308,
		JoystickButton0 = 330, Joystick1Button0 = 350, Joystick2Button0 = 370, Joystick3Button0 = 390, Joystick4Button0 = 410,
		Joystick5Button0 = 430, Joystick6Button0 = 450, Joystick7Button0 = 470, Joystick8Button0 = 490
	}
}

// Stand-in for the Unity engine's input and camera: the host feeds keys and the mouse each frame;
// mouse button 0 also stands for a single touch.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Escape, Space, Return, LeftArrow, RightArrow, UpArrow, DownArrow, LeftControl, RightControl, LeftShift,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
		static bool[] buttons = new bool[3];
		static bool[] buttonsBefore = new bool[3];
		static Vector3 mouseBefore;
		static Touch[] frameTouches = new Touch[0];

		public static Vector3 mousePosition;
		public static bool multiTouchEnabled = true;

		public static void SetKey(KeyCode key, bool held)
		{
			if (held) { keys.Add(key); } else { keys.Remove(key); }
		}

		public static void SetMouseButton(int button, bool held) { buttons[button] = held; }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && keysBefore.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !buttonsBefore[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && buttonsBefore[button]; }

		public static Touch[] touches { get { return frameTouches; } }

		public static float GetAxis(string axisName)
		{
			// Gives the raw pixel change of the mouse since the last frame, where Unity scales it
			// by the axis sensitivity; any other axis name gives 0 here, while Unity throws for an
			// axis that is not set up.
			if (axisName == "Mouse X") { return mousePosition.x - mouseBefore.x; }
			if (axisName == "Mouse Y") { return mousePosition.y - mouseBefore.y; }
			return 0;
		}

		internal static void BeginFrame()
		{
			var list = new List<Touch>();
			Touch touch = new Touch { position = mousePosition };
			if (GetMouseButtonDown(0)) { touch.phase = TouchPhase.Began; list.Add(touch); }
			else if (GetMouseButtonUp(0)) { touch.phase = TouchPhase.Ended; list.Add(touch); }
			else if (buttons[0]) { touch.phase = mousePosition != mouseBefore ? TouchPhase.Moved : TouchPhase.Stationary; list.Add(touch); }
			frameTouches = list.ToArray();
		}

		internal static void EndFrame()
		{
			keysBefore = new HashSet<KeyCode>(keys);
			buttonsBefore = (bool[])buttons.Clone();
			mouseBefore = mousePosition;
		}

		internal static void Reset()
		{
			keys.Clear();
			keysBefore.Clear();
			buttons = new bool[3];
			buttonsBefore = new bool[3];
			mousePosition = mouseBefore = Vector3.zero;
			frameTouches = new Touch[0];
		}
	}

	// An orthographic camera: orthographicSize is half the screen height in world units.
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects) {
					// The enabled flag is not checked here, unlike Unity, which skips disabled
					// cameras when finding the main one.
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) { return go.GetComponent<Camera>(); }
				}
				return null;
			}
		}

		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

		/// <summary>
		/// Camera rotation and the orthographic flag are ignored: this always maps as an unrotated
		/// orthographic view, unlike Unity, which also handles perspective and rotated cameras.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (point.x - Screen.width / 2f) * UnitsPerPixel, p.y + (point.y - Screen.height / 2f) * UnitsPerPixel, p.z + point.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 point)
		{
			return ScreenToWorldPoint(new Vector3(point.x * Screen.width, point.y * Screen.height, point.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 p = transform.position;
			return new Vector3((point.x - p.x) / UnitsPerPixel + Screen.width / 2f, (point.y - p.y) / UnitsPerPixel + Screen.height / 2f, point.z - p.z);
		}
	}
}

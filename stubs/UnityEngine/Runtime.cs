// Plain stand-in of the Unity engine: Time, Input, Screen, Application, Debug, GUI and Gizmos.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double ms_Time;
		internal static double ms_LevelTime;

		public static float time { get { return (float)ms_Time; } }
		/// <summary>
		/// Fixed at timeScale / 30 in this stub, e.g. 1/30 s at scale 1, unlike Unity, which
		/// reports the measured time of the last frame.
		/// </summary>
		public static float deltaTime { get { return timeScale / 30f; } }
		public static float timeSinceLevelLoad { get { return (float)ms_LevelTime; } }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Input
	{
		internal static bool ms_Pointing;
		internal static bool ms_Down;
		internal static bool ms_Held;
		internal static Vector3 ms_Pointer;
		internal static List<KeyCode> ms_Keys = new List<KeyCode>();

		public static bool anyKey { get { return ms_Held || ms_Keys.Count > 0; } }

		public static Vector3 mousePosition
		{
			get
			{
				if (!ms_Pointing || Camera.main == null)
					return Vector3.zero;
				Vector3 point = Camera.main.WorldToScreenPoint(ms_Pointer);
				return new Vector3(point.x, point.y, 0f);
			}
		}

		public static bool GetMouseButtonDown(int pButton)
		{
			return pButton == 0 && ms_Down;
		}

		public static bool GetMouseButton(int pButton)
		{
			return pButton == 0 && ms_Held;
		}

		public static bool GetKeyDown(KeyCode pKey)
		{
			return ms_Keys.Contains(pKey);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 in this stub, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static int sleepTimeout { get; set; }
	}

	public static class Application
	{
		static string ms_DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".supershuffle");
		internal static int ms_PendingLevel = -1;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static int loadedLevel { get; internal set; }

		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(ms_DataPath); return ms_DataPath; }
			set { ms_DataPath = value; }
		}

		public static void LoadLevel(int pIndex)
		{
			ms_PendingLevel = pIndex;
		}

		public static void OpenURL(string pUrl)
		{
			Engine.Print("URL: " + pUrl);
		}

		public static void ExternalEval(string pScript)
		{
			Engine.Print("Eval: " + pScript);
		}
	}

	public static class Debug
	{
		public static void Log(object pMessage)
		{
			Engine.Print("Log: " + pMessage);
		}

		public static void LogWarning(object pMessage)
		{
			Engine.Print("Warning: " + pMessage);
		}

		public static void LogError(object pMessage)
		{
			Engine.Print("Error: " + pMessage);
		}
	}

	public static class GUI
	{
		public static bool Button(Rect pPosition, string pText)
		{
			Engine.ms_Gui.Add(new KeyValuePair<Rect, string>(pPosition, pText));
			return Engine.ms_GuiPress.HasValue && pPosition.Contains(Engine.ms_GuiPress.Value);
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		/// <summary>
		/// The three draw methods do nothing in this stub.
		/// </summary>
		public static void DrawLine(Vector3 pFrom, Vector3 pTo)
		{
		}

		public static void DrawWireSphere(Vector3 pCenter, float pRadius)
		{
		}

		public static void DrawWireCube(Vector3 pCenter, Vector3 pSize)
		{
		}
	}
}

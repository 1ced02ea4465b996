// Plain stand-in of the Unity engine: the enums and constants the game uses (KeyCode, RuntimePlatform, text layout, SleepTimeout).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Alpha7 = 55,
		F5 = 286,
		F6 = 287
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum TextAlignment
	{
		Left,
		Center,
		Right
	}

	public enum TextAnchor
	{
		MiddleCenter,
		MiddleRight
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}

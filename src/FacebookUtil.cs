/*
 * Tells whether the app runs in the Mac or Windows web player.
 */
using UnityEngine;

public static class FacebookUtil
{
	public static bool isWebplayer()
	{
		return Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer;
	}
}

// Plain stand-in of the Facebook SDK: never logged in, a login fails unless a test's own call names a user; Feed and Canvas.SetResolution are printed.
using System.Collections.Generic;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Text { get; private set; }

	public FBResult(string pText)
	{
		Text = pText;
	}
}

public class FBScreen
{
	public class Layout
	{
	}

	public static Layout CenterHorizontal()
	{
		return new Layout();
	}

	public static Layout CenterVertical()
	{
		return new Layout();
	}
}

public static class FB
{
	// Test hook: the user a test's own call logs in at the next FB.Login; null: the login fails.
	public static string TestUserId;

	static bool ms_LoggedIn;

	public static bool IsLoggedIn
	{
		get { return ms_LoggedIn; }
	}

	public static string UserId
	{
		get { return ms_LoggedIn ? TestUserId : string.Empty; }
	}

	public static void Login(string pScope, FacebookDelegate pCallback)
	{
		ms_LoggedIn = TestUserId != null;
		Engine.Print("Facebook: login " + pScope + (ms_LoggedIn ? ": " + TestUserId : ": refused"));
		// The callback runs before Login returns, unlike the SDK, whose callback comes after its
		// login dialog.
		pCallback(new FBResult(ms_LoggedIn ? "{\"user_id\":\"" + TestUserId + "\"}" : "{\"error\":\"login refused\"}"));
	}

	public static void Logout()
	{
		ms_LoggedIn = false;
	}

	public static void API(string pQuery, FacebookDelegate pCallback)
	{
		Engine.Print("Facebook: API " + pQuery);
		// Every query gets an empty data list and no Graph API request is made, unlike the SDK.
		pCallback(new FBResult(ms_LoggedIn ? "{\"data\":[]}" : "{\"error\":\"not logged in\"}"));
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		Engine.Print("Facebook: Feed " + linkName + " / " + linkCaption + " / " + linkDescription);
		if (callback != null)
		{
			callback(new FBResult(ms_LoggedIn ? "{\"id\":\"post\"}" : "{\"error\":\"not logged in\"}"));
		}
	}

	public static class Canvas
	{
		public static void SetResolution(int pWidth, int pHeight, bool pFullscreen, int pPreferredRefreshRate = 0, params FBScreen.Layout[] pLayoutParams)
		{
			Engine.Print("Facebook: SetResolution " + pWidth + "x" + pHeight + (pFullscreen ? " fullscreen" : string.Empty));
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays a scene through the host's scene table and the engine stand-in, as a player would.
public static class Play
{
	/// <summary>
	/// Every line the engine prints, cleared by each Scene.
	/// </summary>
	public static List<string> Lines = new List<string>();

	// A fresh start of scene pIndex on the save in pData (a new empty folder when null).
	public static void Scene(int pIndex, string pData = null, RuntimePlatform pPlatform = RuntimePlatform.Android)
	{
		// The engine is reset before Print is bound, so its Print ends up pointing at Lines.
		Engine.Reset();
		Lines.Clear();
		Engine.Print = Lines.Add;
		Application.platform = pPlatform;
		// A null pData gives a new empty folder, and so a new save.
		Application.persistentDataPath = pData ?? NewFolder();
		IAP.TestPaidSkus.Clear();
		IAP.androidPurchasedItems.Clear();
		FB.TestUserId = null;
		FB.Logout();
		SaveDataHandler.ServerURL = string.Empty;
		LevelDataHandler.IsChallengeLevel = false;
		Array.Clear(GlobalStaticData.BoostersActive);
		// _IsViewingMap is private and static, so it outlives scene loads. It is put back to false
		// for each start.
		typeof(MainMenuManager3D).GetField("_IsViewingMap", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Engine.SceneTable = Scenes.Build;
		Engine.LoadScene(pIndex);
		Engine.Wait(1);
	}

	public static string NewFolder()
	{
		// The "N" format gives 32 hex digits without hyphens, so each call makes its own folder.
		string folder = Path.Combine(Path.GetTempPath(), "supershuffle-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	public static GameObject Find(string pName)
	{
		GameObject obj = Engine.Find(pName);
		// A missing or inactive object fails the test here rather than later.
		Assert.True(obj != null, "no active object " + pName);
		return obj;
	}

	public static void Click(string pName, float pWait = 1)
	{
		Engine.Touch(Find(pName));
		Engine.Wait(pWait);
	}

	public static string Text(string pName)
	{
		return Program.TextOf(Find(pName));
	}

	// A menu screen is on screen when its container stands at 0,0,0.
	public static bool Shown(string pContainer)
	{
		// pContainer must name an object that exists, active or not.
		GameObject obj = Engine.AllObjects.Find(o => o.name == pContainer);
		return obj.transform.localPosition == Vector3.zero;
	}

	public static bool Printed(string pLine)
	{
		return Lines.Contains(pLine);
	}

	public static void NoExceptions()
	{
		Assert.DoesNotContain(Lines, l => l.Contains("Exception"));
	}
}

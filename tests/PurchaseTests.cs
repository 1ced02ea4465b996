/*
 * Tests purchases, restore and Facebook sign-in from the main menu, with outcomes chosen through
 * IAP.TestPaidSkus, IAP.androidPurchasedItems and FB.TestUserId. Server builds a save with
 * MapTests.Save, copies its SaveData.json into a per-user folder and returns a file URL. Tests
 * assign that URL to SaveDataHandler.ServerURL after Play.Scene, because Scene clears it. Buy
 * marks a SKU paid or not, taps the button, waits for the store's log line, checks the result text
 * and dismisses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Purchases, restore and Facebook sign-in in the main menu (scene 0).
public class PurchaseTests
{
	// A save server folder holding user u1's save, as made by pChange.
	static string Server(Action<SaveData> pChange)
	{
		string server = Play.NewFolder();
		Directory.CreateDirectory(Path.Combine(server, "u1"));
		// The file goes only under u1, so only user id u1 finds a cloud save; any other id, such
		// as u2 later, finds none.
		File.Copy(Path.Combine(MapTests.Save(pChange), "SaveData.json"), Path.Combine(server, "u1", "SaveData.json"));
		return "file://" + server + "/";
	}

	static void Buy(string pButton, string pSku, bool pPaid)
	{
		if (pPaid)
			IAP.TestPaidSkus.Add(pSku);
		Play.Click(pButton, 0);
		// The click uses no wait. The loop then steps one frame at a time until this SKU's Store
		// line appears or 90 frames pass; if the line never comes, the result-text check below
		// fails.
		for (int i = 0; i < 90 && !Play.Printed("Store: " + pSku + (pPaid ? " paid" : " unpaid")); i++)
			Engine.Frame();
		Assert.Equal(pPaid ? "PURCHASE SUCCESSFUL" : "PURCHASE FAILED", Play.Text("_Text"));
		Play.Click("IAPContinueButton");
	}

	[Theory]
	[InlineData(null)]
	[InlineData("u1")]
	public void SocialConnectLogsInAndLoadsTheCloudSave(string pUser)
	{
		// The cloud save holds one completed level and the local save none. So the level count and
		// a playable Level_2 show whether the cloud save loaded. A null user id leaves the connect
		// button in place.
		string server = Server(d => MapTests.Done(d.Levels, 1));
		Play.Scene(0);
		// Set after Play.Scene, since Scene resets it to empty.
		SaveDataHandler.ServerURL = server;
		FB.TestUserId = pUser;
		Play.Click("_SocialButton");
		Play.Click("_SocialConnectButton");
		Assert.Equal(pUser != null, Engine.Find("_ConnectedToFacebook") != null);
		Assert.Equal(pUser == null, Engine.Find("_SocialConnectButton") != null);
		Assert.Equal(pUser == null ? 0 : 1, SaveDataHandler.Data.Levels.Count);
		Assert.Equal(pUser != null, Play.Find("Level_2").GetComponent<LevelNode>().IsPlayable);
		Play.NoExceptions();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RestoreUnlocksOwnedAreas(bool pOwned)
	{
		Play.Scene(0);
		if (pOwned)
			IAP.androidPurchasedItems.Add(new GooglePurchase("area_unlock_2"));
		Play.Click("_RestoreButton", 2);
		Assert.Equal(2, Play.Lines.FindAll(l => l == "Scene: 0").Count);
		List<LevelCompletedData> levels = SaveDataHandler.Data.Levels;
		// Each record is paired with the level data at its list index, so it only counts when
		// record i holds level i's BronzeScore.
		Assert.Equal(pOwned ? 30 : 0, levels.FindAll(l => l.Completed && l.Stars == 1 && l.Points == LevelDataHandler.LevelData[levels.IndexOf(l)].BronzeScore).Count);
		Assert.Equal(pOwned, MapManager.Instance.IsAreaPlayable(2));
		Assert.Equal(pOwned ? 2 : 0, (int)SaveDataHandler.Data.Hash["STARUNLOCKPROGRESS"]);
		Play.NoExceptions();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BoosterPurchaseAddsThreeOnlyWhenPaid(bool pPaid)
	{
		Play.Scene(0, MapTests.Save(d => d.BoosterCounters[4] = 0));
		Play.Click("_PlayButton", 2);
		Play.Click("Level_1", 2);
		Play.Click("_Booster1Button");
		Assert.True(Play.Shown("_BoosterPurchaseContainer"));
		Assert.Equal("LEVEL TESLA", Play.Text("_BoosterPurchaseName"));
		// Slot 4 at 0 turns the first pre-level button into a purchase of three. When unpaid, the
		// count stays 0, the label shows +, and the level screen is not shown.
		Assert.Equal("X3: USD 0.99", Play.Text("_BoosterPurchaseText"));
		Buy("_BoosterPurchaseButton", "preleveltesla_6", pPaid);
		Assert.Equal(pPaid ? 3 : 0, SaveDataHandler.Data.BoosterCounters[4]);
		Assert.Equal(pPaid ? "3" : "+", Play.Find("_Booster1Button").GetComponent<BoosterButton>()._TextMesh.Text);
		Assert.Equal(pPaid, Play.Shown("_LevelSelectContainer"));
		Play.NoExceptions();
	}

	// Lives bought unpaid: the waiting screen's dots, other buttons ignored, the failure, continue.
	[Fact]
	public void WaitingScreenShowsDotsThenResultAndContinueHidesIt()
	{
		Play.Scene(0);
		Play.Click("_HeartButton");
		// The touch uses no wait, so the waiting text can be sampled each frame. Back is clicked
		// once a second dot state appears and must be ignored while processing.
		Engine.Touch(Play.Find("_Refill3Button"));
		HashSet<string> texts = new HashSet<string>();
		while (Play.Text("_Text").StartsWith("PLEASE WAIT"))
		{
			texts.Add(Play.Text("_Text"));
			if (texts.Count == 2)
				Play.Click("_BackButtons[0]", 0);
			Engine.Frame();
		}
		// The loop stops when the text no longer starts with PLEASE WAIT, by which point two or
		// three dot variants must have been seen.
		Assert.All(texts, t => Assert.Matches(@"^PLEASE WAIT\n\.{1,3}$", t));
		Assert.InRange(texts.Count, 2, 3);
		Engine.Wait(0.5f);
		Assert.True(Play.Shown("_LifeRefillContainer"));
		Assert.Equal("PURCHASE FAILED", Play.Text("_Text"));
		// The failure text is up while the screen still reports processing. Continue removes the
		// text, and lives stay 5 because nothing was paid.
		Assert.True(PurchaseWaitingScreen.Instance.IsProcessing);
		Play.Click("IAPContinueButton");
		Assert.Null(Engine.Find("_Text"));
		Assert.Equal("5", Play.Text("_HeartDisplay"));
		Play.Click("_BackButtons[0]");
		Assert.True(Play.Shown("_MainContainer"));
		Play.NoExceptions();
	}

	[Fact]
	public void PaidLivesAddFive()
	{
		Play.Scene(0);
		Play.Click("_HeartButton");
		// A paid lives_5 adds five to the default five.
		Buy("_Refill3Button", "lives_5", true);
		Assert.Equal("10", Play.Text("_HeartDisplay"));
		Assert.Equal(10, SaveDataHandler.Data.Lives);
		Play.NoExceptions();
	}

	[Theory]
	[InlineData(-10, "3", @"^(9:5\d|10:00)$")]
	[InlineData(1, "4", @"^(29:00|28:5\d)$")]
	[InlineData(31, "5", @"^$")]
	public void LifeComesBackEvery30Minutes(int pMinutesAgo, string pLives, string pTime)
	{
		// With 3 lives, the next life is due pMinutesAgo in the past. One minute ago gives 4 lives
		// and about 29 minutes to the next. Thirty-one minutes ago covers two returns, 3 to 5,
		// with an empty timer. The value -10 puts it ten minutes ahead, so 3 lives and about 10:00
		// remain.
		Play.Scene(0, MapTests.Save(d =>
		{
			d.Lives = 3;
			d.NextTimeTillLife = DateTime.Now.AddMinutes(-pMinutesAgo);
		}));
		Assert.Equal(pLives, Play.Text("_HeartDisplay"));
		Assert.Matches(pTime, Play.Text("_HeartTimeDisplay"));
		Play.NoExceptions();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AreaUnlockOpensTheNextAreaOnlyWhenPaid(bool pPaid)
	{
		// With area 1 done, Hinge_0 leads to unlock now. A paid area_unlock_1 reloads scene 0
		// once, opens lock 0 and makes level 16 playable, while unpaid leaves everything as it
		// was.
		Play.Scene(0, MapTests.Save(d => MapTests.Done(d.Levels, 15)));
		Play.Click("_PlayButton", 2);
		Play.Click("Hinge_0", 2);
		Play.Click("_UnlockLevelsNowButton");
		Assert.True(Play.Shown("_AreaUnlockContainer"));
		Buy("_UnlockAreaPurchaseButton", "area_unlock_1", pPaid);
		Assert.Equal(pPaid ? 2 : 1, Play.Lines.FindAll(l => l == "Scene: 0").Count);
		Assert.Equal(pPaid, MapManager.Instance.IsLockOpen(0));
		Assert.Equal(pPaid, Play.Find("Level_16").GetComponent<LevelNode>().IsPlayable);
		Play.NoExceptions();
	}

	[Fact]
	public void WebPlayerBootsWithFacebookPricesAndPlayAsksForLogin()
	{
		// The cloud save for u1 has 4 lives, so the heart display tells which save is in use.
		string server = Server(d => d.Lives = 4);
		Play.Scene(0, null, RuntimePlatform.WindowsWebPlayer);
		SaveDataHandler.ServerURL = server;
		// On the web player, boot sets the Facebook resolution and loads the background image. It
		// hides social and restore, starts no store, and notes that purchases are valid only on
		// Facebook.
		Assert.True(Play.Printed("Facebook: SetResolution 960x640"));
		Assert.Contains(Play.Lines, l => l.Contains("SS_Background.jpg"));
		Assert.Null(Engine.Find("_SocialButton"));
		Assert.Null(Engine.Find("_RestoreButton"));
		Assert.DoesNotContain(Play.Lines, l => l.StartsWith("Store:"));
		Assert.Equal("USD 1.99", Play.Text("_Refill3PurchaseText"));
		Assert.Equal("PURCHASES ARE ONLY VALID ON FACEBOOK", Play.Text("_PurchaseOnlyThisDeviceTexts[0]"));
		// With no user id the login is refused and the map stays off. With u1, the second Play
		// click signs in, loads the cloud save and opens the map.
		Play.Click("_PlayButton", 2);
		Assert.True(Play.Printed("Facebook: login user_about_me: refused"));
		Assert.False(UnityEngine.Object.FindObjectOfType<MapCamera>().camera.enabled);
		FB.TestUserId = "u1";
		Play.Click("_PlayButton", 2);
		Assert.True(UnityEngine.Object.FindObjectOfType<MapCamera>().camera.enabled);
		Assert.NotNull(Engine.Find("_ConnectedToFacebook"));
		Assert.Equal("4", Play.Text("_HeartDisplay"));

		// a user with no save on the server plays on with the local one
		Play.Scene(0, null, RuntimePlatform.WindowsWebPlayer);
		SaveDataHandler.ServerURL = server;
		FB.TestUserId = "u2";
		Play.Click("_PlayButton", 2);
		Assert.Equal("5", Play.Text("_HeartDisplay"));
		Play.NoExceptions();
	}
}

/*
 * Plays the main menu in scene 0 through Play and asserts on screens, labels, sounds and saved
 * data. Screen picks the shown menu by the same rule as Play.Shown, a container at the origin, but
 * searches all active containers. Clicks runs a space-separated path with a two-unit wait after
 * each click. Saves come from MapTests.Save and Done. The settings tests reuse one folder across
 * two loads to show that a choice survives a restart.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The main menu's jobs (scene 0), played through.
public class MenuTests
{
	// The menu screen on screen ("" when none: the map or the game)
	static string Screen()
	{
		// Find takes the first match in AllObjects order, so if two containers both sit at the
		// origin, the earlier one wins.
		GameObject shown = Engine.AllObjects.Find(o => o.name.EndsWith("Container") && o.transform.localPosition == Vector3.zero && Program.IsActive(o));
		return shown == null ? string.Empty : shown.name;
	}

	static void Clicks(string pNames)
	{
		// Empty entries are dropped, so an empty path clicks nothing and doubled spaces add no
		// clicks.
		foreach (string name in pNames.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			Play.Click(name, 2);
	}

	[Fact]
	public void BootShowsLivesLabelsPricesAndMap()
	{
		// With no folder given, a new one is used, so every default shows: 5 lives, music and
		// sounds on, and the menu track.
		Play.Scene(0);
		Assert.Equal("5", Play.Text("_HeartDisplay"));
		Assert.Equal("MUSIC ON", Play.Text("_MusicText"));
		Assert.Equal("SOUNDS ON", Play.Text("_SoundText"));
		Assert.Equal("USD 1.99", Play.Text("_Refill3PurchaseText"));
		Assert.True(Play.Printed("Sound: MenuTrack002"));
		// Level_45 exists before Play is touched, so the map nodes are built at boot. The restore
		// button is present on the default Android platform, and the web player test checks the
		// opposite.
		Assert.NotNull(Engine.Find("Level_45"));
		Assert.NotNull(Engine.Find("_RestoreButton"));
		Play.NoExceptions();
	}

	[Fact]
	public void MusicButtonFlipsTheSavedSettingLabelAndTrack()
	{
		// Both scene loads share this folder, so the second load reads the setting the first one
		// wrote.
		string data = Play.NewFolder();
		Play.Scene(0, data);
		// The menu manager's AudioSource plays the looping track, and music off shows as this
		// source being muted.
		AudioSource track = Object.FindObjectOfType<MainMenuManager3D>().GetComponent<AudioSource>();
		Assert.True(track.loop && !track.mute);
		Play.Click("_SettingsButton");
		Assert.Equal("_SettingsContainer", Screen());
		Play.Click("_MusicButton");
		Assert.Equal("MUSIC OFF", Play.Text("_MusicText"));
		Assert.True(track.mute);
		Play.Scene(0, data);
		Assert.Equal("MUSIC OFF", Play.Text("_MusicText"));
		// The reload builds new objects, so the track is fetched again rather than kept from the
		// first scene.
		track = Object.FindObjectOfType<MainMenuManager3D>().GetComponent<AudioSource>();
		Assert.True(track.mute);
		Play.Click("_MusicButton");
		Assert.Equal("MUSIC ON", Play.Text("_MusicText"));
		Assert.False(track.mute);
		Play.NoExceptions();
	}

	[Fact]
	public void SoundButtonSilencesEveryClick()
	{
		string data = Play.NewFolder();
		Play.Scene(0, data);
		Play.Click("_SettingsButton");
		Play.Click("_SoundButton");
		Assert.Equal("SOUNDS OFF", Play.Text("_SoundText"));
		// Sounds off comes from the saved setting here. The help and back clicks must then log no
		// SFX line, and after sound is turned back on the next click is heard.
		Play.Scene(0, data);
		Assert.Equal("SOUNDS OFF", Play.Text("_SoundText"));
		Play.Click("_SettingsButton");
		Play.Click("_HelpButton");
		Play.Click("_BackButtons[0]");
		Assert.DoesNotContain(Play.Lines, l => l.StartsWith("Sound: SFX"));
		Play.Click("_SoundButton");
		Assert.Equal("SOUNDS ON", Play.Text("_SoundText"));
		Play.Click("_HelpButton");
		Assert.True(Play.Printed("Sound: SFX_Button_Hit006"));
		Play.NoExceptions();
	}

	// The ends can not be passed by touch: previous is hidden on the first page, continue on the last.
	[Fact]
	public void HelpPagesThroughItsScreens()
	{
		Play.Scene(0);
		Play.Click("_SettingsButton");
		Play.Click("_HelpButton");
		Assert.Equal("_HelpContainer", Screen());
		string state = string.Empty;
		// Before each click, state records the index of the visible help page (-1 if none) and
		// which arrows exist: < for previous, > for continue. The walk goes page 0 with only
		// continue, page 1 with both, page 2 with only previous, then back to 1.
		foreach (string button in new[] { "_HelpContinueButton", "_HelpContinueButton", "_HelpPreviousButton", "_HelpPreviousButton" })
		{
			state += Array.FindIndex(new[] { 0, 1, 2 }, i => Engine.Find("_HelpScreens[" + i + "]") != null)
				+ (Engine.Find("_HelpPreviousButton") != null ? "<" : "") + (Engine.Find("_HelpContinueButton") != null ? ">" : "") + " ";
			Play.Click(button);
		}
		Assert.Equal("0> 1<> 2< 1<> ", state);
		// The last previous click returns to page 0, so previous is hidden again. Escape then
		// leaves help for settings, not for the main menu.
		Assert.Null(Engine.Find("_HelpPreviousButton"));
		Engine.PressKey(KeyCode.Escape);
		Engine.Wait(1);
		Assert.Equal("_SettingsContainer", Screen());
		Play.NoExceptions();
	}

	[Fact]
	public void AboutOpensTheStudioURL()
	{
		Play.Scene(0);
		Play.Click("_SettingsButton");
		Play.Click("_AboutButton");
		Assert.Equal("_AboutContainer", Screen());
		Play.Click("_AboutURLButton");
		// Opening the about link is checked through the logged URL line.
		Assert.True(Play.Printed("URL: http://www.studio.example"));
		Play.NoExceptions();
	}

	[Fact]
	public void PreLevelBoosterLockedShowsTheLockOwnedToggles()
	{
		// Slot 5 holds 2, so the second pre-level button is owned. Slot 4 keeps its default, which
		// makes the first button open the lock screen; the purchase tests set it to 0 to get the
		// purchase screen instead.
		Play.Scene(0, MapTests.Save(d => d.BoosterCounters[5] = 2));
		Clicks("_PlayButton Level_1 _Booster1Button");
		Assert.Equal("_BoosterLockContainer", Screen());
		Assert.Equal(4, Play.Find("_BoosterLockBoosterObject").GetComponent<BoosterButton>().BoosterID);
		Assert.NotNull(Engine.Find("_BoosterLockLocked"));
		Assert.Null(Engine.Find("_BoosterLockUnlocked"));
		Play.Click("_BackButtons[0]");
		Assert.Equal("_LevelSelectContainer", Screen());
		BoosterButton owned = Play.Find("_Booster2Button").GetComponent<BoosterButton>();
		Assert.Equal("2", owned._TextMesh.Text);
		Assert.False(owned._ToggledObject.activeSelf);
		// Each click flips Toggled, the highlight object and the BoostersActive flag for the same
		// ID together. The second click clears all three, and the level screen stays.
		Play.Click("_Booster2Button");
		Assert.True(owned.Toggled && owned._ToggledObject.activeSelf && GlobalStaticData.BoostersActive[5]);
		Play.Click("_Booster2Button");
		Assert.False(owned.Toggled || owned._ToggledObject.activeSelf || GlobalStaticData.BoostersActive[5]);
		Assert.Equal("_LevelSelectContainer", Screen());
		Play.NoExceptions();
	}

	[Theory]
	[InlineData(5)]
	[InlineData(0)]
	public void PlayLevelLoadsTheLevelOnlyWithLives(int pLives)
	{
		// NextTimeTillLife ten minutes ahead means no life returns during the test, so a count of
		// zero stays zero.
		Play.Scene(0, MapTests.Save(d =>
		{
			d.Lives = pLives;
			d.NextTimeTillLife = DateTime.Now.AddMinutes(10);
		}));
		Clicks("_PlayButton Level_1 _PlayLevelButton");
		// With lives, Play loads scene 1 and a GameBuilder appears. With none, the out-of-lives
		// screen shows and no scene loads. Either way the saved count is unchanged at this point.
		Assert.Equal(pLives > 0, Play.Printed("Scene: 1"));
		Assert.Equal(pLives > 0, Object.FindObjectOfType<GameBuilder>() != null);
		Assert.Equal(pLives > 0 ? "" : "_OutOfLivesContainer", Screen());
		Assert.Equal(pLives, SaveDataHandler.Data.Lives);
		Play.NoExceptions();
	}

	[Fact]
	public void BackButtonsAndEscapeWalkBack()
	{
		Play.Scene(0);
		Play.Click("_SettingsButton");
		Play.Click("_SocialButton");
		Play.Click("_BackButtons[1]");
		Assert.Equal("_SettingsContainer", Screen());
		// From settings, Escape goes to the main menu. A second Escape stays there and reloads
		// nothing, so only the boot's Scene: 0 line is logged.
		Engine.PressKey(KeyCode.Escape);
		Engine.Wait(1);
		Assert.Equal("_MainContainer", Screen());
		Engine.PressKey(KeyCode.Escape);
		Engine.Wait(1);
		Assert.Equal("_MainContainer", Screen());
		Assert.Single(Play.Lines.FindAll(l => l == "Scene: 0"));
		Play.NoExceptions();
	}

	[Fact]
	public void FifteenStarsUnlockTheNextBoosterThenARandomOne()
	{
		Play.Scene(0);
		RewardManager reward = Object.FindObjectOfType<RewardManager>();
		// A meter of 13 plus 3 stars passes 15. Slot 0 gets 3 at once while the display counts up,
		// then the chest opens with LASER. The leftover star shows 1/15 after the award (13 + 3 -
		// 15 = 1).
		SaveDataHandler.Data.Hash["STARMETER"] = 13;
		reward.AddStars(3, 3);
		Assert.Equal(3, SaveDataHandler.Data.BoosterCounters[0]);
		Engine.Wait(0.6f);
		Assert.Equal("14/15", reward._Display.Text);
		Engine.Wait(1);
		Assert.Equal("15/15", reward._Display.Text);
		Engine.Wait(3);
		Assert.True(Play.Printed("Sound: SFX_Chest_Open001"));
		Assert.Equal("UNLOCKED\nLASER", reward._AwardDisplay.Text);
		Engine.Wait(3);
		Assert.Equal("1/15", reward._Display.Text);
		Engine.Wait(3);
		Assert.False(reward._AwardDisplay.gameObject.activeSelf);

		// With STARUNLOCKPROGRESS at 3, the award is one random booster among the first three
		// slots. 14 plus 1 reaches 15 exactly, leaving the meter at 0.
		SaveDataHandler.Data.Hash["STARUNLOCKPROGRESS"] = 3;
		SaveDataHandler.Data.Hash["STARMETER"] = 14;
		SaveDataHandler.Data.BoosterCounters[1] = SaveDataHandler.Data.BoosterCounters[2] = 3;
		int[] before = (int[])SaveDataHandler.Data.BoosterCounters.Clone();
		reward.AddStars(1, 1);
		// Gains are measured per slot against the copy taken before. Exactly one slot must rise,
		// by one, and its index picks the name the award must show.
		int[] gained = before.Select((b, i) => SaveDataHandler.Data.BoosterCounters[i] - b).ToArray();
		Assert.Equal(1, gained.Sum());
		Assert.Equal(new[] { "LASER", "BOMB", "TESLA" }[Array.IndexOf(gained, 1)], reward._AwardDisplay.Text);
		Assert.Equal(0, (int)SaveDataHandler.Data.Hash["STARMETER"]);
		Play.NoExceptions();
	}

	// BackFunction from the lives and map screens (settings, help, social, about: above), by Escape: the screen it leads to ("" the map)
	[Theory]
	[InlineData(5, "_HeartButton", "_MainContainer")]
	[InlineData(0, "_HeartButton", "_MainContainer")]
	[InlineData(5, "_PlayButton", "_MainContainer")]
	[InlineData(5, "_PlayButton Level_1", "")]
	[InlineData(5, "_PlayButton Level_1 _Booster1Button", "_LevelSelectContainer")]
	[InlineData(5, "_PlayButton Level_1 _Booster2Button", "_LevelSelectContainer")]
	[InlineData(5, "_PlayButton Level_1 _LevelSelectGoalButton", "_LevelSelectContainer")]
	[InlineData(0, "_PlayButton Level_1 _PlayLevelButton", "")]
	[InlineData(5, "_PlayButton _HeartButton", "")]
	[InlineData(5, "_PlayButton Hinge_0", "")]
	[InlineData(5, "_PlayButton Hinge_0 _UnlockLevelsChallengeButton", "")]
	public void EscapeGoesBackAsBackFunctionSays(int pLives, string pClicks, string pBack)
	{
		// Fifteen levels done makes Hinge_0 usable, and slot 4 at 0 makes the first booster button
		// open the purchase screen. A future NextTimeTillLife keeps the heart count fixed.
		Play.Scene(0, MapTests.Save(d =>
		{
			MapTests.Done(d.Levels, 15);
			d.BoosterCounters[4] = 0;
			d.Lives = pLives;
			d.NextTimeTillLife = DateTime.Now.AddMinutes(10);
		}));
		Clicks(pClicks);
		// The map camera must be on exactly when the path entered the map past the Play button
		// alone. Example: _PlayButton then Escape gives the main menu with the camera off, while
		// _PlayButton Level_1 gives the map ("") with it on. No row may load a scene beyond boot.
		Engine.PressKey(KeyCode.Escape);
		Engine.Wait(2);
		Assert.Equal(pBack, Screen());
		Assert.Equal(pClicks.StartsWith("_PlayButton") && pClicks != "_PlayButton", Object.FindObjectOfType<MapCamera>().camera.enabled);
		Assert.Single(Play.Lines.FindAll(l => l.StartsWith("Scene:")));
		Play.NoExceptions();
	}

	// The goal lines of the intro: texts, then where each line and the score line went (indexes of their first places)
	[Theory]
	[InlineData(1, "TARGET SCORE: 210||", "", "1", "")]
	[InlineData(0, "9 ||", "TARGET SCORE: 120", "1 2", "Diamond001")]
	[InlineData(8, "6 COMBOS OF 3|4 |", "TARGET SCORE: 210", "01 2", "Unused1 Cube001")]
	[InlineData(20, "TARGET SCORE: 820|14 |19 COMBOS OF 3", "", "012", "Cone001 Unused1")]
	public void IntroGoalLinesFollowTheLevel(int pLevel, string pTexts, string pScore, string pPlaces, string pObjects)
	{
		Play.Scene(0);
		MainMenuManager3D menu = Object.FindObjectOfType<MainMenuManager3D>();
		Transform[] lines = { menu._LevelIntroGoalsTexts[0].transform, menu._LevelIntroGoalsTexts[1].transform, menu._LevelIntroGoalsTexts[2].transform, menu._LevelIntroGoalsTextScore.transform };
		Vector3[] places = lines.Select(l => l.localPosition).ToArray();
		// The intro is filled for another level first, so the check also shows the lines leave
		// that earlier layout.
		menu.UpdateLevelIntroContainer(2);
		menu.UpdateLevelIntroContainer(pLevel);
		Engine.Frame();
		Assert.Equal(pTexts, string.Join("|", menu._LevelIntroGoalsTexts.Select(t => t.Text)));
		Assert.Equal(pScore, menu._LevelIntroGoalsTextScore.Text);
		string[] expected = pPlaces.Split(' ');
		for (int i = 0; i < expected[0].Length; i++)
			Assert.Equal(places[expected[0][i] - '0'], lines[i].localPosition);
		if (expected.Length > 1)
			Assert.Equal(places[expected[1][0] - '0'], lines[3].localPosition);
		// These are clones parented directly to each goal line, in line order, with the (Clone)
		// suffix stripped.
		Assert.Equal(pObjects, string.Join(" ", menu._LevelIntroGoalsTexts.SelectMany(t => Engine.AllObjects.FindAll(o => o.transform.parent == t.transform && o.name.EndsWith("(Clone)"))).Select(o => o.name.Replace("(Clone)", ""))));
		Play.NoExceptions();
	}

	// The challenge screen after pDone challenges won, the wait over: text/hinge texture of each ("open" when won)
	[Theory]
	[InlineData(1, "OK/open PLAY/_HingeLockedGreenTex LOCKED/_HingeLockedGreyTex")]
	[InlineData(2, "OK/open OK/open PLAY/_HingeLockedGreenTex")]
	public void ChallengeStatesFollowTheWonChallenges(int pDone, string pStates)
	{
		// Done adds won challenges directly and the test expects no wait. Won ones show OK with an
		// open hinge, the next shows PLAY on a green lock, and a later one shows LOCKED on grey.
		Play.Scene(0, MapTests.Save(d =>
		{
			MapTests.Done(d.Levels, 15);
			MapTests.Done(d.Challenges, pDone);
		}));
		Clicks("_PlayButton Hinge_0 _UnlockLevelsChallengeButton");
		MainMenuManager3D menu = Object.FindObjectOfType<MainMenuManager3D>();
		string states = string.Join(" ", new[] { 0, 1, 2 }.Select(i => menu._ChallengeLockedHingeTexts[i].Text + "/"
			+ (menu._ChallengeUnlockedHinges[i].activeSelf && !menu._ChallengeLockedHinges[i].activeSelf ? "open" : menu._ChallengeLockedHinges[i].renderer.material.mainTexture.name)));
		Assert.Equal(pStates, states);
		Assert.Equal(string.Empty, menu._ChallengeTimeLeft.Text);
		// The challenge right after the won ones is playable, and its intro is titled from 1.
		Play.Click("_Challenge" + (pDone + 1) + "Button");
		Assert.Equal("CHALLENGE " + (pDone + 1), Play.Text("_LevelSelectTitle"));
		Play.NoExceptions();
	}

	// HandleConsumableProductPurchase in a running level: moves, flips and time are used at once, other boosters add three
	[Theory]
	[InlineData(5, "movesbooster_6", 0, "25")]
	[InlineData(0, "laserbooster_6", 3, "15")]
	public void BoosterBoughtInALevel(int pPanel, string pSku, int pCount, string pLimit)
	{
		// The static id is set before loading because scene 1 builds the level from it. Slot 0 at
		// 0 makes the laser panel open the purchase screen.
		GameBuilder._StaticLevelId = 1;
		Play.Scene(1, MapTests.Save(d => d.BoosterCounters[0] = 0));
		BoosterButton button = Play.Find("_PanelBoosters[" + pPanel + "]").GetComponent<BoosterButton>();
		Play.Click(button.name);
		Assert.Equal("_BoosterPurchaseContainer", Screen());
		// Listing the SKU in TestPaidSkus before the buy click makes the purchase succeed.
		IAP.TestPaidSkus.Add(pSku);
		Play.Click("_BoosterPurchaseButton", 2);
		Play.Click("IAPContinueButton");
		Assert.True(Play.Printed("Sound: SFX_Menu_Pay001"));
		// Moves are applied at once, so their count stays 0 and the limit reads 25. The laser row
		// instead gains three while the limit stays 15.
		Assert.Equal(pCount, SaveDataHandler.Data.BoosterCounters[button.BoosterID]);
		Assert.Equal(pLimit, Play.Text("_LimitText"));
		Assert.Equal("", Screen());
		Play.NoExceptions();
	}
}

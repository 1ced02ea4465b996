/*
 * Drives the map in scene 0 from saves built for each test and checks what the player sees. Save
 * points the data folder at a fresh directory, clears the save, lets the caller edit
 * SaveDataHandler.Data and writes it back, returning the folder that Play.Scene then loads. Done
 * appends completed records to a list inside such edits. Each test clicks through Play, reads
 * texts, textures and component state, and ends with Play.NoExceptions, so any logged exception
 * fails it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The map (scene 0): level nodes, the level intro, hinges and challenges.
public class MapTests
{
	// A save made for a test: a new save changed by pChange, in a new folder.
	internal static string Save(Action<SaveData> pChange)
	{
		// The folder is set first so that the clear, the edit and SaveSettings below all work in
		// this test's own folder. PurchaseTests copies SaveData.json from the returned path, which
		// relies on this.
		Application.persistentDataPath = Play.NewFolder();
		SaveDataHandler.ClearSaveData();
		// pChange runs on the live data after the clear, so it starts from a fresh save. It may
		// also call game code, as the won-challenge test does with CheckLevelResult.
		pChange(SaveDataHandler.Data);
		SaveDataHandler.SaveSettings();
		return Application.persistentDataPath;
	}

	/// <summary>
	/// All pCount records share the same points and stars, and a count of 0 leaves the list
	/// untouched. Fifteen on Levels finishes the first area, which makes level 16 the first open
	/// one in MapRulesFollowTheSave.
	/// </summary>
	internal static void Done(List<LevelCompletedData> pList, int pCount, int pPoints = 500, int pStars = 1)
	{
		for (int i = 0; i < pCount; i++)
			pList.Add(new LevelCompletedData(true, pPoints, pStars));
	}

	/// <summary>
	/// Stars are compared by texture name, such as _StarYellowTexture against _StarGreyTexture.
	/// </summary>
	static string Texture(string pName)
	{
		return Play.Find(pName).renderer.material.mainTexture.name;
	}

	/// <summary>
	/// The camera is looked up again on each read, so it belongs to the scene loaded last. Its
	/// enabled flag tells whether the map is in view.
	/// </summary>
	static MapCamera Map
	{
		get { return UnityEngine.Object.FindObjectOfType<MapCamera>(); }
	}

	[Fact]
	public void LevelNodeShowsIntroAndHomeReturnsToMenu()
	{
		// One record with 300 points and 2 stars gives level 1 its highscore and two yellow stars,
		// and leaves level 2 as the first open level with no highscore.
		Play.Scene(0, Save(d => d.Levels.Add(new LevelCompletedData(true, 300, 2))));
		Play.Click("_PlayButton", 2);
		Assert.True(Map.camera.enabled);
		// Level_3 and Hinge_0 are clicked with no extra wait and must open nothing. Level 3 lies
		// past the first open level and the first area is unfinished.
		Play.Click("Level_3");
		Play.Click("Hinge_0");
		Assert.False(Play.Shown("_LevelSelectContainer") || Play.Shown("_UnlockLevelsContainer"));
		Play.Click("Level_1", 2);
		Assert.True(Play.Shown("_LevelSelectContainer"));
		Assert.Equal("LEVEL 1", Play.Text("_LevelSelectTitle"));
		Assert.Equal("TARGET SCORE 120", Play.Text("_LevelSelectGoal"));
		Assert.Equal("HIGHSCORE: 300", Play.Text("_LevelSelectHighScore"));
		Assert.Equal("_StarYellowTexture _StarYellowTexture _StarGreyTexture", Texture("_LevelSelectStars[0]") + " " + Texture("_LevelSelectStars[1]") + " " + Texture("_LevelSelectStars[2]"));
		// Level 1's goal is a diamond count: the number sits in the first goal text, and its model
		// is cloned under that line.
		Assert.Equal("9 ", Play.Text("_LevelIntroGoalsTexts[0]"));
		Assert.Equal("TARGET SCORE: 120", Play.Text("_LevelIntroGoalsTextScore"));
		Assert.Equal("_LevelIntroGoalsTexts[0]", Play.Find("Diamond001(Clone)").transform.parent.name);
		Assert.Equal(new[] { 4, 5, 6 }, new[] { Play.Find("_Booster1Button").GetComponent<BoosterButton>().BoosterID, Play.Find("_Booster2Button").GetComponent<BoosterButton>().BoosterID, Play.Find("_Booster3Button").GetComponent<BoosterButton>().BoosterID });
		// The static id is zero-based, so the intro titled LEVEL 1 sets id 0.
		Assert.Equal(0, GameBuilder._StaticLevelId);
		Play.Click("_MapHomeButton", 2);
		Assert.False(Play.Shown("_LevelSelectContainer"));
		Play.Click("Level_2", 2);
		Assert.Equal("LEVEL 2", Play.Text("_LevelSelectTitle"));
		Assert.Equal("NO HIGHSCORE", Play.Text("_LevelSelectHighScore"));
		Assert.Equal("_StarGreyTexture", Texture("_LevelSelectStars[0]"));
		// The first home click closes the level screen back to the map. The second leaves the map
		// for the main menu, which turns the map camera off and removes the home button.
		Play.Click("_MapHomeButton", 2);
		Play.Click("_MapHomeButton", 2);
		Assert.True(Play.Shown("_MainContainer"));
		Assert.False(Map.camera.enabled);
		Assert.Null(Engine.Find("_MapHomeButton"));
		Play.NoExceptions();
	}

	[Fact]
	public void FinishedAreaHingeLeadsToChallenges()
	{
		// Fifteen completed levels finish area 1, so its hinge opens the unlock screen, which
		// offers area 2 for sale or the challenges.
		Play.Scene(0, Save(d => Done(d.Levels, 15)));
		Play.Click("_PlayButton", 2);
		Play.Click("Hinge_0", 2);
		Assert.True(Play.Shown("_UnlockLevelsContainer"));
		Assert.Equal("AREA 2", Play.Text("_UnlockAreaPurchaseArea"));
		Assert.Equal("USD 1.99", Play.Text("_UnlockAreaPurchaseText"));
		Play.Click("_UnlockLevelsChallengeButton");
		Assert.True(Play.Shown("_ChallengeContainer"));
		Assert.Equal("PLAY LOCKED LOCKED", Play.Text("_ChallengeLockedHingeTexts[0]") + " " + Play.Text("_ChallengeLockedHingeTexts[1]") + " " + Play.Text("_ChallengeLockedHingeTexts[2]"));
		// Challenge 3 is locked, so a touch only plays the invalid-move sound and the challenge
		// screen stays.
		Play.Click("_Challenge3Button");
		Assert.True(Play.Printed("Sound: SFX_Move_Invalid001"));
		Play.Click("_Challenge1Button");
		Assert.True(Play.Shown("_LevelSelectContainer"));
		Assert.Equal("CHALLENGE 1", Play.Text("_LevelSelectTitle"));
		Assert.Equal("NO HIGHSCORE", Play.Text("_LevelSelectHighScore"));
		// A challenge reuses the level intro with the challenge flag set, and it is numbered from
		// id 0 like levels.
		Assert.True(LevelDataHandler.IsChallengeLevel);
		Assert.Equal(0, GameBuilder._StaticLevelId);
		Play.NoExceptions();
	}

	[Fact]
	public void WonChallengeMakesTheNextWait24Hours()
	{
		// CheckLevelResult runs inside the save edit with the challenge flag raised, so what it
		// records for the win is written with the save before the scene starts.
		Play.Scene(0, Save(d =>
		{
			Done(d.Levels, 15);
			LevelDataHandler.IsChallengeLevel = true;
			SaveDataHandler.CheckLevelResult(0, true, 500, 1);
		}));
		// The next challenge opens 24 hours after the win. A few seconds pass between saving and
		// reading, so the pattern accepts 23:59:50 through 23:59:59.
		Assert.Matches(@"^NEXT CHALLENGE IN\n23:59:5\d$", Play.Text("_ChallengeTimeLeft"));
		Play.Click("_PlayButton", 2);
		Play.Click("Hinge_0", 2);
		Play.Click("_UnlockLevelsChallengeButton");
		// While the wait runs, the won challenge reads OK and the next stays LOCKED, so clicking
		// it is refused with the invalid sound.
		Assert.Equal("OK LOCKED", Play.Text("_ChallengeLockedHingeTexts[0]") + " " + Play.Text("_ChallengeLockedHingeTexts[1]"));
		Play.Click("_Challenge2Button");
		Assert.True(Play.Printed("Sound: SFX_Move_Invalid001"));
		Assert.True(Play.Shown("_ChallengeContainer"));
		Play.NoExceptions();
	}

	// Per area: lock open, playable, hinge touchable; then the first open level.
	[Theory]
	[InlineData(0, 0, "", "000 100 000 1")]
	[InlineData(15, 2, "", "000 100 100 16")]
	[InlineData(15, 3, "", "100 110 000 16")]
	[InlineData(30, 3, "", "100 110 010 31")]
	[InlineData(0, 0, "01", "010 101 000 1")]
	public void MapRulesFollowTheSave(int pLevels, int pChallenges, string pHinges, string pExpected)
	{
		// Each row gives three digits per flag for areas 0 to 2, then the one-based first open
		// level. Example row 15, 3: three won challenges open lock 0 (100) and make areas 0 and 1
		// playable (110). No hinge is left to touch (000), and FirstOpenLevel 15 prints as 16.
		Play.Scene(0, Save(d =>
		{
			Done(d.Levels, pLevels);
			Done(d.Challenges, pChallenges);
			// Each character becomes one HingesUnlocked entry in order: '1' is true and anything
			// else is false. With "01" only the second hinge is unlocked, which opens lock 1 and
			// makes area 2 playable while area 1 stays closed.
			foreach (char c in pHinges)
				d.HingesUnlocked.Add(c == '1');
		}));
		MapManager map = MapManager.Instance;
		string lockOpen = "", playable = "", hinge = "";
		for (int a = 0; a < 3; a++)
		{
			lockOpen += map.IsLockOpen(a) ? "1" : "0";
			playable += map.IsAreaPlayable(a) ? "1" : "0";
			hinge += Play.Find("Hinge_" + a).GetComponent<AreaHinge>().CanClick ? "1" : "0";
		}
		Assert.Equal(pExpected, lockOpen + " " + playable + " " + hinge + " " + (map.FirstOpenLevel + 1));
		// A node is playable only when its area, (n - 1) / 15, is playable and n is no later than
		// the first open level. Example: with 15 levels done, level 16 is first open but sits in
		// unplayable area 1, so it stays locked.
		for (int n = 1; n <= 45; n++)
		{
			LevelNode node = Play.Find("Level_" + n).GetComponent<LevelNode>();
			Assert.Equal(map.IsAreaPlayable((n - 1) / 15) && n <= map.FirstOpenLevel + 1, node.IsPlayable);
		}
		Play.NoExceptions();
	}
}

/*
 * Tests for SaveDataHandler. One writes settings to a save folder, clears memory, reloads them and
 * restarts the scene to check that every value comes back. One checks how CheckLevelResult grows
 * and updates the level list. One checks that a failed server load leaves the current save in
 * place.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The save file, the level results, the level data and the translations.
public class SaveTests
{
	[Fact]
	public void SaveRoundTripsThroughTheFileAndSurvivesARestart()
	{
		string folder = Play.NewFolder();
		Play.Scene(0, folder);
		SaveData data = SaveDataHandler.Data;
		// A new folder starts from these default booster counters.
		Assert.Equal(new[] { -1, -1, -1, -1, -1, -1, -1, -1, 0, 0, 0, 0, 0, -1 }, data.BoosterCounters);
		DateTime life = DateTime.Now.AddMinutes(20);
		data.Lives = 2;
		data.SoundOn = false;
		data.CurrentAreaId = 1;
		data.BoosterCounters[4] = 3;
		data.NextTimeTillLife = life;
		data.MapCameraData = new SerializableVector4(new Vector4(1, 2, 3, 4));
		data.HingesUnlocked.Add(true);
		data.Levels.Add(new LevelCompletedData(true, 300, 2));
		data.Challenges.Add(new LevelCompletedData(false, 50, 0));
		data.Hash["STARMETER"] = 7;
		SaveDataHandler.SaveSettings();
		// The save has finished by the time SaveSettings returns.
		Assert.False(SaveDataHandler._IsSaving);
		// Clearing first means the asserted values can only come from the file.
		SaveDataHandler.ClearSaveData();
		SaveDataHandler.LoadSettings();

		data = SaveDataHandler.Data;
		// MusicOn was never changed and keeps its default of true, and STARUNLOCKPROGRESS reads
		// back as 0.
		Assert.Equal(new object[] { 2, false, true, 1, 3, life, new Vector4(1, 2, 3, 4), true, new LevelCompletedData(true, 300, 2), new LevelCompletedData(false, 50, 0), 7, 0 },
			new object[] { data.Lives, data.SoundOn, data.MusicOn, data.CurrentAreaId, data.BoosterCounters[4], data.NextTimeTillLife, data.MapCameraData.GetVector4(), data.HingesUnlocked[0], data.Levels[0], data.Challenges[0], data.Hash["STARMETER"], data.Hash["STARUNLOCKPROGRESS"] });

		// Reusing the same folder restarts the scene on the saved data.
		Play.Scene(0, folder);
		Assert.Equal("2", Play.Text("_HeartDisplay"));
		Assert.Equal((Color)GlobalStaticData.Green, Play.Find("Level_1").renderer.material.color);
		Assert.True(Play.Find("Level_2").GetComponent<LevelNode>().IsPlayable);
		Play.NoExceptions();
	}

	[Fact]
	public void CheckLevelResultKeepsTheBest()
	{
		SaveDataHandler.ClearSaveData();
		SaveData data = SaveDataHandler.Data;
		// The first result for index 3 returns 2 and pads indexes 0 to 2 with empty results.
		Assert.Equal(2, SaveDataHandler.CheckLevelResult(3, true, 200, 2));
		Assert.Equal(new[] { new LevelCompletedData(), new LevelCompletedData(), new LevelCompletedData(), new LevelCompletedData(true, 200, 2) }, data.Levels);
		// A worse result returns 0 and leaves the stored one alone.
		Assert.Equal(0, SaveDataHandler.CheckLevelResult(3, false, 100, 1));
		Assert.Equal(new LevelCompletedData(true, 200, 2), data.Levels[3]);
		Assert.Equal(1, SaveDataHandler.CheckLevelResult(3, true, 400, 3));
		Assert.Equal(new LevelCompletedData(true, 400, 3), data.Levels[3]);
	}

	[Fact]
	public void LoadFromServerKeepsTheSaveWhenItCannotBeHad()
	{
		Play.Scene(0);
		SaveDataHandler.ClearSaveData();
		SaveData kept = SaveDataHandler.Data;

		SaveDataHandler.loadFromServer("user7");
		// The new folder is empty, so no save exists for "nobody".
		SaveDataHandler.ServerURL = "file://" + Play.NewFolder() + "/";
		SaveDataHandler.loadFromServer("nobody");
		// Half a second lets the load finish before the checks.
		Engine.Wait(0.5f);
		Assert.Same(kept, SaveDataHandler.Data);
		Assert.Contains(Play.Lines, l => l.StartsWith("Error: Could not load the save from the server"));
	}
}

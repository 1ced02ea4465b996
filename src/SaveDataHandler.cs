/*
 * Keeps the player's save in the static Data and stores it as indented JSON with fields included,
 * in SaveData.json under the persistent data path. LoadSettings reads that file, or builds a fresh
 * save with ClearSaveData when the file is missing, and SaveSettings writes Data back.
 * CheckLevelResult merges a result into the level or challenge list, picked by
 * LevelDataHandler.IsChallengeLevel. loadFromServer may replace Data with a downloaded save, which
 * is also written locally, and then tells the menu the load is done.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class SaveDataHandler
{
	public static SaveData Data;
	public static bool _IsSaving = false;
	
	public static string ServerURL = string.Empty;
	
	private static string _FileName = "SaveData.json";
	private static JsonSerializerOptions _Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
	
	static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, _FileName); }
	}
	
	public static void LoadSettings()
	{
		if(File.Exists(FilePath))
			Data = ReadData(File.ReadAllText(FilePath));
		else
			ClearSaveData();
	}
	
	public static void SaveSettings()
	{
		_IsSaving = true;
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, _Options));
		_IsSaving = false;
	}
	
	public static void ClearSaveData()
	{
		Data = new SaveData();
		Data.SoundOn = true;
		Data.MusicOn = true;
		Data.Lives = 5;
		Data.CurrentAreaId = 0;
		// One counter per booster in GlobalStaticData; indexes 0 to 7 and 13 start at -1, the
		// others at 0.
		Data.BoosterCounters = new int[GlobalStaticData.Boosters.Length];
		for(int i = 0; i < Data.BoosterCounters.Length; ++i)
		{
			if(i <= 7 || i == 13)
				Data.BoosterCounters[i] = -1;
		}
		Data.NextTimeTillLife = DateTime.Now;
		Data.NextTimeTillChallenge = DateTime.Now;
		Data.HingesUnlocked = new List<bool>();
		Data.Levels = new List<LevelCompletedData>();
		Data.Challenges = new List<LevelCompletedData>();
		Data.Hash = new Hashtable();
		Data.Hash["STARMETER"] = 0;
		Data.Hash["STARUNLOCKPROGRESS"] = 0;
	}
	
	static SaveData ReadData(string pText)
	{
		SaveData data = JsonSerializer.Deserialize<SaveData>(pText, _Options);
		// Hashtable values come back as JsonElement and are turned into ints, so every stored
		// value must be an integer; the keys are copied first so the table can change during the
		// loop.
		foreach(object key in new ArrayList(data.Hash.Keys))
		{
			data.Hash[key] = ((JsonElement)data.Hash[key]).GetInt32();
		}
		return data;
	}
	
	public static int CheckLevelResult(int pLevelId, bool pCompleted, int pPoints, int pStars)
	{
		List<LevelCompletedData> results = LevelDataHandler.IsChallengeLevel ? Data.Challenges : Data.Levels;
		
		// Pads the list so pLevelId is a valid index: an empty list and id 2 gain three blank
		// results.
		while(results.Count <= pLevelId)
		{
			results.Add(new LevelCompletedData(false, 0, 0));
		}
		
		LevelCompletedData old = results[pLevelId];
		
		if(LevelDataHandler.IsChallengeLevel && pCompleted && !old.Completed)
		{
			Data.NextTimeTillChallenge = DateTime.Now.AddHours(24);
		}
		
		// Completion never reverts, and points and stars keep the higher of old and new.
		results[pLevelId] = new LevelCompletedData(old.Completed || pCompleted, Math.Max(old.Points, pPoints), Math.Max(old.Stars, pStars));
		
		// Returns only the newly earned stars: old 1 and new 3 give 2, and a worse run gives 0.
		return Math.Max(pStars - old.Stars, 0);
	}
	
	public static void loadFromServer(string pUserId)
	{
		MainMenuManager3D menu = GameObject.FindObjectOfType(typeof(MainMenuManager3D)) as MainMenuManager3D;
		// Without a server URL, nothing is downloaded and the menu is told at once.
		if(ServerURL == string.Empty)
		{
			menu.dataLoadComplete();
			return;
		}
		
		menu.StartCoroutine(LoadFromServerSequence(menu, ServerURL + pUserId + "/" + _FileName));
	}
	
	static IEnumerator LoadFromServerSequence(MainMenuManager3D pMenu, string pURL)
	{
		WWW download = new WWW(pURL);
		yield return download;
		
		if(download.error != null)
		{
			Debug.LogError("Could not load the save from the server: " + download.error);
			pMenu.dataLoadComplete();
			yield break;
		}
		
		Data = ReadData(download.text);
		SaveSettings();
		pMenu.dataLoadComplete();
	}
}

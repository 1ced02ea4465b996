/*
 * Serializable save record holding the settings, lives and timers, booster counts, map camera,
 * unlocked hinges, and level and challenge results.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[System.SerializableAttribute()]
public class SaveData
{
	public bool SoundOn;
	public bool MusicOn;
	public int Lives;
	public int CurrentAreaId;
	public int[] BoosterCounters;
	public DateTime NextTimeTillLife;
	public DateTime NextTimeTillChallenge;
	public SerializableVector4 MapCameraData;
	public List<bool> HingesUnlocked;
	public List<LevelCompletedData> Levels;
	public List<LevelCompletedData> Challenges;
	public Hashtable Hash;
}

/*
 * Parses the Levels text resource once into a list of levels and a list of challenges, and
 * LevelData hands out one of them by IsChallengeLevel. Each line is a keyword followed by integers
 * separated by single spaces. A level or challenge line starts a new record, and the lines after
 * it fill that record until the next one.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LevelDataHandler
{
	public static bool IsChallengeLevel = false;

	private static List<SingleLevelData> _Levels;
	private static List<SingleLevelData> _Challenges;

	public static List<SingleLevelData> LevelData
	{
		get
		{
			if (IsChallengeLevel)
			{
				return _Challenges;
			}
			return _Levels;
		}
	}

	public static void LoadSettings()
	{
		if (_Levels != null)
		{
			return;
		}

		_Levels = new List<SingleLevelData>();
		_Challenges = new List<SingleLevelData>();

		SingleLevelData data = null;
		string[] lines = (Resources.Load("Levels") as TextAsset).text.Split('\n');
		for(int i = 0; i < lines.Length; i++)
		{
			string[] words = lines[i].Trim().Split(' ');
			// Numbers that fail to parse become 0, and an empty line matches no case; a double
			// space adds an empty word, read as 0, that shifts the later values.
			int[] values = new int[words.Length - 1];
			for(int v = 1; v < words.Length; v++)
			{
				int.TryParse(words[v], out values[v - 1]);
			}

			switch(words[0])
			{
				case "level":
				{
					data = new SingleLevelData();
					_Levels.Add(data);
					break;
				}
				case "challenge":
				{
					data = new SingleLevelData();
					_Challenges.Add(data);
					break;
				}
				case "circular":
				{
					// Field lines need an earlier level or challenge line and enough values for
					// their case.
					data.IsCircular = values[0] == 1;
					break;
				}
				case "limit":
				{
					data.LimitRuleId = values[0];
					data.LimitRuleAmount = values[1];
					break;
				}
				case "scores":
				{
					data.BronzeScore = values[0];
					data.SilverScore = values[1];
					data.GoldScore = values[2];
					break;
				}
				case "boosters":
				{
					data.BoosterID1 = values[0];
					data.BoosterID2 = values[1];
					data.BoosterID3 = values[2];
					break;
				}
				case "goals":
				{
					data.GoalRuleId = values[0];
					data.GoalRuleAmount = values[1];
					data.GoalRuleId2 = values[2];
					data.GoalRuleAmount2 = values[3];
					data.GoalRuleId3 = values[4];
					data.GoalRuleAmount3 = values[5];
					break;
				}
				case "models":
				{
					data.ModelIds = values;
					break;
				}
				case "ring":
				{
					// Keeps the second word as strings split on commas, so ring 1,2,3 stores "1",
					// "2" and "3".
					data.Rings.Add(words[1].Split(','));
					break;
				}
			}
		}
	}
}

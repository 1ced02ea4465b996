/*
 * One level's settings as LevelDataHandler parses them; Rings starts empty and ModelIds stays null
 * until a models line.
 */
using System.Collections.Generic;

public class SingleLevelData
{
	public bool IsCircular;

	public int LimitRuleId;
	public int LimitRuleAmount;

	public int BronzeScore;
	public int SilverScore;
	public int GoldScore;

	public int BoosterID1;
	public int BoosterID2;
	public int BoosterID3;

	public int GoalRuleId;
	public int GoalRuleAmount;
	public int GoalRuleId2;
	public int GoalRuleAmount2;
	public int GoalRuleId3;
	public int GoalRuleAmount3;

	public int[] ModelIds;

	public List<string[]> Rings = new List<string[]>();
}

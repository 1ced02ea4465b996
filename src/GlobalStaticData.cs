/*
 * Shared game-wide settings and lookup tables, read by index from other classes. Orb colours,
 * models and rotations; goal rules and their HUD rotations; and booster names, probabilities,
 * product ids and active flags are parallel arrays. For each group the same index means the same
 * item, so a new entry must be added at the same position in each of that group's arrays.
 */
using UnityEngine;

public static class GlobalStaticData {
	
	/// <summary>
	/// Build and cheat switches; they are plain mutable statics, so any class can flip them at
	/// runtime.
	/// </summary>
	public static bool DevelopmentBuild = false;
	
	public static bool CanSelectAllLevels = false;
	public static bool InfiniteLives = false;
	
	public static bool LowSpecVersion = true;
	
	public static bool LoggingOn = false;
	
	/// <summary>
	/// Spacing values for orb layouts, one set for square grids and one for circular boards.
	/// </summary>
	public static Vector3 OrbOffsetSquare = new Vector3(1.5f, 0f, 1.5f);
	public static float OrbOffsetCircular = 1.6f;
	public static float OrbCenterOffsetCircular = 2.65f;
	public static Vector2 EditorGridSize = new Vector2(1.5f, 1.5f);
	
	/// <summary>
	/// Core blast radius scale, with a separate factor for the sphere and the cube core.
	/// </summary>
	public static float SphereCoreBlastRadiusMultiplier = 1.75f;
	public static float CubeCoreBlastRadiusMultiplier = 2f;
	
	public static string DataEmptyString = "X";
	
	public static float StripMultiplier1 = 0.9f;
	public static float StripAddFactor1 = -0.1f;
	public static float StripThickness = 0.1f;

	#region Colors
	public static Color32 Grey = new Color32(140, 140, 140, 255);
	public static Color32 Green = new Color32(0, 219, 173, 255);
	public static Color32 Magenta = new Color32(255, 0, 136, 255);
	public static Color32 Blue = new Color32(0, 179, 255, 255);
	public static Color32 Yellow = new Color32(255, 237, 116, 255);
	public static Color32 Brown = new Color32(134, 112, 80, 255);
	public static Color32 TransparentGrey = new Color32(140, 140, 140, 50);
	
	public static Color32 Purple = new Color32(9, 101, 47, 255);
	public static Color32 Red = new Color32(250, 0, 0, 255);
	public static Color32 Green2 = new Color32(0, 190, 101, 255);
	public static Color32 Blue2 = new Color32(0, 75, 250, 255);
	public static Color32 Orange = new Color32(250, 105, 0, 255);
	
	/// <summary>
	/// Eleven colours, Grey through Orange; TransparentGrey is declared above but not included.
	/// </summary>
	public static Color32[] OrbColors = {Grey, Green, Magenta, Blue, Yellow, Brown, Purple, Red, Green2, Blue2, Orange};
	
	/// <summary>
	/// Twelve Resources paths, matching OrbRotations entry for entry.
	/// </summary>
	public static string[] OrbModelNames = 
		{"Orbs/Cone001", 
			"Orbs/Cube001", 
			"Orbs/Diamond001", 
			"Orbs/Diamond002", 
			"Orbs/Hedra001", 
			"Orbs/Knot001", 
			"Orbs/Oiltank001", 
			"Orbs/Oiltank002",
			"Orbs/Sphere001", 
			"Orbs/Star001",
			"Orbs/Star002",
			"Orbs/Torus001"
		
		};
	
	/// <summary>
	/// Euler angles per orb model. GoalButton picks an entry by model id and then adds a further
	/// -90° turn about X.
	/// </summary>
	public static Vector3[] OrbRotations =
	{
		new Vector3(0,0,0),
		new Vector3(90,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(90,0,0),
		new Vector3(90,45,0),
		new Vector3(0,0,0),		
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(90,0,0),
		new Vector3(90,0,0),
		new Vector3(90,0,0)
	};
	
	/// <summary>
	/// Start empty and must be filled before GoalButton.SetGoalID reads them, which it does at
	/// index pId-1, so goal 1 reads entry 0.
	/// </summary>
	public static Mesh[] OrbSharedMeshes = {};
	public static Material[] OrbSharedMaterials = {};
	
	#endregion
	
	//Rules
	#region Rules
	//Limit Rules
	public static string[] LimitRules = {"Moves", "Time", "None"};
	//Goal Rules
	public static string[] GoalRules = {"Score", "Color1", "Color2", "Color3", "Color4", "Color5", "Color6", "Color7", "Color8", "Color9", "Color10", "Color11", 
		"Unused1", "Unused2", "Unused3", "CoreOverloads", "Shields", "None"};
	
	/// <summary>
	/// Local rotation for the HUD goal prefab, indexed by the same goal id as GoalRules.
	/// </summary>
	public static Vector3[] GoalHUDRotations = {
		Vector3.zero, 
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(90,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,90),
		new Vector3(0,0,90),
		new Vector3(0,0,90),
		new Vector3(0,0,90),
		new Vector3(0,0,90),
		new Vector3(0,0,90),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0)};
	#endregion
	
	#region Boosters
	/// <summary>
	/// Fourteen boosters. RewardManager uses this index for BoosterCounters and builds "Boosters/"
	/// prefab paths and "#" translation keys from these names.
	/// </summary>
	public static string[] Boosters = {"LaserBooster", "BombBooster", "TeslaBooster", "JumpBooster", 
		"PreLevelTesla", "PreLevelLaserLaser", "PreLevelLaserBomb", "PopBooster", "Booster9", "Booster10", 
		"MovesBooster", "GyroBooster", "TimeBooster", "ShuffleBooster"};
	
	/// <summary>
	/// One weight per booster, all equal at 10.
	/// </summary>
	public static int[] BoosterProbabilities = 
	{10, 10, 10, 10, 
		10, 10, 10, 10, 10, 
		10, 10, 10, 
		10, 10,};
	
	/// <summary>
	/// Two product ids per booster, in the same order as Boosters.
	/// </summary>
	public static string[][] BoosterSKUs = {
		new string[]{"laserbooster_6", "laserbooster_6"},
		new string[]{"bombbooster_4", "bombbooster_4"},
		new string[]{"teslabooster_6", "teslabooster_6"},
		new string[]{"jumpbooster_6", "jumpbooster_6"},
		new string[]{"preleveltesla_6", "preleveltesla_6"},
		new string[]{"prelevellaserlaser_6", "prelevellaserlaser_6"},
		new string[]{"prelevellaserbomb_6", "prelevellaserbomb_6"},
		new string[]{"popbooster_6", "popbooster_6"},
		new string[]{"", ""},
		new string[]{"", ""},
		new string[]{"movesbooster_6", "movesbooster_6"},
		new string[]{"gyrobooster_8", "gyrobooster_8"},
		new string[]{"timebooster_30", "timebooster_30"},
		new string[]{"shufflebooster_6", "shufflebooster_6"}
	};
	
	/// <summary>
	/// One flag per booster, all starting off.
	/// </summary>
	public static bool[] BoostersActive = {false, false, false, false, 
		false, false, false, false, false, false, 
		false, false, false, false};
	#endregion
	
	#region Twitter/Facebook
	
	public static string TwitterAPIKey = "";
	public static string TwitterAPISecret = "";
	
	public static string[] FacebookPermisions = {"user_about_me"};
	public static string[] FacebookRequests = {"publish_actions", "publish_stream"};
	
	#endregion
}

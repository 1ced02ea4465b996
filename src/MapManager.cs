/*
 * Singleton that builds the world map's areas from saved progress. Initialize finds the first
 * unbeaten level and passes each path its completed count, lock and playable state. updateMap
 * rebuilds this on scene 0. An area's lock opens when its hinge is unlocked or its three
 * challenges are beaten.
 */
using UnityEngine;

public class MapManager : MonoBehaviour 
{
	private static MapManager ms_Instance;
	
	public NewDynamicPath[] _Paths;
	
	public Material SplineMaterial;
	public float SplineWidth = 0.5f;
	public float SplineHeight = 0.1f;
	public LevelNode LevelNodePrefab;
	public Vector3 NodeOffset;
	
	public int TotalLevelCounter;
	
	LevelArea[] _Areas;
	int _FirstOpenLevel;
	
	public static MapManager Instance
	{
		get
		{
			if (ms_Instance == null)
			{
				ms_Instance = FindObjectOfType(typeof(MapManager)) as MapManager;    

				if (ms_Instance == null)
				{
					GameObject instanceObject = new GameObject();
					ms_Instance = instanceObject.AddComponent<MapManager>();
					instanceObject.name = "MapManager";
				}
			}

			return ms_Instance;
		}
	}
	
	public LevelArea[] Areas
	{
		get { return _Areas; }
	}
	
	public int FirstOpenLevel
	{
		get { return _FirstOpenLevel; }
	}
	
	public void Initialize()
	{
		TotalLevelCounter = 0;
		
		_FirstOpenLevel = 0;
		// Stops at the first index without a completed entry, and indices past the saved list
		// count as not completed. For example, if levels 0 to 4 are beaten, the result is 5.
		while(IsLevelCompleted(_FirstOpenLevel))
		{
			_FirstOpenLevel++;
		}
		
		LevelArea[] areas = new LevelArea[_Paths.Length];
		for(int a = 0 ; a < _Paths.Length ; a++)
		{
			int completedLevels = 0;
			for(int i = 0 ; i < _Paths[a].Nodes.Length ; i++)
			{
				if(IsLevelCompleted(TotalLevelCounter + i))
				{
					completedLevels++;
				}
			}
			
			bool lockOpen = IsLockOpen(a);
			bool areaPlayable = IsAreaPlayable(a);
			// The hinge can be clicked only when the area is playable, all its levels are beaten
			// and its lock is still shut.
			bool canClickHinge = areaPlayable && completedLevels == _Paths[a].Nodes.Length && !lockOpen;
			
			areas[a] = _Paths[a].Initialize(a, lockOpen, areaPlayable, completedLevels, canClickHinge);
		}
		_Areas = areas;
	}
	
	public void updateMap(bool pToCurrentArea)
	{
		// Only the map scene (index 0) is rebuilt.
		if(Application.loadedLevel != 0)
		{
			return;
		}
		
		for(int a = 0 ; a < _Areas.Length ; a++)
		{
			// Detaches the hinge and shield first, so destroying the area object does not destroy
			// them with it.
			_Areas[a]._Hinge.transform.parent = null;
			_Areas[a]._Shield.transform.parent = null;
			Destroy(_Areas[a].gameObject);
		}
		
		Initialize();
		
		if(pToCurrentArea)
		{
			(FindObjectOfType(typeof(MapCamera)) as MapCamera).ForceToArea(SaveDataHandler.Data.CurrentAreaId);
		}
	}
	
	public bool IsLevelCompleted(int pLevelIndex)
	{
		return SaveDataHandler.Data.Levels.Count > pLevelIndex && SaveDataHandler.Data.Levels[pLevelIndex].Completed;
	}
	
	public bool IsLockOpen(int pAreaIndex)
	{
		if(SaveDataHandler.Data.HingesUnlocked.Count > pAreaIndex && SaveDataHandler.Data.HingesUnlocked[pAreaIndex])
		{
			return true;
		}
		
		// Area a owns challenges 3a to 3a + 2, so area 1 needs challenges 3, 4 and 5.
		for(int i = pAreaIndex * 3 ; i < pAreaIndex * 3 + 3 ; i++)
		{
			if(SaveDataHandler.Data.Challenges.Count <= i || !SaveDataHandler.Data.Challenges[i].Completed)
			{
				return false;
			}
		}
		return true;
	}
	
	public bool IsAreaPlayable(int pAreaIndex)
	{
		// Area 0 is always playable; every later area needs the previous area's lock open.
		return pAreaIndex == 0 || IsLockOpen(pAreaIndex - 1);
	}
}

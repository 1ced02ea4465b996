/*
 * SetId stores a node's level and area, names it and shows its number. The node is playable if its
 * area is playable and the level is either completed or the first open one. Completed nodes turn
 * green, playable ones magenta and the rest grey.
 */
using UnityEngine;

[RequireComponent (typeof(Collider))]
public class LevelNode : MonoBehaviour 
{
	int _LevelId;
	int _AreaIndex;
	bool _Playable;
	
	public int LevelId
	{
		get { return _LevelId; }
	}
	
	public int AreaIndex
	{
		get { return _AreaIndex; }
	}
	
	public bool IsPlayable
	{
		get { return _Playable; }
	}
	
	public void SetId(int pLevelId, int pAreaIndex)
	{
		_LevelId = pLevelId;
		_AreaIndex = pAreaIndex;
		name = "Level_" + pLevelId;
		gameObject.AddComponent<TextMesh>().text = pLevelId.ToString();
		
		// Level ids start at 1 and MapManager indexes at 0, so level 1 checks index 0.
		bool completed = MapManager.Instance.IsLevelCompleted(pLevelId - 1);
		_Playable = MapManager.Instance.IsAreaPlayable(pAreaIndex) && (completed || pLevelId - 1 == MapManager.Instance.FirstOpenLevel);
		
		if(completed)
		{
			renderer.material.color = GlobalStaticData.Green;
		}
		else if(_Playable)
		{
			renderer.material.color = GlobalStaticData.Magenta;
		}
		else
		{
			renderer.material.color = GlobalStaticData.Grey;
		}
	}
}

/*
 * Moves the map camera onto a level area and turns left clicks on the map into level or hinge
 * choices. The static _CamData holds the camera position in xyz and, after ForceToArea, the area
 * id in w. Clicks count only when the camera is on and full-screen and the menu is hidden, and
 * then a raycast picks the node or hinge. Once a level is chosen, clicks are ignored until
 * CancelLevelSelect.
 */
using UnityEngine;
using System;

[RequireComponent (typeof(Camera))]
public class MapCamera : MonoBehaviour 
{
	public static Vector4 _CamData;
	
	public event Action<int> OnLevelClicked;
	public event Action<int> OnHingeClicked;
	
	bool _LevelSelected = false;
	
	public bool IsInitialized
	{
		get { return MapManager.Instance.Areas != null; }
	}
	
	public void SetInitialCameraData(Vector4 pData)
	{
		_CamData = pData;
		transform.position = new Vector3(pData.x, pData.y, pData.z);
	}
	
	public void ForceToArea(int pAreaId)
	{
		LevelArea area = MapManager.Instance.Areas[pAreaId];
		transform.position = area.CameraPosition;
		transform.LookAt(area.CamLookAt.transform);
		
		_CamData = new Vector4(transform.position.x, transform.position.y, transform.position.z, pAreaId);
	}
	
	public void ForceToLastArea()
	{
		int lastArea = 0;
		// Stops at the first locked area, so with areas 0, 1 and 3 playable it picks 1.
		while(lastArea < MapManager.Instance.Areas.Length - 1 && MapManager.Instance.IsAreaPlayable(lastArea + 1))
		{
			lastArea++;
		}
		ForceToArea(lastArea);
	}
	
	public void CancelLevelSelect()
	{
		_LevelSelected = false;
	}
	
	void Update()
	{
		if(!Input.GetMouseButtonDown(0) || _LevelSelected)
			return;
		
		if(camera.enabled == false || camera.rect != new Rect(0,0,1,1)) return;
		
		if((FindObjectOfType(typeof(MainMenuManager3D)) as MainMenuManager3D)._IsMenuShown)
			return;
		
		RaycastHit hit;
		if(!Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
			return;
		
		LevelNode node = hit.collider.GetComponent<LevelNode>();
		if(node != null && node.IsPlayable)
		{
			GameBuilder._StaticLevelId = node.LevelId - 1;
			GameBuilder._AreaId = node.AreaIndex;
			LevelDataHandler.IsChallengeLevel = false;
			SaveDataHandler.Data.CurrentAreaId = node.AreaIndex;
			
			_LevelSelected = true;
			// A handler must be subscribed here, and to OnHingeClicked, before any click arrives.
			OnLevelClicked(node.LevelId - 1);
		}
		
		AreaHinge hinge = hit.collider.GetComponent<AreaHinge>();
		if(hinge != null && hinge.CanClick)
		{
			LevelDataHandler.IsChallengeLevel = true;
			// Passes the area after the hinge's own and switches level data to challenges.
			OnHingeClicked(hinge.AreaIndex + 1);
		}
	}
}

/*
 * Holds a map area's parts and camera setup, and CameraPosition derives the camera spot from the
 * look-at point and the distance, height and angle given to SetData.
 */
using UnityEngine;

public class LevelArea : MonoBehaviour 
{
	public AreaHinge _Hinge;
	public AreaCameraHandler CamLookAt;
	public AreaShield _Shield;
	public GameObject _AreaAnimationObject;
	
	float _CamDistance;
	float _CamHeight;
	float _CamAngle;
	
	public void SetData(LevelNode[] pNodes, AreaCameraHandler pCamLookAt, float pDistance, float pHeight, float pAngle)
	{
		CamLookAt = pCamLookAt;
		_CamDistance = pDistance;
		_CamHeight = pHeight;
		_CamAngle = pAngle;
	}
	
	public Vector3 CameraPosition
	{
		// Angle 90, height 5 and distance 10 give the look-at point plus (-10, 5, 0).
		get { return CamLookAt.transform.position + Quaternion.Euler(0, _CamAngle, 0) * new Vector3(0, _CamHeight, -_CamDistance); }
	}
}

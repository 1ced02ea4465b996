/*
 * Shows one goal in the HUD: a goal icon, a text label and a completion marker. SetGoalID either
 * reuses the existing goal object as a coloured orb or replaces it with a prefab loaded from
 * Resources, then moves it into this button's layer and hierarchy. SetText and ToggleCompletion
 * only update the label and the marker.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(Collider))]
public class GoalButton : MonoBehaviour {

	Vector3 _NormalScale;
	public Camera _Camera;
	public Fake3DTextmesh _TextMesh;
	public GameObject _ToggledObject;
	
	public GameObject _GoalObject;
	
	public int GoalId = 0;
	public bool Completed = false;
	
	public float _ScaleAnimSpeed = 10f;
	public float _ScaleAnimPercentage = 0.15f;
	// Use this for initialization
	void Start () {
	
		_NormalScale = transform.localScale;
		
	}
	
	/// <summary>
	/// pId follows the GoalRules index, and pModelId picks the orb rotation. pIsCircular matters
	/// only for goal 15, which has separate Sphere and Cube prefabs.
	/// </summary>
	public void SetGoalID(int pId, int pModelId, bool pIsCircular)
	{
		
		// Colour goals keep the existing object and just swap in the shared orb mesh and material
		// at pId-1; goal 1 reads entry 0.
		if(pId >= 1 && pId <= 11)
		{
			_GoalObject.GetComponent<MeshFilter>().sharedMesh = GlobalStaticData.OrbSharedMeshes[pId-1];
			_GoalObject.renderer.sharedMaterial = GlobalStaticData.OrbSharedMaterials[pId-1];
			_GoalObject.layer = gameObject.layer;
			_GoalObject.transform.parent = transform;
			_GoalObject.transform.localRotation = Quaternion.Euler(GlobalStaticData.OrbRotations[pModelId]) * Quaternion.Euler(-90,0,0);
			
		}
		else
		{		
			// Any other goal replaces the object with a prefab. Destroy takes effect later, but
			// the field is reassigned below, so nothing else touches the old object.
			Destroy(_GoalObject);
			
			string objectString = "Goals/" + GlobalStaticData.GoalRules[pId];
			if(pId == 15)
			{
				if(pIsCircular)
				{
					objectString = "Goals/" + GlobalStaticData.GoalRules[pId] + "Sphere";
				}
				else
				{
					objectString = "Goals/" + GlobalStaticData.GoalRules[pId] + "Cube";
				}
			}
			
			_GoalObject = Instantiate(Resources.Load(objectString)) as GameObject;
			_GoalObject.layer = gameObject.layer;
			// GetComponentsInChildren includes the root and all active descendants, so the whole
			// prefab ends up in this button's layer and is drawn by the same layer-culling
			// cameras.
			Transform[] childs = _GoalObject.GetComponentsInChildren<Transform>();
			for(int i = 0; i < childs.Length; ++i)
			{
				childs[i].gameObject.layer = gameObject.layer;
				Transform[] childsChilds = childs[i].GetComponentsInChildren<Transform>();
				for(int j = 0; j < childsChilds.Length; ++j)
				{
					childsChilds[j].gameObject.layer = gameObject.layer;
				}
			}
			
			_GoalObject.transform.parent = transform;
			// The prefab is centred on the button and rotated by its HUD entry; the orb path above
			// keeps its existing local position.
			_GoalObject.transform.localPosition = Vector3.zero;
			_GoalObject.transform.localRotation = Quaternion.Euler(GlobalStaticData.GoalHUDRotations[pId]);
		}
	}
		
	public void SetText(string pText)
	{
		_TextMesh.Text = pText;
	}
	
	public void ToggleCompletion(bool pSelected)
	{
		Completed = pSelected;
		
		// The marker's visibility always mirrors Completed.
		_ToggledObject.SetActive(Completed);
	}
	
	IEnumerator ScaleAnimation()
	{
		float f = 0;
		// Same pulse as the buttons: up to 1.15 times the stored scale at f = π/2, then reset.
		while(f < Mathf.PI)
		{
			f += Time.deltaTime * _ScaleAnimSpeed;
			transform.localScale = _NormalScale * (1f + Mathf.Sin(f) * _ScaleAnimPercentage);
			
			yield return 0;
		}
		transform.localScale = _NormalScale;
	}
}

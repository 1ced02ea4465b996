/*
 * Turns this object's collider into a clickable button. Each left mouse press is raycast from the
 * assigned camera, and a hit on this object's own collider plays a scale pulse and a sound, then
 * raises OnClicked. Start must run before the first click so the resting scale is captured.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(Collider))]
public class GameObjectButton : MonoBehaviour {

	Vector3 _NormalScale;
	public Camera _Camera;
	
	public float _ScaleAnimSpeed = 10f;
	public float _ScaleAnimPercentage = 0.15f;
	
	string _ButtonDefaultSound = "SFX_Button_Hit006";
	
	public event OnSimpleEventHandler OnClicked;
	
	// Use this for initialization
	void Start () {
	
		_NormalScale = transform.localScale;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetMouseButtonDown(0))
		{
			// Clicks are ignored unless this camera is enabled and drawn over the full-screen
			// viewport.
			if(_Camera.enabled == false || _Camera.rect != new Rect(0,0,1,1)) return;
			
			RaycastHit hit;
			Ray ray = _Camera.ScreenPointToRay(Input.mousePosition);
			 
			Physics.Raycast(ray, out hit);
			if(hit.collider == collider)
			{
				// While a purchase is processing, only the object named IAPContinueButton still
				// responds.
				if(PurchaseWaitingScreen.Instance.IsProcessing && gameObject.name != "IAPContinueButton")
					return;
				
				
				// Stopping by name first restarts the pulse from zero instead of running two at
				// once. This works because the coroutine is also started by its string name.
				StopCoroutine("ScaleAnimation");
				StartCoroutine("ScaleAnimation");
				
				AudioManager.Instance.PlaySound(_ButtonDefaultSound);
				
				if(OnClicked != null)
				{
					OnClicked();
				}
				
			}	
		}
	}
	
	IEnumerator ScaleAnimation()
	{
		float f = 0;
		// f climbs from 0 to π, so the scale peaks at 1.15 times normal when f is π/2. At speed 10
		// the pulse takes about 0.31 s, then the scale is set back to the stored value exactly.
		while(f < Mathf.PI)
		{
			f += Time.deltaTime * _ScaleAnimSpeed;
			transform.localScale = _NormalScale * (1f + Mathf.Sin(f) * _ScaleAnimPercentage);
			
			yield return 0;
		}
		transform.localScale = _NormalScale;
	}
}

/*
 * Rotates one ring of elements in two ways: by a scripted Euler delta, or by a mouse drag around
 * the vertical axis. _CurrentRotation holds the ring's logical Euler rotation, and both paths read
 * and update it. After a drag the ring snaps to the nearest element slot and raises
 * OnMustEvaluate.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Packs the arguments because a coroutine started by name accepts only one parameter.
/// </summary>
public struct RotationAnimationData {
	public Vector3 DeltaRotation;
	public float Speed;
	public ANIMATIONTYPE AnimationType;

	public RotationAnimationData(Vector3 pDeltaRotation, float pSpeed, ANIMATIONTYPE pAnimationType) {
		DeltaRotation = pDeltaRotation;
		Speed = pSpeed;
		AnimationType = pAnimationType;
	}
}

public class GyroRing : MonoBehaviour {
	public event OnSimpleEventHandler OnMustEvaluate;

	#region GESTURE SYSTEM
	public int _RingId;
	private Vector3 _CurrentRotation;
	private GyroElement[] _Elements;
	private float _DeltaElementAngle;
	#endregion

	#region MONO
	// Use this for initialization
	void Start () {
		_CurrentRotation = transform.rotation.eulerAngles;
		_Elements = GetComponentsInChildren<GyroElement>();
		for (int i = 0; i < _Elements.Length; ++i) {
			_Elements[i].RingId = _RingId;
		}

		// Slot width used for snapping; for example, 8 elements give 45°.
		_DeltaElementAngle = 360f / _Elements.Length;
	}
	#endregion

	#region GESTURE SYSTEM
	public void RotateAroundAxis(Vector3 pDeltaRotation, float pSpeed, ANIMATIONTYPE pAnimationType) {
		// Started by name so that this stop call can cancel an earlier rotation. StartCoroutine
		// runs the coroutine up to its first yield at once, so it captures _CurrentRotation before
		// the delta is added below. Reordering these steps would double the turn.
		StopCoroutine("RotateAroundSequence");
		StartCoroutine("RotateAroundSequence", new RotationAnimationData(pDeltaRotation, pSpeed, pAnimationType));

		_CurrentRotation += pDeltaRotation;
		// Wraps each axis into 0..360, so 350 + 180 = 530 becomes 170.
		while (_CurrentRotation.x > 360) {
			_CurrentRotation.x -= 360;
		}
		while (_CurrentRotation.y > 360) {
			_CurrentRotation.y -= 360;
		}
		while (_CurrentRotation.z > 360) {
			_CurrentRotation.z -= 360;
		}
		while (_CurrentRotation.x < 0) {
			_CurrentRotation.x += 360;
		}
		while (_CurrentRotation.y < 0) {
			_CurrentRotation.y += 360;
		}
		while (_CurrentRotation.z < 0) {
			_CurrentRotation.z += 360;
		}
	}
	private IEnumerator RotateAroundSequence(RotationAnimationData pData) {
		float p = 0;
		Vector3 startEuler = _CurrentRotation;
		Vector3 targetEuler = startEuler + pData.DeltaRotation;
		DynamicEaseHandler easeHandler = EaseType.GetDynamicEaseHandler(pData.AnimationType);
		while (p < 1) {
			p += Time.deltaTime * pData.Speed;
			transform.rotation = Quaternion.Euler(Vector3.Lerp(startEuler, targetEuler, easeHandler(p)));
			yield return null;
		}
		transform.rotation = Quaternion.Euler(targetEuler);
	}

	public void RegisterGrab() {
		StartCoroutine(RingRotationSequence());
	}

	public void RegisterBonusBurst(ELEMENTTYPE pType) {
		for (int i = 0; i < _Elements.Length; ++i) {
			if (_Elements[i].Type == pType) {
				_Elements[i].ToggleParticle();
			}
		}
	}
	
	private IEnumerator RingRotationSequence() {
		Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Projects the pointer to the camera's distance from the origin and flattens it onto the
		// XZ plane. Atan2(x, z) then gives its yaw around the ring.
		Vector3 startPoint = r.GetPoint(Vector3.Distance(Vector3.zero, Camera.main.transform.position));
		startPoint.y = 0;
		float angle = Mathf.Atan2(startPoint.x, startPoint.z) * Mathf.Rad2Deg;
		Vector3 currentEuler = _CurrentRotation;
		// Subtracting the grab angle makes the ring follow only the change in pointer angle. For
		// example, a stored yaw of 90 grabbed at 30 becomes 60, so a pointer at 50 shows yaw 110,
		// a 20° turn.
		_CurrentRotation.y -= angle;
		currentEuler.y += angle;
	
		while (Input.GetMouseButton(0)) {
			r = Camera.main.ScreenPointToRay(Input.mousePosition);
			Vector3 targetPoint = r.GetPoint(Vector3.Distance(Vector3.zero, Camera.main.transform.position));
			targetPoint.y = 0;
			float alternateAngle = Mathf.Atan2(targetPoint.x, targetPoint.z) * Mathf.Rad2Deg;
			currentEuler = _CurrentRotation;
			currentEuler.y += alternateAngle;
			transform.localRotation = Quaternion.Euler(currentEuler);
			yield return null;
		}
		_CurrentRotation = currentEuler;
	
		float p = 0;
		float cY = _CurrentRotation.y;
		// Snaps to the nearest slot. With 45° slots and a yaw of 50, tY is 45 and tY - cY is -5,
		// which is clamped up to 5, so the snap takes 0.2 s. The clamp keeps the speed between 5
		// and 10, so a snap lasts 0.1 to 0.2 s.
		float tY = Mathf.Round(cY / _DeltaElementAngle) * _DeltaElementAngle;
		float snapSpeed = Mathf.Clamp(tY - cY, 5, 10);
		while (p < 1) {
			p += Time.deltaTime * snapSpeed;
			_CurrentRotation.y = EaseType.Lerp(cY, tY, EaseType.easeInOutSine(p));
			transform.localRotation = Quaternion.Euler(_CurrentRotation);
			yield return null;
		}

		if (OnMustEvaluate != null) {
			OnMustEvaluate();
		}
	}
	#endregion
}

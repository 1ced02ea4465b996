/*
 * Places the camera on a circle around _LookAt at angle _Time, with radius _CurrentRadius and
 * height _CurrentHeight, and keeps it facing the target. In orbit mode _Time advances every frame;
 * in play mode it stays fixed. TogglePlayMode eases the radius, the height and, for play mode, the
 * angle toward the matching settings over about one second.
 */
using UnityEngine;
using System.Collections;

public class OrbitCamera : MonoBehaviour {
	public float _Radius = 10;
	public float _Height = 5;
	private float _CurrentRadius;
	private float _CurrentHeight;
	public float _RotationSpeed = 1;
	private float _Time;
	public Transform _LookAt;

	public float _PlayRadius = 1;
	public float _PlayHeight = 10;
	public float _PlayTime = Mathf.PI;

	private bool _Orbiting = true;

	// Use this for initialization
	void Start () {
		_CurrentHeight = _Height;
		_CurrentRadius = _Radius;
	}
	
	public void TogglePlayMode(bool pPlayMode) {
		_Orbiting = !pPlayMode;
		StopCoroutine("SwitchMode");
		// Started by name, so a switch still in progress can be stopped before the new one starts.
		StartCoroutine("SwitchMode");
	}

	private IEnumerator SwitchMode() {
		if (_Orbiting) {
			float p = 0;
			float startRadius = _CurrentRadius;
			float startHeight = _CurrentHeight;
			while (p < 1) {
				// p grows by elapsed seconds, so each switch lasts about 1 s.
				p += Time.deltaTime;
				_CurrentRadius = Mathf.Lerp(startRadius, _Radius, EaseType.easeInOutSine(p));
				_CurrentHeight = Mathf.Lerp(startHeight, _Height, EaseType.easeInOutSine(p));
				yield return null;
			}
			_CurrentRadius = _Radius;
			_CurrentHeight = _Height;
		} else {
			float doublePi = Mathf.PI * 2;
			// Reduces the orbit angle to within one turn, so the lerp to _PlayTime doesn't sweep
			// through many circles; for example, 20 becomes about 1.15.
			while (_Time > doublePi) {
				_Time -= doublePi;
			}
			while (_Time < -doublePi) {
				_Time += doublePi;
			}
			float p = 0;
			float startRadius = _CurrentRadius;
			float startHeight = _CurrentHeight;
			float startTime = _Time;
			while (p < 1) {
				p += Time.deltaTime;
				_CurrentRadius = Mathf.Lerp(startRadius, _PlayRadius, EaseType.easeInOutSine(p));
				_CurrentHeight = Mathf.Lerp(startHeight, _PlayHeight, EaseType.easeInOutSine(p));
				_Time = Mathf.Lerp(startTime, _PlayTime, EaseType.easeInOutSine(p));
				yield return null;
			}
			_CurrentRadius = _PlayRadius;
			_CurrentHeight = _PlayHeight;
		}
	}

	// Update is called once per frame
	void Update () {
		if (_Orbiting) {
			_Time += Time.deltaTime * _RotationSpeed;
			Vector3 pos = _LookAt.transform.position;
			pos.x += Mathf.Cos(_Time) * _CurrentRadius;
			pos.y += _CurrentHeight;
			pos.z += Mathf.Sin(_Time) * _CurrentRadius;
			transform.position = pos;
			
			transform.LookAt(_LookAt);
		} else {
			Vector3 pos = _LookAt.transform.position;
			pos.x += Mathf.Cos(_Time) * _CurrentRadius;
			pos.y += _CurrentHeight;
			pos.z += Mathf.Sin(_Time) * _CurrentRadius;
			transform.position = pos;

			transform.LookAt(_LookAt);
		}
	}
}

/*
 * Rocks this object around _StartRotation, each axis swinging by up to its _RotationRange degrees
 * at its own speed on the global clock.
 */
using UnityEngine;

public class MenuRotator : MonoBehaviour {
    public Vector3 _StartRotation, _RotationRange, _RotationSpeeds;

    private Vector3 _AlternateRotation;

    // Use this for initialization
    void Start () {
	
	}

    void Update () {
		_AlternateRotation.x = Mathf.Cos(Time.time * _RotationSpeeds.x) * _RotationRange.x;
		_AlternateRotation.y = Mathf.Cos(Time.time * _RotationSpeeds.y) * _RotationRange.y;
		_AlternateRotation.z = Mathf.Cos(Time.time * _RotationSpeeds.z) * _RotationRange.z;

		transform.rotation = Quaternion.Euler(_StartRotation + _AlternateRotation);
	}
}

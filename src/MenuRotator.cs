using UnityEngine;

public class MenuRotator : MonoBehaviour {
    public Vector3 _StartRotation, _RotationRange, _RotationSpeeds;

    private Vector3 _AlternateRotation;

    // Use this for initialization
    void Start () {
	
	}
}

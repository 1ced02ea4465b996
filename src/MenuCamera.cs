/*
 * Keeps the camera at a set radius and height around _LookAt, swinging its angle back and forth
 * within _AngleRange while facing the target.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour {
    public Transform _LookAt;
    private float _Time;

    public float _StartTime, _Radius = 10.0f, _Height = 5.0f, _RotationSpeed = 1.0f;
    public Vector2 _AngleRange = new Vector2(-0.1f, 0.1f);


    // Use this for initialization
    void Start () {
        _Time = _StartTime;
    }
	
	// Update is called once per frame
	void Update () {
        _Time += Time.deltaTime * _RotationSpeed;

        Vector3 p = _LookAt.transform.position;
        // The cosine is mapped to 0..1 to pick the angle in radians; at _Time 0 it is
        // _AngleRange.y.
        float a = Mathf.Lerp(_AngleRange.x, _AngleRange.y, (Mathf.Cos(_Time) + 1.0f) * 0.5f);

        p.x += Mathf.Cos(a) * _Radius;
        p.y += _Height;
        p.z += Mathf.Sin(a) * _Radius;

        transform.position = p;
        transform.LookAt(_LookAt);
    }
}

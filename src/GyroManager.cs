/*
 * Runs the match logic for the rings. A click on an element starts a drag of that element's ring,
 * and when a ring finishes snapping it raises OnMustEvaluate, which calls Evaluate. Evaluate casts
 * 16 horizontal rays out from the origin and reads the elements each ray crosses from inner to
 * outer. It bursts every run of three or more equal types, then checks again once the bursts are
 * over. On-screen buttons shuffle the rings, switch the camera mode, evaluate, or flip single
 * rings.
 */
using UnityEngine;
using System.Collections.Generic;

public class GyroManager : MonoBehaviour {
    private static GyroManager ms_Instance;
    /// <summary>
    /// Lazy singleton: it uses the GyroManager already in the scene, or creates a new object that
    /// holds one.
    /// </summary>
    public static GyroManager Instance {
        get {
            if (ms_Instance == null) {
                ms_Instance = (GyroManager)FindObjectOfType(typeof(GyroManager));
                if (ms_Instance == null) {
                    GameObject instanceObject = new GameObject();
                    instanceObject.AddComponent("GyroManager");
                    instanceObject.name = "Gyro Manager";
                    ms_Instance = (GyroManager)FindObjectOfType(typeof(GyroManager));
                }
            }
            return ms_Instance;
        }
    }

	public Color RedColor = Color.red;
	public Color GreenColor = Color.green;
	public Color BlueColor = Color.blue;

	public GyroRing[] _Rings;
	public ELEMENTTYPE _CenterType;

	public OrbitCamera _Camera;

	private bool _IsPlaying;
	public ELEMENTTYPE[] TypeRoll;

	// Use this for initialization
	void Start () {
		for (int i = 0; i < _Rings.Length; ++i) {
			_Rings[i].OnMustEvaluate += Evaluate;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			RaycastHit info;
			Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out info);
			if (info.collider != null) {
				GyroElement element = info.collider.GetComponent<GyroElement>();
				if (element != null) {
					// RingId indexes _Rings directly, so each ring's _RingId must equal its
					// position in this array.
					_Rings[element.RingId].RegisterGrab();
				}
			}
		}
	}

	/// <summary>
	/// Indexes rings 0 to 3, so at least four rings must be assigned. At speed 0.3 each spin lasts
	/// about 3.3 s.
	/// </summary>
	private void Shuffle() {
		float speed = 0.3f;
		_Rings[0].RotateAroundAxis(new Vector3(360 * 1, 360 * 2, 0), speed, ANIMATIONTYPE.easeInOutSine);
		_Rings[1].RotateAroundAxis(new Vector3(-360 * 1, -360 * 1, 360 * 2), speed, ANIMATIONTYPE.easeInOutSine);
		_Rings[2].RotateAroundAxis(new Vector3(-360 * 0.5f, 360 * 0.5f, -360 * 2), speed, ANIMATIONTYPE.easeInOutSine);
		_Rings[3].RotateAroundAxis(new Vector3(360 * 2, -360 * 1, 360 * 1), speed, ANIMATIONTYPE.easeInOutSine);
	}

	private int CompareRaycastHit(RaycastHit hit1, RaycastHit hit2) {
		return hit1.distance.CompareTo(hit2.distance);
	}

	private void Evaluate() {
		bool repeat = false;
		// i steps through 0, 22.5 and on up to 337.5, giving 16 rays in the XZ plane.
		for (float i = 0; i < 360; i += 22.5f) {
			RaycastHit[] results = Physics.RaycastAll(new Ray(Vector3.zero, new Vector3(Mathf.Cos(i * Mathf.Deg2Rad), 0, Mathf.Sin(i * Mathf.Deg2Rad))));
			List<RaycastHit> list = new List<RaycastHit>(results);
			// Sorting by distance orders the hits from the center outward. The evaluator needs
			// this order because it only groups neighbors.
			list.Sort(CompareRaycastHit);

			GyroLineEvaluator evaluator = new GyroLineEvaluator();
			for (int j = 0; j < list.Count; ++j) {
				GyroElement element = list[j].collider.GetComponent<GyroElement>();
				evaluator.RegisterElement(element);
			}

			List<List<GyroElement>> evaluated = evaluator.GetResult();
			for (int j = 0; j < evaluated.Count; ++j) {
				if (evaluated[j].Count >= 3) {
					for (int k = 0; k < evaluated[j].Count; ++k) {
						evaluated[j][k].ToggleParticle();
					}
					repeat = true;
				}
				// A run as long as the ring count spans every ring. If its type matches
				// _CenterType, each ring also bursts all of its elements of that type.
				if (evaluated[j].Count == _Rings.Length) {
					if (evaluated[j][0].Type == _CenterType) {
						for (int k = 0; k < _Rings.Length; ++k) {
							_Rings[k].RegisterBonusBurst(_CenterType);
						}
					}
				}
			}
		}
		if (repeat) {
			// Bursts take about 1 s (see GyroElement), so waiting 1.1 s re-checks after the new
			// types are set. Cascades keep chaining until nothing matches.
			Invoke("Evaluate", 1.1f);
		}
	}

	void OnGUI() {
		if (GUI.Button(new Rect(0, 0, 65, 40), "Shuffle")) {
			Shuffle();
		}
		if (GUI.Button(new Rect(0, 60, 65, 40), "Toggle")) {
			_IsPlaying = !_IsPlaying;
			_Camera.TogglePlayMode(_IsPlaying);
		}
		if (GUI.Button(new Rect(0, 120, 65, 40), "Evaluate")) {
			Evaluate();
		}

		if (GUI.Button(new Rect(Screen.width - 65, 0, 65, 40), "Ring1")) {
			// At speed 1 the flip lasts about 1 s, which matches the 1.0 s Evaluate delay.
			_Rings[0].RotateAroundAxis(new Vector3(180, 0, 0), 1, ANIMATIONTYPE.easeInOutSine);
			Invoke("Evaluate", 1.0f);
		}
		if (GUI.Button(new Rect(Screen.width - 65, 60, 65, 40), "Ring2")) {
			_Rings[1].RotateAroundAxis(new Vector3(180, 0, 0), 1, ANIMATIONTYPE.easeInOutSine);
			Invoke("Evaluate", 1.0f);
		}
		if (GUI.Button(new Rect(Screen.width - 65, 120, 65, 40), "Ring3")) {
			_Rings[2].RotateAroundAxis(new Vector3(180, 0, 0), 1, ANIMATIONTYPE.easeInOutSine);
			Invoke("Evaluate", 1.0f);
		}
		if (GUI.Button(new Rect(Screen.width - 65, 180, 65, 40), "Ring4")) {
			_Rings[3].RotateAroundAxis(new Vector3(180, 0, 0), 1, ANIMATIONTYPE.easeInOutSine);
			Invoke("Evaluate", 1.0f);
		}
	}
}

/*
 * Adds idle motion to an object around the local pose captured at start. The position either
 * wanders between random targets or drifts at constant speed and wraps inside a box, never both.
 * Rotation and scale wander independently. Each wander coroutine loops forever: it eases from the
 * last target to a new random one, waits, picks new timing and repeats.
 */
using UnityEngine;
using System.Collections;

public class RandomAnimation : MonoBehaviour {
	public bool _Position;
	public Vector3 _PositionRandomRange;
	public bool _Rotation;
	public Vector3 _RotationRandomRange;
	public bool _Scale;
	public float _ScaleRandomRange;

	public bool _PositionLoop;
	public Vector3 _PositionLoopRange;
	public Vector3 _PositionLoopSpeed;
	public Vector3 _PositionLoopRandomSpeed;

	/// <summary>
	/// In each *AnimData, x and y bound the random pause after a move in seconds, and z and w bound
	/// the speed. A move lasts 1/speed seconds, so z = 0.5 and w = 2 give moves of 0.5 to 2 s.
	/// </summary>
	public Vector4 _PositionAnimData;
	public Vector4 _RotationAnimData;
	public Vector4 _ScaleAnimData;

	private Vector3 _StartPos;
	private Quaternion _StartRot;
	private Vector3 _StartScale;

	// Use this for initialization
	void Start () {
		_StartPos = transform.localPosition;
		_StartRot = transform.localRotation;
		_StartScale = transform.localScale;
		if (_Position) {
			StartCoroutine(PositionSequence());
		} else if (_PositionLoop) {
			StartCoroutine(PositionLoopSequence());
		}
		if (_Rotation) {
			StartCoroutine(RotationSequence());
		}
		if (_Scale) {
			StartCoroutine(ScaleSequence());
		}
	}

	private IEnumerator PositionSequence() {
		Vector3 sPos = _StartPos;
		Vector3 cPos = _StartPos;
		// Targets are offsets from the start pose, not from the last target, so the object stays
		// within ±_PositionRandomRange of where it began.
		Vector3 tPos = _StartPos + new Vector3(Random.Range(-1f, 1f) * _PositionRandomRange.x,
		                                       Random.Range(-1f, 1f) * _PositionRandomRange.y,
		                                       Random.Range(-1f, 1f) * _PositionRandomRange.z);
		float p = 0;
		float speed = Random.Range(_PositionAnimData.z, _PositionAnimData.w);
		float deltaTime = Random.Range(_PositionAnimData.x, _PositionAnimData.y);
		while (true) {
			p = 0;
			while (p < 1) {
				p += Time.deltaTime * speed;
				cPos = Vector3.Lerp(sPos, tPos, EaseType.easeInOutSine(p));
				transform.localPosition = cPos;
				yield return null;
			}
			yield return new WaitForSeconds(deltaTime);
			speed = Random.Range(_PositionAnimData.z, _PositionAnimData.w);
			deltaTime = Random.Range(_PositionAnimData.x, _PositionAnimData.y);
			// The next leg starts from the target just reached, so legs join without jumps.
			sPos = tPos;
			tPos = _StartPos + new Vector3(Random.Range(-1f, 1f) * _PositionRandomRange.x,
			                               Random.Range(-1f, 1f) * _PositionRandomRange.y,
			                               Random.Range(-1f, 1f) * _PositionRandomRange.z);
		}
	}

	private IEnumerator PositionLoopSequence() {
		// A single random factor scales the whole _PositionLoopRandomSpeed vector, so every axis
		// shifts by the same fraction.
		Vector3 rSpeed = _PositionLoopSpeed + Random.Range(-1f, 1f) * _PositionLoopRandomSpeed;
		while (true) {
			Vector3 pos = transform.localPosition;
			pos += rSpeed * Time.deltaTime;
			// Crossing one edge of the ±range box moves that axis to the opposite edge; with range
			// 5, x = 5.1 becomes -5.
			if (pos.x < -_PositionLoopRange.x) {
				pos.x = _PositionLoopRange.x;
			}
			if (pos.x > _PositionLoopRange.x) {
				pos.x = -_PositionLoopRange.x;
			}
			if (pos.y < -_PositionLoopRange.y) {
				pos.y = _PositionLoopRange.y;
			}
			if (pos.y > _PositionLoopRange.y) {
				pos.y = -_PositionLoopRange.y;
			}
			if (pos.z < -_PositionLoopRange.z) {
				pos.z = _PositionLoopRange.z;
			}
			if (pos.z > _PositionLoopRange.z) {
				pos.z = -_PositionLoopRange.z;
			}
			transform.localPosition = pos;
			yield return null;
		}
	}

	private IEnumerator RotationSequence() {
		Vector3 sRot = _StartRot.eulerAngles;
		Vector3 cRot = sRot;
		Vector3 tRot = _StartRot.eulerAngles + new Vector3(Random.Range(-1f, 1f) * _RotationRandomRange.x,
		                                       Random.Range(-1f, 1f) * _RotationRandomRange.y,
		                                       Random.Range(-1f, 1f) * _RotationRandomRange.z);
		float p = 0;
		float speed = Random.Range(_RotationAnimData.z, _RotationAnimData.w);
		float deltaTime = Random.Range(_RotationAnimData.x, _RotationAnimData.y);
		while (true) {
			p = 0;
			while (p < 1) {
				p += Time.deltaTime * speed;
				// Euler angles are lerped component by component, so the turn follows the angle
				// values, not the shortest path.
				cRot = Vector3.Lerp(sRot, tRot, EaseType.easeInOutSine(p));
				transform.localRotation = Quaternion.Euler(cRot);
				yield return null;
			}
			yield return new WaitForSeconds(deltaTime);
			speed = Random.Range(_RotationAnimData.z, _RotationAnimData.w);
			deltaTime = Random.Range(_RotationAnimData.x, _RotationAnimData.y);
			sRot = tRot;
			tRot = _StartRot.eulerAngles + new Vector3(Random.Range(-1f, 1f) * _RotationRandomRange.x,
			                                           Random.Range(-1f, 1f) * _RotationRandomRange.y,
			                                           Random.Range(-1f, 1f) * _RotationRandomRange.z);
		}
	}

	private IEnumerator ScaleSequence() {
		Vector3 sScale = _StartScale;
		Vector3 cScale = _StartScale;
		// One random offset is added to all three axes, so the scale changes uniformly. The range
		// is an absolute amount, not a factor.
		Vector3 tScale = _StartScale + Vector3.one * Random.Range(-_ScaleRandomRange, _ScaleRandomRange);
		float p = 0;
		float speed = Random.Range(_ScaleAnimData.z, _ScaleAnimData.w);
		float deltaTime = Random.Range(_ScaleAnimData.x, _ScaleAnimData.y);
		while (true) {
			p = 0;
			while (p < 1) {
				p += Time.deltaTime * speed;
				cScale = Vector3.Lerp(sScale, tScale, EaseType.easeInOutSine(p));
				transform.localScale = cScale;
				yield return null;
			}
			yield return new WaitForSeconds(deltaTime);
			speed = Random.Range(_ScaleAnimData.z, _ScaleAnimData.w);
			deltaTime = Random.Range(_ScaleAnimData.x, _ScaleAnimData.y);
			sScale = tScale;
			tScale = _StartScale + Vector3.one * Random.Range(-_ScaleRandomRange, _ScaleRandomRange);
		}
	}
}

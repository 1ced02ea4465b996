/*
 * Flies an object along a randomized direction. Once its local height passes _SpawnRange.y, it
 * respawns at the bottom edge at a random x.
 */
using UnityEngine;

public class RocketAnimation : MonoBehaviour {
	public float _Speed;
	public Vector3 _Direction;
	public Vector3 _DirectionRandomRange;
	public Vector3 _SpawnRange;

	private Vector3 _CurrentDirection;

	// Use this for initialization
	void Start () {
		Respawn();
	}

	void Update() {
		transform.position += _CurrentDirection * _Speed * Time.deltaTime;
		if (transform.localPosition.y > _SpawnRange.y) {
			Respawn();
		}
	}

	private void Respawn() {
		_CurrentDirection = _Direction + (Random.Range(-1f, 1f) * _DirectionRandomRange);
		transform.rotation = Quaternion.LookRotation(_CurrentDirection);
		// One random factor scales the whole range, but y and z are then overwritten, so only x is
		// random.
		Vector3 rPos = _SpawnRange * Random.Range(-1f, 1f);
		rPos.z = _SpawnRange.z;
		rPos.y = -_SpawnRange.y;
		transform.localPosition = rPos;
	}
}

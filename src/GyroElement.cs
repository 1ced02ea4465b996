/*
 * Drives one colored piece of a ring. It shows the color for its ELEMENTTYPE. When asked to burst,
 * it plays a particle effect, shrinks to almost nothing, rerolls its type from
 * GyroManager.TypeRoll and grows back. GyroManager and GyroRing trigger the burst and supply the
 * colors and the roll table.
 */
using UnityEngine;
using System.Collections;

public class GyroElement : MonoBehaviour {
	public ELEMENTTYPE Type = ELEMENTTYPE.END;
	private ParticleSystem _GyroParticle;
	public int RingId;

	private Vector3 _NormalStartScale;
	
	// Use this for initialization
	private void Start() {
		// The particle is loaded from Resources and parented at the element's center, so it moves
		// with the element.
		_GyroParticle = Instantiate(Resources.Load("Particles/GyroParticle", typeof(ParticleSystem))) as ParticleSystem;
		_GyroParticle.transform.parent = transform;
		_GyroParticle.transform.localPosition = Vector3.zero;

		_NormalStartScale = transform.localScale;
		
		SetType(Type);
	}

	public void SetType(ELEMENTTYPE pType) {
		Type = pType;
		switch (pType) {
		case ELEMENTTYPE.RED:
			renderer.material.color = GyroManager.Instance.RedColor;
			break;
		case ELEMENTTYPE.GREEN:
			renderer.material.color = GyroManager.Instance.GreenColor;
			break;
		case ELEMENTTYPE.BLUE:
			renderer.material.color = GyroManager.Instance.BlueColor;
			break;
		}
	}

	/// <summary>
	/// Stays true for the whole burst, so calls that arrive mid-burst are ignored instead of
	/// starting extra coroutines.
	/// </summary>
	private bool _IsBursting;
	public void ToggleParticle() {
		if (_IsBursting) {
			return;
		}
		StartCoroutine(BurstSequence());
	}
	private IEnumerator BurstSequence() {
		_IsBursting = true;		
		_GyroParticle.Play();

		// At speed 2 each phase lasts about 0.5 s, so a full burst takes about 1 s, which ends
		// before GyroManager's 1.1 s re-check.
		float speed = 2;
		float p = 0;
		Vector3 tinyScale = Vector3.one * 0.000001f;
		while (p < 1) {
			p += Time.deltaTime * speed;
			transform.localScale = EaseType.Lerp(_NormalStartScale, tinyScale, EaseType.easeInBack(p));
			yield return null;
		}
		// p overshoots 1 on the last frame, so the scale is pinned exactly, and the type changes
		// while the element is hidden.
		transform.localScale = tinyScale;
		SetType(GyroManager.Instance.TypeRoll[Random.Range(0, GyroManager.Instance.TypeRoll.Length)]);
		
		p = 0;
		while (p < 1) {
			p += Time.deltaTime * speed;
			transform.localScale = EaseType.Lerp(tinyScale, _NormalStartScale, EaseType.easeOutBack(p));
			yield return null;
		}
		transform.localScale = _NormalStartScale;
		_IsBursting = false;
	}
}

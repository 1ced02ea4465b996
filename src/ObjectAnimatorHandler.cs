/*
 * Components that tween a transform's position, rotation or scale, or a material color, between
 * two values over time. The base class holds the timing, easing and wrap settings that SetAnimData
 * fills in. SetAnimData must run before a handler's start method, because the coroutines read
 * _LerpSpeed and _EaseHandler. Each start method stores the endpoints and runs a delay coroutine,
 * which launches one sequence coroutine. When a pass ends, the sequence starts a fresh copy of
 * itself, with the endpoints swapped in ping-pong modes, or calls Abort, which destroys the
 * component and snaps the target to the end value.
 */
using UnityEngine;
using System;
using System.Collections;

public class ObjectAnimator : MonoBehaviour
{
	/// <summary>
	/// Called each frame with the clamped progress t; its result is the fraction handed to
	/// EaseType.Lerp.
	/// </summary>
	protected DynamicEaseHandler _EaseHandler;
	/// <summary>
	/// Progress gained per second, so one pass lasts 1/_LerpSpeed seconds.
	/// </summary>
	protected float _LerpSpeed;
	protected WRAPMODE _WrapMode;
	protected float _WrapDeltaTime;
	/// <summary>
	/// Remaining passes for LOOP and PINGPONG; the sequences decrement it after each pass and
	/// ignore it in other modes.
	/// </summary>
	protected int _NumberOfLoops;
	protected float _Delay;
	
	/// <summary>
	/// The base version does nothing; each handler overrides it to destroy itself and, when
	/// pFinalize is true, write its end value.
	/// </summary>
	public virtual void Abort (bool pFinalize)
	{
	}
	
	public void SetAnimData (float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumberOfLoops)
	{
		// Example: pTime 2 gives 0.5, so at 60 fps t grows by about 0.0083 per frame and a pass
		// takes about 120 frames. pTime 0 gives 10000, so the first frame pushes t past 1 and the
		// pass ends at once.
		if (pTime != 0)
			_LerpSpeed = 1f / pTime; // pTime = Speed to interpolate; 0.007 ~ Min.count at 256 FPS; 1f/0.007 < 256
		else
			_LerpSpeed = 10000;
		
		_Delay = pDelay;
		// The ease function is looked up once here and reused for every frame and every pass.
		_EaseHandler = EaseType.GetDynamicEaseHandler (pAnimType);
		_WrapMode = pWrapMode;
		_WrapDeltaTime = pWrapDeltaTime;
		_NumberOfLoops = pNumberOfLoops;
	}
}

public class MoveAnimatorHandler : ObjectAnimator
{
	private Vector3 _From;
	private Vector3 _To;
	private bool _UseWorldSpace = true;
	
	public void MoveAnimation (Vector3 pFrom, Vector3 pTo, bool pWorldSpace)
	{
		_From = pFrom;
		_To = pTo;
		_UseWorldSpace = pWorldSpace;
		
		// StartCoroutine cannot run on an inactive object, so nothing starts here; the endpoints
		// are stored and the component stays attached.
		if (!gameObject.activeSelf) return;
	
		StartCoroutine (DelayedStartAnimation());
	}
	
	/// <summary>
	/// Waits _Delay seconds, or no time when it is zero, then hands over to a separate sequence
	/// coroutine.
	/// </summary>
	IEnumerator DelayedStartAnimation ()
	{
		if (_Delay != 0)
			yield return new WaitForSeconds (_Delay);
		
		StartCoroutine (MoveSequence());
	}
	
	/// <summary>
	/// One pass from _From to _To. t grows with elapsed time times _LerpSpeed and is clamped to 1,
	/// so the last frame lands on the eased end.
	/// </summary>
	IEnumerator MoveSequence ()
	{
		float t = 0f;
		
		while (t < 1f) {
			t = t + Time.deltaTime * _LerpSpeed;
			if (t > 1f)
				t = 1f;
			
			// _UseWorldSpace chooses between position, which is in world space, and localPosition,
			// which is relative to the parent.
			if (_UseWorldSpace)
				transform.position = EaseType.Lerp (_From, _To, _EaseHandler (t));
			else
				transform.localPosition = EaseType.Lerp (_From, _To, _EaseHandler (t));
			
			yield return null;
		}
		
		// To fix float/lerp error even on the end
		if (_UseWorldSpace)
			transform.position = _To;
		else
			transform.localPosition = _To;
		
		// Do next move sequence
		switch (_WrapMode) {
		// ONCE, END and unknown modes remove the component. The repeating modes wait
		// _WrapDeltaTime if it is nonzero, then start a new coroutine and let this one finish.
		case WRAPMODE.ONCE:
			Abort (true); //Remove this ani component
			break;
		// LOOP restarts from _From, so the value jumps back. A count of 3 runs three passes (3→2,
		// 2→1, 1→0, then abort); a count of 0 or less gives one pass.
		case WRAPMODE.LOOP:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			_NumberOfLoops--;
			if (_NumberOfLoops <= 0)
				Abort (true); //Remove this ani component
			else
				StartCoroutine (MoveSequence()); 
			break;
		case WRAPMODE.LOOPFOREVER:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			StartCoroutine (MoveSequence());
			break;
		// The endpoints are swapped so the next pass runs backwards, and each direction counts as
		// one loop: 2 means there and back.
		case WRAPMODE.PINGPONG:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			_NumberOfLoops--;
			if (_NumberOfLoops <= 0) {
				Abort (true); //Remove this ani component
			} else {
				Vector3 oldFrom = _From;
				_From = _To;
				_To = oldFrom;
				StartCoroutine (MoveSequence()); 
			}
			break;
		// The count is never decremented here, so only Abort or destroying the component stops
		// this mode.
		case WRAPMODE.PINGPONGFOREVER:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			Vector3 oldFrom2 = _From;
			_From = _To;
			_To = oldFrom2;
			StartCoroutine (MoveSequence());
			break;
		case WRAPMODE.END:
			Abort (true); //Remove this ani component
			break;
		default:
			Abort (true); //Remove this ani component
			break;
		}
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so the write below still runs, and destroying
	/// the component stops its coroutines. Abort(false) leaves the target where it stopped. After a
	/// ping-pong swap, _To is the end of the current pass.
	/// </summary>
	public override void Abort (bool pFinalize)
	{
		Destroy (this); //Remove this ani component
		if (pFinalize) {
			if (_UseWorldSpace)
				transform.position = _To; //To fix pos on finish
			else
				transform.localPosition = _To; //To fix pos on finish
		}
	}
}

/// <summary>
/// Same pass and wrap logic as the move handler, but the endpoints are Euler angles in degrees.
/// </summary>
public class RotateAnimatorHandler : ObjectAnimator
{
	private Vector3 _From;
	private Vector3 _To;
	private bool _UseWorldSpace = true;
	
	public void RotateAnimation (Vector3 pFrom, Vector3 pTo, bool pWorldSpace)
	{
		_From = pFrom;
		_To = pTo;
		_UseWorldSpace = pWorldSpace;
		StartCoroutine (DelayedStartAnimation());
	}
	
	IEnumerator DelayedStartAnimation ()
	{
		if (_Delay != 0)
			yield return new WaitForSeconds (_Delay);
		
		StartCoroutine (RotateSequence());
	}
	
	IEnumerator RotateSequence ()
	{
		float t = 0f;
		while (t < 1f) {
			t = t + Time.deltaTime * _LerpSpeed;
			if (t > 1f)
				t = 1f;
			// The angles are interpolated as a Vector3 and turned into a Quaternion every frame.
			if (_UseWorldSpace)
				transform.rotation = Quaternion.Euler (EaseType.Lerp (_From, _To, _EaseHandler (t)));
			else
				transform.localRotation = Quaternion.Euler (EaseType.Lerp (_From, _To, _EaseHandler (t)));
			yield return null;
		}
		
		// To fix float/lerp error even on the end
		if (_UseWorldSpace)
			transform.rotation = Quaternion.Euler (_To);
		else
			transform.localRotation = Quaternion.Euler (_To);
		
		// Do next rotate sequence
		switch (_WrapMode) {
		case WRAPMODE.ONCE:
			Abort (true); //Remove this ani component
			break;
		case WRAPMODE.LOOP:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			_NumberOfLoops--;
			if (_NumberOfLoops <= 0)
				Abort (true); //Remove this ani component
			else
				StartCoroutine (RotateSequence()); 
			break;
		case WRAPMODE.LOOPFOREVER:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			StartCoroutine (RotateSequence());
			break;
		case WRAPMODE.PINGPONG:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			_NumberOfLoops--;
			if (_NumberOfLoops <= 0) {
				Abort (true); //Remove this ani component
			} else {
				Vector3 oldFrom = _From;
				_From = _To;
				_To = oldFrom;
				StartCoroutine (RotateSequence()); 
			}
			break;
		case WRAPMODE.PINGPONGFOREVER:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			Vector3 oldFrom2 = _From;
			_From = _To;
			_To = oldFrom2;
			StartCoroutine (RotateSequence());
			break;
		case WRAPMODE.END:
			Abort (true); //Remove this ani component
			break;
		default:
			Abort (true); //Remove this ani component
			break;
		}
	}
	
	/// <summary>
	/// Snaps to the current pass's end rotation when pFinalize is true.
	/// </summary>
	public override void Abort (bool pFinalize)
	{
		Destroy (this); //Remove this ani component
		if (pFinalize) {
			if (_UseWorldSpace)
				transform.rotation = Quaternion.Euler (_To); //To fix rotation on finish
			else
				transform.localRotation = Quaternion.Euler (_To); //To fix rotation on finish
		}
	}
}

/// <summary>
/// Scale is written only through localScale, so there is no world-space option.
/// </summary>
public class ScaleAnimatorHandler : ObjectAnimator
{
	private Vector3 _From;
	private Vector3 _To;
	
	public void ScaleAnimation (Vector3 pFrom, Vector3 pTo)
	{
		_From = pFrom;
		_To = pTo;
		StartCoroutine (DelayedStartAnimation());
	}
	
	IEnumerator DelayedStartAnimation ()
	{
		if (_Delay != 0)
			yield return new WaitForSeconds (_Delay);
		
		StartCoroutine (ScaleSequence());
	}
	
	/// <summary>
	/// Same pass and wrap logic as the other handlers, applied to transform.localScale.
	/// </summary>
	IEnumerator ScaleSequence ()
	{
		float t = 0f;
		while (t < 1f) {
			t = t + Time.deltaTime * _LerpSpeed;
			if (t > 1f)
				t = 1f;
			transform.localScale = EaseType.Lerp (_From, _To, _EaseHandler (t));
			yield return null;
		}
		
		// To fix float/lerp error even on the end
		transform.localScale = _To;
		
		// Do next scale sequence
		switch (_WrapMode) {
		case WRAPMODE.ONCE:
			Abort (true); //Remove this ani component
			break;
		case WRAPMODE.LOOP:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			_NumberOfLoops--;
			if (_NumberOfLoops <= 0)
				Abort (true); //Remove this ani component
			else
				StartCoroutine (ScaleSequence()); 
			break;
		case WRAPMODE.LOOPFOREVER:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			StartCoroutine (ScaleSequence());
			break;
		case WRAPMODE.PINGPONG:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			_NumberOfLoops--;
			if (_NumberOfLoops <= 0) {
				Abort (true); //Remove this ani component
			} else {
				Vector3 oldFrom = _From;
				_From = _To;
				_To = oldFrom;
				StartCoroutine (ScaleSequence()); 
			}
			break;
		case WRAPMODE.PINGPONGFOREVER:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			Vector3 oldFrom2 = _From;
			_From = _To;
			_To = oldFrom2;
			StartCoroutine (ScaleSequence());
			break;
		case WRAPMODE.END:
			Abort (true); //Remove this ani component
			break;
		default:
			Abort (true); //Remove this ani component
			break;
		}
	}
	
	public override void Abort (bool pFinalize)
	{
		Destroy (this); //Remove this ani component
		if (pFinalize) {
			transform.localScale = _To; //To fix scale on finish
		}
	}
}

/// <summary>
/// Writes a color into a named property of the object's material, so the GameObject needs a
/// Renderer.
/// </summary>
public class ColorAnimatorHandler : ObjectAnimator
{
	private Color _From;
	private Color _To;
	private String _PropertyName = "_Color";
	
	public void ColorAnimation (Color pFrom, Color pTo, String pPropertyName)
	{
		_From = pFrom;
		_To = pTo;
		_PropertyName = pPropertyName;
		StartCoroutine (DelayedStartAnimation());
	}
	
	IEnumerator DelayedStartAnimation ()
	{
		if (_Delay != 0)
			yield return new WaitForSeconds (_Delay);
		
		StartCoroutine (ColorSequence());
	}
	
	IEnumerator ColorSequence ()
	{
		float t = 0f;
		while (t < 1f) {
			t = t + Time.deltaTime * _LerpSpeed;
			if (t > 1f)
				t = 1f;
			// renderer.material gives the object its own material instance, created on first
			// access, so the shared material asset is left unchanged.
			renderer.material.SetColor (_PropertyName, EaseType.Lerp (_From, _To, _EaseHandler (t)));
			yield return null;
		}
		
		// To fix float/lerp error even on the end
		renderer.material.SetColor (_PropertyName, _To);
		
		// Do next color change sequence
		switch (_WrapMode) {
		case WRAPMODE.ONCE:
			Abort (true); //Remove this ani component
			break;
		case WRAPMODE.LOOP:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			_NumberOfLoops--;
			if (_NumberOfLoops <= 0)
				Abort (true); //Remove this ani component
			else
				StartCoroutine (ColorSequence()); 
			break;
		case WRAPMODE.LOOPFOREVER:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			StartCoroutine (ColorSequence());
			break;
		case WRAPMODE.PINGPONG:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			_NumberOfLoops--;
			if (_NumberOfLoops <= 0) {
				Abort (true); //Remove this ani component
			} else {
				Color oldFrom = _From;
				_From = _To;
				_To = oldFrom;
				StartCoroutine (ColorSequence()); 
			}
			break;
		case WRAPMODE.PINGPONGFOREVER:
			if (_WrapDeltaTime != 0)
				yield return new WaitForSeconds (_WrapDeltaTime);
			Color oldFrom2 = _From;
			_From = _To;
			_To = oldFrom2;
			StartCoroutine (ColorSequence());
			break;
		case WRAPMODE.END:
			Abort (true); //Remove this ani component
			break;
		default:
			Abort (true); //Remove this ani component
			break;
		}
	}
	
	/// <summary>
	/// With pFinalize true, sets the property to the current pass's end color.
	/// </summary>
	public override void Abort (bool pFinalize)
	{
		Destroy (this); //Remove this ani component
		if (pFinalize) {
			renderer.material.SetColor (_PropertyName, _To); //To fix color/alpha on finish
		}
	}
}

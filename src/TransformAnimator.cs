/*
 * Holds one tween configured in the inspector and, from Start when _PlayOnAwake is set, passes it
 * to the GameObject animation method that matches _TransformAnimationType. The same start, end,
 * duration, delay, easing, wrap mode, wrap interval and loop count go to whichever method is
 * chosen. PlayAnimation can also be called later to replay it.
 */
using UnityEngine;

public class TransformAnimator : MonoBehaviour
{
	public float _AnimDuration = 1.0f;
	public ANIMATIONTYPE _EaseType = ANIMATIONTYPE.linear;
	public TRANSFORMANIMATIONTYPE _TransformAnimationType;
	public Vector3 _From = Vector3.zero;
	public Vector3 _To = Vector3.zero;
	public float _AnimDelay = 0;
	
	public WRAPMODE _WrapMode = WRAPMODE.none;
	public float _WrapDeltaTime = 0f;
	public int _NumLoops = 0;
	
	public bool _PlayOnAwake = true;
	
	void Start()
	{
		if(_PlayOnAwake)
			this.PlayAnimation();
	}
	public void PlayAnimation()
	{
		// Only these five types start an animation; any other enum value does nothing.
		switch(_TransformAnimationType)
		{
			case TRANSFORMANIMATIONTYPE.POSITION:
				this.gameObject.PlayMoveAnimation( _From, _To, _AnimDuration, _AnimDelay, _EaseType, _WrapMode, _WrapDeltaTime, _NumLoops );
				break;
			case TRANSFORMANIMATIONTYPE.LOCALPOSITION:
				this.gameObject.PlayLocalMoveAnimation( _From, _To, _AnimDuration, _AnimDelay, _EaseType, _WrapMode, _WrapDeltaTime, _NumLoops );
				break;
			case TRANSFORMANIMATIONTYPE.ROTATION:
				this.gameObject.PlayRotateAnimation( _From, _To, _AnimDuration, _AnimDelay, _EaseType, _WrapMode, _WrapDeltaTime, _NumLoops );
				break;
			case TRANSFORMANIMATIONTYPE.LOCALROTATION:
				this.gameObject.PlayLocalRotateAnimation( _From, _To, _AnimDuration, _AnimDelay, _EaseType, _WrapMode, _WrapDeltaTime, _NumLoops );
				break;
			case TRANSFORMANIMATIONTYPE.SCALE:
				this.gameObject.PlayScaleAnimation( _From, _To, _AnimDuration, _AnimDelay, _EaseType, _WrapMode, _WrapDeltaTime, _NumLoops );
				break;
		}
	}
}

/*
 * Component whose inspector fields are passed to PlayColorAnimation when it starts, if
 * _PlayOnAwake is set; with the defaults, the material's "_Color" fades from white to black and
 * back every second, without end.
 */
using UnityEngine;

public class ColorAnimator : MonoBehaviour
{
	public Color _From = Color.white;
	public Color _To = Color.black;
	public string _PropertyName = "_Color";
	public float _AnimDuration = 1f;
	public float _AnimDelay = 0f;
	public ANIMATIONTYPE _EaseType = ANIMATIONTYPE.linear;
	public WRAPMODE _WrapMode = WRAPMODE.PINGPONGFOREVER;
	public float _WrapDeltaTime = 0f;
	public int _NumLoops = 0;
	public bool _PlayOnAwake = true;
	
	void Start ()
	{
		if (_PlayOnAwake) {
			PlayAnimation();
		}
	}
	
	/// <summary>
	/// Each call adds another ColorAnimatorHandler, so calling it twice runs two tweens on the same
	/// property.
	/// </summary>
	public void PlayAnimation ()
	{
		this.gameObject.PlayColorAnimation (_From, _To, _PropertyName, _AnimDuration, _AnimDelay, _EaseType, _WrapMode, _WrapDeltaTime, _NumLoops);
	}
}

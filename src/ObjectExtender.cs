/*
 * Extension methods on GameObject that start tweens. Each method adds a new handler component,
 * configures it through SetAnimData, then calls its start method; that order matters, because the
 * start method launches coroutines that read the configured speed and easing. Overloads without a
 * wrap mode use ONCE with no wait and a loop count of 0. Overloads without a start value read the
 * current position, rotation, scale or color at call time, before any delay. Every call adds
 * another component, so two tweens of one kind on the same object both write to it every frame.
 * ClearComponents can remove them, and the returned base reference allows a later Abort.
 */
using UnityEngine;
using System;

public static class ObjectExtender
{
#region MoveAni -Functions
	/// <summary>
	/// World-space move between explicit endpoints, played once.
	/// </summary>
	public static ObjectAnimator PlayMoveAnimation (this GameObject pTarget, Vector3 pFrom, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		MoveAnimatorHandler anim = pTarget.AddComponent<MoveAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.MoveAnimation (pFrom, pTo, true);
		return anim;
	}
	
	/// <summary>
	/// pNumLoops matters only for LOOP and PINGPONG, where 0 or less gives a single pass; the
	/// FOREVER modes ignore it.
	/// </summary>
	public static ObjectAnimator PlayMoveAnimation (this GameObject pTarget, Vector3 pFrom, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		MoveAnimatorHandler anim = pTarget.AddComponent<MoveAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.MoveAnimation (pFrom, pTo, true);
		return anim;
	}
	
	/// <summary>
	/// The start point is the world position read now. If something moves the object during pDelay,
	/// it jumps back to this point when the tween begins.
	/// </summary>
	public static ObjectAnimator PlayMoveAnimation (this GameObject pTarget, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		MoveAnimatorHandler anim = pTarget.AddComponent<MoveAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.MoveAnimation (pTarget.transform.position, pTo, true);
		return anim;
	}
	
	public static ObjectAnimator PlayMoveAnimation (this GameObject pTarget, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		MoveAnimatorHandler anim = pTarget.AddComponent<MoveAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.MoveAnimation (pTarget.transform.position, pTo, true);
		return anim;
	}
	
	/// <summary>
	/// Local variants pass false, so the handler writes localPosition, relative to the parent.
	/// </summary>
	public static ObjectAnimator PlayLocalMoveAnimation (this GameObject pTarget, Vector3 pFrom, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		MoveAnimatorHandler anim = pTarget.AddComponent<MoveAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.MoveAnimation (pFrom, pTo, false);
		return anim;
	}
	
	public static ObjectAnimator PlayLocalMoveAnimation (this GameObject pTarget, Vector3 pFrom, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		MoveAnimatorHandler anim = pTarget.AddComponent<MoveAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.MoveAnimation (pFrom, pTo, false);
		return anim;
	}
	
	/// <summary>
	/// Starts from the current localPosition, read at call time.
	/// </summary>
	public static ObjectAnimator PlayLocalMoveAnimation (this GameObject pTarget, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		MoveAnimatorHandler anim = pTarget.AddComponent<MoveAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.MoveAnimation (pTarget.transform.localPosition, pTo, false);
		return anim;
	}
	
	public static ObjectAnimator PlayLocalMoveAnimation (this GameObject pTarget, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		MoveAnimatorHandler anim = pTarget.AddComponent<MoveAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.MoveAnimation (pTarget.transform.localPosition, pTo, false);
		return anim;
	}
#endregion
	
#region RotateAni -Functions
	/// <summary>
	/// Rotation endpoints are Euler angles in degrees, applied to transform.rotation.
	/// </summary>
	public static ObjectAnimator PlayRotateAnimation (this GameObject pTarget, Vector3 pFrom, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		RotateAnimatorHandler anim = pTarget.AddComponent<RotateAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.RotateAnimation (pFrom, pTo, true);
		return anim;
	}
	
	public static ObjectAnimator PlayRotateAnimation (this GameObject pTarget, Vector3 pFrom, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		RotateAnimatorHandler anim = pTarget.AddComponent<RotateAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.RotateAnimation (pFrom, pTo, true);
		return anim;
	}
	
	/// <summary>
	/// The start value comes from rotation.eulerAngles, which Unity reports with each component
	/// between 0 and 360.
	/// </summary>
	public static ObjectAnimator PlayRotateAnimation (this GameObject pTarget, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		RotateAnimatorHandler anim = pTarget.AddComponent<RotateAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.RotateAnimation (pTarget.transform.rotation.eulerAngles, pTo, true);
		return anim;
	}
	
	public static ObjectAnimator PlayRotateAnimation (this GameObject pTarget, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		RotateAnimatorHandler anim = pTarget.AddComponent<RotateAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.RotateAnimation (pTarget.transform.rotation.eulerAngles, pTo, true);
		return anim;
	}
	
	public static ObjectAnimator PlayLocalRotateAnimation (this GameObject pTarget, Vector3 pFrom, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		RotateAnimatorHandler anim = pTarget.AddComponent<RotateAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.RotateAnimation (pFrom, pTo, false);
		return anim;
	}
	
	public static ObjectAnimator PlayLocalRotateAnimation (this GameObject pTarget, Vector3 pFrom, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		RotateAnimatorHandler anim = pTarget.AddComponent<RotateAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.RotateAnimation (pFrom, pTo, false);
		return anim;
	}
	
	/// <summary>
	/// This overload has no loop count and passes 0, so LOOP and PINGPONG stop after one pass while
	/// the FOREVER modes repeat without end.
	/// </summary>
	public static ObjectAnimator PlayLocalRotateAnimation (this GameObject pTarget, Vector3 pFrom, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime)
	{
		RotateAnimatorHandler anim = pTarget.AddComponent<RotateAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, 0);
		anim.RotateAnimation (pFrom, pTo, false);
		return anim;
	}
	
	/// <summary>
	/// Starts from localRotation.eulerAngles, read at call time and relative to the parent.
	/// </summary>
	public static ObjectAnimator PlayLocalRotateAnimation (this GameObject pTarget, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		RotateAnimatorHandler anim = pTarget.AddComponent<RotateAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.RotateAnimation (pTarget.transform.localRotation.eulerAngles, pTo, false);
		return anim;
	}
	
	public static ObjectAnimator PlayLocalRotateAnimation (this GameObject pTarget, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		RotateAnimatorHandler anim = pTarget.AddComponent<RotateAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.RotateAnimation (pTarget.transform.localRotation.eulerAngles, pTo, false);
		return anim;
	}
#endregion
	
#region ScaleAni -Functions
	/// <summary>
	/// Scale endpoints are applied to transform.localScale; a target of Vector3.one*2 doubles the
	/// object's size relative to its parent.
	/// </summary>
	public static ObjectAnimator PlayScaleAnimation (this GameObject pTarget, Vector3 pFrom, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		ScaleAnimatorHandler anim = pTarget.AddComponent<ScaleAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.ScaleAnimation (pFrom, pTo);
		return anim;
	}
	
	public static ObjectAnimator PlayScaleAnimation (this GameObject pTarget, Vector3 pFrom, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		ScaleAnimatorHandler anim = pTarget.AddComponent<ScaleAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.ScaleAnimation (pFrom, pTo);
		return anim;
	}
	
	/// <summary>
	/// Starts from the current localScale, read at call time.
	/// </summary>
	public static ObjectAnimator PlayScaleAnimation (this GameObject pTarget, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		ScaleAnimatorHandler anim = pTarget.AddComponent<ScaleAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.ScaleAnimation (pTarget.transform.localScale, pTo);
		return anim;
	}
	
	public static ObjectAnimator PlayScaleAnimation (this GameObject pTarget, Vector3 pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		ScaleAnimatorHandler anim = pTarget.AddComponent<ScaleAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.ScaleAnimation (pTarget.transform.localScale, pTo);
		return anim;
	}
#endregion
	
#region ColorAni -Functions
	/// <summary>
	/// pPropertyName names a shader color property, such as "_Color", and is used both for reading
	/// and for writing.
	/// </summary>
	public static ObjectAnimator PlayColorAnimation (this GameObject pTarget, Color pFrom, Color pTo, String pPropertyName, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		ColorAnimatorHandler anim = pTarget.AddComponent<ColorAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.ColorAnimation (pFrom, pTo, pPropertyName);
		return anim;
	}
	
	public static ObjectAnimator PlayColorAnimation (this GameObject pTarget, Color pFrom, Color pTo, String pPropertyName, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		ColorAnimatorHandler anim = pTarget.AddComponent<ColorAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.ColorAnimation (pFrom, pTo, pPropertyName);
		return anim;
	}
	
	/// <summary>
	/// The start color is read from renderer.material, which gives the object its own material
	/// instance if it has none yet. Without a Renderer, this call fails.
	/// </summary>
	public static ObjectAnimator PlayColorAnimation (this GameObject pTarget, Color pTo, String pPropertyName, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		ColorAnimatorHandler anim = pTarget.AddComponent<ColorAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, WRAPMODE.ONCE, 0f, 0);
		anim.ColorAnimation (pTarget.renderer.material.GetColor (pPropertyName), pTo, pPropertyName);
		return anim;
	}
	
	public static ObjectAnimator PlayColorAnimation (this GameObject pTarget, Color pTo, String pPropertyName, float pTime, float pDelay, ANIMATIONTYPE pAnimType, WRAPMODE pWrapMode, float pWrapDeltaTime, int pNumLoops)
	{
		ColorAnimatorHandler anim = pTarget.AddComponent<ColorAnimatorHandler>();
		anim.SetAnimData (pTime, pDelay, pAnimType, pWrapMode, pWrapDeltaTime, pNumLoops);
		anim.ColorAnimation (pTarget.renderer.material.GetColor (pPropertyName), pTo, pPropertyName);
		return anim;
	}
#endregion
	
	/// <summary>
	/// Destroys every component of type T on the object; for example,
	/// ClearComponents&lt;MoveAnimatorHandler&gt;() cancels all running moves. The removal takes
	/// effect at the end of the frame and, unlike Abort(true), leaves each value where it stopped.
	/// </summary>
	public static void ClearComponents<T>(this GameObject pTarget)
	{
		var components = pTarget.GetComponents(typeof(T));
		for (int i = 0; i < components.Length; ++i) {
			GameObject.Destroy(components[i]);
		}
	}
}

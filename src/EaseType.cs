/*
 * Easing curves map normalized time to progress, each going from 0 at time 0 to 1 at time 1.
 * Alongside them are component-wise linear interpolations for floats, vectors and colours.
 * GetDynamicEaseHandler turns an ANIMATIONTYPE into one of the curves, and callers such as
 * Fake3DTextmesh feed its output into Lerp.
 */
using UnityEngine;

public static class EaseType
{
	/// <summary>
	/// With this overshoot, easeInBack first dips below zero, to about -0.088 at time 0.5, before
	/// rising to 1.
	/// </summary>
	private const float _BackOvershoot = 1.70158f;
	
#region Ease -Functions
	public static float linear (float pTime)
	{
		return pTime;
	}
	
	public static float easeInSine (float pTime)
	{
		return 1f - Mathf.Cos (pTime * Mathf.PI / 2f);
	}
	
	public static float easeOutSine (float pTime)
	{
		return Mathf.Sin (pTime * Mathf.PI / 2f);
	}
	
	public static float easeInOutSine (float pTime)
	{
		return (1f - Mathf.Cos (pTime * Mathf.PI)) / 2f;
	}
	
	public static float easeInCubic (float pTime)
	{
		return pTime * pTime * pTime;
	}
	
	public static float easeInQuint (float pTime)
	{
		return pTime * pTime * pTime * pTime * pTime;
	}
	
	/// <summary>
	/// Mirrors easeInQuint: time 0.5 gives 1 - 0.5^5 = 0.96875.
	/// </summary>
	public static float easeOutQuint (float pTime)
	{
		return 1f - easeInQuint (1f - pTime);
	}
	
	public static float easeInBack (float pTime)
	{
		return pTime * pTime * ((_BackOvershoot + 1f) * pTime - _BackOvershoot);
	}
	
	public static float easeOutBack (float pTime)
	{
		return 1f - easeInBack (1f - pTime);
	}
#endregion
	
#region Lerp -Functions
	/// <summary>
	/// Not clamped, so eased values below 0 or above 1 carry the result past pFrom or pTo.
	/// </summary>
	public static float Lerp (float pFrom, float pTo, float pTime)
	{
		return pFrom + (pTo - pFrom) * pTime;
	}
	
	public static Vector3 Lerp (Vector3 pFrom, Vector3 pTo, float pTime)
	{
		return pFrom + (pTo - pFrom) * pTime;
	}
	
	public static Color Lerp (Color pFrom, Color pTo, float pTime)
	{
		return new Color (Lerp (pFrom.r, pTo.r, pTime), Lerp (pFrom.g, pTo.g, pTime), Lerp (pFrom.b, pTo.b, pTime), Lerp (pFrom.a, pTo.a, pTime));
	}
#endregion
	
	public static DynamicEaseHandler GetDynamicEaseHandler (ANIMATIONTYPE pAnimType)
	{
		switch (pAnimType) {
		case ANIMATIONTYPE.easeInSine:
			return easeInSine;
		case ANIMATIONTYPE.easeOutSine:
			return easeOutSine;
		case ANIMATIONTYPE.easeInOutSine:
			return easeInOutSine;
		case ANIMATIONTYPE.easeInCubic:
			return easeInCubic;
		case ANIMATIONTYPE.easeInQuint:
			return easeInQuint;
		case ANIMATIONTYPE.easeOutQuint:
			return easeOutQuint;
		case ANIMATIONTYPE.easeInBack:
			return easeInBack;
		case ANIMATIONTYPE.easeOutBack:
			return easeOutBack;
		// linear and any value without its own case fall back to the straight line.
		default:
			return linear;
		}
	}
}

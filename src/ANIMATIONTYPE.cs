/*
 * Names the easing curves that EaseType.GetDynamicEaseHandler turns into functions.
 */
using UnityEngine;

public enum ANIMATIONTYPE
{
	linear,
	easeInSine,
	easeOutSine,
	easeInOutSine,
	easeInCubic,
	easeInQuint,
	easeOutQuint,
	easeInBack,
	easeOutBack
}

/*
 * Two panel kinds: main and frame.
 */
using UnityEngine;

public enum PANELTYPE
{
	MAIN,
	FRAME
}

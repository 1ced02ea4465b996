/*
 * Gyro element colours, with END after the three colours.
 */
using UnityEngine;

public enum ELEMENTTYPE
{
	RED,
	GREEN,
	BLUE,
	END
}

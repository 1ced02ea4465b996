/*
 * Flip axis choice: horizontal, vertical or random.
 */
using UnityEngine;

public enum FlipDirection
{
	Horizontal,
	Vertical,
	Random
}

/*
 * Four orb values, named by single letters as they stand.
 */
using UnityEngine;

public enum ORBDATA
{
	N,
	L,
	T,
	B
}

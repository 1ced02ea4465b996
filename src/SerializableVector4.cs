/*
 * Copies a Vector4's four floats into a serializable struct and back, as SaveData does for the map
 * camera.
 */
using System;
using UnityEngine;

[System.SerializableAttribute()]
public struct SerializableVector4
{
	public float x;
	public float y;
	public float z;
	public float w;
	
	public SerializableVector4(Vector4 pVector)
	{
		x = pVector.x;
		y = pVector.y;
		z = pVector.z;
		w = pVector.w;
	}
	
	public Vector4 GetVector4()
	{
		return new Vector4(x, y, z, w);
	}
}

/*
 * Serializable struct that wraps one untyped Hashtable, which stays null until assigned.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

[System.SerializableAttribute()]
public struct TutorialCompletedData
{
	public Hashtable Hash;
}

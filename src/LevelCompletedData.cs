/*
 * Result of one level in the save data: whether it was beaten, its points and its stars.
 */
using System;

[System.SerializableAttribute()]
public struct LevelCompletedData
{
	public bool Completed;
	public int Points;
	public int Stars;
	
	public LevelCompletedData(bool pCompleted, int pPoints, int pStars)
	{
		Completed = pCompleted;
		Points = pPoints;
		Stars = pStars;
	}
}

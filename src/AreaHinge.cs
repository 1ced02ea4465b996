/*
 * SetState stores a map hinge's area index and clickability and renames it. It also colours the
 * hinge green when the lock is open, magenta when it can be clicked and grey otherwise. MapCamera
 * reads both values on a click.
 */
using UnityEngine;

[RequireComponent (typeof(Collider))]
public class AreaHinge : MonoBehaviour 
{
	int _AreaIndex;
	bool _CanClick;
	
	public int AreaIndex
	{
		get { return _AreaIndex; }
	}
	
	public bool CanClick
	{
		get { return _CanClick; }
	}
	
	public void SetState(int pAreaIndex, bool pLockOpen, bool pCanClickHinge)
	{
		_AreaIndex = pAreaIndex;
		_CanClick = pCanClickHinge;
		name = "Hinge_" + pAreaIndex;
		
		if(pLockOpen)
		{
			renderer.material.color = GlobalStaticData.Green;
		}
		else if(pCanClickHinge)
		{
			renderer.material.color = GlobalStaticData.Magenta;
		}
		else
		{
			renderer.material.color = GlobalStaticData.Grey;
		}
	}
}

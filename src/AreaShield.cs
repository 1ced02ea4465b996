/*
 * Sets an area shield's texture and names it by its id.
 */
using UnityEngine;

public class AreaShield : MonoBehaviour 
{
	public void SetTexture(Texture pTexture)
	{
		renderer.material.mainTexture = pTexture;
	}
	
	public void SetId(int pId)
	{
		name = "Shield_" + pId;
	}
}

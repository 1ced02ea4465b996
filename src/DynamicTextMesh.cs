/*
 * Renders Text as a row of per-character GameObjects taken from DynamicTextMeshPool, spaced
 * _Kerning apart and centred on this transform. Update rebuilds the row only when Text or _Kerning
 * differ from the values used for the last build. Each rebuild first returns the old characters to
 * the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicTextMesh : MonoBehaviour
{
	public Material _Material;
	private string _OldText	= string.Empty;
	public string Text		= string.Empty;
	private float _OldKerning	= 1f;
	public float _Kerning	= 1f;

	private List<GameObject> _Characters = new List<GameObject>();

	// Use this for initialization
	void Start()
	{
		this._OldText			= this.Text;
		this._OldKerning		= this._Kerning;
		this.UpdateMesh();
	}

	// Update is called once per frame
	void Update()
	{
		if( this._OldText != this.Text || this._OldKerning != this._Kerning )
		{
			this.UpdateMesh();
			this._OldText		= this.Text;
			this._OldKerning	= this._Kerning;
		}
	}

	private void ClearObjects()
	{
		for( int i = 0; i < this._Characters.Count; i++ )
		{
			DynamicTextMeshPool.Instance.PoolCharacter( this._Characters[i] );
		}
		this._Characters.Clear();
	}

	private void UpdateMesh()
	{
		this.ClearObjects();

		Quaternion startRot	= this.transform.localRotation;
		Vector3 startScale	= this.transform.localScale;

		// To get the exact center we need to rotate and scale
		this.transform.rotation		= Quaternion.identity;
		this.transform.localScale	= Vector3.one;

		// Centres the row. For 3 characters with kerning 1, the offset is -1.5 + 0.5 = -1, which
		// places the characters at -1, 0 and 1.
		Vector3 offset				= new Vector3( -this._Kerning * this.Text.Length * .5f + this._Kerning * .5f, 0, 0 );
		for( int i = 0; i < this.Text.Length; i++ )
		{
			GameObject obj		= DynamicTextMeshPool.Instance.GetCharacter( this.Text[i].ToString() );

			// A character the pool cannot supply is skipped but keeps its slot, because the
			// position uses i.
			if( obj != null )
			{
				obj.name					= Text[i].ToString();
				obj.transform.parent		= this.transform;
				obj.transform.localPosition	= offset + new Vector3( this._Kerning * i, 0, 0 );
				obj.transform.localRotation	= Quaternion.Euler( 0, 180, 0 );
				obj.transform.localScale	= Vector3.one;

				obj.renderer.material		= this._Material;
				obj.SetActive( true );

				obj.layer					= this.gameObject.layer;

				this._Characters.Add( obj );
			}
		}

		// Restores the transform saved before the temporary reset, so callers see no change to
		// this object.
		this.transform.localRotation	= startRot;
		this.transform.localScale		= startScale;
	}
}

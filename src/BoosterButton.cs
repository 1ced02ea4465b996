/*
 * Shows one booster as a clickable button. SetBoosterID loads the booster's mesh prefab by index
 * from GlobalStaticData.Boosters, and it reads the saved count to show a number, a "+" or a lock
 * object. _HUDBooster suppresses both the text and the lock. Each frame Update raycasts a left
 * click from _Camera against this collider; on a hit it raises OnClicked and restarts a
 * sine-shaped scale pulse. Update also sets the mesh's rotation from elapsed time. Start must run
 * before a click so the pulse has a base scale to return to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( Collider ) )]
public class BoosterButton : MonoBehaviour
{
	public delegate void OnBoosterClickedHandler( BoosterButton pSender );

	public event OnBoosterClickedHandler OnClicked;

	/// <summary>
	/// Captured in Start; ScaleAnimation scales relative to it and restores it at the end.
	/// </summary>
	private Vector3 _NormalScale;

	public Camera _Camera;

	public Fake3DTextmesh _TextMesh;

	public GameObject _ToggledObject;

	public float _ScaleAnimSpeed		= 10f;
	public float _ScaleAnimPercentage	= 0.15f;

	public float _MeshScaleMultiplier	= 1f;

	private GameObject _BoosterObject;
	private GameObject _LockObject;

	public int BoosterID;

	private int _Inventory;
	public bool Toggled	= false;
	public bool Locked	= false;
	public bool _HUDBooster;

	public Vector3 _MeshRotateOffset;
	public Vector3 _MeshRotateAxis;
	public Vector3 _MeshRotateSpeed;
	/// <summary>
	/// The mesh's local rotation right after parenting, used as the base that Update's spin is
	/// applied on top of.
	/// </summary>
	private Quaternion _MeshLocalRotation;

	void Start()
	{
		this._NormalScale	= transform.localScale;
	}

	void LoadMesh()
	{
		// Removes the mesh from any earlier SetBoosterID call before loading the new one.
		Destroy( this._BoosterObject );

		this._BoosterObject	= Instantiate( Resources.Load( "Boosters/" + GlobalStaticData.Boosters[ this.BoosterID ] ) ) as GameObject;
		this._BoosterObject.layer	= this.gameObject.layer;

		// Unity doesn't assign the layer to the children automatically :$
		Transform[] children	= this._BoosterObject.GetComponentsInChildren<Transform>();
		for( int i = 0; i < children.Length; i++ )
		{
			children[i].gameObject.layer	= this.gameObject.layer;
		}

		// Need to store the rotation, change it and change it back because of transform look at -.-
		Quaternion oldRot			= this.transform.rotation;
		// Parenting keeps the child's world transform, so the mesh's resulting local rotation is
		// fixed relative to this temporary orientation rather than the button's current one.
		this.transform.rotation		= Quaternion.Euler( -90, 0, 0 );
		this._BoosterObject.transform.parent	= this.transform;
		this.transform.rotation		= oldRot;

		this._BoosterObject.transform.localScale	*= this._MeshScaleMultiplier;

		this._BoosterObject.transform.localPosition	= Vector3.zero; 
		this._MeshLocalRotation	= this._BoosterObject.transform.localRotation;
	}

	public void SetBoosterID( int pId )
	{
		this.BoosterID		= pId;
		// Any lock from a previous ID is removed and Locked is cleared before the new count is
		// evaluated.
		if( this._LockObject != null )
		{
			Destroy( this._LockObject );
		}

		this.Locked	= false;
		if( this._TextMesh != null )
		{
			// A count above 0 shows the number, -1 means locked, and any other value, such as 0,
			// shows "+".
			this._Inventory		= SaveDataHandler.Data.BoosterCounters[pId];

			if( this._Inventory > 0 )
			{
				if( !this._HUDBooster )
					this._TextMesh.Text	= this._Inventory.ToString();
			}
			else if( this._Inventory == -1 )  // Locked!
			{
				if( !this._HUDBooster )
				{
					this.Locked	= true;
					if( !this._HUDBooster )
						this._TextMesh.Text		= string.Empty;
					this._LockObject		= Instantiate( Resources.Load( "Lock" ) ) as GameObject;
					this._LockObject.transform.parent		= transform;
					// Places the lock 0.05 units above the text mesh in the button's local space.
					this._LockObject.transform.localPosition= this._TextMesh.transform.localPosition + new Vector3( 0, .05f, 0);
					this._LockObject.layer	= this.gameObject.layer;
				}
			}
			else
			{
				if( !this._HUDBooster )
					this._TextMesh.Text	= "+";
			}
		}

		this.LoadMesh();
	}

	public void UpdateAmount()
	{
		// HUD boosters never show a count, so there is nothing to refresh.
		if( this._HUDBooster )
			{ return; }
		if( this._TextMesh != null )
		{
			this._Inventory		= SaveDataHandler.Data.BoosterCounters[this.BoosterID];

			if( this._Inventory > 0 )
			{
				this._TextMesh.Text	= this._Inventory.ToString();
			}
			else if( this._Inventory == -1 )  // Locked!
			{
				this._TextMesh.Text	= string.Empty;
			}
			else
			{
				this._TextMesh.Text	= "+";
			}
		}
	}

	public void Toggle( bool pSelected )
	{
		this.Toggled	= pSelected;
		this._ToggledObject.SetActive( this.Toggled );
	}

	void Update()
	{
		if( Input.GetMouseButtonDown( 0 ) )
		{
			if( !this._Camera.enabled )
			{
				return;
			}

			RaycastHit	hit;
			Ray ray	= this._Camera.ScreenPointToRay( Input.mousePosition );

			Physics.Raycast( ray, out hit );

			// With no hit, hit.collider is null, and RequireComponent guarantees this collider
			// exists, so a miss never counts as a click.
			if( hit.collider == this.collider )
			{
				// Stopping by name first restarts the pulse from the beginning instead of running
				// two pulses at once.
				this.StopCoroutine( "ScaleAnimation" );
				this.StartCoroutine( "ScaleAnimation" );
				
				if( this.OnClicked != null )
				{
					this.OnClicked( this );
				}
			}
		}

		if( this._BoosterObject != null )
		{
			// The angle is rebuilt from Time.time every frame rather than accumulated. For
			// example, axis (0,1,0) with speed (0,90,0) turns 90 degrees per second around Y.
			Vector3 rotTmp	= this._MeshRotateAxis;
			rotTmp.x	*= this._MeshRotateSpeed.x;
			rotTmp.y	*= this._MeshRotateSpeed.y;
			rotTmp.z	*= this._MeshRotateSpeed.z;
			rotTmp 	*= Time.time;
			this._BoosterObject.transform.localRotation	= this._MeshLocalRotation * Quaternion.Euler( this._MeshRotateOffset ) * Quaternion.Euler( rotTmp );
		}
	}

	private IEnumerator ScaleAnimation()
	{
		float percentage	= 0f;

		// The phase runs from 0 to π, so the sine rises from 0 to 1 and back. With the defaults,
		// scale peaks at 1.15× normal, and the pulse lasts π/10, about 0.31 s.
		while( percentage < Mathf.PI )
		{
			percentage 	+= Time.deltaTime * this._ScaleAnimSpeed;

			this.transform.localScale	= this._NormalScale * ( 1 + ( Mathf.Sin( percentage ) * this._ScaleAnimPercentage ) );

			yield return null;
		}

		this.transform.localScale	= this._NormalScale;
	}
}

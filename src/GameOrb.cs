/*
 * Defines an integer grid coordinate and a MonoBehaviour that runs one orb: it reads a short data
 * string into a type, a shield count and extra child meshes, then keeps those in step as the orb
 * changes colour or pops. SetStateFromString has to run first, because it caches the mesh filter,
 * the normal scale and the score text that SetMode and Pop rely on later. Extra visuals sit in
 * _OtherMeshes and shield rings in _ShieldMeshes. Update and the ShieldGyroRotation coroutine
 * reorient both lists every frame. _IsPopping blocks a second pop until the running pop animation
 * clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public struct Point
{
	public int x;
    public int y;

    public Point(int pX, int pY)
    {
        x = pX;
        y = pY;
    }

    /// <summary>
    /// Formats as "x, y", so new Point(3, 4) gives "3, 4".
    /// </summary>
    public override string ToString()
    {
        return x.ToString() + ", " + y.ToString();
    }
}

/// <summary>
/// Holds information about the Orb
/// </summary>
public class GameOrb : MonoBehaviour
{
    /// <summary>
    /// Chooses which child meshes SetSpecialMode builds and which colour SetMode gives the shield
    /// rings, and GetDataString reports its enum name.
    /// </summary>
    public ORBDATA Type;
	public int ShieldCount;

	public FlipDirection Direction;

	private bool _Enabled = true;

    private Point _DataPos = new Point(0, 0);
    public string DebugString = string.Empty;

	public bool _DebugEnabled;

	public int ColorId = -1;
	public int ModelId = -1;

	private Fake3DTextmesh _TextMesh;
	private Vector3 _TextScale;
	private Vector3 _NormalScale;

	private List<GameObject> _OtherMeshes = new List<GameObject>();
	private List<GameObject> _ShieldMeshes = new List<GameObject>();

	private MeshFilter _MeshFilter;

	/// <summary>
	/// World rotation applied to the child named "Laser" every frame. SetSpecialMode and
	/// CheckLaserOrbitRotation recompute it.
	/// </summary>
	private Quaternion _LaserRotation = Quaternion.identity;
	/// <summary>
	/// Fixed world rotation that Update reapplies to the "Bomb" child, so the bomb ignores the
	/// orb's own spin.
	/// </summary>
	private Quaternion _BombRotation = Quaternion.Euler(-50, -50, 60);

	public float _AlternateAngeTest = 90;

	private bool _CanJump = false;
	public bool CanJump
	{
		get { return _CanJump;}
		set {_CanJump = value;}
	}

	private bool _IsCircular;

	public Point DataPosition
	{
		get { return _DataPos; }
        set { _DataPos = value; }
	}

	/// <summary>
	/// The base renderer is switched only while there are no extra meshes. When extra meshes exist
	/// they stand in for it and it stays hidden.
	/// </summary>
	public bool Enabled {
		get {
			return _Enabled;
		}
		set {
			_DebugEnabled = value;
			_Enabled = value;
			if (_OtherMeshes.Count == 0)
			{
				renderer.enabled = _Enabled;
			}
		}
	}

	void Update()
	{
		if (_IsCircular)
		{
			// Circular layouts yaw the orb by its angle around the world origin. At position (1,
			// y, 0), Atan2(1, 0) is 90 degrees, so the yaw is 0. The per-model base rotation is
			// then applied on top of that yaw.
			var v = Quaternion.Euler(0, (Mathf.Atan2(transform.position.x, transform.position.z) * Mathf.Rad2Deg) -90, 0);
			// ModelId indexes GlobalStaticData.OrbRotations, so a model id must be set before
			// Update runs.
			transform.rotation = v * Quaternion.Euler(GlobalStaticData.OrbRotations[ModelId]);	
		}
		else
		{
			transform.rotation = Quaternion.Euler(GlobalStaticData.OrbRotations[ModelId]);	
		}

		for(int i = 0; i < _OtherMeshes.Count; i++)
		{
			// The null check skips children that have already been destroyed, which Unity objects
			// report as null.
			if (_OtherMeshes[i] != null)
			{
			if (_OtherMeshes[i].name == "Laser")
			{
				_OtherMeshes[i].transform.rotation = _LaserRotation;
			}
			else if (_OtherMeshes[i].name == "Bomb")
			{
				_OtherMeshes[i].transform.rotation = _BombRotation;
			}
			}
		}
	}

	/// <summary>
	/// Has no effect on a disabled orb. The mesh and material are swapped through the shared
	/// references for colour id pId.
	/// </summary>
	public void SetMode(int pId, int pModelId)
	{
		if (Enabled)
		{
			ColorId = pId;
			ModelId = pModelId;
			_MeshFilter.sharedMesh = GlobalStaticData.OrbSharedMeshes[pId];
			renderer.sharedMaterial = GlobalStaticData.OrbSharedMaterials[pId];

			for(int i = 0;i < _OtherMeshes.Count; i++)
			{

				// The laser mesh keeps the white tint that SetSpecialMode gave it, while every
				// other extra mesh takes the orb colour.
				if (_OtherMeshes[i].name != "Laser")
				{
					_OtherMeshes[i].renderer.material.color = GlobalStaticData.OrbColors[pId];
				}
			}

			for(int i = 0;i < _ShieldMeshes.Count; i++)
			{
				// Reads the current Type, which is why PopOrbAnimation assigns the new Type before
				// it calls this.
				if (Type == ORBDATA.T)
				{
					_ShieldMeshes[i].renderer.material.color = Color.white;
				}
				else
				{
					_ShieldMeshes[i].renderer.material.color = GlobalStaticData.OrbColors[pId];
				}
			}
		}
	}

	/// <summary>
	/// Adds new hidden children to _OtherMeshes and never removes old ones. Pop removes the old
	/// ones later by count. Type N matches no case and adds nothing.
	/// </summary>
	private void SetSpecialMode(ORBDATA pType, FlipDirection pDir)
	{
		Direction = pDir;

		switch(pType)
		{
			case ORBDATA.L:
			{
				var laserOrb = Instantiate(Resources.Load("LaserOrb")) as GameObject;
				laserOrb.transform.parent = transform;
				laserOrb.transform.localPosition = Vector3.zero;
				laserOrb.renderer.material.color = Color.white * 0.95f;
				laserOrb.renderer.enabled = false;
				_OtherMeshes.Add(laserOrb);

				// The plain orb is parented under the laser, so it turns with the laser's
				// rotation. Only the laser child is named "Laser".
				var orbForLaser = Instantiate(Resources.Load("Orbs/Orb_Normal")) as GameObject;
				orbForLaser.transform.parent = laserOrb.transform;
				orbForLaser.transform.localPosition = Vector3.zero;
				orbForLaser.transform.localScale = Vector3.one * 2.54f;
				orbForLaser.transform.localRotation = Quaternion.identity;
				orbForLaser.renderer.material.color = renderer.sharedMaterial.color;
				orbForLaser.renderer.enabled = false;
				_OtherMeshes.Add(orbForLaser);

				if (!_IsCircular)
				{
					if (Direction == FlipDirection.Horizontal)
					{
						_LaserRotation  = Quaternion.Euler(0, 0, 0);
					}
					else
					{
						_LaserRotation  = Quaternion.Euler(0, 90, 0);		
					}
					laserOrb.name = "Laser";
				}
				else
				{
					// In circular layouts the direction is ignored and the laser follows the
					// tangent, 90 degrees past the orb's angle around the origin.
					_LaserRotation  = Quaternion.Euler(0, (Mathf.Atan2(transform.position.x, transform.position.z) * Mathf.Rad2Deg) + 90, 0);
					laserOrb.name = "Laser";
				}

				break;
			}
			case ORBDATA.T:
			{
				var teslaOrb = Instantiate(Resources.Load("TeslaOrb")) as GameObject;
				teslaOrb.transform.parent = transform;
				teslaOrb.transform.localPosition = Vector3.zero;
				teslaOrb.renderer.material.color = renderer.sharedMaterial.color;
				teslaOrb.renderer.enabled = false;
				_OtherMeshes.Add(teslaOrb);
				break;
			}
			case ORBDATA.B:
			{
				var bombOrb = Instantiate(Resources.Load("BombOrb")) as GameObject;
				bombOrb.name = "Bomb";
				bombOrb.transform.parent = transform;
				bombOrb.transform.localPosition = Vector3.zero;
				bombOrb.transform.rotation = _BombRotation;
				bombOrb.renderer.material.color = renderer.sharedMaterial.color;
				bombOrb.renderer.enabled = false;
				_OtherMeshes.Add(bombOrb);
				break;
			}
		}
	}

	/// <summary>
	/// Recomputes the circular laser yaw from the current position, so it should be called after an
	/// orb has moved.
	/// </summary>
	public void CheckLaserOrbitRotation()
	{
		for(int i = 0; i < _OtherMeshes.Count; i++)
		{
				if (_OtherMeshes[i] != null && _OtherMeshes[i].name == "Laser")
				{
				_LaserRotation  = Quaternion.Euler(0, (Mathf.Atan2(transform.position.x, transform.position.z) * Mathf.Rad2Deg) + 90, 0);
				}
		}
	}

	private bool _IsPopping;
	public bool IsPopping
	{
		get {return _IsPopping;}
	}
	/// <summary>
	/// Returns false and does nothing while a pop is already running.
	/// </summary>
	public bool Pop(int pNewId, int pNewModelId, ORBDATA pNewMode, FlipDirection pDir, int pScore, bool pIsShuffle, Vector3 pSpawnPos)
	{
		if (!_IsPopping)
		{
			CanJump = false;
			_IsPopping = true;
			// Counts the existing extra meshes before SetSpecialMode appends the new ones, so the
			// coroutine removes only the old entries at indices 0 to count-1.
			int oldMeshCount = _OtherMeshes.Count;
			SetSpecialMode(pNewMode, pDir);

			StartCoroutine(PopOrbAnimation(pNewId, pNewModelId, pNewMode, pIsShuffle, pSpawnPos, oldMeshCount));

			// Only a positive score spawns the floating text, which rises 1.5 units, fades to zero
			// alpha and grows to five times its scale.
			if (pScore > 0)
			{
				_TextMesh.ClearAnimations();
				_TextMesh.gameObject.ClearComponents<ObjectAnimator>();
				_TextMesh.Text = pScore.ToString();
				
				_TextMesh.transform.parent = transform;
				_TextMesh.transform.parent = null;
				_TextMesh.transform.rotation = Quaternion.Euler(90, 0, 0);
				
				_TextMesh.gameObject.PlayMoveAnimation(transform.position, transform.position + Vector3.up * 1.5f, 1.5f, 0, ANIMATIONTYPE.easeOutSine);
				
				var white = Color.white;
				var fade = white;
				fade.a = 0;
				_TextMesh.Color = white;
				_TextMesh.PlayColorAnimation(white, fade, 1.5f, 0.5f, ANIMATIONTYPE.easeOutSine);
				
				_TextMesh.gameObject.PlayScaleAnimation(_TextScale, _TextScale * 5, 2, 0, ANIMATIONTYPE.easeOutSine);
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Shrinks the orb over popTime, swaps its type, meshes and colours while it is nearly
	/// invisible, and then grows it back.
	/// </summary>
	IEnumerator PopOrbAnimation(int pNewId, int pNewModelId, ORBDATA pNewMode, bool pIsShuffle, Vector3 pSpawnPos, int pOldMeshCount)
	{
		float popTime = 0.2f;

		if (_ShieldMeshes.Count > 0)
		{
			if (!pIsShuffle)
			{
				AudioManager.Instance.PlaySound("SFX_Game_Shields001");
			}
		}

		Vector3 localPos = gameObject.transform.localPosition;
		// Zeroes the local height and stores the position as the target of the spawn move.
		localPos.y = 0;
		gameObject.transform.localPosition = localPos;
		
		gameObject.PlayScaleAnimation(_NormalScale, _NormalScale * 0.0001f, popTime, 0, ANIMATIONTYPE.easeOutSine);
		
		yield return new WaitForSeconds(popTime);
		
		Type = pNewMode;
		for	(int i = 0; i < pOldMeshCount; i++)
		{
			Destroy(_OtherMeshes[i]);
		}
		_OtherMeshes.RemoveRange(0, pOldMeshCount);
		// For N the base orb is shown. For other types the new extra meshes are shown and the base
		// orb is hidden.
		if (pNewMode == ORBDATA.N)
		{
			renderer.enabled = true;
		}
		else
		{
			if (_OtherMeshes.Count > 0)
			{
				renderer.enabled = false;
				for	(int i = 0; i < _OtherMeshes.Count; i++)
				{
					_OtherMeshes[i].renderer.enabled = true;
				}
			}
		}

		if (pNewMode != ORBDATA.N)
		{
			AudioManager.Instance.PlaySound("SFX_Booster_Appear002");
		}

		// Shuffles keep their shields. Otherwise one shield is lost and ShieldCount is clamped at
		// 0.
		if (_ShieldMeshes.Count > 0)
		{
			if (!pIsShuffle)
			{
				ShieldCount--;
				if (ShieldCount < 0)
				{
					ShieldCount = 0;
				}
				GameObject removedShield = _ShieldMeshes[_ShieldMeshes.Count - 1];
				// The ring leaves the list right away, so the gyro coroutine stops turning it, and
				// the object itself is destroyed 0.1 seconds later.
				_ShieldMeshes.RemoveAt(_ShieldMeshes.Count - 1);
				
				StartCoroutine(DestroyShieldSequence(removedShield));
			}
		}


		SetMode(pNewId, pNewModelId);

		if (!pIsShuffle)
		{
			if (transform.parent == null)
			{
				gameObject.PlayLocalMoveAnimation(pSpawnPos, localPos, popTime, 0, ANIMATIONTYPE.easeInCubic);
			}
			else
			{
				// pSpawnPos is in world space, so it is converted into the parent's local space to
				// match localPos.
				gameObject.PlayLocalMoveAnimation(transform.parent.InverseTransformPoint(pSpawnPos), localPos, popTime, 0, ANIMATIONTYPE.easeInCubic);			
			}
		}

		gameObject.PlayScaleAnimation(_NormalScale * 0.0001f, _NormalScale * 1.3f, popTime, 0, ANIMATIONTYPE.easeOutSine);
		// The second scale step starts popTime later, after the overshoot to 1.3x, and settles
		// back to the normal scale.
		gameObject.PlayScaleAnimation(_NormalScale * 1.3f, _NormalScale, popTime, popTime, ANIMATIONTYPE.easeInOutSine);
			
		yield return new WaitForSeconds(popTime);
		
		_IsPopping = false;
	}

	IEnumerator DestroyShieldSequence(GameObject pShield)
	{
		yield return new WaitForSeconds(0.1f);
		Destroy(pShield);
	}

	/// <summary>
	/// Disabled orbs report DataEmptyString. Otherwise only the enum name comes back, so shield
	/// marks and H or V directions are not written out.
	/// </summary>
	public string GetDataString()
	{
		if (Enabled == false)
		{
			return GlobalStaticData.DataEmptyString;
		}
		return Type.ToString();
	}

	/// <summary>
	/// Rebuilds every ring from scratch and restarts the rotation coroutine. The coroutine is
	/// stopped and started by name so StopCoroutine can find it.
	/// </summary>
	public void SetNumberOfShields(int pShields)
	{
		for(int i = 0; i < _ShieldMeshes.Count; i++)
		{
			Destroy(_ShieldMeshes[i]);
		}
		_ShieldMeshes.Clear();
		StopCoroutine("ShieldGyroRotation");
		
		ShieldCount = pShields;
		
		if (ShieldCount > 0)
		{
			for(int i = 0; i < ShieldCount; i++)
			{
				var orbGyro = Instantiate(Resources.Load("OrbGyro")) as GameObject;
				orbGyro.transform.parent = transform;
				orbGyro.transform.localPosition = Vector3.zero;
				orbGyro.transform.localScale = new Vector3(0.67f, 0.67f, 1.06f);
				orbGyro.renderer.material.color = renderer.sharedMaterial.color;
				orbGyro.renderer.enabled = true;
				_ShieldMeshes.Add(orbGyro);
			}
			StartCoroutine("ShieldGyroRotation");
		}
	}

	/// <summary>
	/// Sets up the orb from one data string and must be called before SetMode or Pop.
	/// </summary>
	public void SetStateFromString(string pData, bool pIsCircular)
	{
		_IsCircular = pIsCircular;

		_MeshFilter = gameObject.GetComponent<MeshFilter>();  

		_NormalScale = transform.localScale;

		// An empty-data orb is deactivated and disabled, with colour id -1, and it returns before
		// any text mesh is made.
		if (pData == GlobalStaticData.DataEmptyString)
		{
			gameObject.SetActive(false);
			Enabled = pData != GlobalStaticData.DataEmptyString;
			if (Enabled == false)
			{
				ColorId = -1;
			}
			return;
		}

		_TextMesh = (Instantiate(Resources.Load("OrbTextMesh")) as GameObject).GetComponent<Fake3DTextmesh>();
		_TextMesh.transform.parent = transform;
		_TextMesh.transform.localPosition = new Vector3(0,0,0);
		_TextMesh.Text = string.Empty;
		_TextScale = _TextMesh.transform.localScale;

		// The first character picks the type. Every 'S' anywhere in the string adds one shield, so
		// "BSS" gives Type B with 2 shields.
		string value = pData.Substring(0,1);

		ShieldCount = 0;
		for(int i = 0; i < pData.Length; i++)
		{
			if (pData[i] == 'S')
			{
				ShieldCount++;
			}
		}

		if ( ShieldCount > 0)
		{
			SetNumberOfShields(ShieldCount);
		}

		// Random stays unless H or V is given. It then becomes a 50/50 pick, because Range(0, 2)
		// yields 0 or 1.
		FlipDirection dir = FlipDirection.Random;
		switch(value)
		{
			case "N":
			{
				Type = ORBDATA.N;
				break;
			}
			case "L":
			{
				Type = ORBDATA.L;
				break;
			}
			case "H":
			{
				Type = ORBDATA.L;
				dir = FlipDirection.Horizontal;
				break;
			}
			case "V":
			{
				Type = ORBDATA.L;
				dir = FlipDirection.Vertical;
				break;
			}
			case "T":
			{
				Type = ORBDATA.T;
				break;
			}
			case "B":
			{
				Type = ORBDATA.B;
				break;
			}
		}

		if (dir != FlipDirection.Random)
		{
			if (dir == FlipDirection.Horizontal)
			{
				SetSpecialMode(Type, FlipDirection.Horizontal);
			}
			else
			{
				SetSpecialMode(Type, FlipDirection.Vertical);
			}
		}
		else
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				SetSpecialMode(Type, FlipDirection.Vertical);
			}
			else
			{
				SetSpecialMode(Type, FlipDirection.Horizontal);
			}
		}

		// A type with extra meshes hides the base orb and shows those meshes instead.
		if (_OtherMeshes.Count > 0)
		{
			Debug.LogWarning("Disable by otherMeshes " + gameObject.name);
			renderer.enabled = false;
			for(int i = 0; i < _OtherMeshes.Count; i++)
			{
				_OtherMeshes[i].renderer.enabled = true;
			}
		}

		// pData is not empty at this point, so this enables the orb, and the Enabled setter leaves
		// the renderer alone when extra meshes exist.
		Enabled = pData != GlobalStaticData.DataEmptyString;
		if (Enabled == false)
		{
			ColorId = -1;
		}
	}

	/// <summary>
	/// Each ring turns about an axis that eases from its current random unit axis to a target one
	/// over deltaAxisFlip seconds. At the end of each interval the target becomes current and a new
	/// target is drawn.
	/// </summary>
	IEnumerator ShieldGyroRotation()
	{
		Vector3[] cAxes = new Vector3[_ShieldMeshes.Count];
		Vector3[] tAxes = new Vector3[_ShieldMeshes.Count];
		
		for(int i = 0; i < _ShieldMeshes.Count; i++)
		{
			cAxes[i] = UnityEngine.Random.onUnitSphere;
			tAxes[i] = UnityEngine.Random.onUnitSphere;
		}
		
		float axisFlipTime = 0;
		float deltaAxisFlip = 1;
		
		while(true)
		{
			// Loops over the live ring count, which can only shrink while this runs because a pop
			// removes the last ring, so the axis arrays stay large enough.
			for(int i = 0; i < _ShieldMeshes.Count; i++)
			{
				GameObject cRing = _ShieldMeshes[i];
				Vector3 cAxis = Vector3.Lerp(cAxes[i], tAxes[i], EaseType.easeInOutSine(axisFlipTime/deltaAxisFlip));
				cRing.transform.RotateAround(cAxis, Time.deltaTime * 5);
			}
			
			axisFlipTime += Time.deltaTime;
			if (axisFlipTime > deltaAxisFlip )
			{
				axisFlipTime = 0;
				for(int i = 0; i < _ShieldMeshes.Count; i++)
				{
					cAxes[i] = tAxes[i];
					tAxes[i] = UnityEngine.Random.onUnitSphere;
				}
			}
			
			yield return null;
			// The coroutine ends once every ring is gone.
			if (_ShieldMeshes.Count == 0)
			{
				yield break;
			}
		}
	}
}

/*
 * Runs the star-meter chest. Stars are added to a saved meter, counted up on screen, and once the
 * meter reaches the threshold, a booster reward is picked, saved and revealed in a chest
 * animation. Start records the chest's, lid's and labels' resting state, which the reveal uses to
 * fly the chest to the camera and put everything back. Progress is kept in SaveDataHandler under
 * STARMETER and STARUNLOCKPROGRESS.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardManager : MonoBehaviour
{
	public Fake3DTextmesh _Display;
	Vector3 _DisplayNormalScale;
	
	public GameObject _ChestObject;
	public GameObject _ChestLid;
	
	Transform _ChestNormalParent;
	Vector3 _ChestLocalPosition;
	Vector3 _ChestNormalRotation;
	Vector3 _LidNormalRotation;
	
	int _Value = 0;
	public Vector3 _AwardLocalPos;
	public Vector3 _AwardLocalRot;
	public ParticleEmitter _AwardParticle;
	
	public GameObject _BackPlane;
	
	public Camera _MenuCamera;
	
	GameObject _RewardObject;
	public Fake3DTextmesh _AwardDisplay;
	Vector3 _AwardTextNormalScale;
	
	int _FinalValue;
	
	/// <summary>
	/// Key is a booster index into GlobalStaticData.Boosters. Value is the reward count at which
	/// that booster first unlocks; for example, (3, 11) unlocks JumpBooster on the 11th reward.
	/// Counts with no entry, such as 4, give a random booster that is already unlocked.
	/// </summary>
	KeyValuePair<int, int>[] _UnlockOrderIds =
	new KeyValuePair<int, int>[]{new  KeyValuePair<int, int>(0, 1), 
		new KeyValuePair<int, int>(1, 2), 
		new KeyValuePair<int, int>(2, 3), 
		new KeyValuePair<int, int>(3, 11), 
		new KeyValuePair<int, int>(4, 12),
		new KeyValuePair<int, int>(5, 8),
		new KeyValuePair<int, int>(6, 10),
		new KeyValuePair<int, int>(7, 5),
		new KeyValuePair<int, int>(13, 14)};
	
	int _AwardValue = 15; // amount of stars needed to get boosters
	
	void Start ()
	{
		// The chest's parent, position and rotations are saved so ShowRewardAnimation can return
		// it after taking it to the camera.
		_ChestNormalParent = _ChestObject.transform.parent;
		_ChestLocalPosition = _ChestObject.transform.localPosition;
		_ChestNormalRotation = _ChestObject.transform.localRotation.eulerAngles;
		_LidNormalRotation = _ChestLid.transform.localRotation.eulerAngles;
		_DisplayNormalScale = _Display.transform.localScale;
		
		_AwardTextNormalScale = _AwardDisplay.transform.localScale;
		// The reward label starts almost invisible and is scaled up only during the reveal.
		_AwardDisplay.transform.localScale = _AwardTextNormalScale * 0.00001f;
	}
	
	/// <summary>
	/// This only sets the count field; UpdateSequence overwrites it while counting up.
	/// </summary>
	public void SetValue(int pValue)
	{
		_Value = pValue;
	}
	
	public void AddStars(int pAdd, int pTotalStars)
	{
		StartCoroutine(UpdateSequence(pAdd, pTotalStars));
	}
	
	public void UpdateStarProgress()
	{
		// Shows the saved meter value, for example "7/15".
		int value = (int)SaveDataHandler.Data.Hash["STARMETER"];
		
		_Display.Text = value + "/" + _AwardValue.ToString();
	}
	
	IEnumerator UpdateSequence(int pAdd, int pTotalStars)
	{
		int unlockProgress = (int)SaveDataHandler.Data.Hash["STARUNLOCKPROGRESS"];
		
		int oldValue = (int)SaveDataHandler.Data.Hash["STARMETER"];
			
		_Display.Text = oldValue + "/" + _AwardValue.ToString();
		// Example: 12 saved plus 5 new gives 17, which reaches 15. The count-up stops at 15, and 2
		// is stored as the new meter. Only one reward is given per call, so anything above the
		// threshold stays in the meter.
		int newValue = oldValue + pAdd;
		_FinalValue = newValue;
		
		bool awarded = false;
		
		if(newValue >= _AwardValue)
		{
			awarded =  true;
			
			newValue = _AwardValue;
			_FinalValue -= _AwardValue;
			
			unlockProgress++;
			
			SaveDataHandler.Data.Hash["STARUNLOCKPROGRESS"] = unlockProgress;
			
			int unlockId = -1;
			
			List<int> unlockedBoosters = new  List<int>();
			
			// This finds the pair that unlocks at the new progress count and collects every
			// booster unlocked at an earlier count.
			for(int i = 0; i < _UnlockOrderIds.Length; ++i)
			{
				if(_UnlockOrderIds[i].Value == unlockProgress)
					unlockId = i;
				
				if(_UnlockOrderIds[i].Value < unlockProgress)
				{
					unlockedBoosters.Add(_UnlockOrderIds[i].Key);
				}
			}
			
			if(unlockId != -1)
			{
				int boosterId = _UnlockOrderIds[unlockId].Key;
				// A newly unlocked booster starts with 3 uses.
				SaveDataHandler.Data.BoosterCounters[boosterId] = 3;
			
				_AwardDisplay.Text = Translator.GetTranslation("#unlocked") + Translator.GetTranslation("#" + GlobalStaticData.Boosters[boosterId]);
				LoadRewardObject("Boosters/" + GlobalStaticData.Boosters[boosterId]);
			}
			
			else if(unlockedBoosters.Count > 0)
			{
				// Otherwise one earlier-unlocked booster, chosen at random, gains one use. If none
				// is unlocked yet, no reward object is loaded.
				int rBooster = unlockedBoosters[Random.Range(0, unlockedBoosters.Count)];
				SaveDataHandler.Data.BoosterCounters[rBooster]++;
				
				_AwardDisplay.Text = Translator.GetTranslation("#" + GlobalStaticData.Boosters[rBooster]);
				LoadRewardObject("Boosters/" + GlobalStaticData.Boosters[rBooster]);
			}
			
			
		}
		
		// The meter is saved before any waiting, so the stored value is already final while the
		// animation plays.
		SaveDataHandler.Data.Hash["STARMETER"] = _FinalValue;
		
		yield return new WaitForSeconds(0.5f);
		
		// Waits one second per star that was already shown, which lets earlier counters finish
		// before this one starts.
		yield return new WaitForSeconds(pTotalStars - pAdd);
		
		// Counts up one star per second, shaking the chest each time, and stops at the threshold
		// if a reward was given.
		for(int i = oldValue; i < newValue; ++i)
		{
			StartCoroutine(ShakeChest());
			
			_Value = i + 1;
			
			_Display.Text = _Value.ToString() + "/" + _AwardValue.ToString();
			
			yield return new WaitForSeconds(1f);
		}
		
		if(awarded)
		{
			yield return StartCoroutine(ShowRewardAnimation());
		}
	}
	
	/// <summary>
	/// Builds the hidden reward model that the chest reveal shows, replacing any earlier one.
	/// </summary>
	void LoadRewardObject(string pName)
	{
		if(_RewardObject != null)
		{
			Destroy(_RewardObject);
		}
		_RewardObject = Instantiate(Resources.Load(pName)) as GameObject;
		_RewardObject.layer = this.gameObject.layer;
		Transform[] childs = _RewardObject.GetComponentsInChildren<Transform>();
		for(int i = 0; i < childs.Length; ++i)
		{
			childs[i].gameObject.layer = this.gameObject.layer;
		}
		
		// Reparenting keeps the world rotation. Turning the chest to -90° about X during the
		// parenting therefore leaves the reward at a fixed orientation relative to the chest,
		// whatever the chest's pose, and the chest's own rotation is then restored.
		Quaternion initialRotation = _ChestObject.transform.rotation;
		_ChestObject.transform.rotation = Quaternion.Euler(-90, 0, 0);
		_RewardObject.transform.parent = _ChestObject.transform;
		_ChestObject.transform.rotation = initialRotation;
		
		_RewardObject.transform.localScale = Vector3.one * 0.5f;
		
		// These three booster models use 0.2 instead of 0.5.
		if(pName.Contains("PopBooster") || pName.Contains("ShuffleBooster") || pName.Contains("JumpBooster"))
		{
			_RewardObject.transform.localScale = Vector3.one * 0.2f;
		}
		
		_RewardObject.transform.localPosition = Vector3.zero;
		
		_RewardObject.SetActive(false);
	}
	
	IEnumerator ShakeChest()
	{
		float dur = 0f;
		Vector3 eulerRotation = _ChestNormalRotation;
		float rot = eulerRotation.y;
		while(dur < 1f)
		{
			// dur reaches 1 after about 0.67 s. The yaw offset cos(30·dur)·5·(1−dur) starts at 5°
			// and falls to exactly 0, so the chest ends at its resting yaw.
			dur += Time.deltaTime * 1.5f;
			
			if(dur > 1f) dur = 1f;
			
			eulerRotation.y = rot + Mathf.Cos(dur*30) * 5f * (1-dur);
			_ChestObject.transform.localRotation = Quaternion.Euler(eulerRotation);
			
			yield return 0;
		}
	}
	
	/// <summary>
	/// The reveal runs in timed stages: 2 s for the chest to fly to the camera, 2 s with the lid
	/// open and the reward shown, 1 s of fade, then 2 s to return.
	/// </summary>
	IEnumerator ShowRewardAnimation()
	{
		AudioManager.Instance.PlaySound("SFX_Chest_Bonus002");
		
		// Fade InBackground
		_BackPlane.renderer.material.SetColor("_TintColor", new Color(1, 1, 1, 0));
		_BackPlane.renderer.enabled = true;
		
		_BackPlane.PlayColorAnimation(new Color(1, 1, 1, 0), new Color(1, 1, 1, 0.25f), "_TintColor", 2f, 1.5f, ANIMATIONTYPE.linear);
		
		// Chest Rotation Animation to target position
		
		_ChestObject.transform.parent = _MenuCamera.transform;
		
		_ChestObject.PlayLocalMoveAnimation(_AwardLocalPos, 2f, 0f, ANIMATIONTYPE.easeOutSine);
		
		// The meter label is shrunk while the chest is away; it comes back later showing the
		// leftover value.
		_Display.gameObject.PlayScaleAnimation(_DisplayNormalScale * 0.000001f, 0.2f, 0f, ANIMATIONTYPE.easeInSine);
		
		Vector3 chestFrom = _ChestObject.transform.localRotation.eulerAngles;
		Vector3 chestTo =  _AwardLocalRot;
		
		_ChestObject.PlayLocalRotateAnimation(chestFrom, chestTo, 2f, 0, ANIMATIONTYPE.easeOutSine);
		
		yield return new WaitForSeconds(2f);
		
		Vector3 lidRotation = _LidNormalRotation + new Vector3(90, 0, 0);
		
		AudioManager.Instance.PlaySound("SFX_Chest_Open001");
		AudioManager.Instance.PlaySound("SFX_Chest_Bonus001");
		
		_ChestLid.PlayLocalRotateAnimation(lidRotation, 1f, 0f, ANIMATIONTYPE.easeOutBack);
		
		// The reward becomes visible only when the lid opens and scales up from almost nothing to
		// the size set in LoadRewardObject.
		_RewardObject.SetActive(true);
		
		
		
		Vector3 rewardScale = _RewardObject.transform.localScale;
		_RewardObject.PlayScaleAnimation(rewardScale * 0.0001f, rewardScale, 1f, 0f, ANIMATIONTYPE.easeOutBack);
		_RewardObject.PlayLocalMoveAnimation(new Vector3(0f, 0f, 0.2f), 1f, 0f, ANIMATIONTYPE.easeOutBack);
		
		_AwardDisplay.gameObject.SetActive(true);
		_AwardDisplay.gameObject.PlayScaleAnimation(_AwardTextNormalScale * 0.0001f, _AwardTextNormalScale, 1f, 0f, ANIMATIONTYPE.easeOutBack);
		
		yield return new WaitForSeconds(2f);
		
		_BackPlane.PlayColorAnimation(new Color(1, 1, 1, 0.5f), new Color(1, 1, 1, 0), "_Color", 1f, 0f, ANIMATIONTYPE.linear);
		
		yield return new WaitForSeconds(1f);
		
		// The chest goes back under its original parent before moving home, so the saved local
		// position and rotation apply again.
		_ChestObject.transform.parent = _ChestNormalParent;
		
		_ChestLid.PlayLocalRotateAnimation(lidRotation, _LidNormalRotation, 1f, 0f, ANIMATIONTYPE.easeInBack);
		
		_ChestObject.PlayLocalMoveAnimation(_ChestLocalPosition, 2f, 0f, ANIMATIONTYPE.easeOutSine);
		_ChestObject.PlayLocalRotateAnimation(_ChestNormalRotation, 2f, 0f, ANIMATIONTYPE.easeOutSine);
		
		_Display.Text = _FinalValue.ToString() + "/" + _AwardValue.ToString();
		
		_Display.gameObject.PlayScaleAnimation(_DisplayNormalScale, 1f, 0f, ANIMATIONTYPE.easeOutBack);
		
		_RewardObject.PlayScaleAnimation(rewardScale, rewardScale * 0.0001f, 1f, 0f, ANIMATIONTYPE.easeInSine);
		_RewardObject.PlayLocalMoveAnimation(new Vector3(0, 0, 0f), 1f, 0f, ANIMATIONTYPE.easeInSine);
		
		_AwardDisplay.gameObject.PlayScaleAnimation(_AwardTextNormalScale, _AwardTextNormalScale * 0.0001f, 0.5f, 0f, ANIMATIONTYPE.easeInSine);
		
		_BackPlane.PlayColorAnimation(new Color(1, 1, 1, 0.25f), new Color(1, 1, 1, 0), "_TintColor", 1f, 0f, ANIMATIONTYPE.linear);
		
		yield return new WaitForSeconds(2f);
		
		// The background plane and reward label are hidden once the last fade has had time to
		// finish.
		_BackPlane.renderer.enabled = false;
		_AwardDisplay.gameObject.SetActive(false);
		
	}
}

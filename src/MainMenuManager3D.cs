/*
 * Runs the menu layer used both in scene 0, which holds the map, and in scene 1, the game. Only
 * one menu container is active at a time, and it slides in and out; button clicks, the Escape key
 * and map-camera events are all routed to handlers here. Start loads settings and save data, wires
 * every button, fills a static price table from the store and starts countdowns for lives and
 * challenges. Purchases go out through GyroPurchases and come back through
 * HandleConsumableProductPurchase or HandleNonConsumableProductPurchase, which change
 * SaveDataHandler.Data and save it. Most scene changes go through DelayedLoadLevel, which fades a
 * load plane in before loading; Start fades it out again in the next scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Random = UnityEngine.Random;

public class MainMenuManager3D : MonoBehaviour {
	public GameObject _Robot;
	public GameObject _RobotLeftArm;
	public GameObject _RobotRightArm;
	public GameObject _RobotHead;
	/// <summary>
	/// Resting local position of the robot, read once by InitializeExtraAnimations. ShowRobot,
	/// ShowRobotVictory and HideRobot all move the robot relative to this point, so Start must
	/// capture it before any of them is called.
	/// </summary>
	Vector3 _RobotBottomPos;
	public GameObject _Rocket;
	public ParticleEmitter _RocketParticle;
	public GameObject _Fish;
	public ParticleEmitter _FishParticle;
	public GameObject _Sheep;
	public GameObject _HeartParticle;
	/// <summary>
	/// Seconds without input, summed each frame by CheckIdleTime and reset by any key or button.
	/// </summary>
	float _IdleTime = 0;
	
	/// <summary>
	/// Idle seconds after which CheckIdleTime launches the rocket flyby and starts counting again.
	/// </summary>
	float _IdleTimeTreshold = 10;
	
	public RewardManager _RewardManager;
	
	/// <summary>
	/// Base Euler rotation of the active container; Update adds a cosine sway to it each frame.
	/// </summary>
	public Vector3 _StartRotation;
	/// <summary>
	/// Sway amplitude in degrees per axis; a zero component leaves that axis fixed at
	/// _StartRotation.
	/// </summary>
	public Vector3 _RotationRange;
	/// <summary>
	/// Angular rate per axis, multiplied by Time.time inside the cosine, so a value of 2 gives one
	/// full sway every pi seconds.
	/// </summary>
	public Vector3 _RotationSpeeds;
	/// <summary>
	/// Scratch offset recomputed in Update every frame; it holds no state between frames.
	/// </summary>
	private Vector3 _AlternateRotation;
	
	/// <summary>
	/// Every back button is bound to BackFunction, so all of them behave like the Escape key.
	/// </summary>
	public GameObjectButton[] _BackButtons;

	public GameObjectButton _HeartButton;
	public TextMesh _HeartDisplay;
	public TextMesh _HeartTimeDisplay;
	
	public GameObjectButton _PlayButton;
	
	public GameObjectButton _SettingsButton;
	public GameObjectButton _MusicButton;
	public GameObjectButton _SoundButton;
	public GameObjectButton _HelpButton;
	public GameObjectButton _SocialButton;
	public GameObjectButton _AboutButton;
	public GameObjectButton _RestoreButton;
	public Fake3DTextmesh _MusicText;
	public Fake3DTextmesh _SoundText;
	
	public GameObjectButton _SocialConnectButton;
	public GameObjectButton _SocialPostScoreButton;
	
	public GameObjectButton _AboutURLButton;
	
	public GameObject[] _HelpScreens;
	public GameObjectButton _HelpContinueButton;
	public GameObjectButton _HelpPreviousButton;
	
	/// <summary>
	/// Index of the visible page in _HelpScreens. HelpClicked resets it to 0, and the Continue and
	/// Previous handlers move it within 0 to Length-1, leaving the help screen when it would go
	/// outside that range.
	/// </summary>
	int _HelpScreenIndex = 0;
	
	public BoosterButton _Booster1Button;
	public BoosterButton _Booster2Button;
	public BoosterButton _Booster3Button;
	
	public GameObjectButton _PlayLevelButton;
	public GameObject[] _LevelSelectStars;
	
	public Fake3DTextmesh _LevelSelectHighScore;
	public Fake3DTextmesh _LevelSelectStarsText;
	public Fake3DTextmesh _LevelSelectTitle;
	public Fake3DTextmesh _LevelSelectGoal;
	public GameObjectButton _LevelSelectGoalButton;
	
	public GameObjectButton _GetMoreLivesButton;
	public Fake3DTextmesh _GetMoreLivesTimeText;
	public GameObjectButton _Refill1Button;
	public GameObjectButton _Refill2Button;
	public GameObjectButton _Refill3Button;
	public Fake3DTextmesh _Refill1PurchaseText;
	public Fake3DTextmesh _Refill2PurchaseText;
	public Fake3DTextmesh _Refill3PurchaseText;
	
	public BoosterButton _BoosterPurchaseButton;
	GameObject _BoosterPurchaseObject;
	public Fake3DTextmesh _BoosterPurchaseText;
	public Fake3DTextmesh _BoosterPurchaseName;

	public GameObjectButton _PostGameButton1;
	public GameObjectButton _PostGameButton2;
	public GameObjectButton _PostGameFacebook;
	public Fake3DTextmesh _PostGameTitle;
	public Fake3DTextmesh _PostGameScore;
	public Fake3DTextmesh _PostGameReason;
	public Fake3DTextmesh _PostGameButton1Text;
	public Fake3DTextmesh _PostGameButton2Text;
	public GameObject[] _PostGameStars;
	public ParticleEmitter[] _PostGameStarParticles;
	
	public Texture _StarYellowTexture;
	public Texture _StarGreyTexture;
	
	public GameObjectButton _LevelIntroGoalsContinueButton;
	public Fake3DTextmesh[] _LevelIntroGoalsTexts;
	public Fake3DTextmesh _LevelIntroGoalsTextScore;
	public Transform[] _LevelIntroGoalsObjectPositions;
	
	/// <summary>
	/// Layout slots for the level-intro goal texts: one entry per goal text, plus a last entry
	/// holding the score text's original position. UpdateLevelIntroContainer moves the texts
	/// between these slots according to how many goals a level has.
	/// </summary>
	Vector3[] _LevelIntroGoalsPositions;
	
	public GameObjectButton _UnlockLevelsNowButton;
	public GameObjectButton _UnlockLevelsChallengeButton;
	
	public GameObjectButton _Challenge1Button;
	public GameObjectButton _Challenge2Button;
	public GameObjectButton _Challenge3Button;
	
	public Fake3DTextmesh _ChallengeTimeLeft;
	
	public GameObject[] _ChallengeLockedHinges;
	public Fake3DTextmesh[] _ChallengeLockedHingeTexts;
	public GameObject[] _ChallengeUnlockedHinges;
	
	public GameObjectButton _UnlockAreaPurchaseButton;
	public Fake3DTextmesh _UnlockAreaPurchaseText;
	public Fake3DTextmesh _UnlockAreaPurchaseArea;
	
	public GameObject _MenuFadePlane;
	public GameObject _MenuLoadPlane;
	public GameObject _MenuLoadPlaneBack;
	
	public BoosterButton[] _PanelBoosters;
	
	public BoosterButton _BoosterLockBoosterObject;
	public GameObject _BoosterLockLocked;
	public GameObject _BoosterLockUnlocked;
	
	public Fake3DTextmesh _PostGameContinueInfoText;
	public GameObjectButton _PostGameContinueContinueClicked;
	public GameObjectButton _PostGameContinueGiveUpClicked;
	
	public GameObjectButton _BackToMenuYesButton;
	public GameObjectButton _BackToMenuNoButton;

	public GameObjectButton _MapHomeButton;
	public bool IsLevelCompleted = false;

	public MapCamera _MapCamera;
	public Camera _MenuCamera;
	public Camera _AnimationCamera;	
	
	/// <summary>
	/// Home position of the menu camera, recorded in Start; containers are shown in front of it.
	/// </summary>
	Vector3 _MenuCameraPos;
	/// <summary>
	/// Point 50 units below the home position. Moving the camera here hides the menu while the map
	/// camera fills the screen.
	/// </summary>
	Vector3 _MenuCameraAwayPos;
	
	public GameObject _MainContainer;
	public GameObject _SettingsContainer;
	public GameObject _SocialContainer;
	public GameObject _LevelSelectContainer;
	public GameObject _HelpContainer;
	public GameObject _AboutContainer;
	public GameObject _OutOfLivesContainer;
	public GameObject _LifeRefillContainer;
	public GameObject _BoosterPurchaseContainer;
	public GameObject _PostGameContainer;
	public GameObject _BackToMenuContainer;
	public GameObject _LevelIntroGoalsContainer;
	public GameObject _UnlockLevelsContainer;
	public GameObject _ChallengeContainer;
	public GameObject _AreaUnlockContainer;
	public GameObject _Booster1PanelContainer;
	public GameObject _Booster2PanelContainer;
	public GameObject _Booster3PanelContainer;
	public GameObject _BoosterLockContainer;
	public GameObject _PostGameContinueContainer;
	
	public GameObject _ConnectedToFacebook;
	
	/// <summary>
	/// Container currently on screen. ShowContainer, ForceContainer and BackFunction compare
	/// against it to decide what Back does; null means no panel is shown over the map.
	/// </summary>
	private GameObject _ActiveContainer = null;
	/// <summary>
	/// The container shown just before the active one. It is only one step deep, so Back from a
	/// panel opened on top of another returns to that other panel but not further.
	/// </summary>
	private GameObject _PreviousContainer = null;
	
	public Texture _HingeLockedGreyTex;
	public Texture _HingeLockedGreenTex;
	
	/// <summary>
	/// Set by dataLoadComplete. On the web player Start waits on it before it shows lives, applies
	/// music settings or refreshes booster counts.
	/// </summary>
	bool _DataLoadComplete = false;
	
	public Fake3DTextmesh[] _PurchaseOnlyThisDeviceTexts;
	
	/// <summary>
	/// Level id last opened from the map; HandleConsumableProductPurchase uses it to refresh the
	/// intro panel after a booster purchase.
	/// </summary>
	int _CurrentSelectedLevel;
	/// <summary>
	/// Area id of the hinge last clicked on the map. The challenge ids (area-1)*3 to (area-1)*3+2
	/// and the area_unlock SKU are both built from it.
	/// </summary>
	int _CurrentUnlockAreaId;
	/// <summary>
	/// Booster id whose purchase panel is open or was last chosen. InGameBoosterClicked also reads
	/// it to apply the one-of-two booster rule.
	/// </summary>
	int _BoosterPurchaseId;
	
	/// <summary>
	/// Maps product id to a display price such as "USD 1.99". It is static, so the store is asked
	/// only once per run and later scene loads reuse the table.
	/// </summary>
	static Dictionary<string, string> _ProductInfos = new Dictionary<string, string>();
	/// <summary>
	/// Static so the map view survives a scene reload. Start reads it to reopen the map directly in
	/// scene 0.
	/// </summary>
	static bool _IsViewingMap = false;
	/// <summary>
	/// True only for the first Start of the process. That first run saves settings and initialises
	/// audio; later runs fade the load plane out instead.
	/// </summary>
	static bool _IsFreshBoot = true;
	
	public event OnSimpleEventHandler OnPurchaseCompleted;
	
	//Main menu
 
	#region test
	// connect to http and upload a file
	// be sure to create a file c:/test.txt before
	// launching unity player
	private string m_LocalFileName = "C:/test.txt";
	// this url is coming from my network, adapt to your own. 
	private string m_URL = "http://192.168.178.29/php/upload.php";
	#endregion
    
	/// <summary>
	/// Called from Update. Time.deltaTime adds real frame time, so the threshold is measured in
	/// seconds. When a key or mouse button is held, the count restarts from zero.
	/// </summary>
	void CheckIdleTime()
	{
		_IdleTime += Time.deltaTime;
		if(Input.anyKey)
		{
			_IdleTime = 0;
		}
		
		// ShowRocket ignores calls while a flight is still running, so firing every 10 seconds
		// never stacks rockets.
		if(_IdleTime > _IdleTimeTreshold)
		{
			_IdleTime = 0;
			
			ShowRocket();
		}
	}
    
	/// <summary>
	/// Must run before any robot animation, because those animations target _RobotBottomPos.
	/// </summary>
	void InitializeExtraAnimations()
	{
		_RobotBottomPos = _Robot.transform.localPosition;
	}
    
	/// <summary>
	/// Makes the robot bounce up and down while both arms and the head swing. The arms run between
	/// -90 and -45 degrees in opposite directions, so one rises while the other drops.
	/// </summary>
	public void ShowRobotVictory()
	{
		float animationTime = 0.4f;
		float animationDelayMax = 0.05f;
        
		// Removing the running animators first keeps an earlier animation from fighting the new
		// one on the same transform.
		_Robot.ClearComponents<ObjectAnimator>();
		_RobotRightArm.ClearComponents<ObjectAnimator>();
		_RobotLeftArm.ClearComponents<ObjectAnimator>();
		_RobotHead.ClearComponents<ObjectAnimator>();
       
           
		_Robot.PlayLocalMoveAnimation(_RobotBottomPos, _RobotBottomPos + Vector3.up * 10, 1, 0, ANIMATIONTYPE.easeInOutSine, WRAPMODE.PINGPONG, 3, 2);
       
		// Both arms use the same duration and the same maximum delay, so they stay mirrored: the
		// right arm starts at -90 degrees and the left arm starts at -45 degrees.
		_RobotRightArm.PlayLocalRotateAnimation(new Vector3(-90,0,0), new Vector3(-45,0,0), animationTime, 0, ANIMATIONTYPE.linear, WRAPMODE.PINGPONGFOREVER, animationDelayMax);
		_RobotLeftArm.PlayLocalRotateAnimation(new Vector3(-45,0,0), new Vector3(-90,0,0), animationTime, 0, ANIMATIONTYPE.linear, WRAPMODE.PINGPONGFOREVER, animationDelayMax);
		_RobotHead.PlayLocalRotateAnimation(new Vector3(0,10,0), new Vector3(0,-10,0), animationTime, 0, ANIMATIONTYPE.linear, WRAPMODE.PINGPONGFOREVER, animationDelayMax);
	}
    
	/// <summary>
	/// Raises the robot 10 units from its resting point and starts an endless wave of the right arm
	/// and a tilt of the head. The left arm keeps whatever pose it has, because only its animator
	/// is cleared.
	/// </summary>
	public void ShowRobot()
	{
		_Robot.ClearComponents<ObjectAnimator>();
		_RobotRightArm.ClearComponents<ObjectAnimator>();
		_RobotLeftArm.ClearComponents<ObjectAnimator>();
		_RobotHead.ClearComponents<ObjectAnimator>();
        
		_Robot.PlayLocalMoveAnimation(_RobotBottomPos, _RobotBottomPos + Vector3.up * 10, 1, 0, ANIMATIONTYPE.easeInOutSine);
        
		_RobotRightArm.PlayLocalRotateAnimation(new Vector3(0,0,0), new Vector3(-45,0,0), 1.5f, 0, ANIMATIONTYPE.linear, WRAPMODE.PINGPONGFOREVER, 1);
		_RobotHead.PlayLocalRotateAnimation(new Vector3(0,0,45), new Vector3(0,0,-12), 1.5f, 0, ANIMATIONTYPE.linear, WRAPMODE.PINGPONGFOREVER, 1);
	}
    
	/// <summary>
	/// Clears all robot animators and moves the robot back to its resting position over one second.
	/// The arms and head stay in their last pose.
	/// </summary>
	public void HideRobot()
	{
		_Robot.ClearComponents<ObjectAnimator>();
		_RobotRightArm.ClearComponents<ObjectAnimator>();
		_RobotLeftArm.ClearComponents<ObjectAnimator>();
		_RobotHead.ClearComponents<ObjectAnimator>();
       
		_Robot.PlayLocalMoveAnimation(_RobotBottomPos, 1, 0, ANIMATIONTYPE.easeInOutSine);
	}
    
	/// <summary>
	/// Flies the rocket in a straight line across the origin, from one point on a 15-unit circle to
	/// the opposite point, over 8 seconds with a 7-second particle trail. A different random angle
	/// is chosen on each call.
	/// </summary>
	public void ShowRocket()
	{
		// An ObjectAnimator still attached means a flight is in progress, so a second call does
		// nothing.
		if(_Rocket.GetComponent<ObjectAnimator>() != null)
			return;
        
		StartCoroutine(PlayRocketParticle(7));
        
		float distanceFromObject = 15;
		// An angle between 1.2π and 1.8π lies on the lower half of the circle, so the rocket
		// always starts below and ends above. For example, 1.5π gives a start of (0,-15,0) and an
		// end of (0,15,0).
		float angle = Random.Range(Mathf.PI * 1.2f, Mathf.PI * 1.8f);
        
		Vector3 start = new Vector3(Mathf.Cos(angle) * distanceFromObject, Mathf.Sin(angle) * distanceFromObject, 0);
		// Adding π gives the point opposite the start, so the path always passes through the local
		// origin.
		Vector3 end = new Vector3(Mathf.Cos(angle + Mathf.PI) * distanceFromObject, Mathf.Sin(angle + Mathf.PI) * distanceFromObject, 0);
        
		// The random angle is converted to degrees and used as the X tilt, so the nose follows the
		// direction of flight. At 1.5π the tilt is 270 degrees.
		_Rocket.transform.localRotation = Quaternion.Euler(angle * Mathf.Rad2Deg, 270, 0);
        
		_Rocket.PlayLocalMoveAnimation(start, end, 8, 0, ANIMATIONTYPE.linear);
	}
    
	/// <summary>
	/// Turns emission on for pSeconds and then off. ShowRocket passes 7, so the trail stops one
	/// second before the 8-second flight ends.
	/// </summary>
	IEnumerator PlayRocketParticle(float pSeconds)
	{
		_RocketParticle.emit = true;
		yield return new WaitForSeconds(pSeconds);
		_RocketParticle.emit = false;
	}
    
	/// <summary>
	/// Starts the fish jump. The sound is delayed 0.16 s so that it lands just after the motion
	/// begins.
	/// </summary>
	public void ShowFish()
	{
		StartCoroutine(CustomFishAnimation());
		StartCoroutine(DelayedPlaySound("SFX_Game_Lose002", 0.16f));
	}
    
	IEnumerator DelayedPlaySound(string pSoundName, float pDelay)
	{
		yield return new WaitForSeconds(pDelay);
		AudioManager.Instance.PlaySound(pSoundName);
	}
    
	/// <summary>
	/// Moves the fish for about 3.6 s (p grows by 0.28 per second) from x=8 to x=-3, or mirrored
	/// from -8 to 3, at a random height between 0 and 3. It bobs and tilts along the way, bursts 10
	/// particles at the end and then drops 10 units over half a second.
	/// </summary>
	IEnumerator CustomFishAnimation()
	{
		float p = 0;
		float speed = 0.28f;
		bool isLeft = (Random.Range(0,2) == 0);
		float yRot = 0;
		Vector3 fishStartPos = Vector3.right * 8;
		Vector3 fishTargetPos = Vector3.left * 3;
        
		// The left variant turns the fish 180 degrees around Y and negates both endpoints. The
		// height is assigned after the negation, so it stays positive.
		if(isLeft)
		{
			yRot = 180;
			fishStartPos *= -1;
			fishTargetPos *= -1;
		}
		float randomY = Random.Range(0f,3f);
		fishStartPos.y = randomY;
		fishTargetPos.y = randomY;
        
		float fishCosSpeed = 46;
		float fishCosRange = 0.3f;
		float fishCosAngle = 20;
        
        
		float cosOffset = Mathf.PI / 2;
		// The offset ends up 0, so the bob phase is just p*46 radians, about 7.3 full cycles over
		// the run.
		cosOffset = 0;
        
		while(p < 1.0f)
		{
			p += Time.deltaTime * speed;
			if(p > 1.0f)
				p = 1.0f;
            
			// Tilt uses cos(x-π/2), which equals sin(x). It runs a quarter cycle behind the bob,
			// so the fish tips most while passing through the middle height. Its range is ±20
			// degrees.
			_Fish.transform.localRotation = Quaternion.Euler(0,yRot, Mathf.Cos(cosOffset + p * fishCosSpeed - Mathf.PI / 2) * fishCosAngle);
			// The linear lerp carries the fish along X, and the cosine term adds a ±0.3 unit
			// vertical bob.
			_Fish.transform.localPosition = Vector3.Lerp(fishStartPos, fishTargetPos, EaseType.linear(p))
																			+ Vector3.up * Mathf.Cos(cosOffset + p * fishCosSpeed) * fishCosRange;
            
			yield return null;
		}
		// Runs once the fish reaches its target (p clamped to 1). The burst happens before the
		// short pause and the fall.
		_FishParticle.Emit(10);
        
		yield return new WaitForSeconds(0.2f);
		_Fish.PlayLocalMoveAnimation(_Fish.transform.localPosition - Vector3.up * 10, 0.5f, 0, ANIMATIONTYPE.easeInSine);
	}
    
	public void ShowSheep()
	{
		StartCoroutine(CustomSheepAnimation());
	}
    
	/// <summary>
	/// Walks the sheep across from x=8 to x=-8, or mirrored, at height -4. It takes about 12.5 s,
	/// because p grows by 0.08 per second.
	/// </summary>
	IEnumerator CustomSheepAnimation()
	{
		float p = 0;
		float speed = 0.08f;
		bool isLeft = (Random.Range(0,2) == 0);
		float yRot = 180;
		Vector3 sheepStartPos = Vector3.right * 8;
		Vector3 sheepTargetPos = Vector3.left * 8;
		// The right-to-left default faces 180 degrees; the left variant faces 0 and swaps the
		// endpoints.
		if(isLeft)
		{
			yRot = 0;
			sheepStartPos *= -1;
			sheepTargetPos *= -1;
		}
		sheepStartPos.y = -4;
		sheepTargetPos.y = -4;
		
		float sheepCosSpeed = 41;
		float sheepCosRange = 1.3f;
		float sheepCosAngle = 20;
        
		while(p < 1.0f)
		{
			p += Time.deltaTime * speed;
			if(p > 1.0f)
				p = 1.0f;
            
			_Sheep.transform.localRotation = Quaternion.Euler(-90,yRot, Mathf.Cos(p * sheepCosSpeed - Mathf.PI / 2) * sheepCosAngle);
			// The absolute cosine keeps the offset between 0 and 1.3, so the sheep hops and never
			// sinks below the line. 41 radians over the run make about 13 hops.
			_Sheep.transform.localPosition = Vector3.Lerp(sheepStartPos, sheepTargetPos, EaseType.linear(p))
																			+ Vector3.up * Mathf.Abs(Mathf.Cos(p * sheepCosSpeed)) * sheepCosRange;
            
			yield return null;
		}
	}
	
	IEnumerator SynchSaveFileUpload() {
		WWW localFile = new WWW("file:///" + m_LocalFileName);
		// Yielding a WWW suspends the coroutine until that request finishes, so error and bytes
		// are ready on the next line.
		yield return localFile;
		if (localFile.error == null) {
			Debug.Log ("Loaded file successfully");
		}
		else {
			Debug.Log ("Open file error: "+localFile.error);
			yield break; // stop the coroutine here
		}
		
		WWWForm postForm = new WWWForm();
        
		// The local path doubles as the file name sent in the form part.
		postForm.AddBinaryData("theFile",localFile.bytes,m_LocalFileName,"text/plain");
		
		WWW upload = new WWW(m_URL,postForm);        
		yield return upload;
		
		if (upload.error == null) {
			Debug.Log("upload done :" + upload.text);
		}
		else {
			Debug.Log("Error during upload: " + upload.error);
		}
	}
 
	/// <summary>
	/// Loads a fixed local file, polling isDone every frame, and logs the byte length it received.
	/// </summary>
	IEnumerator SynchSaveFileDownload() {
		WWW download = new WWW("file:///C:/test.txt");
		while(!download.isDone) yield return null;
		Debug.Log ("Data length = " + download.bytes.Length);
	}
	
	/// <summary>
	/// Only called on the web player. It evaluates JavaScript in the hosting page to give the page
	/// body a fixed, centred, non-repeating background image. It then asks the Facebook canvas for
	/// a 960x640 player centred both ways.
	/// </summary>
	void changeCanvasBackground(){
		string background = "document.getElementsByTagName('body')[0].style.backgroundImage=\"url('https://game-host.example/web/SS_Background.jpg')\";\n"+
			"document.getElementsByTagName('body')[0].style.backgroundAttachment=\"fixed\"\n"+
				"document.getElementsByTagName('body')[0].style.backgroundPosition=\"50% 50%\"\n"+
				"document.getElementsByTagName('body')[0].style.backgroundRepeat=\"no-repeat\"";
		
		Application.ExternalEval(background);
		FB.Canvas.SetResolution(960, 640, false, 0, new FBScreen.Layout[] {FBScreen.CenterHorizontal(), FBScreen.CenterVertical()});
	}
	/// <summary>
	/// Runs as a coroutine, so the parts after a yield (waiting for the map camera, waiting for web
	/// data) finish frames later. Button events are already wired by then, so handlers can fire
	/// before the timers start.
	/// </summary>
	IEnumerator Start()
	{
		if(FacebookUtil.isWebplayer()){
			changeCanvasBackground();			
		}
		
		Debug.Log(Application.persistentDataPath);
		Debug.Log(Application.platform);
		
		InitializeExtraAnimations();
        
		// Loads the booster, goal and background resources up front. Later Resources.Load calls
		// for these folders then find them without a load pause.
		Resources.LoadAll("Boosters");
 		Resources.LoadAll("Goals");
		Resources.LoadAll("LevelBackgrounds");
		
		// Restore is only offered in scene 0 outside the web player. RestoreClicked reads
		// purchases held by the device store.
		if(Application.loadedLevel != 0 || FacebookUtil.isWebplayer()){
			_RestoreButton.gameObject.SetActive(false);
		}
		
		// On the web player the social button is hidden, and About takes its place so that the
		// column has no gap.
		if(FacebookUtil.isWebplayer()){
			//Facebook preparations
			_SocialButton.gameObject.SetActive(false);
			_AboutButton.transform.localPosition = _SocialButton.transform.localPosition;
		}
		
		// One slot per goal text, plus the score text's slot as the last entry.
		// UpdateLevelIntroContainer later places texts by slot index.
		_LevelIntroGoalsPositions = new Vector3[_LevelIntroGoalsTexts.Length + 1];
		for(int i = 0 ; i < _LevelIntroGoalsTexts.Length ; i++)
		{
			_LevelIntroGoalsPositions[i] = _LevelIntroGoalsTexts[i].transform.localPosition;
		}
		_LevelIntroGoalsPositions[_LevelIntroGoalsTexts.Length] = _LevelIntroGoalsTextScore.transform.localPosition;
        
		// Keeps the screen awake while the menu or a level is open. The time scale is reset to 1
		// in case a previous scene paused time.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Time.timeScale = 1;
        
		_IsMenuShown = false;
        
		_ConnectedToFacebook.SetActive(false);
		
		SaveDataHandler.LoadSettings();
		LevelDataHandler.LoadSettings();

		// _IsFreshBoot is static, so this branch runs only for the first scene of the process.
		// Every later scene instead starts with the load plane fully opaque and fades it out over
		// _LoadingScreenFadeTime. This matches DelayedLoadLevelSequence, which fades it in before
		// loading.
		if(_IsFreshBoot)
		{
			SaveDataHandler.SaveSettings();
			AudioManager.Instance.Init("Sounds/");
            
			_IsFreshBoot = false;
		}
		else
		{
			Color c = _MenuLoadPlane.renderer.material.color;
			c.a = 1;
			_MenuLoadPlane.renderer.material.color = c;
			
			c.a = 0;
			_MenuLoadPlane.PlayColorAnimation(c, "_Color", _LoadingScreenFadeTime, 0, ANIMATIONTYPE.easeInSine);
		}
        
		// On the web player the life count waits until server data has loaded further down.
		if(!FacebookUtil.isWebplayer()){
			_HeartDisplay.text = SaveDataHandler.Data.Lives.ToString();
		}
        
		_ActiveContainer = _MainContainer;
        
		// Recorded before any camera move, so the home and away positions stay fixed for this
		// scene. The away position is 50 units lower.
		_MenuCameraPos = _MenuCamera.transform.position;
		_MenuCameraAwayPos = _MenuCameraPos - Vector3.up * 50;
        
		// Subscribes with +=, and Start runs once per scene instance, so each handler is attached
		// once.
		SubscribeButtonEvents();
		
		// MapManager exists to be initialised only in scene 0.
		if(Application.loadedLevel == 0)
		{
			MapManager.Instance.Initialize();
		}
        
		//Sound and Music Settings
		if(SaveDataHandler.Data.MusicOn)
		{
			_MusicText.Text = Translator.GetTranslation("#music") + " " + Translator.GetTranslation("#on");
		}
		else
		{
			_MusicText.Text = Translator.GetTranslation("#music") + " " + Translator.GetTranslation("#off");
		}
        
		if(SaveDataHandler.Data.SoundOn)
		{
			_SoundText.Text = Translator.GetTranslation("#sounds") + " " + Translator.GetTranslation("#on");
		}
		else
		{
			_SoundText.Text = Translator.GetTranslation("#sounds") + " " + Translator.GetTranslation("#off");
		}
        
		// The price table is static and filled only once. Later scenes just copy the lives price
		// into the refill text.
		if(_ProductInfos.Count == 0)
		{
			LoadAllProducts();
		}
		else
		{
			if(_ProductInfos.ContainsKey("lives_5"))
			{
				_Refill3PurchaseText.Text = _ProductInfos["lives_5"];
			}
		}
        
		// Restores the map camera to the data that DelayedLoadLevelSequence saved before the last
		// scene change.
		if(_MapCamera != null)
			_MapCamera.SetInitialCameraData (SaveDataHandler.Data.MapCameraData.GetVector4());
        
		if(Application.loadedLevel == 0)
		{
			StartCoroutine(PlayButtonAnimation());
		}
        
		// The map was open when the scene was last left, so the map view is rebuilt directly,
		// without the slide-in. The loop waits until the map camera reports that it is initialised
		// before anything uses it.
		if(_IsViewingMap && Application.loadedLevel == 0)
		{
			while(!_MapCamera.IsInitialized)
			{
				yield return null;
			}
			
			_MapHomeButton.gameObject.SetActive(true);
            
			// The flag is already true here; the assignment keeps it set for BackFunction and
			// ShowContainer.
			_IsViewingMap = true;
			
			_MapCamera.ForceToLastArea();
            
			// Puts the menu camera at its away point at once and the map camera at full screen,
			// skipping the animation that ToggleMapCamera would play.
			_MenuCamera.gameObject.transform.position = _MenuCameraAwayPos;
            
			_MapCamera.camera.enabled = true;
			_MapCamera.camera.rect = new Rect(0,0,1,1);
		}
        
		UpdateAllBoosterAmounts();
		
		// Setting the same id again makes each panel booster refresh its display from its current
		// BoosterID.
		for(int i = 0 ; i < _PanelBoosters.Length ; i++)
		{
			_PanelBoosters[i].SetBoosterID(_PanelBoosters[i].BoosterID);
		}
		
		if(Application.loadedLevel == 0)
		{
			StartCoroutine(BackgroundAudio());
		}
		
		// The purchase disclaimer differs between the web player and device builds.
		for(int i = 0 ; i < _PurchaseOnlyThisDeviceTexts.Length ; i++){
			if(FacebookUtil.isWebplayer()){
				_PurchaseOnlyThisDeviceTexts[i].Text = Translator.GetTranslation("#purchase_only_facebook");
			} else {
				_PurchaseOnlyThisDeviceTexts[i].Text = Translator.GetTranslation("#purchase_only_device");	
			}
		}
		
		// Logged-in device users also pull their save data from the server.
		if(!FacebookUtil.isWebplayer() && FacebookWrapperScript.instance.isLoggedIn()) {
			SaveDataHandler.loadFromServer(FacebookWrapperScript.instance.getUserId());
		}
		
		// On the web player, lives, music and booster counts are shown only after dataLoadComplete
		// sets the flag.
		if(FacebookUtil.isWebplayer()){
			while(!_DataLoadComplete){
				yield return null;
			}
			_HeartDisplay.text = SaveDataHandler.Data.Lives.ToString();
			
			ToggleMusic(SaveDataHandler.Data.MusicOn);
			UpdateAllBoosterAmounts();
		}
		
		// Both countdowns are started only here, so once one finishes it stays stopped until the
		// next scene loads.
		StartCoroutine(UpdateLivesTime());
		StartCoroutine(UpdateChallengesTime());
		
		// Centres the map on the area that the save marks as current.
		if(Application.loadedLevel == 0){
			_MapCamera.ForceToArea(SaveDataHandler.Data.CurrentAreaId);
		}
	}
	
	/// <summary>
	/// True while a menu panel is up. ShowContainer and ForceContainer set it at once for non-main
	/// panels, and DelayedHideMenu clears it half a second after the main container is shown.
	/// </summary>
	public bool _IsMenuShown = true;
    
	/// <summary>
	/// Duration of the load-plane fade, used both when leaving a scene and when the next one
	/// starts.
	/// </summary>
	float _LoadingScreenFadeTime = 0.1f;

	/// <summary>
	/// Mutes or unmutes the menu track, if BackgroundAudio has created it; before that the call
	/// does nothing.
	/// </summary>
	public void ToggleMusic(bool pEnable){
		if(_BackgroundMusic != null)
			_BackgroundMusic.mute = !pEnable;
	}

	AudioSource _BackgroundMusic;
    
	/// <summary>
	/// Adds a looping AudioSource for the menu track. It starts muted when music is off and fades
	/// the volume from 0 to 0.9 over about 10 s, since p grows by 0.1 per second.
	/// </summary>
	IEnumerator BackgroundAudio()
	{
		//Background Track
		_BackgroundMusic = gameObject.AddComponent<AudioSource>();
		_BackgroundMusic.clip = Resources.Load("Sounds/MenuTrack002") as AudioClip;
		_BackgroundMusic.mute = !SaveDataHandler.Data.MusicOn;
		_BackgroundMusic.loop = true;
		_BackgroundMusic.volume = 0;
		_BackgroundMusic.Play();
        
		// x is the starting volume and y the final volume.
		Vector2 volumeLerp = new Vector2(0, 0.9f);
        
		if(_BackgroundMusic == null)
		{
			yield break;
		}
		float p = 0;
		while(p < 1)
		{
			// p is clamped to 1 so the final volume is exactly 0.9. Because muting is separate
			// from volume, turning music on partway through the fade still leaves the fade
			// running.
			p += Time.deltaTime * 0.1f;
			if(p > 1)
				p = 1;
            
			_BackgroundMusic.volume = Mathf.Lerp(volumeLerp.x, volumeLerp.y, p);
			yield return null;
		}
	}
    
	/// <summary>
	/// Pulses the play button forever in scene 0. Each cycle grows it to 105% scale and pushes it
	/// 0.05 forward in z over one second, then reverses over the next second.
	/// </summary>
	IEnumerator PlayButtonAnimation()
	{
		Vector3 playLocalScale = _PlayButton.transform.localScale;
		Vector3 playLocalPos = _PlayButton.transform.localPosition;
        
		Vector3 playJumpScale = playLocalScale * 1.05f;
		Vector3 playJumpPos = playLocalPos;
		playJumpPos.z += 0.05f;
        
		float p = 0;
        
		while(true)
		{
			p = 0;
			while(p < 1)
			{
				p += Time.deltaTime;
				if(p > 1)
					p = 1;
                
				_PlayButton.transform.localPosition = EaseType.Lerp(playLocalPos, playJumpPos, EaseType.easeInOutSine(p));
				_PlayButton.transform.localScale = EaseType.Lerp(playLocalScale, playJumpScale, EaseType.easeInOutSine(p));
				yield return null;
			}
            
			p = 0;
			while(p < 1)
			{
				p += Time.deltaTime;
				if(p > 1)
					p = 1;
                
				_PlayButton.transform.localPosition = EaseType.Lerp(playJumpPos, playLocalPos, EaseType.easeInOutSine(p));
				_PlayButton.transform.localScale = EaseType.Lerp(playJumpScale, playLocalScale, EaseType.easeInOutSine(p));
				yield return null;
			}
		}
	}
    
	/// <summary>
	/// Started by name so that StopCoroutine with the same name can cancel an earlier run before
	/// the new one begins.
	/// </summary>
	void LoadAllProducts()
	{
		StopCoroutine("WaitForProductInfo");
		StartCoroutine("WaitForProductInfo");
	}
	
	/// <summary>
	/// Fixed product list for the web player, where no device store is asked. Ids, names, prices
	/// and descriptions are hard-coded, all in USD.
	/// </summary>
	List<IAPProduct> loadFacebookProducts() {
		List<IAPProduct> productIds = new List<IAPProduct>();
		productIds.Add(new IAPProduct("area_unlock_1", "Area Unlock 1", "1.99", "Unlock Area 1 to go to Area 2 without playing challenges.", "USD"));
		productIds.Add(new IAPProduct("area_unlock_2", "Area Unlock 2", "1.99", "Unlock Area 2 to go to Area 3 without playing challenges.", "USD"));
		productIds.Add(new IAPProduct("area_unlock_3", "Area Unlock 3", "1.99", "Unlock Area 3 to go to Area 4 without playing challenges.", "USD"));
		productIds.Add(new IAPProduct("lives_5", "5 Extra Lives", "1.99", "Get 5 extra Lives.", "USD"));
		productIds.Add(new IAPProduct("bombbooster_4", "3 Bombs", "0.99", "Buy 3 Bombs which you can place freely on the game board.", "USD"));
		productIds.Add(new IAPProduct("gyrobooster_8", "8 Flips", "0.99", "Buy 8 extra flips which you can use in your game.", "USD"));
		productIds.Add(new IAPProduct("jumpbooster_6", "3 Jumpers", "0.99", "Buy 3 Jumpers which you can use freely on the game board.", "USD"));
		productIds.Add(new IAPProduct("laserbooster_6", "3 Lasers", "0.99", "Buy 3 Lasers which you can place freely on the game board.", "USD"));
		productIds.Add(new IAPProduct("prelevellaserbomb_6", "3 Level Bombs", "0.99", "Buy 3 Level Bombs which places 2 bombs at the start of your level.", "USD"));
		productIds.Add(new IAPProduct("prelevellaserlaser_6", "3 Level Lasers", "0.99", "Buy 3 Level Bombs which places 2 bombs at the start of your level.", "USD"));
		productIds.Add(new IAPProduct("preleveltesla_6", "3 Level Teslas", "0.99", "Buy 3 Level Teslas which places a tesla at the start of your level", "USD"));
		productIds.Add(new IAPProduct("movesbooster_6", "10 Moves", "0.99", "Buy 10 Moves which you can use freely during your game.", "USD"));
		productIds.Add(new IAPProduct("popbooster_6", "3 Poppers", "0.99", "Buy 3 Poppers which allow you to pop orbs on the game board.", "USD"));
		productIds.Add(new IAPProduct("shufflebooster_6", "3 Super Shuffles", "0.99", "Buy 3 Shuffles which you can use throughout your game.", "USD"));
		productIds.Add(new IAPProduct("teslabooster_6", "3 Teslas", "0.99", "Buy 3 Teslas which you can place freely on the game board.", "USD"));
		productIds.Add(new IAPProduct("timebooster_30", "30 seconds", "0.99", "Buy 30 more seconds to help finish your game.", "USD"));
		return productIds;
	}
	
	/// <summary>
	/// Gets prices from the store and fills _ProductInfos. While waiting, every text that shows the
	/// price placeholder "-,--" is blanked and gets a "FailedToContactStore" marker. The markers
	/// are destroyed once products arrive. At the end the lives refill button gets its price.
	/// </summary>
	IEnumerator WaitForProductInfo()
	{
		Debug.LogWarning("Loading prices");
        
		List<GameObject> failedToContactStoreObjects = new List<GameObject>();
		
		Fake3DTextmesh[] allTextMeshes = FindObjectsOfType<Fake3DTextmesh>();
		List<Fake3DTextmesh> allPrizeMeshes = new List<Fake3DTextmesh>();
        
		// Only texts still showing "-,--" are taken as price fields. A text already filled in an
		// earlier pass keeps its value and gets no marker.
		for(int i = 0 ; i < allTextMeshes.Length ; i++)
		{
			if(allTextMeshes[i].Text == "-,--")
			{
				allTextMeshes[i].Text = string.Empty;
				allPrizeMeshes.Add(allTextMeshes[i]);
			}
		}
        
		for(int i = 0 ; i < allPrizeMeshes.Count ; i++)
		{
			GameObject failedToContactObject = Instantiate(Resources.Load("FailedToContactStore")) as GameObject;
			failedToContactObject.transform.parent = allPrizeMeshes[i].transform;
			failedToContactObject.transform.localPosition = Vector3.zero;
			failedToContactObject.transform.localRotation = Quaternion.identity;
			// The marker is put on this object's layer so it renders together with the menu.
			failedToContactObject.layer = gameObject.layer;
			failedToContactStoreObjects.Add(failedToContactObject);
		}
        
		List<string> androidSKUS = new List<string>();
		List<string> iOSSKUS = new List<string>();
        
		// Column 0 of BoosterSKUs holds the Android SKU and column 1 the iOS SKU. An empty entry
		// means the booster is not sold on that platform.
		for(int i = 0 ; i < GlobalStaticData.BoosterSKUs.Length ; i++)
		{
			string androidSKU = GlobalStaticData.BoosterSKUs[i][0];
			string iOSSKU = GlobalStaticData.BoosterSKUs[i][1];
            
			if(androidSKU != string.Empty)
				androidSKUS.Add(androidSKU);
			
			if(iOSSKU != string.Empty)
				iOSSKUS.Add(iOSSKU);
		}
        
		// Area unlocks and the lives pack share the same SKU on both platforms.
		string[] areaUnlockSKUs = new string[] 
		{
			"area_unlock_1",
			"area_unlock_2",
			"area_unlock_3",
		};
        
		for(int i = 0 ; i < areaUnlockSKUs.Length ; i++)
		{
			androidSKUS.Add(areaUnlockSKUs[i]);
			iOSSKUS.Add(areaUnlockSKUs[i]);
		}
        
		androidSKUS.Add("lives_5");
		iOSSKUS.Add("lives_5");



		List<IAPProduct> products = new List<IAPProduct>();
		
		Debug.Log (FacebookUtil.isWebplayer());
		
		if(FacebookUtil.isWebplayer()){
			products = loadFacebookProducts();
		} else {
			// The request fills products through the out parameter; the loop then checks it every
			// frame until it holds at least one entry.
			GyroPurchases.Instance.RequestProductData(androidSKUS.ToArray(), iOSSKUS.ToArray(), out products);
			
			while(products.Count == 0)
			{    
				yield return null;
			}
		}
		
		Debug.LogError("products " + products.Count);
        
		// The markers are removed only when at least one product came back.
		if(products.Count > 0)
		{
			for(int i = 0 ; i < failedToContactStoreObjects.Count ; i++)
			{
				DestroyObject(failedToContactStoreObjects[i]);
			}
		}
        
		// An id already in the static table keeps its first price. The price string is the
		// currency code, a space and the price, for example "USD 0.99".
		for(int i = 0 ; i < products.Count ; i++)
		{
			if(!_ProductInfos.ContainsKey(products[i].productId))
			{
				_ProductInfos.Add(products[i].productId, products[i].currencyCode + " " + products[i].price);
			}
		}
        
		if(_ProductInfos.ContainsKey("lives_5"))
		{
			_Refill3PurchaseText.Text = _ProductInfos["lives_5"];
		}
	}
    
	/// <summary>
	/// Counts down to the next free life, with a maximum of 5 lives and one life every 30 minutes.
	/// Every second it updates both timer texts and adds any lives that have come due. It ends once
	/// the lives reach 5.
	/// </summary>
	IEnumerator UpdateLivesTime()
	{
		int minutesPerLife = 30;
		
		while(true)
		{
			if(SaveDataHandler.Data.Lives >= 5)
			{
				_HeartTimeDisplay.text = string.Empty;
				yield break;
			}

			// Negative once the next-life time has passed; the cast to int drops fractions of a
			// second.
			int deltaSeconds = (int)(SaveDataHandler.Data.NextTimeTillLife - DateTime.Now).TotalSeconds;
        
			// Integer division truncates toward zero. For 125 s this gives 2 minutes and 5
			// seconds, shown as "2:05". For -30 s it gives 0 minutes and -30 seconds, which the
			// clamp below turns into "0:00".
			int minutesRemaining = deltaSeconds / 60;
			int secondsRemaining = deltaSeconds - (minutesRemaining * 60);
			
			if(secondsRemaining < 0)
			{
				secondsRemaining = 0;
			}
        
			_HeartTimeDisplay.text = minutesRemaining.ToString() + ":" + secondsRemaining.ToString("00");
			
			_GetMoreLivesTimeText.Text =  minutesRemaining.ToString() + ":" + secondsRemaining.ToString("00");
            
			// Catches up on every life earned while the game was closed. Example with 3 lives and
			// the time 2000 s overdue: first pass -2000+1800 = -200, 4 lives; second pass 1600, 5
			// lives. The display then reads 26:40.
			if(deltaSeconds < 0 && SaveDataHandler.Data.Lives < 5)
			{
				while(deltaSeconds < 0 && SaveDataHandler.Data.Lives < 5)
				{
					deltaSeconds += (minutesPerLife * 60);
					
					// The stored time moves only while it lies in the past. One 30-minute step is
					// added for each life granted.
					if(DateTime.Now > SaveDataHandler.Data.NextTimeTillLife)
						SaveDataHandler.Data.NextTimeTillLife = SaveDataHandler.Data.NextTimeTillLife.Add(new TimeSpan(0, minutesPerLife, 0));
					
					SaveDataHandler.Data.Lives++;
				}
				_HeartDisplay.text = SaveDataHandler.Data.Lives.ToString();
				
				minutesRemaining = deltaSeconds / 60;
				secondsRemaining = deltaSeconds - (minutesRemaining * 60);
				
				if(secondsRemaining < 0)
				{
					secondsRemaining = 0;
				}
            
				_HeartTimeDisplay.text = minutesRemaining.ToString() + ":" + secondsRemaining.ToString("00");
				
				_GetMoreLivesTimeText.Text =  minutesRemaining.ToString() + ":" + secondsRemaining.ToString("00");
			}
			
			// Stops the coroutine and hides the timer once the catch-up has filled all 5 lives.
			if(SaveDataHandler.Data.Lives >= 5)
			{
				_HeartTimeDisplay.text = string.Empty;
				yield break;
			}

			yield return new WaitForSeconds(1);
		}
	}
    
	/// <summary>
	/// Shows the time left until the next challenge opens, as hours:minutes:seconds, and refreshes
	/// it every second. When the time arrives it updates the challenge hinges, clears the text and
	/// stops.
	/// </summary>
	IEnumerator UpdateChallengesTime()
	{
		while(true)
		{
			int deltaSeconds = (int)(SaveDataHandler.Data.NextTimeTillChallenge - DateTime.Now).TotalSeconds;
        
			// Example: 3725 s gives 1 hour, 2 minutes and 5 seconds, shown as "1:02:05".
			int hoursRemaining = deltaSeconds / 3600;
			int minutesRemaining = (deltaSeconds - (hoursRemaining * 3600)) / 60;
			int secondsRemaining = (deltaSeconds - (hoursRemaining * 3600)) - (minutesRemaining * 60);
			
			if(secondsRemaining < 0)
			{
				secondsRemaining = 0;
			}
            
			_ChallengeTimeLeft.Text = Translator.GetTranslation("#time_next_challenge") + "\n" + hoursRemaining.ToString() + ":" + minutesRemaining.ToString("00") + ":" + secondsRemaining.ToString("00");
            
			// Refreshes the hinges at once, so a challenge that just opened turns green without
			// reopening the panel.
			if(DateTime.Now >= SaveDataHandler.Data.NextTimeTillChallenge)
			{
				UpdateChallengesStateContainer();
				_ChallengeTimeLeft.Text = string.Empty;
				yield break;
			}
            
			yield return new WaitForSeconds(1);
		}
	}
    
	/// <summary>
	/// Attaches each button to its handler. Map level clicks and hinge clicks are wired only when a
	/// map camera is assigned. The heart button reuses the get-more-lives handler, and the map home
	/// button reuses BackFunction.
	/// </summary>
	private void SubscribeButtonEvents()
	{
		for(int i = 0 ; i < _BackButtons.Length ; i++)
		{
			_BackButtons[i].OnClicked += BackFunction;
		}
   
	   	Debug.Log ("SubscribeButtonEvents");

		_PlayButton.OnClicked += PlayClicked;
        
		_SettingsButton.OnClicked += SettingsClicked;
		_MusicButton.OnClicked += MusicClicked;
		_SoundButton.OnClicked += SoundClicked;
		_HelpButton.OnClicked += HelpClicked;
		_SocialButton.OnClicked += SocialClicked;
		_AboutButton.OnClicked += AboutClicked;
		_RestoreButton.OnClicked += RestoreClicked;
		
		_SocialPostScoreButton.OnClicked += FB_PostScore;
		_SocialConnectButton.OnClicked += FB_MobileConnect;
        
		_AboutURLButton.OnClicked += AboutURLClicked;
        
		_HelpContinueButton.OnClicked += HelpContinueClicked;
		_HelpPreviousButton.OnClicked += HelpPreviousClicked;
        
		_PlayLevelButton.OnClicked += PlayLevelClicked;
        
		_Booster1Button.OnClicked += Booster1Clicked;
		_Booster2Button.OnClicked += Booster2Clicked;
		_Booster3Button.OnClicked += Booster3Clicked;
        
		_LevelSelectGoalButton.OnClicked += LevelSelectGoalsClicked;
        
		_GetMoreLivesButton.OnClicked += GetMoreLivesClicked;
		_Refill1Button.OnClicked += Refill1Clicked;
		_Refill2Button.OnClicked += Refill2Clicked;
		_Refill3Button.OnClicked += Refill3Clicked;
        
		_BoosterPurchaseButton.OnClicked += BoosterPurchaseClicked;
        
		_PostGameButton1.OnClicked += PostGameButton1Clicked;
		_PostGameButton2.OnClicked += PostGameButton2Clicked;
		_PostGameFacebook.OnClicked += PostGameFacebookClicked;
        
		_BackToMenuYesButton.OnClicked += BackToMenuYesClicked;
		_BackToMenuNoButton.OnClicked += BackToMenuNoClicked;
        
		_LevelIntroGoalsContinueButton.OnClicked += ContinueFromGoalsButtonClicked;
        
		_UnlockLevelsChallengeButton.OnClicked += PlayChallengesClicked;
		_UnlockLevelsNowButton.OnClicked += UnlockLevelsNowClicked;
        
		_Challenge1Button.OnClicked += Challenge1Clicked;
		_Challenge2Button.OnClicked += Challenge2Clicked;
		_Challenge3Button.OnClicked += Challenge3Clicked;
        
		_UnlockAreaPurchaseButton.OnClicked += UnlockAreaClicked;
        
		_PostGameContinueContinueClicked.OnClicked += PostGameContinueContinueClicked;
		_PostGameContinueGiveUpClicked.OnClicked += PostGameContinueGiveUpClicked;
        
		if(_MapCamera != null)
		{
			_MapCamera.OnLevelClicked += ShowLevelIntro;
			_MapCamera.OnHingeClicked += ShowUnlockMoreLevels;
		}
        
		for(int i = 0 ; i < _PanelBoosters.Length ; i++)
		{
			_PanelBoosters[i].OnClicked += InGameBoosterClicked;
		}
        
		_HeartButton.OnClicked += GetMoreLivesClicked;
		_MapHomeButton.OnClicked += BackFunction;
	}
    
	/// <summary>
	/// A web player user who is not logged in is only sent to log in; facebookLoginComplete then
	/// opens the map. In every other case the map opens at once, and a device user who is already
	/// logged in also gets the post-login work, including a reload of server data.
	/// </summary>
	void PlayClicked(){
		
		if (FacebookUtil.isWebplayer () && !FacebookWrapperScript.instance.isLoggedIn()) {
			FacebookWrapperScript.instance.login();

		} else {
			showMapOnPlayClicked();
			
			if(FacebookWrapperScript.instance.isLoggedIn() && !FacebookUtil.isWebplayer()) {
				facebookLoginComplete();
			}
		}
	}
	
	void FB_MobileConnect(){
		FacebookWrapperScript.instance.login();	
	}
    
	/// <summary>
	/// Shows the home button, marks the map as open (this flag survives scene loads), jumps the map
	/// to the last area and swaps the cameras.
	/// </summary>
	public void showMapOnPlayClicked(){
		_MapHomeButton.gameObject.SetActive(true);
		_IsViewingMap = true;
		_MapCamera.ForceToLastArea();
		
		StartCoroutine(ToggleMapCamera(true));
	}
	
	/// <summary>
	/// The web player half of Start waits on the flag set here. The map is refreshed before the
	/// flag is set.
	/// </summary>
	public void dataLoadComplete() {
		MapManager.Instance.updateMap(true);
		_DataLoadComplete = true;
	}
	
	/// <summary>
	/// The friend check runs once per instance of this object, so every scene load can run it
	/// again. The check runs as a coroutine on the Facebook wrapper object, not on this one.
	/// </summary>
	public void facebookLoginComplete() {
		
		if (!_DidCheckFriends) {
			FacebookWrapperScript.instance.StartCoroutine (FacebookWrapperScript.instance.getFriendsStatusses());
			_DidCheckFriends = true;
		}
				
		_ConnectedToFacebook.SetActive(true);
		_SocialConnectButton.gameObject.SetActive(false);
		
		if(FacebookUtil.isWebplayer()){
			showMapOnPlayClicked();
		}
		
		SaveDataHandler.loadFromServer(FacebookWrapperScript.instance.getUserId());
		
	}
	
	bool _DidCheckFriends = false;

	
	void FB_PostScore(){
		
	}
    
	/// <summary>
	/// Swaps between the menu and map cameras. Enabling moves the menu camera to its away point and
	/// grows the map viewport from zero height to full screen at about 3 per second, roughly a
	/// third of a second. Disabling reverses this and switches the map camera off.
	/// </summary>
	IEnumerator ToggleMapCamera(bool pEnable)
	{
		float p = 0;
		float speed = 3;
		if(pEnable)
		{
			_MenuCamera.gameObject.PlayMoveAnimation(_MenuCameraAwayPos, 0.5f, 0, ANIMATIONTYPE.easeInSine);
            
			_MapCamera.camera.enabled = true;
			// Height 0 with y=0 starts the map view as a strip at the bottom edge, so it appears
			// to rise upward.
			_MapCamera.camera.rect = new Rect(0,0,1,0);
            
			Rect r = new Rect(0,0,1,0);
			while(p < 1)
			{
				p += (Time.deltaTime * speed);
				r.height = p;
				_MapCamera.camera.rect = r;
				yield return null;
			}
            
			// p can pass 1 on the last frame, so the rect is set to its exact final value.
			_MapCamera.camera.rect = new Rect(0,0,1,1);
		}
		else
		{
			_MenuCamera.gameObject.PlayMoveAnimation(_MenuCameraPos, 0.5f, 0, ANIMATIONTYPE.easeOutQuint);
            
			_MapCamera.camera.rect = new Rect(0,0,1,1);
			Rect r = new Rect(0,0,1,1);
			while(p < 1)
			{
				p += (Time.deltaTime * speed);
				r.height = 1 - p;
				_MapCamera.camera.rect = r;
				yield return null;
			}
            
			_MapCamera.camera.rect = new Rect(0,0,1,0);
			_MapCamera.camera.enabled = false;
		}
	}
    
	void SettingsClicked()
	{
		ShowContainer(_SettingsContainer, true);
	}
    
	/// <summary>
	/// Flips and saves the music setting. It then applies it to the menu track and, when a
	/// GameBuilder is present, to the in-game music as well, and relabels the button.
	/// </summary>
	void MusicClicked()
	{
        SaveDataHandler.Data.MusicOn = !SaveDataHandler.Data.MusicOn;
		SaveDataHandler.SaveSettings();
		
		ToggleMusic(SaveDataHandler.Data.MusicOn);
		GameBuilder gameBuilder = FindObjectOfType(typeof(GameBuilder)) as GameBuilder;
		if(gameBuilder != null)
		{
			gameBuilder.ToggleMusic(SaveDataHandler.Data.MusicOn);
		}
		
		if(SaveDataHandler.Data.MusicOn)
		{
			_MusicText.Text = Translator.GetTranslation("#music") + " " + Translator.GetTranslation("#on");
		}
		else
		{
			_MusicText.Text = Translator.GetTranslation("#music") + " " + Translator.GetTranslation("#off");
		}
	}
    
	/// <summary>
	/// Flips and saves the sound setting and relabels the button; the audio itself is not touched
	/// here.
	/// </summary>
	void SoundClicked()
	{
        SaveDataHandler.Data.SoundOn = !SaveDataHandler.Data.SoundOn;
		SaveDataHandler.SaveSettings();
		
		if(SaveDataHandler.Data.SoundOn)
		{
			_SoundText.Text = Translator.GetTranslation("#sounds") + " " + Translator.GetTranslation("#on");
		}
		else
		{
			_SoundText.Text = Translator.GetTranslation("#sounds") + " " + Translator.GetTranslation("#off");
		}
	}
    
	/// <summary>
	/// Opens help at page 0 with only Continue visible. _HelpScreens needs at least one entry,
	/// because page 0 is shown without a length check.
	/// </summary>
	void HelpClicked()
	{
		ShowContainer(_HelpContainer, true);
        
		_HelpScreenIndex = 0;
        
		for(int i = 0 ; i < _HelpScreens.Length ; i++)
		{
			_HelpScreens[i].SetActive(false);
		}

		_HelpContinueButton.gameObject.SetActive(true);
		_HelpPreviousButton.gameObject.SetActive(false);
        
		_HelpScreens[_HelpScreenIndex].SetActive(true);
	}
    
	void SocialClicked()
	{
		ShowContainer(_SocialContainer, true);
	}
    
	void AboutClicked()
	{
		ShowContainer(_AboutContainer, true);
	}

	/// <summary>
	/// Restores every purchase the Android store reports. Each product id goes to RestoreProduct,
	/// and the scene then reloads so the map reflects the restored progress. A null list does
	/// nothing.
	/// </summary>
	void RestoreClicked()
	{
		List<GooglePurchase> androidPurchases = IAP.androidPurchasedItems; 
		if(androidPurchases != null)
		{
			for(int i = 0 ; i < androidPurchases.Count ; i++)
			{
				
				RestoreProduct(androidPurchases[i].productId);

			}
			
			DelayedLoadLevel(0);
		}
	}
    
	/// <summary>
	/// Replays an area_unlock_N purchase. Every level of areas 0 to N-1 is recorded as completed at
	/// its bronze score with one star, with any stars gained added to the reward manager, and
	/// hinges 0 to N-1 are set to unlocked. The id must have the form area_unlock_N, or int.Parse
	/// throws.
	/// </summary>
	public void RestoreProduct(string pProductId)
	{
		int areaId = int.Parse(pProductId.Replace("area_unlock_", string.Empty));
		
		for( int a = 0; a < areaId; a++ )
		{
			for(int i = 0 ; i < 15 ; i++)
			{
				// Areas hold 15 levels each, so area 1, level 2 is index 17.
				int levelIndex = i + a * 15;
				// Passing the bronze score and 1 star gives the result the level needs to count as
				// completed. The returned value is the number of new stars, and only a positive
				// value is handed to the reward manager.
				int starsEarned = SaveDataHandler.CheckLevelResult(levelIndex, true, LevelDataHandler.LevelData[levelIndex].BronzeScore, 1);

				if(starsEarned > 0)
				{
					_RewardManager.AddStars(starsEarned, starsEarned);
				}
				
				SaveDataHandler.SaveSettings();
				// Blocks the calling thread in 1 ms steps until the save handler stops saving, so
				// every save finishes before the next level's result is written.
				while(SaveDataHandler._IsSaving)
				{
					System.Threading.Thread.Sleep(1);
				}
			}

			// Pads HingesUnlocked with false until index a exists; for a = 2 it needs three
			// entries.
			while(SaveDataHandler.Data.HingesUnlocked.Count <= a)
			{
				SaveDataHandler.Data.HingesUnlocked.Add(false);
			}
			SaveDataHandler.Data.HingesUnlocked[a] = true;
			SaveDataHandler.SaveSettings();
        
			while(SaveDataHandler._IsSaving)
			{
				System.Threading.Thread.Sleep(1);
			}
		}
	}
	
	void AboutURLClicked()
	{
		Application.OpenURL("http://www.studio.example");
	}
    
	/// <summary>
	/// Moves to the next help page. Going past the last page leaves help through BackFunction, and
	/// the last page itself hides Continue.
	/// </summary>
	void HelpContinueClicked()
	{
		_HelpScreenIndex++;
        
		if(_HelpScreenIndex >= _HelpScreens.Length)
		{
			BackFunction();
			return;
		}
        
		if(_HelpScreenIndex >= _HelpScreens.Length - 1)
		{
			_HelpContinueButton.gameObject.SetActive(false);
		}
		else
		{
			_HelpContinueButton.gameObject.SetActive(true);
			_HelpPreviousButton.gameObject.SetActive(true);
		}
        
		for(int i = 0 ; i < _HelpScreens.Length ; i++)
		{
			_HelpScreens[i].SetActive(false);
		}
        
		_HelpScreens[_HelpScreenIndex].SetActive(true);
	}
    
	/// <summary>
	/// Moves to the previous help page. Going back from page 0 resets the index and leaves help,
	/// and page 0 itself hides Previous.
	/// </summary>
	void HelpPreviousClicked()
	{
		_HelpScreenIndex--;
        
		if(_HelpScreenIndex < 0)
		{
			_HelpScreenIndex = 0;
			BackFunction();
			return;
		}
        
		if(_HelpScreenIndex == 0)
		{
			_HelpPreviousButton.gameObject.SetActive(false);
		}
		else
		{
			_HelpContinueButton.gameObject.SetActive(true);
			_HelpPreviousButton.gameObject.SetActive(true);
		}
        
		for(int i = 0 ; i < _HelpScreens.Length ; i++)
		{
			_HelpScreens[i].SetActive(false);
		}
        
		_HelpScreens[_HelpScreenIndex].SetActive(true);
	}
    
	/// <summary>
	/// Map level click: remembers the level, fills the intro panel, brings the menu camera home and
	/// snaps the level-select container in without a slide.
	/// </summary>
	void ShowLevelIntro(int pId)
	{
		_CurrentSelectedLevel = pId;
		UpdateLevelIntroContainer(pId);
        
		_MenuCamera.gameObject.PlayMoveAnimation(_MenuCameraPos, 0.5f, 0, ANIMATIONTYPE.easeOutQuint);
        
		ForceContainer(_LevelSelectContainer);
	}
    
	/// <summary>
	/// Map hinge click: labels the panel "AREA n+1", shows the price of area_unlock_n if it is
	/// known, remembers the area for the challenge and purchase handlers, launches a rocket and
	/// snaps the unlock panel in.
	/// </summary>
	void ShowUnlockMoreLevels(int pAreaId)
	{
        Debug.Log ("ShowUnlockMoreLevels" + pAreaId);
		_UnlockAreaPurchaseArea.Text = "AREA " + (pAreaId + 1).ToString();
		
		if(_ProductInfos.ContainsKey("area_unlock_" + pAreaId.ToString()))
		{
        	_UnlockAreaPurchaseText.Text = _ProductInfos["area_unlock_" + pAreaId.ToString()];
		}
        
		_CurrentUnlockAreaId = pAreaId;
        
		_MenuCamera.gameObject.PlayMoveAnimation(_MenuCameraPos, 0.5f, 0, ANIMATIONTYPE.easeOutQuint);
        
		ShowRocket();

		ForceContainer(_UnlockLevelsContainer);
	}
    
	/// <summary>
	/// Fills the level-intro panel for pLevelId: star textures, booster slots, title, target and
	/// high score. It then rebuilds the goal list, with up to three goal rules plus an optional
	/// score goal. Each goal is placed in a layout slot and gets a 3D icon, if it has one, parented
	/// to its text.
	/// </summary>
	public void UpdateLevelIntroContainer(int pLevelId)
	{
		// Ids past the end of the level data leave the panel as it was.
		if(LevelDataHandler.LevelData.Count <= pLevelId)
			return;
		
		SingleLevelData data = LevelDataHandler.LevelData[pLevelId];
        
		// Default used when the save holds no entry for this level: not completed, zero stars and
		// zero points.
		LevelCompletedData levelData = new LevelCompletedData(false, 0, 0);
		int starCounter = 0;
		
		if(LevelDataHandler.IsChallengeLevel)
		{
			if(SaveDataHandler.Data.Challenges.Count > pLevelId)
			{
				levelData = SaveDataHandler.Data.Challenges[pLevelId];
			}
            
			// The count is the saved stars capped at 3. For example, 2 saved stars light the first
			// two star meshes and leave the third grey.
			for(int i = 0 ; i < 3 ; i++)
			{
				if(i < levelData.Stars)
				{
					starCounter++;
				}
			}
            
			for(int i = 0 ; i < 3 ; i++)
			{
				if(i < starCounter)
				{
					_LevelSelectStars[i].renderer.material.mainTexture = _StarYellowTexture;
				}
				else
				{
					_LevelSelectStars[i].renderer.material.mainTexture = _StarGreyTexture;
				}
			}
		}
		else
		{
			if(SaveDataHandler.Data.Levels.Count > pLevelId)
			{
				levelData = SaveDataHandler.Data.Levels[pLevelId];
			}
            
			for(int i = 0 ; i < 3 ; i++)
			{
				if(i < levelData.Stars)
				{
					starCounter++;
				}
			}
            
			for(int i = 0 ; i < 3 ; i++)
			{
				if(i < starCounter)
				{
					_LevelSelectStars[i].renderer.material.mainTexture = _StarYellowTexture;
				}
				else
				{
					_LevelSelectStars[i].renderer.material.mainTexture = _StarGreyTexture;
				}
			}
		}
		
		_Booster1Button.SetBoosterID(data.BoosterID1);
		_Booster2Button.SetBoosterID(data.BoosterID2);
		_Booster3Button.SetBoosterID(data.BoosterID3);
        
		if(LevelDataHandler.IsChallengeLevel)
		{
			_LevelSelectTitle.Text = Translator.GetTranslation("#challenge") + " " + (pLevelId + 1).ToString();
		}
		else
		{
			_LevelSelectTitle.Text = Translator.GetTranslation("#level") + " " + (pLevelId + 1).ToString();
		}
        
		_LevelSelectGoal.Text = Translator.GetTranslation("#target_score") + " " + data.BronzeScore.ToString();
		
		// Challenges never show a high score, and 0 points counts as no high score.
		if(levelData.Points == 0 || LevelDataHandler.IsChallengeLevel)
		{
			_LevelSelectHighScore.Text = Translator.GetTranslation("#no_highscore");
		}
		else
		{
			_LevelSelectHighScore.Text = Translator.GetTranslation("#highscore") + ": " + levelData.Points;
		}
        
		// Each entry holds (goal id, label) and (icon object, icon rotation), the shape
		// GetGoalInfo returns.
		List<KeyValuePair<KeyValuePair<int, string>, KeyValuePair<GameObject, Vector3>>> activeNames = new List<KeyValuePair<KeyValuePair<int, string>, KeyValuePair<GameObject, Vector3>>>();
        
		int goal1 = data.GoalRuleId;
		int amount1 = data.GoalRuleAmount;
		
		int goal2 = data.GoalRuleId2;
		int amount2 = data.GoalRuleAmount2;
		
		int goal3 = data.GoalRuleId3;
		int amount3 = data.GoalRuleAmount3;
		
		int[] scoreArray = new int[] 
		{
			data.BronzeScore,
			data.SilverScore,
			data.GoldScore
		};

		bool circular = data.IsCircular;
		
		// A rule named "None" is an empty goal slot and adds no entry, so there can be 0 to 3
		// entries.
		if(GlobalStaticData.GoalRules[goal1] != "None")
		{
			activeNames.Add(GetGoalInfo(goal1, pLevelId, amount1, circular));
		}
        
		if(GlobalStaticData.GoalRules[goal2] != "None")
		{
			activeNames.Add(GetGoalInfo(goal2, pLevelId, amount2, circular));
		}
        
		if(GlobalStaticData.GoalRules[goal3] != "None")
		{
			activeNames.Add(GetGoalInfo(goal3, pLevelId, amount3, circular));
		}

		bool hasScoreGoal = false;
		// The score goal is shown when all three goal ids are nonzero, or when all three rules are
		// "None", so a level with no other goal still shows a target.
		if((goal1 != 0 && goal2 != 0 && goal3 != 0) ||
		   (GlobalStaticData.GoalRules[goal1] == "None" && GlobalStaticData.GoalRules[goal2] == "None" && GlobalStaticData.GoalRules[goal3] == "None")
		  )
		{
			_LevelIntroGoalsTextScore.Text = GetGoalInfo(0, pLevelId, scoreArray[0], circular).Key.Value;
			hasScoreGoal = true;
		}
		else
		{
			_LevelIntroGoalsTextScore.Text = string.Empty;
		}
		
		// Removes the icons left by a previous call. Every child transform of each goal text is
		// destroyed except the text itself, any TextMesh children and that slot's icon anchor.
		for(int id = 0 ; id < _LevelIntroGoalsTexts.Length ; id++)
		{
			_LevelIntroGoalsTexts[id].Text = string.Empty;
			Transform[] componentsInChildren = _LevelIntroGoalsTexts[id].GetComponentsInChildren<Transform>();
			for(int i = 0 ; i < componentsInChildren.Length ; i++)
			{
				if(componentsInChildren[i] != _LevelIntroGoalsTexts[id].transform
					&& componentsInChildren[i].GetComponent<TextMesh>() == null
					&& componentsInChildren[i] != _LevelIntroGoalsObjectPositions[id])
				{
					DestroyObject(componentsInChildren[i].gameObject);
				}
			}
		}
		
		
		// Slot layout. Score only: score in slot 1. Score and 1 goal: goal in 1, score in 2. Score
		// and 2 goals: goals in 0 and 1, score in 2. Score and 3 goals: goals in 0 to 2, score in
		// slot 3, its original place.
		if(hasScoreGoal)
		{
			switch(activeNames.Count)
			{
			case 0:
				_LevelIntroGoalsTextScore.transform.localPosition = _LevelIntroGoalsPositions[1];
				break;
			case 1:
				_LevelIntroGoalsTextScore.transform.localPosition = _LevelIntroGoalsPositions[2];
				for(int i = 0 ; i < activeNames.Count ; i++)
				{
					_LevelIntroGoalsTexts[i].transform.localPosition = _LevelIntroGoalsPositions[i + 1];
				}
				break;
			case 2:
				_LevelIntroGoalsTextScore.transform.localPosition = _LevelIntroGoalsPositions[2];
				for(int i = 0 ; i < activeNames.Count ; i++)
				{
					_LevelIntroGoalsTexts[i].transform.localPosition = _LevelIntroGoalsPositions[i];
				}
				break;
			case 3:
				_LevelIntroGoalsTextScore.transform.localPosition = _LevelIntroGoalsPositions[3];
				for(int i = 0 ; i < activeNames.Count ; i++)
				{
					_LevelIntroGoalsTexts[i].transform.localPosition = _LevelIntroGoalsPositions[i];
				}
				break;
			}
		}
		else
		{
			// Without a score goal: 1 goal uses slot 1, 2 goals use slots 1 and 2, and 3 goals use
			// slots 0 to 2. Zero goals moves nothing.
			switch(activeNames.Count)
			{
			case 1:
				for(int i = 0 ; i < activeNames.Count ; i++)
				{
					_LevelIntroGoalsTexts[i].transform.localPosition = _LevelIntroGoalsPositions[i + 1];
				}
				break;
			case 2:
				for(int i = 0 ; i < activeNames.Count ; i++)
				{
					_LevelIntroGoalsTexts[i].transform.localPosition = _LevelIntroGoalsPositions[i + 1];
				}
				break;
			case 3:
				for(int i = 0 ; i < activeNames.Count ; i++)
				{
					_LevelIntroGoalsTexts[i].transform.localPosition = _LevelIntroGoalsPositions[i];
				}
				break;
			}
		}
		
		// The first activeNames.Count texts receive the labels; the rest stay empty from the
		// clearing pass.
		for(int i = 0 ; i < activeNames.Count ; i++)
		{
			Transform[] componentsInChildren = _LevelIntroGoalsTexts[i].GetComponentsInChildren<Transform>();
			for(int i2 = 0 ; i2 < componentsInChildren.Length ; i2++)
			{
				if(componentsInChildren[i2] != _LevelIntroGoalsTexts[i].transform
					&& componentsInChildren[i2].GetComponent<TextMesh>() == null
					&& componentsInChildren[i2] != _LevelIntroGoalsObjectPositions[i])
				{
					DestroyObject(componentsInChildren[i2].gameObject);
				}
			}
			
			_LevelIntroGoalsTexts[i].Text = activeNames[i].Key.Value;
			// A text with an icon is right-aligned so that the icon sits beside it at the anchor;
			// a text without one is centred.
			if(activeNames[i].Value.Key != null)
			{
				_LevelIntroGoalsTexts[i].SetAlignment(TextAlignment.Right, TextAnchor.MiddleRight);
            
				// The icon takes the text as its parent before it is moved to the anchor's world
				// position, so later clearing passes find and destroy it.
				activeNames[i].Value.Key.transform.parent = _LevelIntroGoalsTexts[i].transform;
				activeNames[i].Value.Key.transform.position = _LevelIntroGoalsObjectPositions[i].position;
				// The goal's HUD rotation is applied after a fixed -90 degree turn around X.
				activeNames[i].Value.Key.transform.localRotation
																								= Quaternion.Euler(activeNames[i].Value.Value) *  Quaternion.Euler(-90, 0, 0);
                
				// Goal ids 15 and 16 need a larger scale in the panel. For id 15 the particle size
				// is also capped at 0.5 so that the effect fits.
				if(activeNames[i].Key.Key == 15)//Chainreaction
				{
					activeNames[i].Value.Key.transform.localScale = Vector3.one * 15;
					ParticleEmitter[] psArray = activeNames[i].Value.Key.GetComponentsInChildren<ParticleEmitter>();
					for(int ii = 0 ; ii < psArray.Length ; ii++)
					{
						psArray[ii].maxSize = 0.5f;
					}
				}
				else if(activeNames[i].Key.Key == 16)//Destroy all shields
				{
					activeNames[i].Value.Key.transform.localScale = Vector3.one * 40;
				}
			}
			else
			{
				_LevelIntroGoalsTexts[i].SetAlignment(TextAlignment.Center, TextAnchor.MiddleCenter);
			}
		}
	}

	/// <summary>
	/// Creates the 3D icon for a goal id. Ids 1 to 11 are orbs: the model comes from this level's
	/// ModelIds[id-1] and the colour from OrbColors[id-1]. Other nonzero ids load a prefab named
	/// after their goal rule from Goals. Id 0 returns null.
	/// </summary>
	public GameObject GetGoalObject(int pId, bool pIsCircular, int pLevelId)
	{
		GameObject returnObject = null;
        
		if(pId >= 1 && pId <= 11)
		{
			// The orb's model depends on the level, so the same goal id can look different in
			// different levels.
			returnObject = Instantiate(Resources.Load(GlobalStaticData.OrbModelNames[LevelDataHandler.LevelData[pLevelId].ModelIds[pId - 1]])) as GameObject;
			returnObject.renderer.material.color = GlobalStaticData.OrbColors[pId - 1];
			returnObject.layer = gameObject.layer;
		}
		else if(pId != 0)
		{
			string path = "Goals/" + GlobalStaticData.GoalRules[pId];
			// Id 15 has two prefabs, chosen by the level's IsCircular flag: a Sphere variant and a
			// Cube variant.
			if(pId == 15)//Chainreaction
			{
				if(pIsCircular)
				{
					path = "Goals/" + GlobalStaticData.GoalRules[pId] + "Sphere";					
				}
				else
				{
					path = "Goals/" + GlobalStaticData.GoalRules[pId] + "Cube";					
				}
			}
			returnObject = Instantiate(Resources.Load(path)) as GameObject;
			returnObject.layer = gameObject.layer;
			
			// Moves the prefab and all its descendants to this object's layer so they render with
			// the menu. Each transform is visited once in the outer loop, and again for each
			// ancestor in the inner loop.
			Transform[] componentsInChildren = returnObject.GetComponentsInChildren<Transform>();
			for(int i = 0 ; i < componentsInChildren.Length ; i++)
			{
				componentsInChildren[i].gameObject.layer = gameObject.layer;
				Transform[] componentsInChildren2 = componentsInChildren[i].GetComponentsInChildren<Transform>();
				for(int i2 = 0 ; i2 < componentsInChildren2.Length ; i2++)
				{
					componentsInChildren2[i2].gameObject.layer = gameObject.layer;
				}
			}
            
			// Parented to the menu object at the local origin. UpdateLevelIntroContainer reparents
			// it to a goal text afterwards.
			returnObject.transform.parent = transform;
			returnObject.transform.localPosition = Vector3.zero;
		}
        
		return returnObject;
	}
    
	/// <summary>
	/// Starting a level needs at least one life. Scene 1 is loaded with the load-plane fade; with
	/// zero lives the out-of-lives panel opens instead.
	/// </summary>
	void PlayLevelClicked()
	{
		if(SaveDataHandler.Data.Lives > 0)
		{
			DelayedLoadLevel(1);
		}
		else
		{
			ShowContainer(_OutOfLivesContainer, true);
		}
	}
    
	/// <summary>
	/// Handles the booster panel during a level. A locked booster opens the lock panel. An owned
	/// booster is used at once, its stored count dropping by one. When none are owned, the purchase
	/// panel opens. Boosters 12 and 10 are each refused depending on the level's move rule.
	/// </summary>
	void InGameBoosterClicked(BoosterButton pButton)
	{
		if(pButton.Locked)
		{
			ShowContainer(_BoosterLockContainer, true);
            
			_BoosterLockBoosterObject.SetBoosterID(pButton.BoosterID);
            
			_BoosterLockLocked.SetActive(true);
			_BoosterLockUnlocked.SetActive(false);
		}
		else
		{
			_BoosterPurchaseId = pButton.BoosterID;
			int boosterAmount = SaveDataHandler.Data.BoosterCounters[pButton.BoosterID];
			
			GameBuilder gameBuilder = FindObjectOfType(typeof(GameBuilder)) as GameBuilder;
			//To make sure that a maximum of only 1 of these 2 boosters can be used
			if(gameBuilder != null)
			{
				if(gameBuilder.IsMoveRule && _BoosterPurchaseId == 12)
				{
					return;
				}
				
				if(!gameBuilder.IsMoveRule && _BoosterPurchaseId == 10)
				{
					return;
				}
			}
			
			// A positive count uses the booster only when a GameBuilder exists; outside a level a
			// positive count does nothing.
			if(boosterAmount > 0)
			{				
				//Use booster
				if(gameBuilder != null)
				{
					ShowContainer(_MainContainer, false);
					
					SaveDataHandler.Data.BoosterCounters[pButton.BoosterID]--;
		         	SaveDataHandler.SaveSettings();
					pButton.UpdateAmount();
					
					gameBuilder.BoosterUsed(pButton.BoosterID);
				}
			}
			else
			{
				UpdateBoosterPurchaseObject(pButton.BoosterID);
				
				ShowContainer(_BoosterPurchaseContainer, true);
			}
		}
	}
    
	/// <summary>
	/// Pre-level booster slot 1. A locked booster opens the lock panel and copies this button's
	/// mesh display settings to the preview before setting its id. An owned booster toggles on or
	/// off for the coming level through GlobalStaticData.BoostersActive. With none owned, the
	/// purchase panel opens.
	/// </summary>
	void Booster1Clicked(BoosterButton pButton)
	{
		if(pButton.Locked)
		{
			ShowContainer(_BoosterLockContainer, true);
			
            _BoosterLockBoosterObject._MeshScaleMultiplier = pButton._MeshScaleMultiplier;
			_BoosterLockBoosterObject._MeshRotateAxis = pButton._MeshRotateAxis;
			_BoosterLockBoosterObject._MeshRotateOffset = pButton._MeshRotateOffset;
			_BoosterLockBoosterObject._MeshRotateSpeed = pButton._MeshRotateSpeed;
			
			_BoosterLockBoosterObject.SetBoosterID(pButton.BoosterID);
            
			_BoosterLockLocked.SetActive(true);
			_BoosterLockUnlocked.SetActive(false);
		}
		else
		{
			_BoosterPurchaseId = _Booster1Button.BoosterID;
			int boosterAmount = SaveDataHandler.Data.BoosterCounters[_Booster1Button.BoosterID];
			
			if(boosterAmount > 0)
			{
				// Toggling only marks the booster for use. The stored count is not spent here.
				_Booster1Button.Toggle(!_Booster1Button.Toggled);
				GlobalStaticData.BoostersActive[_Booster1Button.BoosterID] = _Booster1Button.Toggled;
			}
			else
			{
				UpdateBoosterPurchaseObject(_Booster1Button.BoosterID);
				
				ShowContainer(_BoosterPurchaseContainer, true);
			}
		}
	}
    
	/// <summary>
	/// Same flow as Booster1Clicked for slot 2, except that the lock preview keeps its own mesh
	/// display settings.
	/// </summary>
	void Booster2Clicked(BoosterButton pButton)
	{

		if(pButton.Locked)
		{
			ShowContainer(_BoosterLockContainer, true);
            
            _BoosterLockBoosterObject.SetBoosterID(pButton.BoosterID);
            
			_BoosterLockLocked.SetActive(true);
			_BoosterLockUnlocked.SetActive(false);
		}
		else
		{
			_BoosterPurchaseId = _Booster2Button.BoosterID;
			int boosterAmount = SaveDataHandler.Data.BoosterCounters[_Booster2Button.BoosterID];
			
			if(boosterAmount > 0)
			{
				_Booster2Button.Toggle(!_Booster2Button.Toggled);
				GlobalStaticData.BoostersActive[_Booster2Button.BoosterID] = _Booster2Button.Toggled;
			}
			else
			{
				UpdateBoosterPurchaseObject(_Booster2Button.BoosterID);
				
				ShowContainer(_BoosterPurchaseContainer, true);
			}
		}
	}
    
	/// <summary>
	/// Same flow as Booster2Clicked, for slot 3.
	/// </summary>
	void Booster3Clicked(BoosterButton pButton)
	{
		if(pButton.Locked)
		{
			ShowContainer(_BoosterLockContainer, true);
            
			_BoosterLockBoosterObject.SetBoosterID(pButton.BoosterID);
            
			_BoosterLockLocked.SetActive(true);
			_BoosterLockUnlocked.SetActive(false);
		}
		else
		{
			_BoosterPurchaseId = _Booster3Button.BoosterID;
			int boosterAmount = SaveDataHandler.Data.BoosterCounters[_Booster3Button.BoosterID];
			
			if(boosterAmount > 0)
			{
				_Booster3Button.Toggle(!_Booster3Button.Toggled);
				GlobalStaticData.BoostersActive[_Booster3Button.BoosterID] = _Booster3Button.Toggled;
			}
			else
			{
				UpdateBoosterPurchaseObject(_Booster3Button.BoosterID);
				
				ShowContainer(_BoosterPurchaseContainer, true);
			}
		}
	}
    
	/// <summary>
	/// Prepares the purchase panel for booster pId: the name, the price from the column-0 SKU when
	/// a price is known, and a fresh half-scale 3D preview parented to the purchase button on the
	/// menu layer.
	/// </summary>
	public void UpdateBoosterPurchaseObject(int pId)
	{
		
		Debug.Log ("UpdateBoosterPurchaseObject " + pId);
		
		_BoosterPurchaseButton.BoosterID = pId; 
		_BoosterPurchaseId = pId; 
        
		//Get the correct pricing and data
		int useProductId = -1;
        
        // The SKU column is 0 on every path, so the price is always looked up by the first SKU
        // column of BoosterSKUs.
        useProductId = 0;
		if(FacebookUtil.isWebplayer()){
			useProductId = 0;
		}
		Debug.Log (GlobalStaticData.Boosters[pId]);
		
		_BoosterPurchaseName.Text = Translator.GetTranslation("#" + GlobalStaticData.Boosters[pId]);
        
		if(_ProductInfos.ContainsKey(GlobalStaticData.BoosterSKUs[pId][useProductId]))
		{
			string preText = "X3: ";
			
			// Boosters 10, 11 and 12 show the bare price; all others are prefixed with "X3: ".
			if(pId == 10 || pId == 11 || pId == 12)
			{
				preText = string.Empty;
			}
            
			_BoosterPurchaseText.Text = preText + _ProductInfos[GlobalStaticData.BoosterSKUs[pId][useProductId]];
		}

		// Destroys the previous preview before creating the next one, so only one exists.
		DestroyObject(_BoosterPurchaseObject);
		
		_BoosterPurchaseObject = Instantiate(Resources.Load("Boosters/" + GlobalStaticData.Boosters[pId])) as GameObject;
		
		// Parenting keeps the world rotation, so the preview's local rotation is fixed by the
		// rotation the button has at that moment. The button is set to (-90,180,0) while the
		// preview is attached and then restored. This gives the preview the same orientation
		// relative to the button whatever the button's current pose.
		Quaternion storedRot = _BoosterPurchaseButton.transform.rotation;
		_BoosterPurchaseButton.transform.rotation = Quaternion.Euler(-90, 180, 0);
		_BoosterPurchaseObject.transform.parent = _BoosterPurchaseButton.transform;
		_BoosterPurchaseButton.transform.rotation = storedRot;
		
		
		_BoosterPurchaseObject.layer = gameObject.layer;
		Transform[] componentsInChildren = _BoosterPurchaseObject.GetComponentsInChildren<Transform>();
		for(int i = 0 ; i < componentsInChildren.Length ; i++)
		{
			componentsInChildren[i].gameObject.layer = gameObject.layer;
		}
        
		_BoosterPurchaseObject.transform.localPosition = Vector3.zero;
		
		// Halving comes after parenting, because parenting changes the local scale to keep the
		// world scale.
		_BoosterPurchaseObject.transform.localScale *= 0.5f;
	}
    
	void LevelSelectGoalsClicked()
	{
		ShowContainer(_LevelIntroGoalsContainer, true);
	}
    
	/// <summary>
	/// Builds the label and icon for one goal and returns them as ((id, label), (icon, rotation)).
	/// Id 0 is the target score, ids 1 to 11 give just the amount, ids 12 to 14 give combo counts,
	/// 15 gives an amount with "X", and 16 gives a fixed text. Any other id gives an empty label
	/// and no icon.
	/// </summary>
	KeyValuePair<KeyValuePair<int,string>, KeyValuePair<GameObject, Vector3>> GetGoalInfo(int pId, int pLevelId, int pAmount, bool pIsCircular)
	{
		string firstString = string.Empty;
		GameObject secondObject = null;
		
		switch(pId)
		{
		case 0: firstString = Translator.GetTranslation("#target_score") + ": " + pAmount.ToString(); break;
			
		case 1: firstString = pAmount.ToString() + " "; break;
		case 2: firstString = pAmount.ToString() + " "; break;
		case 3: firstString = pAmount.ToString() + " "; break;
		case 4: firstString = pAmount.ToString() + " "; break;
		case 5: firstString = pAmount.ToString() + " "; break;
		case 6: firstString = pAmount.ToString() + " "; break;
		case 7: firstString = pAmount.ToString() + " "; break;
		case 8: firstString = pAmount.ToString() + " "; break;
		case 9: firstString = pAmount.ToString() + " "; break;
		case 10: firstString = pAmount.ToString() + " "; break;
		case 11: firstString = pAmount.ToString() + " "; break;
			
		case 12: firstString = pAmount.ToString() + " " + Translator.GetTranslation("#combos_of_3"); break;
		case 13: firstString = pAmount.ToString() + " " + Translator.GetTranslation("#combos_of_4"); break;
		case 14: firstString = pAmount.ToString() + " " + Translator.GetTranslation("#combos_of_5"); break;
		case 15: firstString = pAmount.ToString() + " X  "; break;
		case 16: firstString = Translator.GetTranslation("#destroy_all_shields"); break;
		}
        
		// The icon is only created for ids with a label. For id 0, GetGoalObject returns null, so
		// the score goal never has an icon.
		if(firstString != string.Empty)
		{
			secondObject = GetGoalObject(pId, pIsCircular, pLevelId);
		}
		
		Vector3 rotation = Vector3.zero;
		// Orb rotations follow the level's model choice, the same index GetGoalObject uses. Every
		// other id, including 0, reads GoalHUDRotations at the goal id.
		if(pId >= 1 && pId <= 11)
		{
			rotation = GlobalStaticData.OrbRotations[LevelDataHandler.LevelData[pLevelId].ModelIds[pId - 1]];
		}
		else
		{	
			rotation = GlobalStaticData.GoalHUDRotations[pId];
		}
		
		return new KeyValuePair<KeyValuePair<int, string>, KeyValuePair<GameObject, Vector3>>(
			new KeyValuePair<int, string>(
				pId,
				firstString
				)
			,
			new KeyValuePair<GameObject, Vector3>(
				secondObject,
				rotation
				)
			);
	}
    
	/// <summary>
	/// Opens the life refill panel and brings the menu camera home. In scene 1 it only opens once
	/// the level has ended, and never when no GameBuilder is found.
	/// </summary>
	void GetMoreLivesClicked()
	{
		if(Application.loadedLevel == 1)
		{
			GameBuilder gameBuilder = FindObjectOfType<GameBuilder>();
			if(gameBuilder != null)
			{
				if(!gameBuilder.IsLevelEnded)
					return;
			}
			else
				return;
		}
		
		ShowContainer(_LifeRefillContainer, true);
		
		_MenuCamera.gameObject.PlayMoveAnimation(_MenuCameraPos, 0.5f, 0, ANIMATIONTYPE.easeOutQuint);
	}

	void Refill1Clicked()
	{

	}
    
	void Refill2Clicked()
	{

	}
	
	/// <summary>
	/// Buys the lives pack; HandleConsumableProductPurchase adds the lives when the store reports
	/// success.
	/// </summary>
	void Refill3Clicked()
	{
		GyroPurchases.Instance.PurchaseConsumable("lives_5", "lives_5");
	}

	/// <summary>
	/// Store callback for consumables. When a level has ended, a purchase matching booster SKU 10
	/// or 12 continues that level. A purchase that matches any booster SKU goes to that booster.
	/// Anything else falls through to the lives pack. A failed purchase does nothing.
	/// </summary>
	public void HandleConsumableProductPurchase(string pSKU, bool pSucceeded)
	{
		if(!pSucceeded)
		{
			return;
		}
		AudioManager.Instance.PlaySound("SFX_Menu_Pay001");
        
		string[][] idArray = GlobalStaticData.BoosterSKUs;
		int productIndex = -1;
		// Index 0 is used on every path, so all matching is against the first SKU column.
		productIndex = 0;
		if(FacebookUtil.isWebplayer()){
			productIndex = 0;
		}
		GameBuilder gameBuilder = FindObjectOfType(typeof(GameBuilder)) as GameBuilder;
        
		// A purchase made from the continue panel resumes the ended level here and returns before
		// any booster is counted.
		if(gameBuilder != null)
		{
			if(gameBuilder.IsLevelEnded)
			{
				if(pSKU == idArray[10][productIndex]
					|| pSKU == idArray[12][productIndex]
				)
				{
					gameBuilder.ConfirmLevelContinue();
					return;
				}
			}
		}
		
		for(int i = 0 ; i < idArray.Length ; i++)
		{
			if(idArray[i][productIndex] == pSKU)
			{
				// Boosters 10 to 12 are applied straight away in the running level, and their
				// stored count is reset to 0. Without a GameBuilder they change nothing.
				if(i == 10
					|| i == 11
					|| i == 12
				)
				{
					if(gameBuilder != null)
					{
						ShowContainer(_MainContainer, false);
						
						SaveDataHandler.Data.BoosterCounters[i] = 0;
						
						SaveDataHandler.SaveSettings();

						gameBuilder.BoosterUsed(i);
					}
				}
				else
				{
					// Other boosters add 3 to the count, so 2 owned become 5. The intro panel and
					// all booster counts are then refreshed, and Back closes the purchase panel.
					SaveDataHandler.Data.BoosterCounters[i] += 3;
					
					SaveDataHandler.SaveSettings();
		
					UpdateLevelIntroContainer(_CurrentSelectedLevel);
					
					UpdateAllBoosterAmounts();
					
					BackFunction();
				}
				
				return;
			}
		}
        
		// Only reached when the SKU matches no booster. The lives pack adds 5 lives, which may go
		// above the 5 that UpdateLivesTime refills to.
		if(pSucceeded)
		{
			switch(pSKU)
			{
			case "lives_5":
				SaveDataHandler.Data.Lives += 5;
				SaveDataHandler.SaveSettings();
				_HeartDisplay.text = SaveDataHandler.Data.Lives.ToString();
				break;
			}
		}
	}
    
	/// <summary>
	/// Refreshes the amount shown on the three pre-level slots and on every in-game panel booster.
	/// </summary>
	void UpdateAllBoosterAmounts()
	{
		_Booster1Button.UpdateAmount();
		_Booster2Button.UpdateAmount();
		_Booster3Button.UpdateAmount();
        
		for(int i = 0 ; i < _PanelBoosters.Length ; i++)
		{
			_PanelBoosters[i].UpdateAmount();
		}
	}
    
	/// <summary>
	/// Store callback for area unlocks. The SKU only needs to contain area_unlock_; the area comes
	/// from _CurrentUnlockAreaId, which the last hinge click set. The hinge flag is saved,
	/// challenge mode is cleared and scene 0 is reloaded.
	/// </summary>
	public void HandleNonConsumableProductPurchase(string pSKU, bool pSucceeded)
	{
		if(pSucceeded && pSKU.Contains("area_unlock_"))
		{
			AudioManager.Instance.PlaySound("SFX_Menu_Pay001");
			
            Debug.LogError("Unlock area id: " + _CurrentUnlockAreaId);
			// Pads the list so that it has more than _CurrentUnlockAreaId entries; for area 2 that
			// means three entries.
			while(SaveDataHandler.Data.HingesUnlocked.Count <= _CurrentUnlockAreaId)
			{
				SaveDataHandler.Data.HingesUnlocked.Add(false);
			}
			// Area N unlocks hinge N-1, the same mapping RestoreProduct uses for area_unlock_N.
			SaveDataHandler.Data.HingesUnlocked[_CurrentUnlockAreaId - 1] = true;
            
			SaveDataHandler.SaveSettings();
			// Waits for the save to finish before the reload, so the new scene reads the unlocked
			// hinge.
			while(SaveDataHandler._IsSaving)
			{
				System.Threading.Thread.Sleep(1);
			}
			
			LevelDataHandler.IsChallengeLevel = false;
			
			DelayedLoadLevel(0);
		}
	}
    
	/// <summary>
	/// Starts a consumable purchase with both SKU columns of the booster: column 0 and column 1.
	/// </summary>
	void BoosterPurchaseClicked(BoosterButton pButton)
	{
			GyroPurchases.Instance.PurchaseConsumable(GlobalStaticData.BoosterSKUs[pButton.BoosterID][0], GlobalStaticData.BoosterSKUs[pButton.BoosterID][1]);
	}

	/// <summary>
	/// Reopens the intro panel for the level just played, using the level id stored on GameBuilder.
	/// </summary>
	void PostGameButton1Clicked()
	{
		UpdateLevelIntroContainer(GameBuilder._StaticLevelId);
        
		ShowContainer(_LevelSelectContainer, true);
	}
    
	/// <summary>
	/// Both outcomes return to scene 0 through the load fade.
	/// </summary>
	void PostGameButton2Clicked()
	{
		if(IsLevelCompleted)
		{
			DelayedLoadLevel(0);
		}
		else
		{
			DelayedLoadLevel(0);
		}
	}
	
	/// <summary>
	/// The post-game Facebook button is visible only for completed levels. The result is stored in
	/// the fields below for PostGameFacebookClicked.
	/// </summary>
	public void UpdateFacebookPostStatus(bool pLevelCompleted, int pStars, int pPoints, int pLevelId, bool pIsChallenge) {
		if (pLevelCompleted) {
			_PostGameFacebook.gameObject.SetActive (true);
		} else {
			_PostGameFacebook.gameObject.SetActive (false);
		}
		
		_FacebookPostPoints = pPoints;
		_FacebookPostStars = pStars;
		_FacebookPostLevelId = pLevelId;
		_FacebookPostIsChallenge = pIsChallenge;
	}
	
	int _FacebookPostPoints = 0;
	int _FacebookPostStars = 0;
	int _FacebookPostLevelId = 0;
	bool _FacebookPostIsChallenge = false;
	
	/// <summary>
	/// Posts the stored result as a Facebook feed story. The caption names the level or challenge,
	/// the description gives points and stars, and the response text is logged through LogCallback.
	/// </summary>
	void PostGameFacebookClicked() {
		Debug.Log ("PostGameFacebookClicked");
		string sublabel = "Level " + _FacebookPostLevelId.ToString();
		
		if (_FacebookPostIsChallenge) {
			sublabel = "Challenge " + _FacebookPostLevelId.ToString();
		}
        
		string message = "Scored " + _FacebookPostPoints.ToString() + " points, earned " + _FacebookPostStars.ToString() + " stars!";
		
		FB.Feed(
			toId: "",
			link: "http://www.studio.example",
			linkName: "Super Shuffle",
			linkCaption: sublabel,
			linkDescription:  message,
			picture: "http://www.studio.example/data/ssfblogo/SuperShuffle_logo001.jpg",
			actionName: "",
			actionLink: "", 
			reference: "",
			properties: null,
			callback: this.LogCallback
		);
		
	}
	
    
	void LogCallback(FBResult response)
	{
        Debug.Log(response.Text);
	}
	
    
	public void UpdatePostGameStars(int pStarsCollected)
	{
		StartCoroutine(PostGameStarsAnimation(pStarsCollected));
	}

	/// <summary>
	/// Resets all post-game stars to grey and waits 0.5 s, then reveals the stars one at a time, a
	/// second apart, with a sound and a 100-particle burst for each star earned. With 2 stars, star
	/// 0 lights at 0.5 s, star 1 at 1.5 s and star 2 turns grey at 2.5 s.
	/// </summary>
	IEnumerator PostGameStarsAnimation(int pStarsCollected)
	{
		for(int i = 0 ; i < _PostGameStars.Length ; i++)
		{
			_PostGameStars[i].renderer.material.mainTexture = _StarGreyTexture;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		for(int i = 0 ; i < _PostGameStars.Length ; i++)
		{
			if(i < pStarsCollected)
			{
				AudioManager.Instance.PlaySound("SFX_Menu_Star001");
				_PostGameStarParticles[i].Emit(100);
				_PostGameStars[i].renderer.material.mainTexture = _StarYellowTexture;
			}
			else
			{
				_PostGameStars[i].renderer.material.mainTexture = _StarGreyTexture;
			}
			
			// No pause follows the star at index 2, so the last reveal ends the sequence right
			// away.
			if(i != 2)
			{
				yield return new WaitForSeconds(1);
			}
		}
		
		// A full three-star result leaves every star's particles emitting continuously.
		if(pStarsCollected == 3)
		{
			for(int i = 0 ; i < _PostGameStars.Length ; i++)
			{
				_PostGameStarParticles[i].emit = true;
			}
		}
	}
    
	void BackToMenuYesClicked()
	{
		DelayedLoadLevel(0);
	}
    
	void BackToMenuNoClicked()
	{
		BackFunction();
	}
    
	void ContinueFromGoalsButtonClicked()
	{
		ShowContainer(_LevelSelectContainer, false);
	}
    
	void PlayChallengesClicked()
	{
        UpdateChallengesStateContainer();
        
		ShowContainer(_ChallengeContainer, true);
	}
    
	/// <summary>
	/// Sets the challenge panel for the current area. Challenge ids are (area-1)*3 to (area-1)*3+2,
	/// so area 2 uses 3, 4 and 5. A completed challenge shows its unlocked hinge with "ok". An open
	/// one shows a green "play" hinge, and any other shows a grey "locked" hinge. Area 0 leaves the
	/// panel unchanged.
	/// </summary>
	void UpdateChallengesStateContainer()
	{
		if(_CurrentUnlockAreaId == 0)
		{
			return;
		}
		
        int id1 = (_CurrentUnlockAreaId - 1) * 3;
        int id2 = (_CurrentUnlockAreaId - 1) * 3 + 1;
        int id3 = (_CurrentUnlockAreaId - 1) * 3 + 2;
        
        Debug.Log(id1 + " " + id2 + " " + id3);
        
        LevelCompletedData challenge1Data = new LevelCompletedData(false, LevelDataHandler.LevelData[id1].BronzeScore, 0);
        LevelCompletedData challenge2Data = new LevelCompletedData(false, LevelDataHandler.LevelData[id2].BronzeScore, 0);
        LevelCompletedData challenge3Data = new LevelCompletedData(false, LevelDataHandler.LevelData[id3].BronzeScore, 0);
        
        if(SaveDataHandler.Data.Challenges.Count > id1)
        {
            challenge1Data = SaveDataHandler.Data.Challenges[id1];
        }
        
        if(SaveDataHandler.Data.Challenges.Count > id2)
        {
            challenge2Data = SaveDataHandler.Data.Challenges[id2];
        }
        
        if(SaveDataHandler.Data.Challenges.Count > id3)
        {
            challenge3Data = SaveDataHandler.Data.Challenges[id3];
        }
        
        // Every locked hinge starts grey; only the branches below turn one green.
        _ChallengeLockedHinges[0].renderer.material.mainTexture = _HingeLockedGreyTex;
        _ChallengeLockedHinges[1].renderer.material.mainTexture = _HingeLockedGreyTex;
        _ChallengeLockedHinges[2].renderer.material.mainTexture = _HingeLockedGreyTex;
        
        if(challenge1Data.Completed)
        {
            _ChallengeLockedHingeTexts[0].Text = Translator.GetTranslation("#ok");
        }
        else
        {
            _ChallengeLockedHinges[0].renderer.material.mainTexture = _HingeLockedGreenTex;
            _ChallengeLockedHingeTexts[0].Text = Translator.GetTranslation("#play");
        }
        
        if(challenge2Data.Completed)
        {
            _ChallengeLockedHingeTexts[1].Text = Translator.GetTranslation("#ok");
        }
        else
        {
            // The second challenge opens only after the first is completed and the challenge timer
            // has passed. The third works the same way with the second.
            if(challenge1Data.Completed && DateTime.Now >= SaveDataHandler.Data.NextTimeTillChallenge)
            {
                _ChallengeLockedHinges[1].renderer.material.mainTexture = _HingeLockedGreenTex;
                _ChallengeLockedHingeTexts[1].Text = Translator.GetTranslation("#play");
            }
            else
            {
                _ChallengeLockedHingeTexts[1].Text = Translator.GetTranslation("#locked");
            }
        }
        
        if(challenge3Data.Completed)
        {
            _ChallengeLockedHingeTexts[2].Text = Translator.GetTranslation("#ok");
        }
        else
        {
            if(challenge2Data.Completed && DateTime.Now >= SaveDataHandler.Data.NextTimeTillChallenge)
            {
                _ChallengeLockedHinges[2].renderer.material.mainTexture = _HingeLockedGreenTex;
                _ChallengeLockedHingeTexts[2].Text = Translator.GetTranslation("#play");
            }
            else
            {
                _ChallengeLockedHingeTexts[2].Text = Translator.GetTranslation("#locked");
            }
        }
		
		// A completed challenge swaps its locked hinge for the unlocked one.
		_ChallengeLockedHinges[0].SetActive(!challenge1Data.Completed);
		_ChallengeUnlockedHinges[0].SetActive(challenge1Data.Completed);
		
		_ChallengeLockedHinges[1].SetActive(!challenge2Data.Completed);
		_ChallengeUnlockedHinges[1].SetActive(challenge2Data.Completed);
		
		_ChallengeLockedHinges[2].SetActive(!challenge3Data.Completed);
		_ChallengeUnlockedHinges[2].SetActive(challenge3Data.Completed);
	}
    
	void UnlockLevelsNowClicked()
	{
		ShowContainer(_AreaUnlockContainer, true);
	}
    
	/// <summary>
	/// Opens challenge 1 of the current area unless it is completed or the challenge timer has not
	/// passed; either case plays the invalid-move sound. Opening sets GameBuilder's static level
	/// and area ids that the level will use.
	/// </summary>
	void Challenge1Clicked()
	{
        int id1 = (_CurrentUnlockAreaId - 1) * 3;
        
        if(SaveDataHandler.Data.Challenges.Count > id1)
        {
            if(SaveDataHandler.Data.Challenges[id1].Completed)
            {
				ChallengeNotAvailable();
                return;
            }
        }
        
        if(DateTime.Now >= SaveDataHandler.Data.NextTimeTillChallenge)
        {
            int targetLevelId = id1;
            UpdateLevelIntroContainer(targetLevelId);
            GameBuilder._StaticLevelId = targetLevelId;
			GameBuilder._AreaId = _CurrentUnlockAreaId;
            ShowContainer(_LevelSelectContainer, true);
        }
        else
        {
            ChallengeNotAvailable();
        }
	}
    
	/// <summary>
	/// Opens challenge 2. Unless CanSelectAllLevels is set, it must not be completed, challenge 1
	/// must be completed and recorded, and the timer must have passed. CanSelectAllLevels skips all
	/// three checks.
	/// </summary>
	void Challenge2Clicked()
	{
        int id2 = (_CurrentUnlockAreaId - 1) * 3 + 1;
        
        if(SaveDataHandler.Data.Challenges.Count > id2 && !GlobalStaticData.CanSelectAllLevels)
        {
            if(SaveDataHandler.Data.Challenges[id2].Completed)
            {
				ChallengeNotAvailable();
                return;
            }
        }
        // A challenge with no save entry before it counts as not unlocked.
        if(id2 > 0 && !GlobalStaticData.CanSelectAllLevels)
        {
            if(SaveDataHandler.Data.Challenges.Count > id2 - 1)
            {
                if(!SaveDataHandler.Data.Challenges[id2-1].Completed)
                {
                    ChallengeNotAvailable();
                    return;
                }
            }
            else
            {
                ChallengeNotAvailable();
                return;
            }
        }
        
        if(DateTime.Now >= SaveDataHandler.Data.NextTimeTillChallenge || GlobalStaticData.CanSelectAllLevels)
        {
            int targetLevelId = id2;
            UpdateLevelIntroContainer(targetLevelId);
            GameBuilder._StaticLevelId = targetLevelId;
			GameBuilder._AreaId = _CurrentUnlockAreaId;
            ShowContainer(_LevelSelectContainer, true);
        }
        else
        {
            ChallengeNotAvailable();
        }
	}
    
	/// <summary>
	/// Same rules as Challenge2Clicked, for the third challenge; it depends on the second.
	/// </summary>
	void Challenge3Clicked()
	{
        int id3 = (_CurrentUnlockAreaId - 1) * 3 + 2;
        
        if(SaveDataHandler.Data.Challenges.Count > id3 && !GlobalStaticData.CanSelectAllLevels)
        {
            if(SaveDataHandler.Data.Challenges[id3].Completed)
            {
				ChallengeNotAvailable();
                return;
            }
        }
        if(id3 > 0 && !GlobalStaticData.CanSelectAllLevels)
        {
            if(SaveDataHandler.Data.Challenges.Count > id3 - 1)
            {
                if(!SaveDataHandler.Data.Challenges[id3-1].Completed)
                {
					ChallengeNotAvailable();
                    return;
                }
            }
            else
            {
				ChallengeNotAvailable();
                return;
            }
        }
        
        if(DateTime.Now >= SaveDataHandler.Data.NextTimeTillChallenge || GlobalStaticData.CanSelectAllLevels)
        {
            int targetLevelId = id3;
            UpdateLevelIntroContainer(targetLevelId);
            GameBuilder._StaticLevelId = targetLevelId;
			GameBuilder._AreaId = _CurrentUnlockAreaId;
            ShowContainer(_LevelSelectContainer, true);
        }
        else
        {
			ChallengeNotAvailable();
        }
	}
	
	void ChallengeNotAvailable()
	{
		AudioManager.Instance.PlaySound("SFX_Move_Invalid001");
		
	}
    
	/// <summary>
	/// Buys area_unlock_ plus the current area id, with the same SKU on both platforms.
	/// HandleNonConsumableProductPurchase finishes the unlock.
	/// </summary>
	void UnlockAreaClicked()
	{
        Debug.LogWarning("************** UNLOCK AREA ID = " + _CurrentUnlockAreaId);
		//Do purchase using _CurrentUnlockAreaId
		GyroPurchases.Instance.PurchaseNonConsumable("area_unlock_" + _CurrentUnlockAreaId.ToString(), "area_unlock_" + _CurrentUnlockAreaId.ToString());
	}

	/// <summary>
	/// Continue after losing: a move-rule level buys the moves pack and any other level buys the
	/// time pack. HandleConsumableProductPurchase resumes the level when the store reports success.
	/// </summary>
	void PostGameContinueContinueClicked()
	{
		GameBuilder gameBuilder = FindObjectOfType(typeof(GameBuilder)) as GameBuilder;
		if(gameBuilder != null)
		{
			if(gameBuilder.IsMoveRule)
			{
				GyroPurchases.Instance.PurchaseConsumable("movesbooster_6", "movesbooster_6");
			}
			else
			{
				GyroPurchases.Instance.PurchaseConsumable("timebooster_30", "timebooster_30");
			}
		}
	}
    
	void PostGameContinueGiveUpClicked()
	{
		GameBuilder gameBuilder = FindObjectOfType(typeof(GameBuilder)) as GameBuilder;
		if(gameBuilder != null)
		{
			gameBuilder.ConfirmLevelFailed();
		}
	}
	
	/// <summary>
	/// Shows the price of the extra moves or extra seconds offer, only when that product has a
	/// known price.
	/// </summary>
	public void UpdatePostLevelContinuePrize(bool pMoveRule)
	{
        
		if(pMoveRule)
		{
			if(_ProductInfos.ContainsKey("movesbooster_6"))
			{
				_PostGameContinueInfoText.Text = "10 EXTRA MOVES: " + _ProductInfos["movesbooster_6"];
			}
		}
		else
		{
			if(_ProductInfos.ContainsKey("timebooster_30"))
			{
				_PostGameContinueInfoText.Text = "30 EXTRA SECONDS: " + _ProductInfos["timebooster_30"];
			}
		}
	}
    
	/// <summary>
	/// Decides what Back means for the active container. In scene 0 with the map open, panels slide
	/// away and reveal the map, and with no such panel the map closes. Elsewhere each panel returns
	/// to its parent or previous panel, or reloads scene 0. In scene 1 with no panel, Back asks to
	/// leave the level, or leaves at once before the first move.
	/// </summary>
	void BackFunction()
	{
		// Ignored while both the menu camera and the active container are still animating, so
		// repeated Back presses during a transition do nothing.
		if(_MenuCamera.GetComponent<ObjectAnimator>() != null && _ActiveContainer != null && _ActiveContainer.GetComponent<ObjectAnimator>() != null)
			return;
        
		if(_ActiveContainer == _LevelIntroGoalsContainer)
		{
			ContinueFromGoalsButtonClicked();
		}
		else if(_IsViewingMap && Application.loadedLevel == 0)
		{
			if(_ActiveContainer == _BoosterPurchaseContainer)
			{
				ShowContainer(_LevelSelectContainer, false);
			}
			else if(_ActiveContainer == _LevelSelectContainer)
			{
				// Leaving level select for the map: the menu flag drops after 0.5 s, the fade
				// clears, the camera sinks to its away point and the panel slides off to the left.
				// The active container becomes null, so the wobble in Update stops.
				StartCoroutine("DelayedHideMenu");
                
				ToggleFadePlane(false);
                
				_MenuCamera.gameObject.ClearComponents<ObjectAnimator>();
				_MenuCamera.gameObject.PlayMoveAnimation(_MenuCameraAwayPos, 0.5f, 0, ANIMATIONTYPE.easeInQuint);
				_ActiveContainer.PlayLocalMoveAnimation(Vector3.left * 25, 0.25f, 0, ANIMATIONTYPE.easeInSine);
				_ActiveContainer = null;
				
				_MapCamera.CancelLevelSelect();
			}
			else if(_ActiveContainer == _OutOfLivesContainer
				|| _ActiveContainer == _LifeRefillContainer
                || _ActiveContainer == _UnlockLevelsContainer
                || _ActiveContainer == _ChallengeContainer
                || _ActiveContainer == _AreaUnlockContainer
			)
			{
				StartCoroutine("DelayedHideMenu");
                
				ToggleFadePlane(false);
                
				_MenuCamera.gameObject.ClearComponents<ObjectAnimator>();
				_MenuCamera.gameObject.PlayMoveAnimation(_MenuCameraAwayPos, 0.5f, 0, ANIMATIONTYPE.easeInQuint);
				_ActiveContainer.PlayLocalMoveAnimation(Vector3.left * 25, 0.25f, 0, ANIMATIONTYPE.easeInSine);
                
				// Only the life panels cancel the map's level selection. Every branch in this
				// group also turns challenge mode off.
				if(_ActiveContainer == _LifeRefillContainer || _ActiveContainer == _OutOfLivesContainer)
				{
					if(Application.loadedLevel == 0)
					{
						_MapCamera.CancelLevelSelect();
					}
				}
                
				LevelDataHandler.IsChallengeLevel = false;
                
				_ActiveContainer = null;
			}
			else if(_ActiveContainer == _BoosterLockContainer)
			{
				ShowContainer(_LevelSelectContainer, false);
			}
			else
			{
				// No panel was open over the map, so the map itself closes. The level-select
				// container is parked off to the left, the main container snaps in and the cameras
				// swap back.
				_MapHomeButton.gameObject.SetActive(false);
                
				_LevelSelectContainer.transform.localPosition = Vector3.left * 25;
				ForceContainer(_MainContainer);
				
				StartCoroutine(ToggleMapCamera(false));
				_IsViewingMap = false;
			}
		}
		else if(_ActiveContainer == _Booster1PanelContainer
				|| _ActiveContainer == _Booster2PanelContainer
				|| _ActiveContainer == _Booster3PanelContainer
				)
    	{
			ShowContainer(_MainContainer, false);
		}
		else if(_ActiveContainer == _LevelIntroGoalsContainer){
        	
		}
		else if(_ActiveContainer == _SettingsContainer)
		{
			ShowContainer(_MainContainer, false);
			ToggleFadePlane(false);
		}
		else if(_ActiveContainer == _SocialContainer
			|| _ActiveContainer == _HelpContainer
			|| _ActiveContainer == _AboutContainer
		)
		{
			ShowContainer(_SettingsContainer, false);
		}
		else if(_ActiveContainer == _LevelSelectContainer)
		{
			DelayedLoadLevel(0);
		}
		else if(_ActiveContainer == _PostGameContainer || _ActiveContainer == _PostGameContinueContainer)
		{
			DelayedLoadLevel(0);
		}
		else if(_ActiveContainer == _BoosterPurchaseContainer)
		{
			// The purchase panel returns to whichever panel opened it.
			ShowContainer(_PreviousContainer, true);
		}
		else if(_ActiveContainer == _OutOfLivesContainer)
		{
			if(Application.loadedLevel == 1)
			{
				DelayedLoadLevel(0);
			}
			else
			{
				ShowContainer(_PreviousContainer, false);
			}
		}
		else if(_ActiveContainer == _LifeRefillContainer)
		{
			// With lives available, the refill panel returns to main when the map is closed in
			// scene 0, or otherwise to level select; with none, it returns to the previous panel.
			if(SaveDataHandler.Data.Lives > 0)
			{
				if(!_IsViewingMap && Application.loadedLevel == 0)
				{
					ShowContainer(_MainContainer, false);
				}
				else
				{
					ShowContainer(_LevelSelectContainer, false);
				}
			}
			else
			{
				ShowContainer(_PreviousContainer, false);
			}
		}
		else if(_ActiveContainer == _BackToMenuContainer)
		{
			ShowContainer(_MainContainer, true);
		}
		else if(_ActiveContainer == _MainContainer && _MainContainer.activeSelf)
		{
			// Back on the main container wipes and reloads the save data and reloads scene 0, only
			// in development builds or in the editor.
			if(GlobalStaticData.DevelopmentBuild || (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor))
			{
			_MenuCamera.gameObject.ClearComponents<ObjectAnimator>();
			_MenuCamera.gameObject.PlayMoveAnimation(_MenuCameraAwayPos, 0.5f, 0, ANIMATIONTYPE.easeInQuint);
			
			SaveDataHandler.ClearSaveData();
			SaveDataHandler.LoadSettings();
			
			_MapCamera.SetInitialCameraData(SaveDataHandler.Data.MapCameraData.GetVector4());
			
			DelayedLoadLevel(0);
			}
		}
		else if(_ActiveContainer == _BoosterLockContainer)
		{
			ShowContainer(_PreviousContainer, true);
		}
		else if(Application.loadedLevel == 1)
		{
			// In a level before the first move, Back leaves at once; after that it asks first.
			GameBuilder gameBuilder = FindObjectOfType(typeof(GameBuilder)) as GameBuilder;
			if(gameBuilder != null && !gameBuilder.HasPlacedFirstMove)
			{
				DelayedLoadLevel(0);
				return;
			}
			
			ShowContainer(_BackToMenuContainer, true);
		}
	}

	/// <summary>
	/// Each frame: idle tracking, Escape as Back, development shortcuts and the sway of the active
	/// container. Unity reports the Android back button as Escape.
	/// </summary>
	void Update ()
	{
        
		CheckIdleTime();
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			BackFunction();
		}
        
		if(GlobalStaticData.DevelopmentBuild)
		{
			if(Input.GetKeyDown(KeyCode.F5))
			{
				// F5 wipes the save data and saves the empty state.
				SaveDataHandler.ClearSaveData();
				SaveDataHandler.SaveSettings();
			}
			
			if(Input.GetKeyDown(KeyCode.F6))
			{
				// F6 builds a test save. Levels 0 to 29 are completed with 3 stars and rising
				// scores, and challenges 0 to 4 are completed. The next challenge opens in 30 s,
				// music is off, and scene 0 loads at once.
				SaveDataHandler.ClearSaveData();
                
				LevelDataHandler.IsChallengeLevel = false;
				for(int i = 0 ; i < 30 ; i++)
					SaveDataHandler.CheckLevelResult(i, true, 100000 + i * 1000, 3);
				
				LevelDataHandler.IsChallengeLevel = true;
				SaveDataHandler.CheckLevelResult(0, true, 100000, 3);
				SaveDataHandler.CheckLevelResult(1, true, 101000, 3);
				SaveDataHandler.CheckLevelResult(2, true, 102000, 3);
				SaveDataHandler.CheckLevelResult(3, true, 103000, 3);
				SaveDataHandler.CheckLevelResult(4, true, 104000, 3);
                
				SaveDataHandler.Data.NextTimeTillChallenge = DateTime.Now.Add(new TimeSpan(0, 0, 30));
				LevelDataHandler.IsChallengeLevel = false;
                
				SaveDataHandler.Data.MusicOn = false;
                
				SaveDataHandler.SaveSettings();
                
				Application.LoadLevel(0);
			}
			
			if(Input.GetKeyDown(KeyCode.F6))
			{
				
				// Also records levels 15 to 29 with 1 to 3 random stars (the integer upper bound 4
				// is excluded) and starts a faded reload.
				for(int i = 15 ; i < 30 ; i++)
				{
					SaveDataHandler.CheckLevelResult(i, true, 100000, UnityEngine.Random.Range(1,4));
					SaveDataHandler.SaveSettings();
				}
				DelayedLoadLevel(0);
			}
			if(Input.GetKeyDown(KeyCode.Alpha7))
			{
				ShowContainer(_PostGameContainer, true);
			}
		}
        
		if(_ActiveContainer != null)
		{
			// Each axis swings as cos(time*speed)*range. With range 5 and speed 2, the panel tilts
			// ±5 degrees once every pi seconds around _StartRotation.
			_AlternateRotation.x = Mathf.Cos(Time.time * _RotationSpeeds.x) * _RotationRange.x;
			_AlternateRotation.y = Mathf.Cos(Time.time * _RotationSpeeds.y) * _RotationRange.y;
			_AlternateRotation.z = Mathf.Cos(Time.time * _RotationSpeeds.z) * _RotationRange.z;
			
			_ActiveContainer.transform.rotation = Quaternion.Euler(_StartRotation + _AlternateRotation); 
		}
	}
    
	/// <summary>
	/// Slides pContainer in and the active one out over 0.25 s and plays the swipe sound. With
	/// pLeft set, the old panel leaves to x=-25 and the new one enters from x=+25; without it, the
	/// directions swap. The fade plane and the menu-shown flag are updated even when pContainer is
	/// already active.
	/// </summary>
	public void ShowContainer(GameObject pContainer, bool pLeft)
	{
		
		// Showing main clears the flag after 0.5 s. Any other panel sets it at once and cancels a
		// pending clear, which only works because DelayedHideMenu is started by name.
		if(pContainer == _MainContainer)
		{
			if(Application.loadedLevel == 1)
			{
				ToggleFadePlane(false);
			}
            
			StartCoroutine("DelayedHideMenu");
		}
		else
		{
			// The dimming plane is on during a level or over the map and off over the plain menu.
			if(Application.loadedLevel == 1)
			{
				ToggleFadePlane(true);
			}
			else if(_IsViewingMap)
			{
				ToggleFadePlane(true);
			}
			else
			{
				ToggleFadePlane(false);
			}
			
			StopCoroutine("DelayedHideMenu");
			_IsMenuShown = true;
		}
        
		if(_ActiveContainer == pContainer)
		{
			return;
		}
        
		// Records the old container for BackFunction. Returning early above means that showing the
		// same panel twice does not overwrite this history.
		_PreviousContainer = _ActiveContainer;
        
		int direction = -1;
		
		if(pLeft)
			direction = 1;
        
		if(_ActiveContainer != null && _ActiveContainer.activeSelf == true)
		{
			_ActiveContainer.PlayLocalMoveAnimation(direction * Vector3.left * 25, 0.25f, 0, ANIMATIONTYPE.easeInSine);
		}

		AudioManager.Instance.PlaySound("SFX_Menu_Swipe002");
        
		pContainer.transform.localPosition = direction * Vector3.right * 25;
		pContainer.PlayLocalMoveAnimation(Vector3.zero, 0.25f, 0, ANIMATIONTYPE.easeOutSine);
        
		_ActiveContainer = pContainer;
	}
    
	/// <summary>
	/// Same bookkeeping as ShowContainer but instant: the old panel jumps to x=-25 and the new one
	/// to the origin, with no sound. In scene 1 the fade plane is left unchanged when main is
	/// shown.
	/// </summary>
	public void ForceContainer(GameObject pContainer)
	{
		if(pContainer == _MainContainer)
		{
			StartCoroutine("DelayedHideMenu");
		}
		else
		{
			if(Application.loadedLevel == 1)
			{
				ToggleFadePlane(true);
			}
			else if(_IsViewingMap)
			{
				ToggleFadePlane(true);
			}
			else
			{
				ToggleFadePlane(false);
			}
			
			StopCoroutine("DelayedHideMenu");
			_IsMenuShown = true;
		}
        
		if(_ActiveContainer == pContainer)
		{
			return;
		}
        
		_PreviousContainer = _ActiveContainer;
        
		if(_ActiveContainer != null && _ActiveContainer.activeSelf == true)
		{
			_ActiveContainer.transform.localPosition = Vector3.left * 25;
		}
        
		pContainer.transform.localPosition = Vector3.zero;
        
		_ActiveContainer = pContainer;
	}
    
	/// <summary>
	/// Started and stopped by name, so a later non-main panel can cancel it before the flag clears.
	/// </summary>
	IEnumerator DelayedHideMenu()
	{
		yield return new WaitForSeconds(0.5f);
		_IsMenuShown = false;
	}
    
	/// <summary>
	/// Clears any running fade first so that two colour animations never compete. It then fades to
	/// the on or off colour over 0.5 s.
	/// </summary>
	void ToggleFadePlane(bool pEnabled)
	{
		_MenuFadePlane.ClearComponents<ObjectAnimator>();
		Color c = _FadePlaneOffColor;
		if(pEnabled)
		{
			c = _FadePlaneOnColor;
		}
		_MenuFadePlane.PlayColorAnimation(c,  "_Color", 0.5f, 0, ANIMATIONTYPE.easeOutSine);
	}
    
	public Color _FadePlaneOnColor;
	public Color _FadePlaneOffColor;
    
	/// <summary>
	/// Set by DelayedLoadLevel and never cleared here, so it stays true until this object goes away
	/// with the scene.
	/// </summary>
	public bool IsLoadingLevel = false;
	
	/// <summary>
	/// Every faded scene change goes through here. Restarting by name cancels an earlier sequence,
	/// so two quick calls load only the last scene asked for.
	/// </summary>
	public void DelayedLoadLevel(int pId)
	{
		IsLoadingLevel = true;
		StopCoroutine("DelayedLoadLevelSequence");
		StartCoroutine("DelayedLoadLevelSequence", pId);
	}
    
	/// <summary>
	/// Fades both load planes to opaque over _LoadingScreenFadeTime, saves the map camera state
	/// into the save data and writes it, then loads the scene. The next scene's Start fades the
	/// plane out again.
	/// </summary>
	IEnumerator DelayedLoadLevelSequence(int pId)
	{
		Color c = _MenuLoadPlane.renderer.material.color;
		Color c2 = _MenuLoadPlaneBack.renderer.material.color;
		
		c.a = 1;
		c2.a = 1;
		
		_MenuLoadPlane.PlayColorAnimation(c, "_Color", _LoadingScreenFadeTime, 0, ANIMATIONTYPE.easeInSine);
		_MenuLoadPlaneBack.PlayColorAnimation(c2, "_Color", _LoadingScreenFadeTime, 0, ANIMATIONTYPE.easeInSine);
		
		yield return new WaitForSeconds(_LoadingScreenFadeTime);
		
		// The camera state is saved just before loading so that Start in the next scene can
		// restore the map view through SetInitialCameraData.
		SaveDataHandler.Data.MapCameraData = new SerializableVector4(MapCamera._CamData);
		SaveDataHandler.SaveSettings();
		
		Application.LoadLevel(pId);
	}
}

/*
 * Builds one of three scenes in code, chosen by index, out of GameObjects that each carry one
 * component. Root makes a named object at a world position with its component, Child also parents
 * it, and MainCamera adds a rotated camera and hands it to Engine.MainCamera. Menu makes the
 * pieces that the main menu and game level scenes share, and each builder then fills the menu
 * manager's fields. The gyro scene instead wires an orbit camera to a GyroManager with four rings
 * of elements.
 */
using UnityEngine;

// The scene table: per scene, the root objects and the little layout the code reads from a scene file.
// The engine stand-in's scene filling gives every other referenced object a blank one.
public static class Scenes
{
	/// <summary>
	/// Index 0 is the main menu and 1 the game level; any other value, negatives included, builds
	/// the gyro scene.
	/// </summary>
	public static void Build(int pIndex)
	{
		if (pIndex == 0)
		{
			BuildMainMenu();
		}
		else if (pIndex == 1)
		{
			BuildGameLevel();
		}
		else
		{
			BuildGyro();
		}
	}

	static T Root<T>(string pName, Vector3 pPosition) where T : Component
	{
		GameObject obj = new GameObject(pName);
		obj.transform.position = pPosition;
		return obj.AddComponent<T>();
	}

	/// <summary>
	/// The position is applied before the parent is set, and callers pass world positions, as the
	/// map paths and look-at points show.
	/// </summary>
	static T Child<T>(string pName, Component pParent, Vector3 pPosition) where T : Component
	{
		T child = Root<T>(pName, pPosition);
		child.transform.parent = pParent.transform;
		return child;
	}

	static Camera MainCamera(Vector3 pPosition, Vector3 pEuler)
	{
		Camera camera = Root<Camera>("Main Camera", pPosition);
		camera.transform.rotation = Quaternion.Euler(pEuler);
		// Only cameras made here become Engine.MainCamera; the main menu's MapCamera is made with
		// Root instead.
		Engine.MainCamera = camera;
		return camera;
	}

	// The menu screens of both scenes and the purchase waiting screen, hidden, with its text and continue button.
	static MainMenuManager3D Menu()
	{
		PurchaseWaitingScreen waiting = Root<PurchaseWaitingScreen>("PurchaseWaitingScreen", Vector3.zero);
		// The screen's content sits under its own _GameObject child, so hiding that one object at
		// the end hides the text and the continue button together.
		waiting._GameObject = new GameObject("_GameObject");
		waiting._GameObject.transform.parent = waiting.transform;
		waiting._Text = Child<Fake3DTextmesh>("_Text", waiting._GameObject.transform, new Vector3(-100, 3, 10));
		waiting._ContinueButton = Child<GameObjectButton>("IAPContinueButton", waiting._GameObject.transform, new Vector3(-100, 0, 10));
		waiting._GameObject.SetActive(false);
		Root<RewardManager>("RewardManager", Vector3.zero);
		return Root<MainMenuManager3D>("MainMenuManager3D", Vector3.zero);
	}

	static void BuildMainMenu()
	{
		MainCamera(Vector3.zero, Vector3.zero);
		MainMenuManager3D menu = Menu();
		// On screen at the start: the main menu; the map's home button shows with the map.
		menu._MainContainer = new GameObject("_MainContainer");
		menu._MapHomeButton = Root<GameObjectButton>("_MapHomeButton", new Vector3(-100, -3, 10));
		menu._MapHomeButton.gameObject.SetActive(false);
		// The level intro's pre-level boosters, their toggled markers hidden as BoosterButton.Toggle expects.
		BoosterButton[] boosters = new BoosterButton[3];
		for (int i = 0; i < 3; i++)
		{
			// Boosters sit at x -100, from y 6 upward in steps of 3: 6, 9 and 12.
			boosters[i] = Root<BoosterButton>("_Booster" + (i + 1) + "Button", new Vector3(-100, i * 3 + 6, 10));
			boosters[i]._ToggledObject = new GameObject("_Booster" + (i + 1) + "Toggled");
			boosters[i]._ToggledObject.transform.parent = boosters[i].transform;
			boosters[i]._ToggledObject.SetActive(false);
		}
		menu._Booster1Button = boosters[0];
		menu._Booster2Button = boosters[1];
		menu._Booster3Button = boosters[2];

		// The map lies behind the menu camera, seen by its own camera.
		Camera mapCamera = Root<Camera>("MapCamera", new Vector3(0, 0, -20));
		mapCamera.transform.rotation = Quaternion.Euler(0, 180, 0);
		// MapCamera.Update only takes clicks when the camera is enabled and its rect is exactly
		// (0, 0, 1, 1), so this zero-height, disabled camera ignores clicks until both change.
		mapCamera.enabled = false;
		mapCamera.rect = new Rect(0, 0, 1, 0);
		mapCamera.gameObject.AddComponent<MapCamera>();

		MapManager map = Root<MapManager>("MapManager", new Vector3(0, 0, -50));
		map._Paths = new NewDynamicPath[3];
		for (int a = 0; a < 3; a++)
		{
			// Paths sit at x -30, 0 and 30, and each gets 15 nodes on a 5 by 3 grid around it, 5
			// apart across and 6 apart up.
			NewDynamicPath path = Child<NewDynamicPath>("Path" + a, map, new Vector3(a * 30 - 30, 0, -50));
			path.Nodes = new Transform[15];
			path._MeshesEnabled = new bool[15];
			for (int n = 0; n < 15; n++)
			{
				path.Nodes[n] = new GameObject("Node" + n).transform;
				// Node 7 gives 7 % 5 = 2, so x offset 0, and 7 / 5 = 1, so y offset 0, which puts
				// it on the path's own position; node 0 is at (-10, -6) from it.
				path.Nodes[n].position = path.transform.position + new Vector3((n % 5) * 5 - 10, (n / 5) * 6 - 6, 0);
				path.Nodes[n].parent = path.transform;
				path._MeshesEnabled[n] = true;
			}
			path._CamLookAt = Child<AreaCameraHandler>("CamLookAt" + a, path, path.transform.position);
			map._Paths[a] = path;
		}

		// The menu decorations, with values that make them move.
		Root<MenuAnimationHandler>("MenuAnimationHandler", new Vector3(0, -20, 40))._TreeRadius = 5;
		Root<MenuCamera>("MenuCamera", new Vector3(0, 20, 40));
		MenuRotator rotator = Root<MenuRotator>("MenuRotator", new Vector3(0, 30, 40));
		rotator._RotationRange = new Vector3(5, 5, 5);
		rotator._RotationSpeeds = new Vector3(1, 2, 3);
		Root<SunAnimation>("SunAnimation", new Vector3(10, 30, 40));
		RocketAnimation rocket = Root<RocketAnimation>("RocketAnimation", new Vector3(-10, 30, 40));
		rocket._Speed = 2;
		rocket._Direction = Vector3.up;
		rocket._SpawnRange = new Vector3(5, 10, 40);
		RandomAnimation random = Root<RandomAnimation>("RandomAnimation", new Vector3(20, 30, 40));
		random._Position = true;
		random._PositionRandomRange = Vector3.one;
		random._PositionAnimData = new Vector4(0, 0.5f, 0.5f, 1);
		ColorAnimator color = Root<ColorAnimator>("ColorAnimator", new Vector3(-20, 30, 40));
		color.gameObject.AddComponent<MeshFilter>();
		color.gameObject.AddComponent<MeshRenderer>();
		TransformAnimator animator = Root<TransformAnimator>("TransformAnimator", new Vector3(30, 30, 40));
		animator._TransformAnimationType = TRANSFORMANIMATIONTYPE.LOCALPOSITION;
		animator._From = animator.transform.localPosition;
		animator._To = animator._From + Vector3.up;
		animator._WrapMode = WRAPMODE.PINGPONGFOREVER;
	}

	static void BuildGameLevel()
	{
		// The board lies flat under the camera.
		MainCamera(new Vector3(0, 30, 0), new Vector3(90, 0, 0));
		Root<GameBuilder>("GameBuilder", Vector3.zero);
		MainMenuManager3D menu = Menu();
		menu._MainContainer = new GameObject("_MainContainer");
		// Hidden here, while the main menu scene leaves _MainContainer active.
		menu._MainContainer.SetActive(false);
		// Panel button i gets the i-th id and sits at y 3i + 3, so the ninth is at y 27.
		int[] boosterIds = { 0, 1, 2, 3, 7, 10, 11, 12, 13 };
		Transform panel = new GameObject("Panel").transform;
		menu._PanelBoosters = new BoosterButton[boosterIds.Length];
		for (int i = 0; i < boosterIds.Length; i++)
		{
			menu._PanelBoosters[i] = Child<BoosterButton>("_PanelBoosters[" + i + "]", panel, new Vector3(-100, i * 3 + 3, 10));
			menu._PanelBoosters[i].BoosterID = boosterIds[i];
		}
	}

	static void BuildGyro()
	{
		Transform center = new GameObject("Center").transform;
		OrbitCamera orbit = MainCamera(new Vector3(0, 5, -10), Vector3.zero).gameObject.AddComponent<OrbitCamera>();
		orbit._LookAt = center;

		GyroManager gyro = Root<GyroManager>("GyroManager", Vector3.zero);
		gyro._Camera = orbit;
		// END is left out, so each element rolls RED, GREEN or BLUE.
		gyro.TypeRoll = new ELEMENTTYPE[] { ELEMENTTYPE.RED, ELEMENTTYPE.GREEN, ELEMENTTYPE.BLUE };
		gyro._Rings = new GyroRing[4];
		for (int r = 0; r < 4; r++)
		{
			GyroRing ring = Root<GyroRing>("GyroRing" + (r + 1), Vector3.zero);
			ring._RingId = r;
			// Ring radii are 2, 3.5, 5 and 6.5, and each ring's 16 elements are 22.5 degrees
			// apart, filling the full circle in the horizontal plane.
			float radius = 2 + r * 1.5f;
			for (int e = 0; e < 16; e++)
			{
				float angle = e * 22.5f * Mathf.Deg2Rad;
				GameObject element = new GameObject("Ring" + (r + 1) + "Element" + e);
				element.AddComponent<MeshFilter>();
				element.AddComponent<MeshRenderer>();
				element.AddComponent<BoxCollider>();
				element.transform.parent = ring.transform;
				element.transform.localPosition = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * radius;
				element.transform.localScale = Vector3.one * 0.6f;
				// Integer Random.Range excludes its upper bound, so the index is 0, 1 or 2, and
				// the types differ from run to run.
				element.AddComponent<GyroElement>().Type = gyro.TypeRoll[Random.Range(0, 3)];
			}
			gyro._Rings[r] = ring;
		}
	}
}

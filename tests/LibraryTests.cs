/*
 * Exercises library code and the other scenes on their own: the animation extensions and their
 * easing curves, the audio manager, pooled and layered text, the gyro pool and gyro scene, the MD5
 * helper, the main menu's moving decorations and the command host. Most tests load a scene with
 * Play.Scene, build or find objects, then advance the engine clock with Engine.Wait or
 * Engine.Frame and compare positions, scales and colours. Animators are components, so a finished
 * or cleared animation is checked by its component being gone. Near compares vectors to within
 * 0.01 to absorb float rounding.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The library calls (animations, audio, text, pools, MD5), the menu decorations, the gyro prototype and the example host's commands.
public class LibraryTests
{
	static void Near(Vector3 pExpected, Vector3 pActual)
	{
		Assert.True(Vector3.Distance(pExpected, pActual) < 0.01f, pExpected + " != " + pActual);
	}

	[Theory]
	[InlineData(WRAPMODE.ONCE, 0, 1f, 0.5f)]
	[InlineData(WRAPMODE.LOOP, 2, 1f, 1f)]
	[InlineData(WRAPMODE.PINGPONG, 2, 0f, 1f)]
	public void EachWrapModeEndsWhereItShouldAndRemovesItself(WRAPMODE pMode, int pLoops, float pEndX, float pTotal)
	{
		Play.Scene(2);
		GameObject obj = new GameObject("Animated");
		// Each pass takes 0.5 s. LOOP and PINGPONG run two passes (1 s in all) and ONCE runs one.
		// LOOP restarts from the start each pass and ends at x = 1, while PINGPONG goes out and
		// back and ends at 0.
		obj.PlayMoveAnimation(Vector3.zero, Vector3.right, 0.5f, 0, ANIMATIONTYPE.easeInOutSine, pMode, 0, pLoops);
		// The animator is checked 0.2 s before the end, while it still runs, and 0.3 s after, once
		// it has removed itself.
		Engine.Wait(pTotal - 0.2f);
		Assert.NotNull(obj.GetComponent<ObjectAnimator>());
		Engine.Wait(0.5f);
		Assert.Null(obj.GetComponent<ObjectAnimator>());
		Near(new Vector3(pEndX, 0, 0), obj.transform.position);
		Play.NoExceptions();
	}

	[Fact]
	public void EachKindEndsOnItsTargetAndForeverOnesStopOnClear()
	{
		Play.Scene(2);
		GameObject parent = new GameObject("Parent");
		// The parent sits at (10,0,0) turned 90° about z, so a local offset of (0,1,0) lands at
		// world (-1,0,0) + (10,0,0) = (9,0,0).
		parent.transform.position = new Vector3(10, 0, 0);
		parent.transform.rotation = Quaternion.Euler(0, 0, 90);
		GameObject local = new GameObject("Local");
		local.transform.parent = parent.transform;
		local.transform.localPosition = Vector3.zero;
		GameObject world = new GameObject("World");
		world.transform.parent = parent.transform;
		GameObject look = new GameObject("Look");
		look.AddComponent<MeshRenderer>();
		// This move has a 0.5 s delay, which is why it has not moved after 0.4 s.
		local.PlayLocalMoveAnimation(Vector3.up, 0.5f, 0.5f, ANIMATIONTYPE.easeOutBack);
		local.PlayLocalRotateAnimation(Vector3.zero, new Vector3(0, 90, 0), 0.5f, 0, ANIMATIONTYPE.linear);
		world.PlayMoveAnimation(Vector3.zero, Vector3.up, 0.5f, 0, ANIMATIONTYPE.easeInBack);
		world.PlayRotateAnimation(new Vector3(0, 90, 0), 0.5f, 0, ANIMATIONTYPE.easeInQuint);
		look.PlayScaleAnimation(Vector3.one * 2, 0.5f, 0, ANIMATIONTYPE.easeOutQuint);
		look.PlayColorAnimation(Color.white, Color.red, "_Color", 0.5f, 0, ANIMATIONTYPE.easeInCubic);
		Engine.Wait(0.4f);
		Assert.Equal(Vector3.zero, local.transform.localPosition);
		Engine.Wait(1);
		Near(Vector3.up, local.transform.localPosition);
		Near(new Vector3(9, 0, 0), local.transform.position);
		Near(new Vector3(0, 90, 0), local.transform.localRotation.eulerAngles);
		Near(Vector3.up, world.transform.position);
		Near(new Vector3(0, 90, 0), world.transform.rotation.eulerAngles);
		Near(Vector3.one * 2, look.transform.localScale);
		Assert.Equal(Color.red, look.renderer.material.color);
		Assert.All(new[] { local, world, look }, o => Assert.Null(o.GetComponent<ObjectAnimator>()));

		look.PlayMoveAnimation(Vector3.zero, Vector3.up, 0.5f, 0, ANIMATIONTYPE.linear, WRAPMODE.PINGPONGFOREVER, 0, 0);
		look.PlayScaleAnimation(Vector3.one, Vector3.one * 3, 0.5f, 0, ANIMATIONTYPE.linear, WRAPMODE.LOOPFOREVER, 0.1f, 0);
		// The two forever animations outlast 5.3 s. Clearing only MoveAnimatorHandler freezes the
		// position while the looping scale keeps changing; a frame passes before each sample.
		Engine.Wait(5.3f);
		Assert.Equal(2, look.GetComponents(typeof(ObjectAnimator)).Length);
		look.ClearComponents<MoveAnimatorHandler>();
		Engine.Frame();
		Vector3 stopped = look.transform.position;
		Vector3 scale = look.transform.localScale;
		Engine.Wait(0.2f);
		Assert.Equal(stopped, look.transform.position);
		Assert.NotEqual(scale, look.transform.localScale);
		look.ClearComponents<ObjectAnimator>();
		Engine.Frame();
		Assert.Null(look.GetComponent<ObjectAnimator>());
		Play.NoExceptions();
	}

	[Fact]
	public void EaseCurvesRunFromZeroToOneAndEachTypeGetsItsOwn()
	{
		foreach (ANIMATIONTYPE type in Enum.GetValues(typeof(ANIMATIONTYPE)))
		{
			// Each type's delegate must equal the EaseType method of the same name at 0.3, start
			// at 0 and end at 1. In-curves lie below the straight line early on, out-curves above
			// it.
			DynamicEaseHandler ease = EaseType.GetDynamicEaseHandler(type);
			Assert.Equal(0f, ease(0), 4);
			Assert.Equal(1f, ease(1), 4);
			string name = type.ToString();
			Assert.Equal(typeof(EaseType).GetMethod(name).Invoke(null, new object[] { 0.3f }), ease(0.3f));
			if (name.StartsWith("easeIn") && !name.StartsWith("easeInOut"))
				Assert.True(ease(0.3f) < 0.3f, name);
			if (name.StartsWith("easeOut"))
				Assert.True(ease(0.3f) > 0.3f, name);
		}
		Assert.Equal(0.5f, EaseType.easeInOutSine(0.5f), 4);
		// Back curves overshoot: easeInBack dips below 0 near its start and easeOutBack rises
		// above 1 near its end.
		Assert.True(EaseType.easeInBack(0.2f) < 0);
		Assert.True(EaseType.easeOutBack(0.8f) > 1);
	}

	static AudioSource[] Sources(Component pAudio)
	{
		return pAudio.gameObject.GetComponents(typeof(AudioSource)).Cast<AudioSource>().ToArray();
	}

	[Fact]
	public void AudioPlaysPooledDropsRepeatsAndStaysSilentWithSoundOff()
	{
		Play.Scene(0);
		AudioManager audio = AudioManager.Instance;
		Play.Lines.Clear();
		// The same sound twice in one frame plays once. After a frame it plays again, and only one
		// source holds that clip.
		audio.PlaySound("SFX_Game_Lose002");
		audio.PlaySound("SFX_Game_Lose002");
		Assert.Single(Play.Lines, "Sound: SFX_Game_Lose002");
		Engine.Frame();
		audio.PlaySound("SFX_Game_Lose002", 1.5f);
		Assert.Equal(2, Play.Lines.Count(l => l == "Sound: SFX_Game_Lose002"));
		Assert.Single(Sources(audio), s => s.clip != null && s.clip.name == "SFX_Game_Lose002");
		Engine.Frame();
		audio.PlaySound("SFX_Chest_Bonus001", 0.5f, 0.25f);
		// A 12-semitone offset doubles the pitch: 2^(12/12) = 2.
		audio.PlaySoundWithSemitoneOffset("SFX_Chest_Open001", 12);
		AudioSource[] sources = Sources(audio);
		Assert.Contains(sources, s => s.clip != null && s.clip.name == "SFX_Chest_Bonus001" && s.pitch == 0.5f && s.volume == 0.25f);
		Assert.Contains(sources, s => s.clip != null && s.clip.name == "SFX_Chest_Open001" && Math.Abs(s.pitch - 2) < 0.01f);
		Engine.Frame();
		audio.PlaySound("SFX_Chest_Bonus001");
		// Playing a clip again without pitch or volume leaves its single source at 1 for both.
		Assert.Single(Sources(audio), s => s.clip != null && s.clip.name == "SFX_Chest_Bonus001" && s.pitch == 1 && s.volume == 1);
		audio.PlaySoundWithDelay("SFX_Chest_Bonus002", 0.5f);
		Engine.Wait(0.3f);
		Assert.False(Play.Printed("Sound: SFX_Chest_Bonus002"));
		Engine.Wait(0.3f);
		Assert.True(Play.Printed("Sound: SFX_Chest_Bonus002"));
		Assert.True(audio.PlaySoundLoop("SFX_Menu_Pay001").loop);
		// An unknown name gives null from PlaySoundLoop and prints nothing from PlaySound.
		Assert.Null(audio.PlaySoundLoop("NoSuchSound"));
		audio.PlaySound("NoSuchSound");

		// With sound off nothing prints, including the delayed call.
		SaveDataHandler.Data.SoundOn = false;
		Engine.Frame();
		Play.Lines.Clear();
		audio.PlaySound("SFX_Game_Lose002");
		audio.PlaySound("SFX_Booster_Appear002", 1.2f);
		audio.PlaySoundWithDelay("SFX_Game_Lose002", 0.1f);
		Engine.Wait(0.5f);
		Assert.DoesNotContain(Play.Lines, l => l.StartsWith("Sound:"));
	}

	static string[] Laid(Component pText)
	{
		// Lists the active children other than the text root, as name plus local x.
		return pText.transform.GetComponentsInChildren<Transform>().Where(t => t != pText.transform && t.gameObject.activeSelf).Select(t => t.name + t.localPosition.x).ToArray();
	}

	[Fact]
	public void DynamicTextIsLaidFromPooledCharactersAndReturnsThem()
	{
		Play.Scene(2);
		DynamicTextMeshPool pool = new GameObject("Pool").AddComponent<DynamicTextMeshPool>();
		pool._Character = new string[] { "A", "B", ":" };
		DynamicTextMesh text = new GameObject("Label").AddComponent<DynamicTextMesh>();
		text.Text = "AB:A";
		Engine.Frame();
		// Four characters one unit apart are centred on 0: -1.5, -0.5, 0.5, 1.5.
		Assert.Equal(new[] { "A-1.5", "B-0.5", ":0.5", "A1.5" }, Laid(text));
		text._Kerning = 2;
		text.Text = "BZB";
		Engine.Frame();
		// With kerning 2, BZB spans three slots at -2, 0 and 2. Z is not in the pool's characters,
		// so its slot stays empty.
		Assert.Equal(new[] { "B-2", "B2" }, Laid(text));
		Assert.Equal(3, Engine.AllObjects.Count(o => o.transform.parent == pool.transform && o.name.StartsWith("A") && !o.activeSelf));
		text.Text = "AAAAA";
		Engine.Frame();
		Assert.Equal(5, Laid(text).Length);
		Play.NoExceptions();
	}

	[Fact]
	public void Fake3DTextShowsTextColourAlignmentAndAnimatesColour()
	{
		Play.Scene(2);
		Fake3DTextmesh label = new GameObject("Label").AddComponent<Fake3DTextmesh>();
		label.Text = "LEVEL 1";
		label.Color = Color.red;
		TextMesh[] layers = label.GetComponentsInChildren<TextMesh>();
		// The label is three stacked TextMesh layers: the front takes the colour and the last
		// takes half of it, (0.5,0,0) for red.
		Assert.Equal(3, layers.Length);
		Assert.All(layers, l => Assert.Equal("LEVEL 1", l.text));
		Assert.Equal(Color.red, layers[0].renderer.material.color);
		Assert.Equal(new Color(0.5f, 0, 0, 1), layers[2].renderer.material.color);
		label.SetAlignment(TextAlignment.Right, TextAnchor.MiddleRight);
		Assert.All(layers, l => Assert.Equal((TextAlignment.Right, TextAnchor.MiddleRight), (l.alignment, l.anchor)));
		// With a 0.5 s delay and 1 s duration, the colour is unchanged at 0.4 s and black by 1.6
		// s. Cleared 0.5 s into the black-to-white run, it stays part way.
		label.PlayColorAnimation(Color.white, Color.black, 1, 0.5f, ANIMATIONTYPE.linear);
		Engine.Wait(0.4f);
		Assert.Equal(Color.red, label.Color);
		Engine.Wait(1.2f);
		Assert.Equal(Color.black, layers[0].renderer.material.color);
		label.PlayColorAnimation(Color.black, Color.white, 1, 0, ANIMATIONTYPE.linear);
		Engine.Wait(0.5f);
		label.ClearAnimations();
		Color stopped = label.Color;
		Engine.Wait(1);
		Assert.Equal(stopped, label.Color);
		Assert.True(stopped.r > 0.2f && stopped.r < 0.8f);

		// On an object that already has a TextMesh child, that child takes the text and no further
		// layers are added.
		GameObject kept = new GameObject("Intro");
		new GameObject("Line").AddComponent<TextMesh>().transform.parent = kept.transform;
		kept.AddComponent<Fake3DTextmesh>().Text = "GOAL";
		Assert.Equal("GOAL", kept.GetComponentsInChildren<TextMesh>().Single().text);
		Play.NoExceptions();
	}

	[Fact]
	public void GyroPoolHandsOutPooledObjectsAndRefillsWhenDry()
	{
		Play.Scene(2);
		GyroPoolManager pool = GyroPoolManager.Instance;
		Engine.Frame();
		LaserAnimation first = pool.GetLaserAnimation();
		Assert.False(first.gameObject.activeSelf);
		// 51 objects are taken in all. Returning the first makes it the next one handed out, and
		// the call after that gives a different object.
		for (int i = 1; i < 51; ++i)
			pool.GetLaserAnimation();
		pool.PoolLaserAnimation(first);
		Assert.Same(first, pool.GetLaserAnimation());
		LaserAnimation refilled = pool.GetLaserAnimation();
		Assert.True(refilled != null && refilled != first);
		Assert.NotNull(pool.GetLaserCircularAnimation());
		var particles = Enumerable.Range(0, 60).Select(i => pool.GetGyroParticle()).ToList();
		Assert.Equal(60, particles.Distinct().Count());
		pool.PoolSmallGyroParticle(particles[0]);
		Assert.NotNull(pool.GetGyroSmallParticle());
		Play.NoExceptions();
	}

	[Fact]
	public void Md5SumIsLowercaseHexOfUtf8()
	{
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Wrapper.Md5Sum(""));
		Assert.Equal("9e107d9d372bb6826bd81d3542a419d6", MD5Wrapper.Md5Sum("The quick brown fox jumps over the lazy dog"));
		// The non-ASCII input checks that the text is hashed as UTF-8 bytes.
		Assert.Equal("49c5f675b49037b6044b803ac9d1a6d7", MD5Wrapper.Md5Sum("Grüße"));
	}

	[Fact]
	public void MenuDecorationsMove()
	{
		Play.Scene(0);
		string[] names = { "RocketAnimation", "MenuRotator", "SunAnimation", "RandomAnimation", "ColorAnimator", "TransformAnimator", "MenuCamera", "_Cylinder" };
		// A pose packs world position, rotation, local scale x and the material's red channel
		// (clear when there is no renderer), so a change in any of them counts as movement.
		Func<string, float[]> pose = n =>
		{
			Transform t = Play.Find(n).transform;
			Quaternion r = t.rotation;
			Color c = t.renderer != null ? t.renderer.material.color : Color.clear;
			return new[] { t.position.x, t.position.y, t.position.z, r.x, r.y, r.z, r.w, t.localScale.x, c.r };
		};
		float[][] before = names.Select(pose).ToArray();
		Engine.Wait(1.7f);
		for (int i = 0; i < names.Length; ++i)
			Assert.False(before[i].SequenceEqual(pose(names[i])), names[i] + " still");
		Assert.Contains(Play.Find("_Cylinder").transform.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("_TreePrefab") && t.gameObject.activeSelf);

		GameObject rocket = Play.Find("_Rocket");
		Engine.Wait(7);
		Engine.Touch(Play.Find("_Fish"));
		Engine.Wait(5);
		Assert.Null(rocket.GetComponent<ObjectAnimator>());
		Engine.Wait(6);
		Assert.NotNull(rocket.GetComponent<MoveAnimatorHandler>());
		Assert.True(Play.Find("_RocketParticle").GetComponent<ParticleEmitter>().emit);

		MainMenuManager3D menu = UnityEngine.Object.FindObjectOfType<MainMenuManager3D>();
		GameObject robot = Play.Find("_Robot");
		Vector3 bottom = robot.transform.localPosition;
		menu.ShowRobot();
		Engine.Wait(1.2f);
		// ShowRobot raises the robot 10 units and turns its head; HideRobot brings it back and
		// stops the head.
		Near(bottom + Vector3.up * 10, robot.transform.localPosition);
		Assert.NotNull(Play.Find("_RobotHead").GetComponent<RotateAnimatorHandler>());
		menu.HideRobot();
		Engine.Wait(1.2f);
		Near(bottom, robot.transform.localPosition);
		Assert.Null(Play.Find("_RobotHead").GetComponent<ObjectAnimator>());
		// The victory animation is still running at 4 s and gone by 8.5 s, ending where it started
		// and leaving an arm turning.
		menu.ShowRobotVictory();
		Engine.Wait(4);
		Assert.NotNull(robot.GetComponent<MoveAnimatorHandler>());
		Engine.Wait(4.5f);
		Assert.Null(robot.GetComponent<MoveAnimatorHandler>());
		Near(bottom, robot.transform.localPosition);
		Assert.NotNull(Play.Find("_RobotLeftArm").GetComponent<RotateAnimatorHandler>());

		menu.ShowFish();
		menu.ShowSheep();
		Engine.Wait(1);
		Assert.True(Play.Printed("Sound: SFX_Game_Lose002"));
		Vector3 sheep = Play.Find("_Sheep").transform.localPosition;
		// The sheep ends 6 to 7.9 units to one side, at the same height range the game scene
		// checks.
		Assert.InRange(sheep.y, -4.01f, -2.69f);
		Assert.InRange(Math.Abs(sheep.x), 6, 7.9f);
		Engine.Wait(3.5f);
		Assert.Equal(10, Play.Find("_FishParticle").GetComponent<ParticleEmitter>().particleCount);
		Engine.Wait(1);
		Assert.True(Play.Find("_Fish").transform.localPosition.y < -6);
		Play.NoExceptions();
	}

	static void SetTypes(params ELEMENTTYPE[] pLine)
	{
		// Four rings of 16 elements. Elements 0 and 8 of ring r take pLine[r], and the rest cycle
		// through types 0 to 2 by (e + r) % 3.
		for (int r = 0; r < 4; ++r)
			for (int e = 0; e < 16; ++e)
				Play.Find("Ring" + (r + 1) + "Element" + e).GetComponent<GyroElement>().SetType(e % 8 == 0 ? pLine[r] : (ELEMENTTYPE)((e + r) % 3));
	}

	static float Scale(int pRing, int pElement)
	{
		return Play.Find("Ring" + pRing + "Element" + pElement).transform.localScale.x;
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void GyroEvaluateBurstsRadialRunsAndCentreLines(bool pFullLine)
	{
		Play.Scene(2);
		SetTypes(ELEMENTTYPE.RED, ELEMENTTYPE.RED, ELEMENTTYPE.RED, pFullLine ? ELEMENTTYPE.RED : ELEMENTTYPE.BLUE);
		Assert.True(Engine.PressGui("Evaluate"));
		// Reads the engine's private invoke list: Evaluate schedules exactly one delayed call.
		Assert.Single((IList)typeof(Engine).GetField("ms_Invokes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
		Engine.Wait(0.45f);
		Assert.True(Scale(1, 0) < 0.5f && Scale(3, 0) < 0.5f);
		// Rings 1 and 3 always shrink at element 0. Ring 4's element 0 and ring 2's element 2
		// shrink only with pFullLine.
		Assert.Equal(pFullLine, Scale(4, 0) < 0.5f);
		Assert.Equal(pFullLine, Scale(2, 2) < 0.5f);
		// An element left alone keeps scale 0.6, and a burst element is back at 0.6 after another
		// 0.6 s.
		Assert.Equal(0.6f, Scale(2, 1), 3);
		Assert.True(Play.Find("Ring1Element0").GetComponentsInChildren<ParticleSystem>()[0].isPlaying);
		Engine.Wait(0.6f);
		Assert.Equal(0.6f, Scale(1, 0), 3);
		Play.NoExceptions();
	}

	[Fact]
	public void HostReportsAKeyOrWaitItCannotRead()
	{
		Play.Scene(2);
		TextReader input = Console.In;
		TextWriter output = Console.Out;
		StringWriter printed = new StringWriter();
		// The input holds an unknown key, a wait with no number and a valid wait. Each bad line is
		// reported and Main still returns 0.
		Console.SetIn(new StringReader("key Nope\nwait soon\nwait 0.5\n"));
		Console.SetOut(printed);
		try
		{
			Assert.Equal(0, Program.Main(new[] { "--data", Play.NewFolder(), "2" }));
		}
		finally
		{
			// Console input and output are restored even if Main throws.
			Console.SetIn(input);
			Console.SetOut(output);
		}
		Assert.Contains("no key Nope", printed.ToString());
		Assert.Contains("no number soon", printed.ToString());
		Assert.Contains("> wait 0.5", printed.ToString());
	}

	[Fact]
	public void GyroButtonsAndDragTurnTheRings()
	{
		Play.Scene(2);
		Transform camera = Play.Find("Main Camera").transform;
		Assert.True(Engine.PressGui("Toggle"));
		Engine.Wait(1.5f);
		// Toggle puts the camera at height 10, one unit from the centre horizontally; pressing it
		// again returns it to height 5.
		Assert.Equal(10, camera.position.y, 2);
		Assert.Equal(1, new Vector3(camera.position.x, 0, camera.position.z).magnitude, 2);

		Transform ring1 = Play.Find("GyroRing1").transform;
		Vector3 slot4 = Play.Find("Ring1Element4").transform.position;
		// Dragging element 0 onto element 4 turns ring 1 until element 0 is where element 4 was.
		Engine.Drag(Play.Find("Ring1Element0"), Play.Find("Ring1Element4"));
		Engine.Wait(0.5f);
		Near(slot4, Play.Find("Ring1Element0").transform.position);

		Assert.True(Engine.PressGui("Shuffle"));
		Engine.Wait(1);
		// Shuffle tips ring 1 within a second and has it upright again 3 s later.
		Assert.True(Vector3.Dot(ring1.rotation * Vector3.up, Vector3.up) < 0.99f);
		Engine.Wait(3);
		Near(Vector3.up, ring1.rotation * Vector3.up);
		Func<int, Vector3> up = r => Play.Find("GyroRing" + r).transform.rotation * Vector3.up;
		Vector3[] ups = Enumerable.Range(1, 4).Select(up).ToArray();
		for (int r = 1; r <= 4; ++r)
			Assert.True(Engine.PressGui("Ring" + r));
		Engine.Wait(1.5f);
		// Each ring button turns its ring over, so its up vector ends reversed.
		for (int r = 1; r <= 4; ++r)
			Near(-ups[r - 1], up(r));

		Assert.True(Engine.PressGui("Toggle"));
		Engine.Wait(1.5f);
		Assert.Equal(5, camera.position.y, 2);
		Play.NoExceptions();
	}
}

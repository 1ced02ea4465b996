/*
 * Drives the game scene through the Play and Engine helpers and checks moves, scoring, goals,
 * limits, boosters, the back dialog, music and save data. Level seeds the random generator, loads
 * scene 1 for a level id and stores the GameBuilder in _Game, and the helpers that read Data or
 * _Game depend on that having run first. Orbs are identified by Cell, which maps a world position
 * back to ring and slot on circular boards or to column and row on square ones. Paint, At, LineUp
 * and HasRun all build on Cell. Each test colours the board by hand before moving, so which orbs
 * pop and the score they give can be worked out in advance.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// The game level's jobs (scene 1) and the rules GameBuilder plays by, played through.
public class GameTests
{
	/// <summary>
	/// Static and set by Level and Win, so Goal reads whichever level was loaded last.
	/// </summary>
	static GameBuilder _Game;

	static GameBuilder Level(int pId, string pData = null)
	{
		// Data reads LevelDataHandler.LevelData at this id, and the generator restarts from the
		// same seed on every load.
		GameBuilder._StaticLevelId = pId;
		Random.InitState(1);
		Play.Scene(1, pData);
		return _Game = Object.FindObjectOfType<GameBuilder>();
	}

	static SingleLevelData Data
	{
		get { return LevelDataHandler.LevelData[GameBuilder._StaticLevelId]; }
	}

	static GameOrb[] Orbs()
	{
		// Only enabled orbs, sorted by name, so Paint, At and HasRun see a repeatable order.
		return Object.FindObjectsOfType<GameOrb>().Where(o => o.Enabled).OrderBy(o => o.name).ToArray();
	}

	// Where an orb shows: circular (ring, slot), square (column, row) from the centre
	static (int, int) Cell(GameOrb pOrb)
	{
		// Circular boards take the ring from DataPosition.x and the slot from the angle around the
		// centre, scaled to the slot count and wrapped into 0..slots-1. For example, 8 slots and a
		// position at x = -1, z = 0 give Atan2 = -π/2, then × 8/2π = -2, then + 8 mod 8 = slot 6.
		// Square boards have a grid step of 1.5, so x = -3 reads as column -2.
		Vector3 p = pOrb.transform.position;
		if (Data.IsCircular)
		{
			int slots = Data.Rings[0].Length;
			return (pOrb.DataPosition.x, ((int)Mathf.Round(Mathf.Atan2(p.x, p.z) * slots / (Mathf.PI * 2)) + slots) % slots);
		}
		return ((int)Mathf.Round(p.x / 1.5f), (int)Mathf.Round(p.z / 1.5f));
	}

	static GameOrb At(int pA, int pB)
	{
		// First throws when no enabled orb reads as that cell.
		return Orbs().First(o => Cell(o) == (pA, pB));
	}

	static void Paint(Func<int, int, int> pColour)
	{
		foreach (GameOrb orb in Orbs())
		{
			orb.SetMode(pColour(Cell(orb).Item1, Cell(orb).Item2), 0);
		}
	}

	// Every ring one colour of its own: no move makes a run
	static void Calm()
	{
		// On a circular board ring 0 takes colour 2, ring 1 colour 0 and ring 2 colour 1. On a
		// square board the same formula colours whole columns.
		Paint((r, s) => (r + 2) % 3);
	}

	// Circular, no run; turning ring 0 (the orb returned) one step lines up colour pColour at slot 1
	static GameOrb LineUp(int pColour)
	{
		// (r + s) % colours makes neighbouring rings differ at every slot when there are three or
		// more colours. With colour 0 and three colours, slot 1 then holds 1, 0, 0 across rings 0
		// to 2, and slot 0 of ring 0 holds 0, so one turn of ring 0 carries that 0 into slot 1.
		int colours = Data.ModelIds.Length;
		Paint((r, s) => (r + s) % colours);
		At(0, 1).SetMode((pColour + 1) % colours, 0);
		At(1, 1).SetMode(pColour, 0);
		At(2, 1).SetMode(pColour, 0);
		GameOrb orb = At(0, 0);
		orb.SetMode(pColour, 0);
		return orb;
	}

	static bool HasRun()
	{
		// ToDictionary throws if two orbs read as the same cell.
		var board = Orbs().ToDictionary(Cell, o => o.ColorId);
		// Circular boards are checked only across the rings at one slot, square boards along rows
		// and columns.
		var steps = Data.IsCircular ? new[] { (1, 0) } : new[] { (1, 0), (0, 1) };
		// A run is a cell whose next two cells along a step share its colour, so any line of three
		// or more is found from its first cell.
		return board.Any(b => steps.Any(d => Enumerable.Range(1, 2).All(k => board.TryGetValue((b.Key.Item1 + k * d.Item1, b.Key.Item2 + k * d.Item2), out int c) && c == b.Value)));
	}

	static void Touch(GameOrb pOrb, float pWait)
	{
		Engine.Touch(pOrb.gameObject);
		Engine.Wait(pWait);
	}

	static string Goal(int pIndex)
	{
		return _Game._GoalButtons[pIndex]._TextMesh.Text;
	}

	static int Score
	{
		// int.Parse throws if the score text is empty or not a number.
		get { return int.Parse(Play.Text("_ScoreText")); }
	}

	static GameObject Any(string pName)
	{
		// Searches Engine.AllObjects by name. Used where a test reads activeSelf, including
		// objects expected to be hidden.
		return Engine.AllObjects.Find(o => o.name == pName);
	}

	// Level 1 (no limit; 120 points, 9 orbs of colour 1): ring 0 all colour 0, pLines lines of it made by the first move
	static int Win(int pLines, bool pFromIntro = false)
	{
		if (pFromIntro)
		{
			Play.Click("_PlayLevelButton", 2);
			_Game = Object.FindObjectOfType<GameBuilder>();
		}
		else
		{
			Level(0);
		}
		// Rings 1 and up are colour 0 at slots below pLines and their own ring number elsewhere.
		// With pLines = 4, slots 0 to 3 therefore hold three of colour 0 across the rings.
		Paint((r, s) => r == 0 || s < pLines ? 0 : r);
		Play.Click("Orb0_0", 6);
		return Score;
	}

	[Fact]
	public void PlayTurnsARingAndPopsTheLineItMakes()
	{
		Level(1);
		Assert.Equal(24, Orbs().Length);
		Assert.Equal(4, Play.Find("Ring2").GetComponentsInChildren<LineRenderer>().Length);
		Assert.Equal(new[] { "0", "15", "0/210" }, new[] { Play.Text("_ScoreText"), Play.Text("_LimitText"), Goal(0) });
		Assert.False(Any("_GoalButtons[1]").activeSelf);

		GameOrb orb = LineUp(0);
		// One turn of ring 0 pops the three orbs at slot 1 for 10 points each (30 in all) and
		// takes the moves from 15 to 14.
		Touch(orb, 0.3f);
		Assert.Equal((0, 1), Cell(orb));
		Assert.Equal(new[] { "30", "14", "30/210" }, new[] { Play.Text("_ScoreText"), Play.Text("_LimitText"), Goal(0) });
		Assert.True(_Game._GoalButtons[0].transform.localScale.x > 1);
		GameOrb[] popped = Orbs().Where(o => o.IsPopping).ToArray();
		Assert.Equal(new[] { 1, 1, 1 }, popped.Select(o => Cell(o).Item2));
		Assert.Contains(Engine.AllObjects, o => o.name == "OrbTextMesh(Clone)" && Program.TextOf(o) == "10");
		Vector3 at = popped[0].transform.position;
		Assert.Contains(Engine.AllObjects, o => o.name == "GyroParticle(Clone)" && Mathf.Abs(o.transform.position.x - at.x) + Mathf.Abs(o.transform.position.z - at.z) < 0.01f);
		// The first move spends a life (5 to 4) and starts the next-life timer at about 30
		// minutes.
		Assert.True(_Game.HasPlacedFirstMove);
		Assert.Equal(4, SaveDataHandler.Data.Lives);
		Assert.InRange((SaveDataHandler.Data.NextTimeTillLife - DateTime.Now).TotalMinutes, 29, 30);
		Play.NoExceptions();
	}

	[Theory]
	[InlineData(4, 1)]
	[InlineData(8, 2)]
	public void WinningShowsStarsRewardAndSavesTheResult(int pLines, int pStars)
	{
		int score = Win(pLines);
		// Stars follow the score: 330 and up gives 3, 240 and up gives 2, and anything lower gives
		// 1. Four lines stay under 240; eight reach 240 but not 330.
		Assert.Equal(pStars, score >= 330 ? 3 : score >= 240 ? 2 : 1);
		Assert.True(Play.Shown("_PostGameContainer"));
		Assert.Equal("LEVEL COMPLETED", Play.Text("_PostGameTitle"));
		Assert.Equal("SCORE: " + score, Play.Text("_PostGameScore"));
		Assert.Equal(new[] { "RETRY", "MENU" }, new[] { Play.Text("_PostGameButton1Text"), Play.Text("_PostGameButton2Text") });
		Assert.Equal(pStars, Enumerable.Range(0, 3).Count(i => Play.Find("_PostGameStars[" + i + "]").renderer.material.mainTexture.name == "_StarYellowTexture"));
		Assert.Equal(pStars + "/15", Play.Text("_Display"));
		Assert.True(Any("_PostGameFacebook").activeSelf);
		LevelCompletedData saved = SaveDataHandler.Data.Levels[0];
		Assert.Equal((true, score, pStars), (saved.Completed, saved.Points, saved.Stars));
		Assert.Equal(5, SaveDataHandler.Data.Lives);
		Assert.Contains("\"STARMETER\": " + pStars, File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveData.json")));

		// Retry leads to level select, which shows the saved high score. The second win starts
		// from there through _PlayLevelButton.
		Play.Click("_PostGameButton1");
		Assert.True(Play.Shown("_LevelSelectContainer"));
		Assert.Equal("HIGHSCORE: " + score, Play.Text("_LevelSelectHighScore"));
		// won again from the intro: the star meter shows the stars saved
		Win(pLines, true);
		Assert.Equal(SaveDataHandler.Data.Levels[0].Stars + "/15", Play.Text("_Display"));
		Play.NoExceptions();
	}

	[Fact]
	public void FacebookButtonPostsLevelScoreAndStars()
	{
		int score = Win(8);
		Play.Click("_PostGameFacebook");
		Assert.True(Play.Printed("Facebook: Feed Super Shuffle / Level 1 / Scored " + score + " points, earned " + SaveDataHandler.Data.Levels[0].Stars + " stars!"));
	}

	// Turns ring 0 (moves) or lets time pass until the level ends
	static void RunOut()
	{
		// Calm comes first so the ring turns below pop nothing and the level ends on its limit.
		// The loop gives up after 100 rounds if the level never ends.
		Calm();
		for (int i = 0; i < 100 && !_Game.IsLevelEnded; i++)
		{
			if (_Game.IsMoveRule)
			{
				Play.Click("Orb0_0", 0.5f);
			}
			else
			{
				Engine.Wait(1);
			}
		}
		// One more second passes before the caller's asserts.
		Engine.Wait(1);
	}

	[Theory]
	[InlineData(1, "movesbooster_6", "10 EXTRA MOVES: USD 0.99", 10)]
	[InlineData(3, "timebooster_30", "30 EXTRA SECONDS: USD 0.99", 30)]
	public void OutOfMovesOrTimeOffersAContinue(int pLevel, string pSku, string pOffer, int pAdded)
	{
		Level(pLevel);
		RunOut();
		// The robot's height is read at the continue screen; after giving up it ends 10 units
		// lower.
		float top = Any("_Robot").transform.localPosition.y;
		Assert.True(Play.Shown("_PostGameContinueContainer"));
		Assert.Equal(pOffer, Play.Text("_PostGameContinueInfoText"));
		Assert.Equal("0", Play.Text("_LimitText"));

		Play.Click("_PostGameContinueContinueClicked", 2);
		Play.Click("IAPContinueButton");
		// Without the SKU in IAP.TestPaidSkus the purchase is reported unpaid, and the level stays
		// ended at limit 0.
		Assert.True(Play.Printed("Store: " + pSku + " unpaid"));
		Assert.True(_Game.IsLevelEnded);
		Assert.Equal("0", Play.Text("_LimitText"));

		IAP.TestPaidSkus.Add(pSku);
		Play.Click("_PostGameContinueContinueClicked", 2);
		Play.Click("IAPContinueButton");
		Assert.False(_Game.IsLevelEnded);
		// Moves come back exactly. On a timed level the clock may run between the purchase and the
		// read, which is why the range reaches down to pAdded - 3.
		Assert.InRange(int.Parse(Play.Text("_LimitText")), pAdded - 3, pAdded);

		RunOut();
		Play.Click("_PostGameContinueGiveUpClicked", 2);
		Assert.True(Play.Shown("_PostGameContainer"));
		Assert.Equal("LEVEL FAILED", Play.Text("_PostGameTitle"));
		Assert.False(Any("_PostGameFacebook").activeSelf);
		Assert.True(Play.Printed("Sound: SFX_Game_Lose002"));
		Assert.Equal(top - 10, Any("_Robot").transform.localPosition.y, 3);
		Assert.False(SaveDataHandler.Data.Levels[pLevel].Completed);
		// Only level 1 spends moves in RunOut, and a life goes with the first move, so level 3,
		// which only waits, keeps 5 lives.
		Assert.Equal(pLevel == 1 ? 4 : 5, SaveDataHandler.Data.Lives);
		Play.Click("_PostGameButton2");
		Assert.True(Play.Printed("Scene: 0"));
		Play.NoExceptions();
	}

	[Fact]
	public void BoostersArePlacedUsedOrOffered()
	{
		// Scene 0 is loaded once to obtain SaveDataHandler.Data. The counters and level 0's result
		// are then saved, and scene 0 is loaded again so the menu starts from the saved file.
		string data = Play.NewFolder();
		Play.Scene(0, data);
		for (int i = 0; i < 14; i++)
		{
			// Every booster count is 2 except index 2, which is 0, so panel booster 2 later opens
			// the purchase screen.
			SaveDataHandler.Data.BoosterCounters[i] = i == 2 ? 0 : 2;
		}
		SaveDataHandler.CheckLevelResult(0, true, 120, 1);
		SaveDataHandler.SaveSettings();
		Play.Scene(0, data);
		Play.Click("_PlayButton", 2);
		Play.Click("Level_2", 2);
		Play.Click("_Booster1Button");
		Play.Click("_Booster3Button");
		Play.Click("_PlayLevelButton", 3);
		_Game = Object.FindObjectOfType<GameBuilder>();
		Assert.Equal(new[] { ORBDATA.L, ORBDATA.T, ORBDATA.B }, Orbs().Select(o => o.Type).Where(t => t != ORBDATA.N).OrderBy(t => t));
		// Choosing pre-game boosters 1 and 3 spent one each of counters 4 and 6 (2 to 1), while
		// counter 5 is untouched.
		Assert.Equal(new[] { 1, 2, 1 }, SaveDataHandler.Data.BoosterCounters.Skip(4).Take(3));
		Assert.DoesNotContain(true, GlobalStaticData.BoostersActive);

		Calm();
		Play.Click("_PanelBoosters[5]");
		Play.Click("_PanelBoosters[7]");
		Assert.Equal("25", Play.Text("_LimitText"));
		Assert.Equal(2, SaveDataHandler.Data.BoosterCounters[12]);

		// Panel booster 0 makes a plain orb a laser and spends counter 0. Touching the orb again
		// fires a beam at right angles to the line from the centre to the orb (dot product 0).
		GameOrb laser = Orbs().First(o => o.Type == ORBDATA.N);
		Play.Click("_PanelBoosters[0]");
		Touch(laser, 1);
		Assert.Equal(ORBDATA.L, laser.Type);
		Assert.Equal(1, SaveDataHandler.Data.BoosterCounters[0]);
		Touch(laser, 1);
		Transform beam = laser.GetComponentsInChildren<Transform>().First(t => t.name == "Laser");
		Assert.Equal(0, Vector3.Dot(beam.rotation * Vector3.forward, laser.transform.position.normalized), 3);

		GameOrb flipped = At(2, 1);
		Play.Click("_PanelBoosters[6]");
		Touch(flipped, 1);
		// Panel booster 6 moves the orb at ring 2, slot 1 to slot 3.
		Assert.Equal((2, 3), Cell(flipped));

		GameOrb popped = Orbs().First(o => o.Type == ORBDATA.N && o != laser);
		Play.Click("_PanelBoosters[4]");
		Touch(popped, 0.1f);
		Assert.True(popped.IsPopping);
		Engine.Wait(1);
		Assert.Equal(10, Score);
		// Panel booster 4 pops one orb for 10 points and costs a move (25 to 24).
		Assert.Equal("24", Play.Text("_LimitText"));

		GameOrb from = At(0, 5), to = At(1, 5);
		Play.Click("_PanelBoosters[3]");
		Touch(from, 0.2f);
		Touch(to, 1);
		// Calm gave ring 0 colour 2 and ring 1 colour 0, so after panel booster 3 swaps the two
		// orbs at slot 5 they read 0 and 2. The swap costs a move.
		Assert.Equal((0, 2), (from.ColorId, to.ColorId));
		Assert.Equal("23", Play.Text("_LimitText"));

		Play.Click("_PanelBoosters[8]", 0.2f);
		Assert.True(Orbs().All(o => o.IsPopping));
		// Panel booster 8 pops every orb but adds no score.
		Assert.Equal(10, Score);

		Engine.Wait(3);
		// After the pops settle, the laser orb still has exactly one Laser child.
		Assert.Single(laser.GetComponentsInChildren<Transform>(), t => t.name == "Laser");
		Play.Click("_PanelBoosters[2]");
		Assert.True(Play.Shown("_BoosterPurchaseContainer"));
		Play.NoExceptions();
	}

	[Fact]
	public void BackLeavesFreelyBeforeTheFirstMoveAndAsksAfter()
	{
		string data = Play.NewFolder();
		Level(1, data);
		// Before any move, Escape leaves to scene 0 and no life is taken.
		Engine.PressKey(KeyCode.Escape);
		Engine.Wait(1);
		Assert.True(Play.Printed("Scene: 0"));
		Assert.Equal(5, SaveDataHandler.Data.Lives);

		Level(1, data);
		Calm();
		Play.Click("Orb0_0");
		Engine.PressKey(KeyCode.Escape);
		Engine.Wait(1);
		Assert.True(Play.Shown("_BackToMenuContainer"));
		// While the back dialog is up, a click on an orb spends no move; after No it does (14 to
		// 13). Leaving with Yes after a move costs a life.
		Play.Click("Orb0_0");
		Assert.Equal("14", Play.Text("_LimitText"));
		Play.Click("_BackToMenuNoButton");
		Play.Click("Orb0_0");
		Assert.Equal("13", Play.Text("_LimitText"));
		Engine.PressKey(KeyCode.Escape);
		Engine.Wait(1);
		Play.Click("_BackToMenuYesButton");
		Assert.True(Play.Printed("Scene: 0"));
		Assert.Equal(4, SaveDataHandler.Data.Lives);
		Play.NoExceptions();
	}

	[Fact]
	public void MusicToggleMutesTheGameTrack()
	{
		string data = Play.NewFolder();
		Level(1, data);
		AudioSource music = _Game.GetComponent<AudioSource>();
		// Muting is saved as MusicOn, so a reload with the same data folder starts muted.
		Assert.True(Play.Printed("Sound: GameTrack001") && music.loop && !music.mute);
		Play.Click("_SettingsButton");
		Play.Click("_MusicButton");
		Assert.True(music.mute);
		Assert.False(SaveDataHandler.Data.MusicOn);
		Level(1, data);
		Assert.True(_Game.GetComponent<AudioSource>().mute);
	}

	[Fact]
	public void RunsScoreByLengthAndAreReadAgainUntilNoneIsLeft()
	{
		Level(4);
		// Square: row -2 five of colour 0, row 2 four of colour 1, column -2 three of colour 2; the inner frame looks the same turned
		Paint((x, z) => z == -2 ? 0 : z == 2 ? (x < 2 ? 1 : 2) : x == -2 ? 2 : x == 2 ? (z == 0 ? 2 : 1) : (x != 0 && z != 0 ? 1 : 0));
		Touch(At(1, 1), 0.3f);
		// A run of five scores 30 per orb, four scores 20 and three scores 10: 150 + 80 + 30 = 260
		// from 12 orbs.
		Assert.Equal(5 * 30 + 4 * 20 + 3 * 10, Score);
		Assert.Equal(12, Orbs().Count(o => o.IsPopping));
		Assert.InRange(Any("_Sheep").transform.localPosition.y, -4.01f, -2.69f);
		Assert.Equal("1/3", Goal(1));
		Assert.Equal("19", Play.Text("_LimitText"));

		// the popped bottom row, in its new colours, takes one colour again before the lines are read again
		Engine.Wait(0.25f);
		// Resetting the refilled bottom row to colour 0 makes a second run of five, so the score
		// reaches at least 260 + 150 = 410.
		foreach (GameOrb orb in Orbs().Where(o => Cell(o).Item2 == -2))
		{
			orb.SetMode(0, 0);
		}
		Engine.Wait(0.4f);
		Assert.True(Score >= 410);
		Engine.Wait(5);
		// Once the cascade is over, no line of three is left and the level goes on.
		Assert.False(HasRun());
		Assert.False(_Game.IsLevelEnded);
		Play.NoExceptions();
	}

	[Theory]
	[InlineData(1, 0, ORBDATA.L)]
	[InlineData(1, 1, ORBDATA.B)]
	[InlineData(1, 2, ORBDATA.T)]
	[InlineData(4, 0, ORBDATA.L)]
	public void APoppedSpecialTakesItsOrbs(int pLevel, int pBooster, ORBDATA pType)
	{
		Level(pLevel);
		bool circular = Data.IsCircular;
		// The + 6 keeps the sum non-negative on square boards: the lowest is -2 + 2 × (-2) = -6,
		// which gives 0.
		Paint((a, b) => (a + (circular ? 1 : 2) * b + 6) % 3);
		GameOrb special = circular ? At(1, 0) : At(-2, 2);
		_Game.BoosterUsed(pBooster);
		Touch(special, 0.5f);
		Assert.Equal(pType, special.Type);

		(int, int) s = Cell(special);
		// A T orb takes every orb of its colour. A laser takes its ring on a circular board, or
		// else its column or row by direction. A bomb takes the cells one step around it, with
		// slots wrapping around eight.
		Func<GameOrb, bool> hit = o => o.ColorId == special.ColorId;
		if (pType == ORBDATA.L)
		{
			hit = o => circular || special.Direction == FlipDirection.Vertical ? Cell(o).Item1 == s.Item1 : Cell(o).Item2 == s.Item2;
		}
		else if (pType == ORBDATA.B)
		{
			hit = o => Math.Abs(Cell(o).Item1 - s.Item1) <= 1 && Math.Min(Math.Abs(Cell(o).Item2 - s.Item2), 8 - Math.Abs(Cell(o).Item2 - s.Item2)) <= 1;
		}
		GameOrb[] expected = Orbs().Where(hit).ToArray();

		// Booster 7 then pops the special itself, and each orb taken scores 10.
		_Game.BoosterUsed(7);
		Touch(special, 0.1f);
		Assert.Equal(expected, Orbs().Where(o => o.IsPopping));
		Assert.Equal(expected.Length * 10, Score);
		if (pType == ORBDATA.L)
		{
			Assert.True(Any(circular ? "LaserCircular(Clone)" : "Laser(Clone)").activeSelf);
		}
		Play.NoExceptions();
	}

	[Fact]
	public void ASpecialPoppedByAnotherFiresToo()
	{
		Level(1);
		Paint((r, s) => (r + s) % 3);
		// The laser sits at ring 1, slot 0 and the bomb at ring 1, slot 4. Popping the laser takes
		// all 8 orbs of ring 1, including the bomb, which then takes rings 0 to 2 at slots 3 to 5,
		// six of them new: 14 orbs and 140 points.
		_Game.BoosterUsed(0);
		Touch(At(1, 0), 0.5f);
		_Game.BoosterUsed(1);
		Touch(At(1, 4), 0.5f);
		_Game.BoosterUsed(7);
		Touch(At(1, 0), 0.1f);
		Assert.Equal(8 + 6, Orbs().Count(o => o.IsPopping));
		Assert.Equal(140, Score);
	}

	[Fact]
	public void ColourAndShieldGoalsCountTheirOrbsAndScoreIsAlwaysAGoal()
	{
		Level(2);
		// One run of colour 1 fills the three-orb colour goal, while the score goal reads only
		// 30/150.
		Touch(LineUp(1), 0.3f);
		Assert.Equal(new[] { "30/150", "3/3" }, new[] { Goal(0), Goal(1) });
		Assert.Equal((false, true), (_Game._GoalButtons[0].Completed, _Game._GoalButtons[1].Completed));

		Level(5);
		Assert.Equal("3", Goal(1));
		// Each shielded orb is popped with booster 7 until the shield goal reads 0. The level goes
		// on because the score goal is not met.
		foreach (GameOrb orb in Orbs().Where(o => o.ShieldCount > 0))
		{
			_Game.BoosterUsed(7);
			Touch(orb, 1);
		}
		Assert.True(Play.Printed("Sound: SFX_Game_Shields001"));
		Assert.Equal("0", Goal(1));
		Assert.True(_Game._GoalButtons[1].Completed);
		Assert.False(_Game.IsLevelEnded);
		Play.NoExceptions();
	}

	[Fact]
	public void LimitsCountTimeOrNothing()
	{
		// Level 3 is timed: 10 seconds take 10 off, and while settings are open at most one more
		// second goes. Booster 12 then adds 30, so left - 10 + 30 = left + 20.
		Level(3);
		int left = int.Parse(Play.Text("_LimitText"));
		Engine.Wait(10);
		Assert.Equal(left - 10, int.Parse(Play.Text("_LimitText")));
		Play.Click("_SettingsButton", 5);
		Assert.InRange(int.Parse(Play.Text("_LimitText")), left - 11, left - 10);
		_Game.BoosterUsed(12);
		Assert.InRange(int.Parse(Play.Text("_LimitText")), left + 19, left + 20);

		Level(0);
		// Level 0 has no limit, so the text is empty; reloaded as a challenge level it shows 12.
		Assert.Equal(string.Empty, Play.Text("_LimitText"));
		LevelDataHandler.IsChallengeLevel = true;
		Engine.LoadScene(1);
		Engine.Wait(1);
		Assert.Equal("12", Play.Text("_LimitText"));
		Play.NoExceptions();
	}
}

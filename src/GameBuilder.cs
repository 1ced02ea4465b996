/*
 * Plays one match-three level on a board of rings that turn. Start loads the save and level data,
 * builds the orbs and rings, sets the goals, turns pre-level boosters into special orbs and starts
 * the music. Update counts time down, ends the level when its limit or goal rule is met, and
 * passes a clicked orb to OrbTouched, which applies a waiting booster or turns that orb's ring.
 * When a ring reports its rotation done, EvaluateSequence pops runs of three or more, fires any
 * specials among them, and repeats until none remain. Score, colour counts and run counts feed the
 * goals, the HUD and EndLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Builds the level's board from its data and plays it
/// </summary>
public class GameBuilder : MonoBehaviour
{
	/// <summary>
	/// These are static, so they survive scene loads; Start reads the level id to pick the level
	/// data.
	/// </summary>
	public static int _StaticLevelId = 0;
	public static int _AreaId = 0;

	public MainMenuManager3D _MainMenu;
	public GoalButton[] _GoalButtons;
	public Fake3DTextmesh _ScoreText;
	public Fake3DTextmesh _LimitText;

	public bool IsMoveRule;
	public bool IsLevelEnded;
	public bool HasPlacedFirstMove;

	private SingleLevelData _Data;
	/// <summary>
	/// Indexed by [ring, cell] as built. Where an orb is drawn now is read from its transform by
	/// GetBoardPoint.
	/// </summary>
	private GameOrb[,] _Orbs;
	private GameRing[] _Rings;
	private AudioSource _Music;

	private int _Score;
	private int _MovesLeft;
	private float _TimeLeft;
	private int _FlipsLeft;

	/// <summary>
	/// -1 means no booster is waiting for a click. 0 to 2 turn the touched orb into a laser, bomb
	/// or tesla, 3 swaps two orbs' colours, and 7 pops the touched orb.
	/// </summary>
	private int _PendingBooster = -1;
	private GameOrb _JumpOrb;
	private bool _IsEvaluating;

	private List<int> _GoalIds = new List<int>();
	private List<int> _GoalAmounts = new List<int>();
	/// <summary>
	/// Popped count per colour index; goals 1 to 11 read entry id - 1.
	/// </summary>
	private int[] _PoppedColors = new int[GlobalStaticData.OrbColors.Length];
	/// <summary>
	/// Counts runs of length 3, 4 and 5, read by goals 12 to 14. Longer runs are not counted here.
	/// </summary>
	private int[] _Combos = new int[3];

	private static ORBDATA[] _BoosterOrbTypes = {ORBDATA.L, ORBDATA.B, ORBDATA.T};

	void Start()
	{
		SaveDataHandler.LoadSettings();
		LevelDataHandler.LoadSettings();

		// LimitRuleId 0 is the move limit, 1 the time limit and 2 the goals-only rule. Both
		// counters start from the same amount, but only the one matching the rule is shown and
		// checked.
		_Data = LevelDataHandler.LevelData[_StaticLevelId];
		IsMoveRule = _Data.LimitRuleId == 0;
		_MovesLeft = _Data.LimitRuleAmount;
		_TimeLeft = _Data.LimitRuleAmount;

		// BuildBoard must come before PlacePreLevelBoosters, which picks orbs from the built
		// board.
		LoadOrbModels();
		BuildBoard();
		SetGoals();
		PlacePreLevelBoosters();
		UpdateHUD();

		_Music = gameObject.AddComponent<AudioSource>();
		_Music.clip = Resources.Load("Sounds/GameTrack001") as AudioClip;
		_Music.loop = true;
		_Music.mute = !SaveDataHandler.Data.MusicOn;
		_Music.Play();

		// after the menu's Start, which takes the robot's bottom position
		_MainMenu.Invoke("ShowRobot", 0);
	}

	public void ToggleMusic(bool pEnable)
	{
		_Music.mute = !pEnable;
	}

	/// <summary>
	/// Index i in the shared arrays is the colour id. Each colour gets its own copy of the model's
	/// material, tinted with OrbColors[i], so the loaded asset is never changed. OrbColors needs at
	/// least as many entries as ModelIds.
	/// </summary>
	void LoadOrbModels()
	{
		int colors = _Data.ModelIds.Length;
		GlobalStaticData.OrbSharedMeshes = new Mesh[colors];
		GlobalStaticData.OrbSharedMaterials = new Material[colors];

		for(int i = 0; i < colors; i++)
		{
			GameObject model = Resources.Load(GlobalStaticData.OrbModelNames[_Data.ModelIds[i]]) as GameObject;
			GlobalStaticData.OrbSharedMeshes[i] = model.GetComponent<MeshFilter>().sharedMesh;
			GlobalStaticData.OrbSharedMaterials[i] = Instantiate(model.renderer.sharedMaterial) as Material;
			GlobalStaticData.OrbSharedMaterials[i].color = GlobalStaticData.OrbColors[i];
		}
	}

	void BuildBoard()
	{
		// The array is rectangular, sized by ring 0. Every ring's data needs at least that many
		// entries, and any extra entries are ignored.
		int rings = _Data.Rings.Count;
		int cells = _Data.Rings[0].Length;
		_Orbs = new GameOrb[rings, cells];
		_Rings = new GameRing[rings];

		for(int r = 0; r < rings; r++)
		{
			for(int c = 0; c < cells; c++)
			{
				GameObject orbObject = Instantiate(Resources.Load("Orbs/Orb_Normal")) as GameObject;
				orbObject.name = "Orb" + r + "_" + c;
				orbObject.transform.position = GetCellPosition(r, c, cells);
				orbObject.AddComponent<BoxCollider>();

				GameOrb orb = orbObject.AddComponent<GameOrb>();
				orb.DataPosition = new Point(r, c);
				orb.SetStateFromString(_Data.Rings[r][c], _Data.IsCircular);
				// Colours are random, so a new board may already hold runs; they pop only at the
				// first evaluation.
				int color = Random.Range(0, _Data.ModelIds.Length);
				orb.SetMode(color, _Data.ModelIds[color]);
				_Orbs[r, c] = orb;
			}

			_Rings[r] = new GameObject("Ring" + r).AddComponent<GameRing>();
			_Rings[r].Initialize(r, _Orbs);
			_Rings[r].OnRotateCompleted += RotateCompleted;
		}
	}

	// Circular: evenly around ring r. Square: the frame r + 1 cells from the centre, its padding cells in the centre
	Vector3 GetCellPosition(int pRing, int pCell, int pCells)
	{
		// For example, with 8 cells, cell 2 sits at angle π/2, giving x = radius and z = 0. The
		// radius grows by OrbOffsetCircular per ring.
		if (_Data.IsCircular)
		{
			float angle = pCell * Mathf.PI * 2 / pCells;
			float radius = GlobalStaticData.OrbCenterOffsetCircular + pRing * GlobalStaticData.OrbOffsetCircular;
			return new Vector3(Mathf.Sin(angle) * radius, 0, Mathf.Cos(angle) * radius);
		}

		// Ring r is the square frame of half-width r + 1 with side * 8 cells. They run along the
		// top edge left to right, then down the right edge, right to left along the bottom, and up
		// the left edge. For ring 0, cells 0, 2, 4 and 6 are the corners (-1,1), (1,1), (1,-1) and
		// (-1,-1).
		int side = pRing + 1;
		// Every ring has as many cells as the array is wide, so inner rings have extras. For
		// example, with 16 cells per ring, ring 0 sends cells 8 to 15 here.
		if (pCell >= side * 8)
		{
			return Vector3.zero;
		}

		int step = pCell % (side * 2);
		int x = -side;
		int z = -side + step;
		switch(pCell / (side * 2))
		{
			case 0:
			{
				x = -side + step;
				z = side;
				break;
			}
			case 1:
			{
				x = side;
				z = side - step;
				break;
			}
			case 2:
			{
				x = side - step;
				z = -side;
				break;
			}
		}
		return new Vector3(x * GlobalStaticData.OrbOffsetSquare.x, 0, z * GlobalStaticData.OrbOffsetSquare.z);
	}

	void SetGoals()
	{
		// Goal slots named "None" are dropped. A score goal (id 0) is always kept: if the level
		// lists none, one is put first with BronzeScore as its target.
		int[] ids = {_Data.GoalRuleId, _Data.GoalRuleId2, _Data.GoalRuleId3};
		int[] amounts = {_Data.GoalRuleAmount, _Data.GoalRuleAmount2, _Data.GoalRuleAmount3};

		for(int i = 0; i < ids.Length; i++)
		{
			if (GlobalStaticData.GoalRules[ids[i]] != "None")
			{
				_GoalIds.Add(ids[i]);
				_GoalAmounts.Add(amounts[i]);
			}
		}

		if (!_GoalIds.Contains(0))
		{
			_GoalIds.Insert(0, 0);
			_GoalAmounts.Insert(0, _Data.BronzeScore);
		}

		for(int i = 0; i < _GoalButtons.Length; i++)
		{
			if (i < _GoalIds.Count)
			{
				int modelId = 0;
				// Ids 1 to 11 are colour goals for colour id - 1, which needs that many colours in
				// ModelIds. All other goals use model 0.
				if (_GoalIds[i] >= 1 && _GoalIds[i] <= 11)
				{
					modelId = _Data.ModelIds[_GoalIds[i] - 1];
				}
				_GoalButtons[i].SetGoalID(_GoalIds[i], modelId, _Data.IsCircular);
			}
			else
			{
				// Buttons beyond the goal count are hidden. Goals beyond the button count still
				// count in AreGoalsMet but are not shown.
				_GoalButtons[i].gameObject.SetActive(false);
			}
		}
	}

	void PlacePreLevelBoosters()
	{
		// Each active pre-level booster (ids 4 to 6) is cleared and its saved counter drops by one
		// and is saved at once. Id 4 makes one tesla orb, 5 makes two lasers, and 6 makes a laser
		// and a bomb.
		for(int id = 4; id <= 6; id++)
		{
			if (GlobalStaticData.BoostersActive[id])
			{
				GlobalStaticData.BoostersActive[id] = false;
				SaveDataHandler.Data.BoosterCounters[id]--;
				SaveDataHandler.SaveSettings();

				if (id == 4)
				{
					TurnOrb(GetRandomNormalOrb(), ORBDATA.T);
				}
				else
				{
					TurnOrb(GetRandomNormalOrb(), ORBDATA.L);
					TurnOrb(GetRandomNormalOrb(), id == 5 ? ORBDATA.L : ORBDATA.B);
				}
			}
		}
	}

	GameOrb GetRandomNormalOrb()
	{
		List<GameOrb> orbs = new List<GameOrb>();
		foreach(GameOrb orb in _Orbs)
		{
			if (orb.Enabled && orb.Type == ORBDATA.N && !orb.IsPopping)
			{
				orbs.Add(orb);
			}
		}
		// Random.Range with int bounds excludes the maximum, so any candidate can be picked. An
		// empty list would make the indexer throw.
		return orbs[Random.Range(0, orbs.Count)];
	}

	void TurnOrb(GameOrb pOrb, ORBDATA pType)
	{
		FlipDirection dir = FlipDirection.Horizontal;
		if (Random.Range(0, 2) == 0)
		{
			dir = FlipDirection.Vertical;
		}
		// Keeps the orb's colour and model and scores nothing. The random direction picks a
		// laser's axis on square boards (see FireSpecial).
		pOrb.Pop(pOrb.ColorId, pOrb.ModelId, pType, dir, 0, true, pOrb.transform.position);
	}

	void Update()
	{
		// Nothing runs while the level is over or the menu is open, so the timer pauses too.
		if (IsLevelEnded || _MainMenu._IsMenuShown)
		{
			return;
		}

		// Time runs down even while rings turn or runs pop. The level cannot end until they
		// finish, because the end check comes after IsBusy.
		if (_Data.LimitRuleId == 1)
		{
			_TimeLeft = Mathf.Max(0, _TimeLeft - Time.deltaTime);
			UpdateHUD();
		}

		if (IsBusy())
		{
			return;
		}

		// Rule 0 ends at zero moves, rule 1 at zero time, and rule 2 as soon as every goal is met.
		// EndLevel then decides between win and loss from the goals.
		if ((_Data.LimitRuleId == 0 && _MovesLeft <= 0) || (_Data.LimitRuleId == 1 && _TimeLeft <= 0) || (_Data.LimitRuleId == 2 && AreGoalsMet()))
		{
			EndLevel();
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
			{
				GameOrb orb = hit.collider.GetComponent<GameOrb>();
				if (orb != null)
				{
					OrbTouched(orb);
				}
			}
		}
	}

	bool IsBusy()
	{
		for(int i = 0; i < _Rings.Length; i++)
		{
			if (_Rings[i]._IsFlipping)
			{
				return true;
			}
		}
		return _IsEvaluating;
	}

	void OrbTouched(GameOrb pOrb)
	{
		// A swap (booster 3) spans two clicks. The first click stores the orb, and a second click
		// on a different orb swaps their colours, costs a move and evaluates. Clicking the same
		// orb again does nothing.
		switch(_PendingBooster)
		{
			case 0:
			case 1:
			case 2:
			{
				TurnOrb(pOrb, _BoosterOrbTypes[_PendingBooster]);
				_PendingBooster = -1;
				break;
			}
			case 7:
			{
				_PendingBooster = -1;
				StartCoroutine(EvaluateSequence(pOrb, 0));
				break;
			}
			case 3:
			{
				if (_JumpOrb == null)
				{
					_JumpOrb = pOrb;
				}
				else if (pOrb != _JumpOrb)
				{
					// The colour is saved before _JumpOrb changes, and its model is looked up
					// again from ModelIds.
					int color = _JumpOrb.ColorId;
					_JumpOrb.SetMode(pOrb.ColorId, pOrb.ModelId);
					pOrb.SetMode(color, _Data.ModelIds[color]);
					_JumpOrb = null;
					_PendingBooster = -1;

					PlaceMove(true);
					StartCoroutine(EvaluateSequence(null, 0));
				}
				break;
			}
			default:
			{
				// The touched orb's ring turns. While flips remain (booster 11), the ring flips
				// 180 degrees and costs no move. Otherwise it rotates one step and costs a move:
				// 360 / cells degrees on circular boards (45 for 8 cells), or 90 on square ones.
				GameRing ring = _Rings[pOrb.DataPosition.x];
				if (_FlipsLeft > 0)
				{
					_FlipsLeft--;
					PlaceMove(false);
					ring.Flip(Vector3.right, 180);
				}
				else
				{
					PlaceMove(true);
					ring.Rotate(_Data.IsCircular ? 360f / _Orbs.GetLength(1) : 90);
				}
				break;
			}
		}
		UpdateHUD();
	}

	void PlaceMove(bool pUseMove)
	{
		// The first move of a level takes a life, saved at once. Dropping to exactly 4 lives
		// starts a 30-minute wait for the next one.
		if (!HasPlacedFirstMove)
		{
			HasPlacedFirstMove = true;
			SaveDataHandler.Data.Lives--;
			if (SaveDataHandler.Data.Lives == 4)
			{
				SaveDataHandler.Data.NextTimeTillLife = DateTime.Now.Add(new TimeSpan(0, 30, 0));
			}
			SaveDataHandler.SaveSettings();
		}

		// Moves are counted only under the move rule, and flips pass false.
		if (pUseMove && IsMoveRule)
		{
			_MovesLeft--;
		}
	}

	void RotateCompleted()
	{
		if (_Data.IsCircular)
		{
			foreach(GameOrb orb in _Orbs)
			{
				orb.CheckLaserOrbitRotation();
			}
		}
		StartCoroutine(EvaluateSequence(null, 0));
	}

	// Pops the runs (and pPopOrb), then reads the lines again until no run is left
	IEnumerator EvaluateSequence(GameOrb pPopOrb, float pDelay)
	{
		// Keeps IsBusy true through every wait until no runs remain, so no clicks and no level end
		// happen mid-cascade.
		_IsEvaluating = true;
		yield return new WaitForSeconds(pDelay);

		Dictionary<GameOrb, int> pops = new Dictionary<GameOrb, int>();
		if (pPopOrb != null)
		{
			// An orb popped by booster 7 scores 10 and pops even without a run. FindRuns skips
			// keys that already exist, so it keeps that value.
			pops.Add(pPopOrb, 10);
		}
		FindRuns(pops);

		while(pops.Count > 0)
		{
			PopOrbs(pops);
			// Waits half a second before reading the lines again. The popped orbs' new random
			// colours can form fresh runs, which start another round.
			yield return new WaitForSeconds(0.5f);

			pops.Clear();
			FindRuns(pops);
		}

		_IsEvaluating = false;
		UpdateHUD();
	}

	// Circular: [ring, slot]; square: [column, row], both from the orbs' positions
	Point GetBoardPoint(GameOrb pOrb)
	{
		// Uses the drawn position, so the result follows the ring's turns. Circular: the angle is
		// rounded to the nearest slot, so with 8 cells an angle of -π/2 gives -2, wrapped to 6.
		// Square: coordinates are shifted by the ring count, so 2 rings give 0 to 4.
		Vector3 pos = pOrb.transform.position;
		int rings = _Orbs.GetLength(0);
		if (_Data.IsCircular)
		{
			int cells = _Orbs.GetLength(1);
			int slot = (int)Mathf.Round(Mathf.Atan2(pos.x, pos.z) * cells / (Mathf.PI * 2));
			return new Point(pOrb.DataPosition.x, (slot + cells) % cells);
		}
		return new Point((int)Mathf.Round(pos.x / GlobalStaticData.OrbOffsetSquare.x) + rings, (int)Mathf.Round(pos.z / GlobalStaticData.OrbOffsetSquare.z) + rings);
	}

	List<GameOrb[]> GetLines()
	{
		int rings = _Orbs.GetLength(0);
		int width = rings * 2 + 1;
		// Disabled orbs are left out, leaving null gaps that break runs. Orbs that map to the same
		// cell, such as padding at the centre, overwrite each other and the last one stays.
		// Circular lines are spokes running outward across the rings; square lines are every row
		// and column.
		GameOrb[,] board = _Data.IsCircular ? new GameOrb[rings, _Orbs.GetLength(1)] : new GameOrb[width, width];
		foreach(GameOrb orb in _Orbs)
		{
			if (orb.Enabled)
			{
				Point p = GetBoardPoint(orb);
				board[p.x, p.y] = orb;
			}
		}

		List<GameOrb[]> lines = new List<GameOrb[]>();
		if (_Data.IsCircular)
		{
			for(int s = 0; s < board.GetLength(1); s++)
			{
				GameOrb[] line = new GameOrb[rings];
				for(int r = 0; r < rings; r++)
				{
					line[r] = board[r, s];
				}
				lines.Add(line);
			}
		}
		else
		{
			for(int a = 0; a < width; a++)
			{
				GameOrb[] row = new GameOrb[width];
				GameOrb[] column = new GameOrb[width];
				for(int b = 0; b < width; b++)
				{
					row[b] = board[b, a];
					column[b] = board[a, b];
				}
				lines.Add(row);
				lines.Add(column);
			}
		}
		return lines;
	}

	void FindRuns(Dictionary<GameOrb, int> pPops)
	{
		foreach(GameOrb[] line in GetLines())
		{
			int i = 0;
			while(i < line.Length)
			{
				int length = 1;
				// Counts how many following cells share line[i]'s colour. For example, colours A A
				// A B give length 3 at i = 0, and i jumps to 3. A null cell gives length 1 and is
				// skipped.
				while(line[i] != null && i + length < line.Length && line[i + length] != null && line[i + length].ColorId == line[i].ColorId)
				{
					length++;
				}

				if (line[i] != null && length >= 3)
				{
					if (length <= 5)
					{
						// A run is counted once for each line it lies in. Runs of 4 or more also
						// call ShowSheep.
						_Combos[length - 3]++;
					}
					if (length >= 4)
					{
						_MainMenu.ShowSheep();
					}
					for(int j = i; j < i + length; j++)
					{
						if (!pPops.ContainsKey(line[j]))
						{
							// Run orbs score 10 per cell beyond two: 10 for a run of 3, 20 for 4
							// and 30 for 5. An orb already listed keeps its first value, so
							// crossing runs do not add up.
							pPops.Add(line[j], 10 * (length - 2));
						}
					}
				}
				i += length;
			}
		}
	}

	void PopOrbs(Dictionary<GameOrb, int> pPops)
	{
		// The queue grows while it is walked, so a special caught by another special fires too.
		// Each target enters once, at 10 points, and normal orbs add nothing.
		List<GameOrb> queue = new List<GameOrb>(pPops.Keys);
		for(int i = 0; i < queue.Count; i++)
		{
			foreach(GameOrb target in FireSpecial(queue[i]))
			{
				if (!pPops.ContainsKey(target))
				{
					pPops.Add(target, 10);
					queue.Add(target);
				}
			}
		}

		foreach(KeyValuePair<GameOrb, int> pop in pPops)
		{
			GameOrb orb = pop.Key;
			// Counts the colour the orb had before the pop recolours it.
			_PoppedColors[orb.ColorId]++;
			_Score += pop.Value;

			int color = Random.Range(0, _Data.ModelIds.Length);
			// The orb is not destroyed: it is reused with a new random colour as a normal orb and
			// carries the points it earned.
			orb.Pop(color, _Data.ModelIds[color], ORBDATA.N, FlipDirection.Random, pop.Value, false, orb.transform.position + Vector3.up * 3);

			GameObject particle = GyroPoolManager.Instance.GetGyroParticle();
			particle.transform.position = orb.transform.position;
			// PoolParticle returns the particle to the pool after a second.
			StartCoroutine(PoolParticle(particle));
		}
		UpdateHUD();
	}

	// The orbs a popped special takes with it: laser its line, bomb the orbs next to it, tesla every orb of its colour
	List<GameOrb> FireSpecial(GameOrb pOrb)
	{
		List<GameOrb> targets = new List<GameOrb>();
		if (pOrb.Type == ORBDATA.N)
		{
			return targets;
		}

		// On circular boards a laser takes its whole ring; on square boards a vertical laser takes
		// its column and a horizontal one its row. A bomb takes the 3x3 block around it, with slot
		// distance wrapping on circular boards (slots 0 and 7 of 8 are 1 apart). A tesla takes
		// every enabled orb of its colour. The orb itself passes each test.
		Point p = GetBoardPoint(pOrb);
		int cells = _Orbs.GetLength(1);
		foreach(GameOrb orb in _Orbs)
		{
			if (orb.Enabled)
			{
				Point o = GetBoardPoint(orb);
				int dy = Mathf.Abs(o.y - p.y);
				if (_Data.IsCircular)
				{
					dy = Mathf.Min(dy, cells - dy);
				}

				if ((pOrb.Type == ORBDATA.L && ((_Data.IsCircular || pOrb.Direction == FlipDirection.Vertical) ? o.x == p.x : o.y == p.y))
					|| (pOrb.Type == ORBDATA.B && Mathf.Abs(o.x - p.x) <= 1 && dy <= 1)
					|| (pOrb.Type == ORBDATA.T && orb.ColorId == pOrb.ColorId))
				{
					targets.Add(orb);
				}
			}
		}

		// A circular laser effect sits at the centre. A square one sits on the orb, turned 90
		// degrees when vertical.
		if (pOrb.Type == ORBDATA.L)
		{
			LaserAnimation laser;
			if (_Data.IsCircular)
			{
				laser = GyroPoolManager.Instance.GetLaserCircularAnimation();
				laser.transform.position = Vector3.zero;
			}
			else
			{
				laser = GyroPoolManager.Instance.GetLaserAnimation();
				laser.transform.position = pOrb.transform.position;
				laser.transform.rotation = Quaternion.Euler(0, pOrb.Direction == FlipDirection.Vertical ? 90 : 0, 0);
			}
			laser.gameObject.SetActive(true);
			StartCoroutine(PoolLaser(laser, _Data.IsCircular));
		}
		return targets;
	}

	IEnumerator PoolParticle(GameObject pParticle)
	{
		yield return new WaitForSeconds(1);
		GyroPoolManager.Instance.PoolGyroParticle(pParticle);
	}

	/// <summary>
	/// Hides the effect before pooling it; the flag picks the pool it was taken from.
	/// </summary>
	IEnumerator PoolLaser(LaserAnimation pLaser, bool pCircular)
	{
		yield return new WaitForSeconds(1);
		pLaser.gameObject.SetActive(false);
		if (pCircular)
		{
			GyroPoolManager.Instance.PoolLaserCircularAnimation(pLaser);
		}
		else
		{
			GyroPoolManager.Instance.PoolLaserAnimation(pLaser);
		}
	}

	/// <summary>
	/// Sums the shield counts of enabled orbs, for goals with ids of 15 and above.
	/// </summary>
	int CountShields()
	{
		int shields = 0;
		foreach(GameOrb orb in _Orbs)
		{
			if (orb.Enabled)
			{
				shields += orb.ShieldCount;
			}
		}
		return shields;
	}

	int GetGoalProgress(int pIndex)
	{
		// Id 0 is the score, 1 to 11 the pops of colour id - 1, 12 to 14 the runs of length 3 to
		// 5, and higher ids the current shield count. For example, id 13 reads _Combos[1], the
		// runs of four.
		int id = _GoalIds[pIndex];
		if (id == 0)
		{
			return _Score;
		}
		if (id <= 11)
		{
			return _PoppedColors[id - 1];
		}
		if (id <= 14)
		{
			return _Combos[id - 12];
		}
		return CountShields();
	}

	bool IsGoalMet(int pIndex)
	{
		// Goal 16 ignores its amount and is met only when no shields remain.
		if (_GoalIds[pIndex] == 16)
		{
			return CountShields() == 0;
		}
		return GetGoalProgress(pIndex) >= _GoalAmounts[pIndex];
	}

	bool AreGoalsMet()
	{
		for(int i = 0; i < _GoalIds.Count; i++)
		{
			if (!IsGoalMet(i))
			{
				return false;
			}
		}
		return true;
	}

	void UpdateHUD()
	{
		_ScoreText.Text = _Score.ToString();
		if (_Data.LimitRuleId == 0)
		{
			_LimitText.Text = _MovesLeft.ToString();
		}
		else if (_Data.LimitRuleId == 1)
		{
			// Rounds up, so 0.2 seconds left still shows 1.
			_LimitText.Text = ((int)Math.Ceiling(_TimeLeft)).ToString();
		}
		else
		{
			_LimitText.Text = string.Empty;
		}

		for(int i = 0; i < _GoalIds.Count && i < _GoalButtons.Length; i++)
		{
			string count;
			if (_GoalIds[i] == 16)
			{
				count = CountShields().ToString();
			}
			else
			{
				// Progress is capped at the target, so 25 of 20 shows as 20/20.
				count = Mathf.Min(GetGoalProgress(i), _GoalAmounts[i]) + "/" + _GoalAmounts[i];
			}
			// The button pulses only when non-empty text changes, so the first fill is not
			// animated.
			if (_GoalButtons[i]._TextMesh.Text != string.Empty && _GoalButtons[i]._TextMesh.Text != count)
			{
				_GoalButtons[i].StartCoroutine("ScaleAnimation");
			}
			_GoalButtons[i].SetText(count);
			_GoalButtons[i].ToggleCompletion(IsGoalMet(i));
		}
	}

	public void BoosterUsed(int pBoosterId)
	{
		switch(pBoosterId)
		{
			// Ids 10 to 13 act at once. 10 adds moves, 12 adds time, 11 gives eight free flips,
			// and 13 recolours every enabled orb, keeping its type, then evaluates after half a
			// second. Any other id waits for the next orb click and clears a half-made swap.
			case 10:
			{
				_MovesLeft += 10;
				break;
			}
			case 12:
			{
				_TimeLeft += 30;
				break;
			}
			case 11:
			{
				_FlipsLeft += 8;
				break;
			}
			case 13:
			{
				foreach(GameOrb orb in _Orbs)
				{
					if (orb.Enabled)
					{
						int color = Random.Range(0, _Data.ModelIds.Length);
						orb.Pop(color, _Data.ModelIds[color], orb.Type, orb.Direction, 0, true, orb.transform.position);
					}
				}
				StartCoroutine(EvaluateSequence(null, 0.5f));
				break;
			}
			default:
			{
				_PendingBooster = pBoosterId;
				_JumpOrb = null;
				break;
			}
		}
		UpdateHUD();
	}

	void EndLevel()
	{
		IsLevelEnded = true;

		if (AreGoalsMet())
		{
			// A win earns at least one star. SilverScore and GoldScore are checked separately, and
			// the gold check comes last.
			int stars = 1;
			if (_Score >= _Data.SilverScore)
			{
				stars = 2;
			}
			if (_Score >= _Data.GoldScore)
			{
				stars = 3;
			}

			_MainMenu.IsLevelCompleted = true;
			int gained = SaveDataHandler.CheckLevelResult(_StaticLevelId, true, _Score, stars);
			// Gives back the life that the first move took.
			if (HasPlacedFirstMove)
			{
				SaveDataHandler.Data.Lives++;
			}

			_MainMenu._RewardManager.AddStars(gained, stars);
			SaveDataHandler.SaveSettings();
			_MainMenu.UpdatePostGameStars(stars);
			ShowPostGame(true, stars);
			_MainMenu.ShowRobotVictory();
		}
		else
		{
			_MainMenu.UpdatePostLevelContinuePrize(IsMoveRule);
			_MainMenu.ShowContainer(_MainMenu._PostGameContinueContainer, true);
		}
	}

	/// <summary>
	/// Gives 10 more moves or 30 more seconds, then clears IsLevelEnded so Update checks the limit
	/// again.
	/// </summary>
	public void ConfirmLevelContinue()
	{
		if (IsMoveRule)
		{
			_MovesLeft += 10;
		}
		else
		{
			_TimeLeft += 30;
		}
		IsLevelEnded = false;
		UpdateHUD();
		_MainMenu.ShowContainer(_MainMenu._MainContainer, false);
	}

	public void ConfirmLevelFailed()
	{
		SaveDataHandler.CheckLevelResult(_StaticLevelId, false, _Score, 0);
		SaveDataHandler.SaveSettings();

		_MainMenu.UpdatePostGameStars(0);
		ShowPostGame(false, 0);
		_MainMenu.HideRobot();
		_MainMenu.ShowFish();
	}

	void ShowPostGame(bool pCompleted, int pStars)
	{
		// The level number passed on is one-based.
		_MainMenu.UpdateFacebookPostStatus(pCompleted, pStars, _Score, _StaticLevelId + 1, LevelDataHandler.IsChallengeLevel);

		_MainMenu._PostGameTitle.Text = Translator.GetTranslation(pCompleted ? "#level_completed" : "#level_failed");
		_MainMenu._PostGameScore.Text = Translator.GetTranslation("#score") + ": " + _Score.ToString();
		_MainMenu._PostGameButton1Text.Text = Translator.GetTranslation("#retry");
		_MainMenu._PostGameButton2Text.Text = Translator.GetTranslation("#menu");

		_MainMenu.ShowContainer(_MainMenu._PostGameContainer, true);
	}
}

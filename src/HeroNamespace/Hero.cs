/*
 * Holds the hero's grid position, laser energy, capacity and insane-dig count, and carries out the
 * hero's side of a run. When the game starts it waits for the laser animation; GetLightningPath
 * then queues the cells of a shaft from row 0 down to row LaserEnergy, reshapes the cells around
 * it and moves the hero's grid position to the shaft bottom, while CreateDepthMeterLabels places
 * depth labels along it. FixedUpdate empties queued cells once the hero gets near them. During
 * digging it passes each dig to HeroCapacity, relays the full event, and switches animator
 * triggers and trail and glow effects.
 */
using UnityEngine;
using System;
using Gameplay;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;

namespace HeroNamespace
{
	public class Hero : MonoBehaviour
	{
		/// <summary>
		/// Subtracted from a cell's y by the phases and the laser descent to get the hero's resting
		/// y.
		/// </summary>
		public const float HeroVerticalShift = 0.5f;

		private GroundManager _groundManager;

		/// <summary>
		/// Raised through OnCapacityFull, which detaches from HeroCapacity first, so it fires once
		/// per InitDigging.
		/// </summary>
		public Action CapacityFullEvent = () => { };

		public HeroCapacity HeroCapacityControll { get; set; }

		public Position position;

		private int _insaneDigsCount;

		public int LaserEnergy { get; set; }

		public float Capacity { get; set; }

		public bool InsaneMode { get; set; }

		/// <summary>
		/// Row -1, the starting row, gives depth 0.
		/// </summary>
		public int Depth
		{
			get
			{
				return position.row + 1;
			}
		}

		private Animator _animator;

		public Transform trailParticle;

		public Transform glowLeft;
		public Transform glowRight;

		private List<Transform> _laserRemovingCells;

		private List<Transform> _removingDepthLabelsList;

		private GameObject _tutorial;

		private void Awake()
		{
			AddListeners();

			_animator = GetComponent<Animator>();
			_removingDepthLabelsList = new List<Transform>();
		}

		/// <summary>
		/// Start column 5 and row -1 are set here, not in Awake.
		/// </summary>
		private void Start()
		{
			position = GetComponent<Position>();
			position.row = -1;
			position.col = 5;
		}

		/// <summary>
		/// Double earnings gives 1000 insane digs and wins over Insane, which gives 4; when neither
		/// applies the count is left as it was.
		/// </summary>
		public void InitEnergy(int energy, GaugeHit gaugeHitType, bool doubleEarningsMode)
		{
			LaserEnergy = energy;
			InsaneMode = gaugeHitType.Equals(GaugeHit.Insane);
			if (InsaneMode || doubleEarningsMode)
			{
				_insaneDigsCount = doubleEarningsMode ? 1000 : 4;
			}
		}

		public void InitDigging()
		{
			HeroCapacityControll = UINamespace.GameUIManager.Instance.GetHeroCapacityController();
			HeroCapacityControll.Init(Capacity);

			HeroCapacityControll.CapacityFullEvent += OnCapacityFull;
			UINamespace.GameUIManager.Instance.TopBar.Init(GameController.Instance.CurrentZone.Depth);
		}

		public void HeroStopped()
		{
			if (ShouldShowTutorial())
			{
				ShowTutorial();
			}
		}

		private void RemoveHeroGaugeListeners()
		{
			HeroCapacityControll.CapacityFullEvent -= OnCapacityFull;
		}

		private void OnCapacityFull()
		{
			RemoveHeroGaugeListeners();
			CapacityFullEvent();
		}

		private void FixedUpdate()
		{
			CleanLaserBurnedCell();
		}

		private void InitGroundManager()
		{
			_groundManager = GameManager.Instance.Ground;
		}

		private void AddListeners()
		{
			GameController.Instance.GameStarted += OnGameStarted;
		}

		private void RemoveListeners()
		{
			GameController.Instance.GameStarted -= OnGameStarted;
		}

		private void OnGameStarted()
		{
			Laser.Instance.AnimationStartedEvent += OnLaserAnimationStarted;
			InitGroundManager();
		}

		private bool ShouldShowTutorial()
		{
			// The tutorial appears until it has been hidden four times; HideTutorial counts a
			// showing only when an instance exists.
			return Profile.GameState.Instance.CommonStates.GetTutorialShownCount() < 4;
		}

		private void ShowTutorial()
		{
			_tutorial = Instantiate(Resources.Load("Prefabs/Tutorial"), Camera.main.transform.Find("TutorialContainer")) as GameObject;
			_tutorial.transform.localPosition = Vector3.zero;
		}

		public void HideTutorial()
		{
			if (_tutorial != null)
			{
				Profile.GameState.Instance.CommonStates.IncrementTutorialShownCount();
				Destroy(_tutorial);
			}
		}

		private void OnLaserAnimationStarted()
		{
			Laser.Instance.AnimationStartedEvent -= OnLaserAnimationStarted;

			GetLightningPath();
			CreateDepthMeterLabels();
		}

		private void CleanLaserBurnedCell()
		{
			if (_laserRemovingCells != null)
			{
				// Matches are collected first and removed afterwards, since removing from a List
				// while a foreach walks it throws.
				var emptyCells = new List<Transform>();

				foreach (var cell in _laserRemovingCells)
				{
					// A queued cell is emptied once it lies no more than 7 units below the hero's
					// y, so the shaft opens just ahead of the descending hero.
					if ((transform.position.y - cell.position.y) <= 7)
					{
						emptyCells.Add(cell);
						cell.GetComponent<Cell>().cellInfo.CellType = Config.CellType.Empty;
					}
				}

				foreach (var cell in emptyCells)
				{
					_laserRemovingCells.Remove(cell);
				}
			}
		}

		/// <summary>
		/// Shapes the soil around the shaft row i. The shaft is two cells wide on even rows (col-1
		/// and col) and one cell on odd rows (col-1), and on odd rows the cells either side become
		/// vertical halves. At the bottom row depth the row below is shaped too: with col 5 and
		/// depth 3, row 3 cells 3 and 5 become halves and row 4 cells 4 and 5 become bottom halves.
		/// </summary>
		private void ReplaceCells(int i, int depth)
		{
			var col = position.col;
			var col1 = col - 1;
			var col2 = col;

			if (i % 2 == 0)
			{
				if (i == depth)
				{
					ReplaceThreeQuarterCell(col1 - 1, col1 + 1, i + 1);
					ReplaceBottomCell(col1, i + 1);
				}
			}
			else
			{
				ReplaceNeighbourCell(col1 - 1, col1 + 1, i);
				if (i == depth)
				{
					ReplaceBottomCell(col1, i + 1);
					ReplaceBottomCell(col2, i + 1);
				}
			}
		}

		private void ReplaceNeighbourCell(int col1, int col2, int row)
		{
			var leftNeighbourCell = _groundManager.GetCellAt(col1, row).GetComponent<Cell>();
			leftNeighbourCell.cellInfo.CellType = Config.CellType.Soil_VHalf_Left;
			leftNeighbourCell.RemoveCore();

			var rightNeighbourCell = _groundManager.GetCellAt(col2, row).GetComponent<Cell>();
			rightNeighbourCell.cellInfo.CellType = Config.CellType.Soil_VHalf_Right;
			rightNeighbourCell.RemoveCore();
		}

		private void ReplaceThreeQuarterCell(int col1, int col2, int row)
		{
			var leftCell = _groundManager.GetCellAt(col1, row).GetComponent<Cell>();
			leftCell.cellInfo.CellType = Config.CellType.Soil_3Quarter_Left;
			leftCell.RemoveCore();

			var rightCell = _groundManager.GetCellAt(col2, row).GetComponent<Cell>();
			rightCell.cellInfo.CellType = Config.CellType.Soil_3Quarter_Right;
			rightCell.RemoveCore();
		}

		private void ReplaceBottomCell(int col1, int row)
		{
			var cell = _groundManager.GetCellAt(col1, row).GetComponent<Cell>();
			cell.cellInfo.CellType = Config.CellType.Soil_HHalf_Bottom;
			cell.RemoveCore();
		}

		/// <summary>
		/// Loops from 0 to LaserEnergy inclusive, so the shaft spans LaserEnergy+1 rows; with
		/// LaserEnergy 4 that is rows 0 to 4.
		/// </summary>
		private void GetLightningPath()
		{
			_laserRemovingCells = new List<Transform>();

			for (var i = 0; i <= LaserEnergy; i++)
			{
				var col = position.col;
				var col1 = col - 1;
				var col2 = col;

				if (i % 2 == 0)
				{
					Transform cellTransform1 = _groundManager.GetCellAt(col1, i);
					Transform cellTransform2 = _groundManager.GetCellAt(col2, i);

					_laserRemovingCells.Add(cellTransform1);
					_laserRemovingCells.Add(cellTransform2);
				}
				else
				{
					Transform cellTransform = _groundManager.GetCellAt(col1, i);
					_laserRemovingCells.Add(cellTransform);
				}

				ReplaceCells(i, LaserEnergy);

			}

			// The grid position jumps to the shaft bottom at once, while the hero's transform is
			// still moved there by tweens.
			position.col = position.col - 1;
			position.row = LaserEnergy;
		}


		/// <summary>
		/// Labels go on every other row, counting down from LaserEnergy+1 to 1; with LaserEnergy 4
		/// they sit at rows 5, 3 and 1, and the deepest one gets the arrow. The meter panel is then
		/// shown on alternate labels, starting with the first.
		/// </summary>
		private void CreateDepthMeterLabels()
		{
			var shiftLeft = false;
			var isNumLabelShow = false;
			var shiftClear = 1;

			// The loop runs at least once when LaserEnergy is zero or more, so First below has a
			// label to read.
			for (var i = LaserEnergy + shiftClear; i >= shiftClear; i--)
			{
				shiftLeft = !shiftLeft;

				if (shiftLeft)
				{
					var labelPrefab = Instantiate(Resources.Load("Prefabs/DepthMeterLabel")) as GameObject;
					_removingDepthLabelsList.Add(labelPrefab.transform);

					var cell = _groundManager.GetCellAt(0, i).position;

					labelPrefab.transform.position = new Vector3(
					  1.7551f,
					  cell.y,
					  -0.52f
					  );

					labelPrefab.GetComponent<DepthMeterLabelManager>().Init(Math.Abs(i));
				}
			}

			for (var i = 0; i <= _removingDepthLabelsList.Count - 1; i++)
			{
				isNumLabelShow = !isNumLabelShow;
				_removingDepthLabelsList[i].GetComponent<DepthMeterLabelManager>().ShowMeterPanel(isNumLabelShow);
			}

			_removingDepthLabelsList.First().GetComponent<DepthMeterLabelManager>().ShowArrowIcon();
		}

		public void RemoveDepthMeterLabels()
		{
			// Labels are destroyed 1.5 seconds after the call.
			DOVirtual.DelayedCall(1.5f, () =>
			{
				foreach (var label in _removingDepthLabelsList)
				{
					Destroy(label.gameObject);
				}
			}).Play();
		}

		private void OnDestroy()
		{
			RemoveListeners();
			transform.DOKill();
		}

		public void SetIdleAnimation()
		{
			_animator.SetTrigger("Idle");
		}

		public void InitHeroDiggingAnimation(Direction moveDirection)
		{
			_animator.SetTrigger(moveDirection == Direction.Left ? "Left" : "Right");

			ChangeHeroTrailDirection(moveDirection);
		}


		public void StartInsaneAnimationIfNeeded()
		{
			if (_insaneDigsCount > 0)
			{
				trailParticle.gameObject.SetActive(true);
			}
		}

		private void StopInsaneAnimation()
		{
			trailParticle.gameObject.SetActive(false);
			glowLeft.gameObject.SetActive(false);
			glowRight.gameObject.SetActive(false);
		}

		/// <summary>
		/// Each call spends one insane dig; with a count of 4 the first four calls show the trail,
		/// mirrored by x scale and with the glow on the facing side, and the fifth turns all
		/// effects off.
		/// </summary>
		private void ChangeHeroTrailDirection(Direction moveDirection)
		{
			if (_insaneDigsCount > 0)
			{
				_insaneDigsCount--;

				if (moveDirection == Direction.Left)
				{
					trailParticle.localScale = new Vector3(1, 1, 1);
					glowLeft.gameObject.SetActive(true);
					glowRight.gameObject.SetActive(false);
				}
				else
				{
					trailParticle.localScale = new Vector3(-1, 1, 1);
					glowLeft.gameObject.SetActive(false);
					glowRight.gameObject.SetActive(true);
				}
			}
			else
			{
				StopInsaneAnimation();
			}
		}

		public void DigDone()
		{
			HeroCapacityControll.IncrementCurrentCapacity();
		}

		public void DiggingFinished()
		{
			RemoveDepthMeterLabels();
			SetIdleAnimation();
			StopInsaneAnimation();
		}
	}
}

/*
 * Runs one accelerated dig: it clears a diagonal run of cells below the hero in the input
 * direction at once, moves the hero to the last of them and hands control back to the digging
 * manager. Start resolves the direction, GetNextCell picks the cells, StartDigAnimation clears
 * them, and CellCleaned counts a single dig and starts the move. The move's completion updates the
 * hero's grid position, restores the base cell, marks the phase over and calls Finish. The run
 * covers three cells while _isFirstDig is set and two afterwards.
 */
using HeroNamespace;
using InputManager = Welnora.InputManager;
using DG.Tweening;
using UnityEngine;

namespace Gameplay
{
	public class InsaneDiggingPhase: DiggingPhaseBase
	{
		/// <summary>
		/// Tween length in seconds for the whole diagonal jump.
		/// </summary>
		private const float MovingDuration = 0.2f;

		private Cell _firstCell;
		private Cell _secondCell;
		private Cell _thirdCell;

		public InsaneDiggingPhase() : base(true)
		{
		}

		public override void Start(InputManager.InputType inputType)
		{
			IsPhaseOver = false;

			// Any input other than Right is treated as Left.
			_moveDirection = inputType == InputManager.InputType.Right ? Direction.Right : Direction.Left;

			GetNextCell();
			_hero.InitHeroDiggingAnimation(_moveDirection);
			StartDigAnimation();
		}

		private void StartDigAnimation()
		{
			_firstCell.InstantlyCleanCell(true, 0f);
			_secondCell.InstantlyCleanCell(true, 0.1f);

			if (_thirdCell)
			{
				_thirdCell.InstantlyCleanCell(false, 0f);
			}

			RemoveBaseCell();
			CellCleaned();
		}

		private void RemoveBaseCell()
		{
			_groundManager.RemoveBaseCell();
		}

		private void GetNextCell()
		{
			// At row -1, the hero's starting row, the first cell is taken from row 0, one column
			// to the left for a Left move and in the same column for a Right move.
			if (_hero.position.row == -1)
			{
				_firstCell = (_moveDirection == Direction.Left ? _groundManager.GetCellAt(_hero.position.col - 1, _hero.position.row + 1).GetComponent<Cell>() : _groundManager.GetCellAt(_hero.position.col, _hero.position.row + 1).GetComponent<Cell>());
			}
			else if (_isFirstDig && _hero.position.row % 2 == 0)
			{
				_firstCell = _groundManager.GetCellUnderRight(_hero.position.col, _hero.position.row).GetComponent<Cell>();
			}
			else
			{
				_firstCell = _moveDirection == Direction.Left ? _groundManager.GetCellUnderLeft(_hero.position.col, _hero.position.row).GetComponent<Cell>() : _groundManager.GetCellUnderRight(_hero.position.col, _hero.position.row).GetComponent<Cell>();
			}

			// The second and third cells each step one more diagonal in the chosen direction from
			// the cell before.
			_secondCell = _moveDirection == Direction.Left ? _groundManager.GetCellUnderLeft(_firstCell.Col, _firstCell.Row).GetComponent<Cell>() : _groundManager.GetCellUnderRight(_firstCell.Col, _firstCell.Row).GetComponent<Cell>();

			if (_isFirstDig)
			{
				_thirdCell = _moveDirection == Direction.Left ? _groundManager.GetCellUnderLeft(_secondCell.Col, _secondCell.Row).GetComponent<Cell>() : _groundManager.GetCellUnderRight(_secondCell.Col, _secondCell.Row).GetComponent<Cell>();
			}
			else
			{
				_thirdCell = null;
			}

			// Cleared here, so every later call picks only two cells.
			_isFirstDig = false;
		}

		private void CellCleaned()
		{
			_hero.DigDone();

			MoveToNextCell();
		}

		private void MoveToNextCell()
		{
			// The hero lands on the deepest cell picked: the third when one exists, otherwise the
			// second.
			Cell nextCell = _thirdCell ? _thirdCell : _secondCell;

			var nextCellPosition = nextCell.transform.position;
			var newPosition = new Vector3(nextCellPosition.x, nextCellPosition.y - Hero.HeroVerticalShift, _hero.transform.position.z);

			// AddCells is called twice, once for each extra row the jump covers beyond a single
			// step.
			_diggingManager.AddCells(_moveDirection);
			_diggingManager.AddCells(_moveDirection);

			_hero.transform
				.DOMove(newPosition, MovingDuration)
				.OnComplete(() =>
				{
					UpdateHeroRowsAndColumns(nextCell);
					GenerateBaseCell();
					IsPhaseOver = true;
					_diggingManager.Finish();
				}).Play();
		}
	}
}

/*
 * Moves the hero down through empty cells one step at a time until no move is left, then reports
 * back to the digging manager. Start looks at the cells below, below-left and below-right of the
 * hero and picks a straight drop, a left slide or a right slide. Each move tweens the hero to the
 * chosen cell, and the tween's completion updates the hero's row and column and calls Start again,
 * so the phase loops through animation callbacks rather than a loop. _wasDrop records whether any
 * move happened in the run, is passed to DroppingPhaseFinished and is then cleared for the next
 * run.
 */
using UnityEngine;
using DG.Tweening;
using HeroNamespace;
using Welnora;

namespace Gameplay
{
	public class DroppingPhase
	{
		/// <summary>
		/// Tween length in seconds for one cell of drop or slide.
		/// </summary>
		private const float MovingDuration = 0.15f;

		public bool IsPhaseOver { get; set; }

		private readonly DiggingManager _diggingManager;

		private readonly Hero _hero;
		private readonly GroundManager _groundManager;

		private Cell _nextCell;
		private bool _wasDrop;


		public DroppingPhase(DiggingManager diggingManager)
		{
			// The phase counts as over until Start is called.
			IsPhaseOver = true;

			_diggingManager = diggingManager;
			_groundManager = _diggingManager.GroundManager;
			_hero = _diggingManager.Hero;
		}

		public void Start()
		{
			IsPhaseOver = false;

			var lowerCell = _groundManager.GetCellUnder(_hero.position.col, _hero.position.row).GetComponent<Cell>();
			var lowerLeftCell = _groundManager.GetCellUnderLeft(_hero.position.col, _hero.position.row).GetComponent<Cell>();
			var lowerRightCell = _groundManager.GetCellUnderRight(_hero.position.col, _hero.position.row).GetComponent<Cell>();

			// A straight drop needs the cell below empty and at least one diagonal below empty
			// too; with the cell below empty but both diagonals filled, neither slide branch
			// matches and the phase ends.
			if (lowerCell.cellInfo.CellType.Equals(Config.CellType.Empty))
			{
				if (lowerLeftCell.cellInfo.CellType.Equals(Config.CellType.Empty) || lowerRightCell.cellInfo.CellType.Equals(Config.CellType.Empty))
				{
					_nextCell = lowerCell;
					DropHeroDown();

					return;
				}
			}

			if (lowerLeftCell.cellInfo.CellType.Equals(Config.CellType.Empty))
			{
				_nextCell = lowerLeftCell;
				SlideHeroLeft();
			}
			else if (lowerRightCell.cellInfo.CellType.Equals(Config.CellType.Empty))
			{
				_nextCell = lowerRightCell;
				SlideHeroRight();
			}
			else
			{
				IsPhaseOver = true;
				_diggingManager.DroppingPhaseFinished(_wasDrop);
				_wasDrop = false;
			}
		}

		private void SlideHeroRight()
		{
			RemoveBaseCell();
			MoveToNextCell(Direction.Right);
		}

		private void SlideHeroLeft()
		{
			RemoveBaseCell();
			MoveToNextCell(Direction.Left);
		}

		private void DropHeroDown()
		{
			RemoveBaseCell();
			MoveToNextCell(Direction.Down);
		}

		private void MoveToNextCell(Direction moveDirection)
		{
			var nextCellPosition = _nextCell.transform.position;
			// The hero stands half a unit below the cell centre.
			var newPosition = new Vector3(nextCellPosition.x, nextCellPosition.y - Hero.HeroVerticalShift, _hero.transform.position.z);

			// The grid is extended in the move direction before the tween starts, not when it
			// ends.
			_diggingManager.AddCells(moveDirection);

			_hero.transform
				.DOMove(newPosition, MovingDuration)
				.OnComplete(() =>
					{
						_wasDrop = true;

						// Row and column change only after the tween, so the recursive Start reads
						// the cells around the cell just reached.
						UpdateHeroRowAndColumn();
						Start();
					}).Play();
		}

		private void UpdateHeroRowAndColumn()
		{
			_hero.position.row = _nextCell.Row;
			_hero.position.col = _nextCell.Col;
		}

		private void RemoveBaseCell()
		{
			_groundManager.RemoveBaseCell();
		}

		private void GenerateBaseCell()
		{
			_groundManager.GenerateBaseCell(_hero.position.col, _hero.position.row);
		}
	}
}

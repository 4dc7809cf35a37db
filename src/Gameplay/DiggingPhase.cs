/*
 * Plays one normal dig turn. It picks the cell diagonally below the hero in the chosen direction
 * and clears it at once. The hero then tweens onto it over 0.15 s, after which its grid position
 * is updated, the base cell is regenerated and control returns to DiggingManager.Finish.
 */
using HeroNamespace;
using DG.Tweening;
using Welnora.InputManager;
using UnityEngine;

namespace Gameplay
{
    public class DiggingPhase : DiggingPhaseBase
    {
        private Cell _nextCell;

        const float MovingDuration = 0.15f;

        public DiggingPhase(bool isFirstDig = true) : base(isFirstDig)
        {
        }

        public override void Start(InputType inputType)
        {
            IsPhaseOver = false;
            // Any input other than Left digs right.
            _moveDirection = inputType == InputType.Left ? Direction.Left : Direction.Right;
            GetNextCell();
            _hero.InitHeroDiggingAnimation(_moveDirection);
            StartDigAnimation();
        }

        private void StartDigAnimation()
        {
            _nextCell.InstantlyCleanCell(true, 0f);
            RemoveBaseCell();
            CellCleaned();
        }

        void GetNextCell()
        {
            // Row -1 is above the grid: the target is in row 0, at col-1 for left or the same col
            // for right.
            if (_hero.position.row == -1) // first row
            {
                _nextCell = _moveDirection == Direction.Left
                    ? _groundManager.GetCellAt(_hero.position.col - 1, _hero.position.row + 1).GetComponent<Cell>()
                    : _groundManager.GetCellAt(_hero.position.col, _hero.position.row + 1).GetComponent<Cell>();
            }
            else if (_isFirstDig && _hero.position.row % 2 == 0)
            {
                // On a first dig from an even row, the lower-right cell is used whatever direction
                // was chosen.
                _nextCell = _groundManager
                    .GetCellUnderRight(_hero.position.col, _hero.position.row)
                    .GetComponent<Cell>();
            }
            else
            {
                _nextCell = _moveDirection == Direction.Left
                    ? _groundManager
                        .GetCellUnderLeft(_hero.position.col, _hero.position.row)
                        .GetComponent<Cell>()
                    : _groundManager
                        .GetCellUnderRight(_hero.position.col, _hero.position.row)
                        .GetComponent<Cell>();
            }

            // After the first lookup, every later lookup follows the chosen direction.
            _isFirstDig = false;
        }

        void CellCleaned()
        {
            _hero.DigDone();
            MoveToNextCell();
        }

        void MoveToNextCell()
        {
            var position = _nextCell.transform.position;
            // The hero sits HeroVerticalShift below the cell's position and keeps its own z.
            var heroPosition = new Vector3(position.x, position.y - Hero.HeroVerticalShift, _hero.transform.position.z);
            _diggingManager.AddCells(_moveDirection);
            _hero.transform
                .DOMove(heroPosition, MovingDuration)
                .OnComplete(() =>
                {
                    // GenerateBaseCell reads _hero.position, so the position must be updated
                    // first. IsPhaseOver is set before Finish, so the dropping phase sees the dig
                    // as done.
                    UpdateHeroRowsAndColumns(_nextCell);
                    GenerateBaseCell();
                    IsPhaseOver = true;
                    _diggingManager.Finish();
                })
                .Play();
        }
    }
}

/*
 * Shared state for digging-turn variants. Hero, ground and manager are captured from
 * DiggingManager.Instance at construction, so a phase must be built after DiggingManager.Init.
 * IsPhaseOver starts true, and DiggingPhase sets it false while running.
 */
using HeroNamespace;
using Welnora.InputManager;
using UnityEngine;

namespace Gameplay
{
    public abstract class DiggingPhaseBase
    {
        protected readonly Hero _hero;
        protected readonly DiggingManager _diggingManager;
        protected readonly GroundManager _groundManager;
        protected bool _isFirstDig;
        protected Direction _moveDirection = Direction.Left; // default initial value
        public bool IsPhaseOver { get; set; }

        protected DiggingPhaseBase(bool isFirstDig = true)
        {
            IsPhaseOver = true;
            _isFirstDig = isFirstDig;
            _diggingManager = DiggingManager.Instance;
            _hero = _diggingManager.Hero;
            _groundManager = _diggingManager.GroundManager;
        }

        public abstract void Start(InputType inputType);

        protected void GenerateBaseCell()
        {
            // Uses the hero's current grid position, so call it after UpdateHeroRowsAndColumns.
            _groundManager.GenerateBaseCell(_hero.position.col, _hero.position.row);
        }

        protected void RemoveBaseCell()
        {
            _groundManager.RemoveBaseCell();
        }

        /// <summary>
        /// Copies the cell's Row and Col into the hero's grid position.
        /// </summary>
        protected void UpdateHeroRowsAndColumns(Cell cell)
        {
            _hero.position.row = cell.Row;
            _hero.position.col = cell.Col;
        }
    }
}

/*
 * Chooses an auto-dig direction from the two cells diagonally below the hero. A TNT side wins;
 * otherwise any non-empty side is a candidate, and with no candidates both sides are. The result
 * is a uniform random pick among the candidates.
 */
using System.Collections.Generic;
using HeroNamespace;
using Welnora.InputManager;
using UnityEngine;

namespace Gameplay
{
    class InputDirectionSelector
    {
        private readonly GroundManager _groundManager;
        private readonly Hero _hero;

        public InputDirectionSelector(GroundManager groundManager, Hero hero)
        {
            this._groundManager = groundManager;
            this._hero = hero;
        }

        public InputType GetInputDirection()
        {
            var cellUnderLeft = _groundManager
                .GetCellUnderLeft(_hero.position.col, _hero.position.row)
                .GetComponent<Cell>();

            var cellUnderRight = _groundManager
                .GetCellUnderRight(_hero.position.col, _hero.position.row)
                .GetComponent<Cell>();

            var possibleInputs = new List<InputType>();

            // If both sides hold TNT, left wins, because the right check sits in the else.
            if (cellUnderLeft.core.Equals(CellCore.Tnt))
            {
                possibleInputs.Add(InputType.Left);
            }
            else if (cellUnderRight.core.Equals(CellCore.Tnt))
            {
                possibleInputs.Add(InputType.Right);
            }
            else
            {
                if (!cellUnderLeft.core.Equals(CellCore.Empty))
                {
                    possibleInputs.Add(InputType.Left);
                }

                if (!cellUnderRight.core.Equals(CellCore.Empty))
                {
                    possibleInputs.Add(InputType.Right);
                }
            }

            // Both cells below are empty: fall back to a coin flip.
            if (possibleInputs.Count == 0)
            {
                possibleInputs.Add(InputType.Left);
                possibleInputs.Add(InputType.Right);
            }

            // The int overload of Random.Range excludes the maximum, so the index stays within
            // 0..Count-1.
            return possibleInputs[Random.Range(0, possibleInputs.Count)];
        }
    }
}

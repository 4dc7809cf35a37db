/*
 * Runs the dig loop of one run. Each turn a digging phase moves the hero one cell and then a
 * dropping phase runs. DroppingPhaseFinished then waits for input, picks a direction itself in
 * auto-dig mode, or ends the run. Init must run before any phase is built, because phases read
 * Hero and GroundManager through the static Instance set in Awake. The run ends when the cell
 * under the hero is Rock or when the hero reports full capacity. Grid growth is held back by
 * countdown counters.
 */
using DG.Tweening;
using HeroNamespace;
using Welnora.InputManager;
using UnityEngine;

namespace Gameplay
{
    public class DiggingManager : MonoBehaviour
    {
        private GroundManager _groundManager;
        private Hero _hero;
        /// <summary>
        /// Countdown counters: each growth call decrements its counter until it reaches zero, then
        /// adds a column or line. The side counters reset to 1 after adding, while the bottom
        /// counter stays at 0.
        /// </summary>
        private int _startAddingToRight;
        private int _startAddingToLeft;
        private int _startAddingToBottom;
        /// <summary>
        /// Set by reaching rock or by full capacity, and only cleared by Init, since
        /// DroppingPhaseFinished ORs into it.
        /// </summary>
        private bool _isGameOver;
        private DiggingPhaseBase _diggingPhase;
        private DroppingPhase _droppingPhase;
        /// <summary>
        /// When true, the next direction comes from InputDirectionSelector instead of a player
        /// input.
        /// </summary>
        private bool _autoDig;
        private InputDirectionSelector _inputDirectionSelector;

        public static DiggingManager Instance { get; set; }
        private int StartAddingToRight
        {
            get => _startAddingToRight;
            set => _startAddingToRight = value;
        }

        private int StartAddingToLeft
        {
            get => _startAddingToLeft;
            set => _startAddingToLeft = value;
        }

        private int StartAddingToBottom
        {
            get => _startAddingToBottom;
            set => _startAddingToBottom = value;
        }

        public Hero Hero => _hero;

        public GroundManager GroundManager => _groundManager;
        /// <summary>
        /// Turns still to be played with InsaneDiggingPhase; StartDiggingPhase decrements it once
        /// per turn.
        /// </summary>
        public int InsaneDigsCount { get; set; }

        private void Awake()
        {
            Instance = this;
        }

        public void Init()
        {
            _isGameOver = false;
            _hero = GameManager.Instance.Hero;
            _hero.CapacityFullEvent += OnCapacityFull;
            _hero.InitDigging();
            _groundManager = GameObject.Find("Ground").GetComponent<GroundManager>();
            _startAddingToRight = 1;
            _startAddingToLeft = 1;
            // The first 12 AddBottomCells calls only count down; after that every call adds a
            // line.
            _startAddingToBottom = 12;
            // Null makes InitDiggingPhase build a first-dig DiggingPhase on the first turn.
            _diggingPhase = null;
            _droppingPhase = new DroppingPhase(this);
            _hero.SetIdleAnimation();
            _autoDig = false;
            _inputDirectionSelector = new InputDirectionSelector(_groundManager, _hero);
        }

        public void StartAutoDig()
        {
            RemoveInputListeners();
            _autoDig = true;

            // Starts a turn at once only when nothing is running; otherwise DroppingPhaseFinished
            // sees _autoDig when the current turn ends.
            if (_diggingPhase == null || _diggingPhase.IsPhaseOver)
            {
                if (_droppingPhase.IsPhaseOver)
                {
                    StartDiggingPhase(_inputDirectionSelector.GetInputDirection());
                }
            }
        }

        public void AddInputListeners()
        {
            InputManager.Instance.InputEvent += OnInput;
        }

        private void RemoveInputListeners()
        {
            InputManager.Instance.InputEvent -= OnInput;
        }

        private void OnInput(InputType inputType)
        {
            // One input per turn: the listener is removed before the phase starts and re-added in
            // DroppingPhaseFinished.
            RemoveInputListeners();
            StartDiggingPhase(inputType);
        }

        /// <summary>
        /// Insane digging is used only while its count is positive, replacing a normal phase. When
        /// the count reaches zero, an insane phase is replaced with a normal phase that is not a
        /// first dig. Otherwise the existing phase object is reused.
        /// </summary>
        private void InitDiggingPhase()
        {
            // Example: count 2 creates an insane phase and drops to 1, the next turn reuses it and
            // drops to 0, and the turn after that gets DiggingPhase(false).
            if (InsaneDigsCount > 0 && !(_diggingPhase is InsaneDiggingPhase))
            {
                _diggingPhase = new InsaneDiggingPhase();
            }
            else if (InsaneDigsCount == 0)
            {
                if (_diggingPhase == null)
                {
                    _diggingPhase = new DiggingPhase(true);
                }
                else if (_diggingPhase is InsaneDiggingPhase)
                {
                    _diggingPhase = new DiggingPhase(false);
                }
            }
        }

        public void Finish()
        {
            StartDroppingPhase();
        }

        public void DroppingPhaseFinished(bool wasDrop)
        {
            // Reaching a Rock cell ends the run even when capacity isn't full.
            var heroReachedZoneEnd = DidHeroReachZoneEnd();
            _isGameOver = heroReachedZoneEnd || _isGameOver;
            
            if (wasDrop && !heroReachedZoneEnd)
            {
                _groundManager.GenerateBaseCell(_hero.position.col, _hero.position.row);
            }
            
            if (!_isGameOver)
            {
                if (!_autoDig)
                {
                    AddInputListeners();
                }
                else
                {
                    StartDiggingPhase(_inputDirectionSelector.GetInputDirection());
                }
            }
            else
            {
                // Game over: the controller is told whether rock was reached, and the score label
                // is shown at the y of the cell under the hero. The hero is then released, so
                // anything that touches _hero needs Init again.
                GameController.Instance.DiggingFinished(heroReachedZoneEnd);
                
                GameManager.Instance.scoreLabelManager.ShowLabel(new Vector3(0, GetHeroPosition(), 0), 
                    _hero.Depth);
                _hero.DiggingFinished();
                _hero = null;
            }
        }

        private bool DidHeroReachZoneEnd()
        {
            return _groundManager
                .GetCellAt(_hero.position.col, _hero.position.row + 1)
                .GetComponent<Cell>().cellInfo.LayerType.Equals(Config.LayerType.Rock);
        }

        private float GetHeroPosition()
        {
            return _groundManager.GetCellAt(_hero.position.col, _hero.position.row + 1).position.y;
        }

        public void StartDiggingPhase(InputType inputType)
        {
            InitDiggingPhase();
            if (InsaneDigsCount > 0)
            {
                // The phase is chosen before this decrement, so the turn that brings the count to
                // zero still uses the insane phase.
                InsaneDigsCount--;
            }

            _diggingPhase.Start(inputType);
            _hero.HideTutorial();
        }

        public void StartDroppingPhase()
        {
            _droppingPhase.Start();
        }

        private void OnCapacityFull()
        {
            // Unsubscribing means this handler runs once per Init.
            _hero.CapacityFullEvent -= OnCapacityFull;
            RemoveInputListeners();
            _isGameOver = true;

            // If a move is still tweening, that phase calls Finish when it completes. Either way,
            // the following DroppingPhaseFinished sees _isGameOver and ends the run.
            if (_diggingPhase.IsPhaseOver)
            {
                Finish();
            }
        }

        /// <summary>
        /// Every move also counts the bottom counter down once, and a Down move counts it twice.
        /// Example with fresh counters: the first Right move takes right from 1 to 0 and bottom
        /// from 12 to 11; the second adds a column, resets right to 1 and takes bottom to 10.
        /// </summary>
        public void AddCells(Direction moveDirection)
        {
            if (moveDirection.Equals(Direction.Left))
            {
                AddLeftCells();
            }
            else if (moveDirection.Equals(Direction.Right))
            {
                AddRightCells();
            }
            else if (moveDirection.Equals(Direction.Down))
            {
                AddBottomCells();
            }

            AddBottomCells();
        }

        private void AddBottomCells()
        {
            if (StartAddingToBottom == 0)
            {
                _groundManager.AddLineToBottom();
            }
            else
            {
                StartAddingToBottom--;
            }
        }

        private void AddRightCells()
        {
            if (StartAddingToRight == 0)
            {
                _groundManager.AddColumnToRight();
                StartAddingToRight = 1;
            }
            else
            {
                StartAddingToRight--;
            }
        }

        private void AddLeftCells()
        {
            if (StartAddingToLeft == 0)
            {
                _groundManager.AddColumnToLeft();
                StartAddingToLeft = 1;
            }
            else
            {
                StartAddingToLeft--;
            }
        }
    }
}

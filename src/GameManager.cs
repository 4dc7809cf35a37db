/*
 * Builds and removes the gameplay objects of a round and tallies what is dug. StartGame creates
 * the laser, dust particle, ground and hero from Resources prefabs. Cleaned cells reach
 * OnCellCleaned through the ground's CellCleanedEvent, where they are counted, their mineral data
 * and rewards collected, and TNT fired. OnGameStart must run before any cell is cleaned, since it
 * creates the mineral list.
 */
using System.Collections.Generic;
using Gameplay;
using HeroNamespace;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Assertions;

public class GameManager : MonoBehaviour
{
    public ScoreLabelManager scoreLabelManager;
    public static GameManager Instance { get; set; }

    public GroundManager Ground { get; set; }
    public Hero Hero { get; private set; }
    public int BonusCoins { get; set; }
    public GameObject LaserDustGo { get; set; }
    public List<MineralData> CollectedMinerals { get; private set; }

    private int _totalCoins;
    private int _removedCellCount;
    private GameObject _laserGO;
    private int _earnedCoins;

    /// <summary>
    /// Every Awake overwrites Instance, so the most recently loaded manager wins.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    public void StartGame()
    {
        CreateLaser();
        CreateGround();
        CreateHero();

        UINamespace.GameUIManager.Instance.UpdateLevelUI();

        // Local coin total starts from the saved inventory balance.
        _totalCoins = Profile.GameState.Instance.DiggerBoyInventory.GetBalance();

        UINamespace.GameUIManager.Instance.UpdateCoinsText(_totalCoins);
    }

    /// <summary>
    /// Resets the per-round tallies. The removed-cell count is reset only by RemoveGameplayObjects.
    /// </summary>
    public void OnGameStart()
    {
        CollectedMinerals = new List<MineralData>();
        _earnedCoins = 0;
        BonusCoins = 0;
    }

    public void RemoveGameplayObjects()
    {
        RemoveHero();
        RemoveLaser();
        RemoveGround();

        ResetScoreLabels();
        ResetValues();
    }

    private void CreateLaser()
    {
        _laserGO = Instantiate(Resources.Load("Prefabs/Laser")) as GameObject;
        LaserDustGo = Instantiate(Resources.Load("Prefabs/Particle/Dust")) as GameObject;
    }

    private void CreateGround()
    {
        var groundGo = Instantiate(Resources.Load("Prefabs/Ground")) as GameObject;

        groundGo.name = "Ground";
        Ground = groundGo.GetComponent<GroundManager>();
        Ground.Generate();
        // Each new ground gets its own subscription, so cleaned cells feed this manager's tallies.
        Ground.CellCleanedEvent += OnCellCleaned;
    }

    private void CreateHero()
    {
        var heroGo = Instantiate(Resources.Load("Prefabs/Hero")) as GameObject;

        heroGo.name = "Hero";
        Hero = heroGo.GetComponent<Hero>();
    }

    private void RemoveLaser()
    {
        Destroy(_laserGO);
        Destroy(LaserDustGo);
    }

    private void RemoveGround()
    {
        Ground.Remove();
    }

    private void RemoveHero()
    {
        Destroy(Hero.gameObject);
    }

    /// <summary>
    /// Only energy above 15 removes rows. For example, energy 20 removes 5 rows, and 15 or less
    /// removes none.
    /// </summary>
    public void RemoveLaserRows()
    {
        if (Hero.LaserEnergy > 15)
        {
            Ground.RemoveAdditionalRows(Hero.LaserEnergy - 15);
        }
    }

    public void UpdateCoins(int userBalance)
    {
        _totalCoins = userBalance;

        UINamespace.GameUIManager.Instance.UpdateCoinsText(_totalCoins);
    }
       

    private void OnCellCleaned(Cell cell)
    {
        _removedCellCount++;

        // CollectedMinerals is null until OnGameStart, so a mineral cleaned before it would make
        // Add throw.
        if (cell.core.Equals(CellCore.Mineral))
        {
            var mineral = cell.Mineral.ExtractMineralData();
            CollectedMinerals.Add(mineral);
            _earnedCoins += mineral.Reward;
        }

        CheckTnt(cell);
    }
    
    /// <summary>
    /// The base tally stays undoubled. For example, 120 earned returns 240 in double-earnings mode.
    /// </summary>
    public int GetEarnedCoins()
    {
        return _earnedCoins*(GameController.Instance.IsDoubleEarningsMode ? 2 : 1);
    }

    public int GetNewItemsBonus()
    {
        return BonusCoins;
    }

    public int GetRemovedCellCount()
    {
        return _removedCellCount;
    }

    private void ResetValues()
    {
        _removedCellCount = 0;
    }

    private void ResetScoreLabels()
    {
        scoreLabelManager.HideLabel();
    }

    private void CheckTnt(Cell cell)
    {
        if (cell.cellInfo.HasTnt)
        {
            cell.GetComponent<Tnt>().ActivateTnt();
        }
    }
    
}

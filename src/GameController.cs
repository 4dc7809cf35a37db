/*
 * Runs the top-level game loop. On start it initializes analytics and loads the Main scene, and
 * when that scene arrives it finds the GameManager and Economics objects, builds a round and
 * offers offline income. Outside callers drive each round through StartGame, InitHero,
 * DiggingFinished and GameEnded, and GameEnded moves to the next zone when the round passed it
 * before rebuilding gameplay. The zone index, best depth and away time live in GameState's
 * CommonStates, so they are shared with other code and kept across sessions.
 */
using System;
using System.Linq;
using EconomicsModel;
using GameAnalyticsSDK;
using Profile;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UINamespace;
using Config;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty delegate, so invoking it with no subscribers does not throw.
    /// </summary>
    public Action GameStarted = delegate { };

    private const string MainSceneName = "Main";
    private const string GameManagerGOName = "GameManager";
    private const string EconomicsGOName = "Economics";

    public static GameController Instance { get; set; }
    public Config.ZoneConfig CurrentZone { get; set; }
    public bool IsDoubleEarningsMode { get; private set; }
    public bool ZonePassed { get; private set; }

    private GameManager _gameManager;
    private Economics _economics;
    private bool _isGameStarted;
    private DoubleEarnings _doubleEarnings;

    /// <summary>
    /// Only the first instance registers itself, survives scene loads and caps the frame rate; a
    /// later instance leaves Instance unchanged.
    /// </summary>
    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            Application.targetFrameRate = 60;
        }
    }

    private void Start()
    {
        Initialize();
        ReloadScene();
    }

    private void Initialize()
    {
        GameAnalytics.Initialize();
    }

    private void ShowAppRater()
    {
        PELRINEX.AppRater.SetFirstShowTime(0);
        PELRINEX.AppRater.ShowRatingDialog();
    }

    private void ReloadScene()
    {
        // The handler is subscribed before the load so it catches this load's sceneLoaded. Single
        // mode replaces the current scene, but this object persists through DontDestroyOnLoad.
        SceneManager.sceneLoaded += OnMainSceneLoaded;
        SceneManager.LoadScene(MainSceneName, LoadSceneMode.Single);
    }

    private void OnMainSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Unsubscribes at once so later scene loads do not repeat the setup.
        SceneManager.sceneLoaded -= OnMainSceneLoaded;

        // Objects are found by name, so Main must contain them; if one is missing, Find returns
        // null and GetComponent throws. DoubleEarnings is read from this persistent object, not
        // from the scene.
        _gameManager = GameObject.Find(GameManagerGOName).GetComponent<GameManager>();
        _doubleEarnings = GetComponent<DoubleEarnings>();

        _economics = GameObject.Find(EconomicsGOName).GetComponent<Economics>();

        // InitGameplay sets _isGameStarted, which turns on the focus-based away-time handling.
        InitGameplay();
        ShowOfflineIncome();
    }

    /// <summary>
    /// Acts only when the last DiggingFinished reported a pass. It then advances the saved zone,
    /// clears upgrades, best depth and double earnings. ZonePassed is not cleared here and keeps
    /// its value until the next DiggingFinished.
    /// </summary>
    private void CheckZonePassing()
    {
        if (ZonePassed)
        {
            ShowAppRater();
            GameState.Instance.CommonStates.IncrementCurrentZoneIndex();
            _economics.ResetUpgrades();
            GameState.Instance.CommonStates.SettBestScoreDepth(0);
            _doubleEarnings.Reset();
            GameUIManager.Instance.ResetDoubleEarning();
        }

    }

    public void StartGame()
    {
        // CurrentZone is set by InitGameplay, so this must run after the Main scene has loaded.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "game", CurrentZone.Name);
        GameStarted();

        _gameManager.OnGameStart();
    }

    /// <summary>
    /// Reads the zone from the saved index and has GameManager build the round. With withDelay,
    /// used after a finished round, the background and camera reset waits 0.4 s.
    /// </summary>
    private void InitGameplay(bool withDelay = false)
    {
        _isGameStarted = true;

        CurrentZone = Config.Zones.GetZone(Profile.GameState.Instance.CommonStates.GetCurrentZoneIndex());

        SetBestScore();

        _gameManager.StartGame();

        GameUIManager.Instance.ShowGameUI();

        if (withDelay)
        {
            DOVirtual.DelayedCall(0.4f, () =>
            {
                ZoneBgManager.Instance.CreateZoneBackground();

                ZoneBgManager.Instance.ResetZonePosition();
               
                CameraController.Instance.ResetCameraPosition();
            }).Play();
        }
        else
        {
            ZoneBgManager.Instance.CreateZoneBackground();

            ZoneBgManager.Instance.ResetZonePosition();
          
            CameraController.Instance.ResetCameraPosition();
        }
    }

    private void SetBestScore()
    {
    }

    /// <summary>
    /// Stores the pass flag for GameEnded, then after 1.5 s shows the blocker and hides the HUD.
    /// </summary>
    public void DiggingFinished(bool zonePassed = false)
    {
        this.ZonePassed = zonePassed;

        DOVirtual.DelayedCall(1.5f, () =>
        {
            UIManager.Instance.ShowBlocker();
            _gameManager.Hero.HeroCapacityControll.Hide();
            GameUIManager.Instance.HideBtnAutoDig();
            GameUIManager.Instance.HideDoubleEarningLabel();
            GameUIManager.Instance.TopBar.Hide();
        }).Play();
    }

    /// <summary>
    /// CheckZonePassing runs before InitGameplay, so the rebuilt round loads the advanced zone.
    /// _isGameStarted is cleared and set again straight away inside InitGameplay.
    /// </summary>
    public void GameEnded()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "game", CurrentZone.Name, _gameManager.Hero.Depth);

        CheckZonePassing();

        _isGameStarted = false;
        InitGameplay(true);
    }

    /// <summary>
    /// Capacity comes from economics. Whether this hit turns on double earnings is decided by
    /// DoubleEarnings.AddHit, and that result is passed to both hero and ground before extra rows
    /// are generated for the energy.
    /// </summary>
    public void InitHero(int energy, GaugeHit gaugeHitType)
    {
        var hero = _gameManager.Hero;

        hero.Capacity = _economics.GetCapacityValue();

        IsDoubleEarningsMode = _doubleEarnings.AddHit(gaugeHitType);

        hero.InitEnergy(energy, gaugeHitType, IsDoubleEarningsMode);
        _gameManager.Ground.DoubleEarningsMode = IsDoubleEarningsMode;
        _gameManager.Ground.GenerateAdditionalRows(energy);
    }

    public void OnApplicationFocus(bool hasFocus)
    {
        // Focus changes are ignored until a round has been built. Losing focus saves the away
        // time, and regaining it checks for income.
        if (_isGameStarted)
        {
            if (!hasFocus)
            {
                SetAwayTime();
            }
            else
            {
                ShowOfflineIncome();
            }
        }
    }

    private void OnApplicationQuit()
    {
        SetAwayTime();
    }

    private void ShowOfflineIncome()
    {
        var income = CalculateOfflineIncome();

        if (income > 0)
        {
            UIManager.Instance.OfflineEarningPopup.Init(income);
            UIManager.Instance.OfflineEarningPopup.Show();
        }
    }

    private int CalculateOfflineIncome()
    {
        // Minutes since the saved away time; five minutes or less gives no income. For example,
        // 12.5 minutes is passed to economics, while 4 minutes returns 0.
        double minutes = (DateTime.Now - GetAwayTime()).TotalMinutes;

        return minutes > 5 ? _economics.CalculateOfflineIncome(minutes) : 0;
    }

    /// <summary>
    /// Credits the inventory first, then refreshes the coin display from the resulting balance.
    /// </summary>
    public void ApplyOfflineIncome(int offlineIncome)
    {
        GameState.Instance.DiggerBoyInventory.Give(offlineIncome);
        _gameManager.UpdateCoins(GameState.Instance.DiggerBoyInventory.GetBalance());
    }


    private void SetAwayTime()
    {
        GameState.Instance.CommonStates.SetAwayTime();
    }

    private DateTime GetAwayTime()
    {
        return GameState.Instance.CommonStates.GetAwayTime();
    }

    /// <summary>
    /// Zone indices run 0 to 6 and wrap: 3 becomes 4, and 6 becomes 0. Unlike a passed zone, this
    /// keeps double earnings and shows no rating dialog.
    /// </summary>
    public void JumpToTheNextZone()
    {
        int maxZoneIndex = 6;

        int currentIndex = GameState.Instance.CommonStates.GetCurrentZoneIndex();
        int nextIndex = (currentIndex == maxZoneIndex) ? 0 : currentIndex + 1;
        GameState.Instance.CommonStates.SetCurrentZoneIndex(nextIndex);

        _economics.ResetUpgrades();
        GameState.Instance.CommonStates.SettBestScoreDepth(0);
    }
}

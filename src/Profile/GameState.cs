/*
 * Builds the save-data managers the first time GameState.Instance is read. It creates a
 * DiggerBoyUserProfile, loads it, and then constructs the managers, which all share that profile.
 * DiggerBoyUserProfile adds the economics and shop persistables to those the base profile
 * registers. ShopStates keeps the ShopStatesData object it read at construction, whereas the other
 * managers shown fetch their data on every access.
 */
using Welnora.Core.Persistance;
using Welnora.Core.Profile;
using System;
using System.Collections.Generic;
using UnityEngine;
using Profile.Economics;
using Gameplay;

namespace Profile
{
    public class GameState
    {
        public UserProfile UserProfile { get; set; }
        public CommonStates CommonStates { get; private set; }
        public DiggerBoyInventory DiggerBoyInventory { get; private set; }
        public EconomicsStates EconomicsStates { get; private set; }
        public ShopStates ShopStates { get; private set; }

        private static GameState _instance;

        public static GameState Instance
        {
            get
            {
                // The first read of Instance loads the profile from storage before returning.
                if (_instance == null)
                {
                    _instance = new GameState();
                    _instance.Init();
                }
                return _instance;
            }
        }

        private void Init()
        {
            UserProfile = new DiggerBoyUserProfile();
            // Loading happens before the managers are built, so ShopStates captures the loaded
            // data object rather than a fresh one.
            UserProfile.LoadProfile();
            InitDataManagers();
        }

        private void InitDataManagers()
        {
            CommonStates = new CommonStates(UserProfile);
            ShopStates = new ShopStates(UserProfile);
            DiggerBoyInventory = new DiggerBoyInventory(UserProfile);
            EconomicsStates = new EconomicsStates(UserProfile);
        }

        /// <summary>
        /// This resets the stored data but does not save it here. ShopStates is built anew, as it
        /// keeps the data object it read at construction.
        /// </summary>
        public void Reset()
        {
            UserProfile.ResetPersistable<CommonStatesData>();
            UserProfile.ResetPersistable<InventoryData>();
            UserProfile.ResetPersistable<EconomicsStatesData>();
            UserProfile.ResetPersistable<ShopStatesData>();
            ShopStates = new ShopStates(UserProfile);
        }
    }

    public class DiggerBoyUserProfile : UserProfile
    {
        protected override void SetupPersistables()
        {
            // The base call runs first so that the persistables the base profile registers are
            // kept alongside these two.
            base.SetupPersistables();

            AddPersistable<EconomicsStatesData>(EconomicsStatesData.persistanceId);
            AddPersistable<ShopStatesData>(ShopStatesData.persistanceId);
        }
    }
    public class ShopStates
    {
        private readonly UserProfile _userProfile;
        private readonly ShopStatesData _shopStatesData;

        public ShopStates(UserProfile userProfile)
        {

            _userProfile = userProfile;

            _shopStatesData = _userProfile.GetPersitable<ShopStatesData>();
        }

        public bool IsUnlocked(MineralId id)
        {
            // A null list means no mineral is unlocked; entries are matched by id.ToString().
            return _shopStatesData.DescoveredMineral != null && _shopStatesData.DescoveredMineral.IndexOf(id.ToString()) != -1;
        }

        public void Unlock(MineralId id)
        {
            // The list is created on the first unlock.
            if (_shopStatesData.DescoveredMineral == null)
                _shopStatesData.DescoveredMineral = new List<string>();

            // No duplicate check is made, so a second Unlock adds the name again; IsUnlocked still
            // returns true either way.
            _shopStatesData.DescoveredMineral.Add(id.ToString());
            SaveStatesData();
        }

        private void SaveStatesData()
        {
            _userProfile.SavePersistable<ShopStatesData>();
        }
    }
}

/*
 * Reads and writes single values in the profile's CommonStatesData persistable: away time, the
 * tutorial counter, best score position and depth, and the current zone. Each getter returns a
 * default when its key is unset. Each setter writes the value and then saves the whole persistable
 * at once. The persistable is fetched from the profile on every access rather than cached, so a
 * reset of it in the profile is seen here straight away.
 */
using System;
using Welnora.Core.Persistance;
using Welnora.Core.Profile;
using UnityEngine;

namespace Profile
{
    public class CommonStates : StateManager
    {
        const string BestScorePositionKey = "BestScorePosition";
        const string BestScoreDepthKey = "BestScoreDepth";
        const string AwayTimeKey = "AwayTime";
        const string TutorialShownCountKey = "TutorialShownCount";
        const string CurrentZoneKey = "CurrentZone";

        public CommonStates(UserProfile userProfile) : base(userProfile) { }

        private CommonStatesData CommonStatesData
        {
            get
            {
                return _userProfile.GetPersitable<CommonStatesData>();
            }
        }

        public void SetAwayTime()
        {
            // ToBinary keeps the DateTime kind, so FromBinary in GetAwayTime restores the same
            // local time.
            CommonStatesData.SetString(AwayTimeKey, DateTime.Now.ToBinary().ToString());
            SaveState();
        }

        public DateTime GetAwayTime()
        {
            // When no away time is stored, the default is the current time, so the time elapsed
            // since it comes out near zero. Convert.ToInt64 throws if the stored string is not a
            // number.
            long awayTimeLong = Convert.ToInt64(CommonStatesData.GetString(AwayTimeKey, DateTime.Now.ToBinary().ToString()));
            return DateTime.FromBinary(awayTimeLong);
        }

        public int GetTutorialShownCount()
        {
            return CommonStatesData.GetInt(TutorialShownCountKey, 0);
        }

        public void IncrementTutorialShownCount()
        {
            // Read, add one and write back, so the first call stores 1.
            CommonStatesData.SetInt(TutorialShownCountKey, GetTutorialShownCount() + 1);
            SaveState();
        }

        public float GetBestScorePosition()
        {
            return CommonStatesData.GetFloat(BestScorePositionKey, 0);
        }

        public void SetBestScorePosition(float value)
        {
            CommonStatesData.SetFloat(BestScorePositionKey, value);
            SaveState();
        }

        public int GetBestScoreDepth()
        {
            return CommonStatesData.GetInt(BestScoreDepthKey, 0);
        }

        public void SettBestScoreDepth(int depth)
        {
            CommonStatesData.SetInt(BestScoreDepthKey, depth);
            SaveState();
        }

        public int GetCurrentZoneIndex()
        {
            return CommonStatesData.GetInt(CurrentZoneKey, 0);
        }

        public void SetCurrentZoneIndex(int index)
        {
            CommonStatesData.SetInt(CurrentZoneKey, index);
            SaveState();
        }

        public void IncrementCurrentZoneIndex()
        {
            // The index is capped here: a stored 6 gives 7, which Mathf.Min brings back to 6.
            // SetCurrentZoneIndex applies no such cap.
            int zonesCount = 6;
            int current = GetCurrentZoneIndex() + 1;
            CommonStatesData.SetInt(CurrentZoneKey, Mathf.Min(zonesCount, current));
            SaveState();
        }

        protected override void SaveState()
        {
            _userProfile.SavePersistable<CommonStatesData>();
        }
    }
}

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.Collections.Generic;
using System;
#if !UNITY_EDITOR && UNITY_ANDROID
using GooglePlayGames;
#endif

namespace ElleLin
{
    public class GoogleAchievementService : AchievementService
    {
        [SerializeField]
        private string _name;
        [SerializeField]
        private Sprite icon;

        UserData _userData;
        IDictionary<string, string> idDict;

        public GoogleAchievementService()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("tropicsbosslevel_1", "YOUR_ACHIEVEMENT_ID_TROPICSBOSSLEVEL_1");
            dict.Add("tropicsbosslevel_2", "YOUR_ACHIEVEMENT_ID_TROPICSBOSSLEVEL_2");
            dict.Add("tropicsbosslevel_3", "YOUR_ACHIEVEMENT_ID_TROPICSBOSSLEVEL_3");
            dict.Add("grasbosslevel_1", "YOUR_ACHIEVEMENT_ID_GRASBOSSLEVEL_1");
            dict.Add("grasbosslevel_2", "YOUR_ACHIEVEMENT_ID_GRASBOSSLEVEL_2");
            dict.Add("grasbosslevel_3", "YOUR_ACHIEVEMENT_ID_GRASBOSSLEVEL_3");
            dict.Add("actioneventsplayed_1", "YOUR_ACHIEVEMENT_ID_ACTIONEVENTSPLAYED_1");
            dict.Add("actioneventsplayed_2", "YOUR_ACHIEVEMENT_ID_ACTIONEVENTSPLAYED_2");
            dict.Add("actioneventsplayed_3", "YOUR_ACHIEVEMENT_ID_ACTIONEVENTSPLAYED_3");
            dict.Add("earnmoney_1", "YOUR_ACHIEVEMENT_ID_EARNMONEY_1");
            dict.Add("earnmoney_2", "YOUR_ACHIEVEMENT_ID_EARNMONEY_2");
            dict.Add("earnmoney_3", "YOUR_ACHIEVEMENT_ID_EARNMONEY_3");
            dict.Add("produceroutputlevel_1", "YOUR_ACHIEVEMENT_ID_PRODUCEROUTPUTLEVEL_1");
            dict.Add("produceroutputlevel_2", "YOUR_ACHIEVEMENT_ID_PRODUCEROUTPUTLEVEL_2");
            dict.Add("produceroutputlevel_3", "YOUR_ACHIEVEMENT_ID_PRODUCEROUTPUTLEVEL_3");
            dict.Add("workersset_1", "YOUR_ACHIEVEMENT_ID_WORKERSSET_1");
            dict.Add("workersset_2", "YOUR_ACHIEVEMENT_ID_WORKERSSET_2");
            dict.Add("workersset_3", "YOUR_ACHIEVEMENT_ID_WORKERSSET_3");
            dict.Add("tapsontapbutton_1", "YOUR_ACHIEVEMENT_ID_TAPSONTAPBUTTON_1");
            dict.Add("tapsontapbutton_2", "YOUR_ACHIEVEMENT_ID_TAPSONTAPBUTTON_2");
            dict.Add("tapsontapbutton_3", "YOUR_ACHIEVEMENT_ID_TAPSONTAPBUTTON_3");
            dict.Add("kingdomlevel_1", "YOUR_ACHIEVEMENT_ID_KINGDOMLEVEL_1");
            dict.Add("kingdomlevel_2", "YOUR_ACHIEVEMENT_ID_KINGDOMLEVEL_2");
            dict.Add("kingdomlevel_3", "YOUR_ACHIEVEMENT_ID_KINGDOMLEVEL_3");
            dict.Add("buildtowns_1", "YOUR_ACHIEVEMENT_ID_BUILDTOWNS_1");
            dict.Add("buildtowns_2", "YOUR_ACHIEVEMENT_ID_BUILDTOWNS_2");
            dict.Add("buildtowns_3", "YOUR_ACHIEVEMENT_ID_BUILDTOWNS_3");
            dict.Add("buildbuildings_1", "YOUR_ACHIEVEMENT_ID_BUILDBUILDINGS_1");
            dict.Add("buildbuildings_2", "YOUR_ACHIEVEMENT_ID_BUILDBUILDINGS_2");
            dict.Add("buildbuildings_3", "YOUR_ACHIEVEMENT_ID_BUILDBUILDINGS_3");
            dict.Add("leveloftown_1", "YOUR_ACHIEVEMENT_ID_LEVELOFTOWN_1");
            dict.Add("leveloftown_2", "YOUR_ACHIEVEMENT_ID_LEVELOFTOWN_2");
            dict.Add("leveloftown_3", "YOUR_ACHIEVEMENT_ID_LEVELOFTOWN_3");

            idDict = dict;
        }

        public override Sprite Icon { get { return icon; } }
        public override string Name { get { return base.name; } }

        public override string GetOnlineID(string offlineID)
        {
            return idDict[offlineID.ToLower()];
        }

        public override void ReportProgress(string id, double progress)
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(id, progress, (bool b) => onReport(b));
#endif
        }

        public override void Increment(string id, int steps)
        {
            if (steps == 0)
                return;

#if !UNITY_EDITOR && UNITY_ANDROID
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(id, steps, (bool b) => onReport(b));
#endif
        }

        protected override void onReport(bool result)
        {
        }
    }
}

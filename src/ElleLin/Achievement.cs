/*
 * Local achievement that implements both Unity social interfaces on top of persisted
 * AchievementData and an AchievementTemplate. Progress is stored as an absolute value clamped to
 * max, and percentCompleted divides it by max. ReportProgress marks the data completed when that
 * ratio reaches exactly 1, then invokes the callback with the completed flag and raises
 * OnProgressUpdate. Claim only flags completed achievements as claimed.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace ElleLin
{
    [Serializable]
    public class Achievement : IAchievementDescription, IAchievement
    {
        private Achievement() { /*For Json.Net setting values on deserialize*/}

        public Achievement(AchievementData data, double max, double reward, AchievementTemplate template)
        {
            _data = data;
            _template = template;
            _id = template.ID;

            this.max = max;
            this.reward = reward;
        }

        public void Claim()
        {
            if (!completed)
                return;

            _data.Claimed = true;
        }


        public bool Claimed => _data.Claimed;

        AchievementData _data;
        AchievementTemplate _template;
        public Action<Achievement> OnProgressUpdate;

        double max;
        double reward;
        string _id;

        #region IAchievementDescription members

        public string id { get => _id; set => _id= value; }
        public string title => $"achievements.title.{id}";
        public Texture2D image => _template.AchievementImage;

        public string achievedDescription => $"achievements.achieved";
        public string unachievedDescription => $"achievements.unachieved.{id}";

        #endregion

        #region IAchievement members

        public bool hidden => false;
        public int points => 0;

        /// <summary>
        /// The setter is empty, so the value always comes from stored progress and max; e.g.
        /// progress 50 of max 200 gives 0.25.
        /// </summary>
        public double percentCompleted
        {
            get => _data.Progress / max;
            set { }
        }

        public bool completed => _data.Completed;
        public DateTime lastReportedDate => _data.LastReported;



        #endregion


        public double Reward => reward;
        public double Current => _data.Progress;
        public double Max => max;
        public int Level => _template.Level;

        public void ReportProgress(Action<bool> callback)
        {
            _data.LastReported = TimeSyncService.Instance.Now;
            if (percentCompleted == 1)
                _data.Completed = true;

            callback?.Invoke(_data.Completed);

            OnProgressUpdate?.Invoke(this);
        }

        public void ReportProgress(double current, Action<bool> callback)
        {
            // Progress only moves forward: a value at or below the stored one is ignored and no
            // callback or event fires.
            if (_data.Progress >= current) //don't report progress if its the same as before. 
                return;

            _data.Progress = Math.Min(current, max);
            ReportProgress(callback);
        }

        public void Increment(double amount, Action<bool> callback)
        {
            // Unlike the absolute report, an increment always reports, even if the clamp leaves
            // progress unchanged; e.g. 90 + 20 with max 100 stores 100.
            _data.Progress = Math.Min(_data.Progress + amount, max);
            ReportProgress(callback);
        }

        public override string ToString()
        {
            return $"{id} : {percentCompleted}% - {_data.Progress}/{max}";
        }
    }
}

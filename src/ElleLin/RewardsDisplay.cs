/*
 * When it starts, builds one RewardDisplay for each positive reward in the subclass's
 * RewardConfig, choosing the prefab and sprite through subclass hooks and the matching
 * RewardTemplate. Each display is created by PrefabFactory so its ConstructionData reaches
 * RewardDisplay.Construct, and is then placed under _hook.
 */
using System.Collections.Generic;
using Teldator.Config;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public abstract class RewardsDisplay : MonoBehaviour
    {
        [SerializeField] private RectTransform _hook;
        private RewardTemplates _rewardTemplates;
        private PrefabFactory _prefabFactory;
        public abstract RewardConfig RewardConfig { get; }

        [Inject]
        private void Construct(RewardTemplates rewardTemplates, PrefabFactory prefabFactory)
        {
            _rewardTemplates = rewardTemplates;
            _prefabFactory = prefabFactory;
  
        }
        protected virtual void Start()
        {
            createRewardDisplays();
        }
        
        private void createRewardDisplays()
        {
            foreach (KeyValuePair<RewardType, double> reward in RewardConfig.Rewards)
            {
                // Zero and negative amounts get no display, in line with RewardService, which
                // ignores them.
                if (reward.Value <= 0)
                    continue;
                RewardDisplay prefab = getRewardDisplayPrefabFor(reward.Key);
                // GetTemplateOf returns null for a type that has no template, and that null goes
                // to getRewardSprite.
                RewardDisplay.ConstructionData constructionData = new RewardDisplay.ConstructionData(getRewardSprite(_rewardTemplates.GetTemplateOf(reward.Key)),reward.Value);
                RewardDisplay display = _prefabFactory.Create<RewardDisplay,RewardDisplay.ConstructionData>(prefab,constructionData);
                // Passing true keeps the world position; the scale is reset to 1 afterwards
                // because reparenting can change the local scale.
                display.transform.SetParent(_hook, true);
                display.transform.localScale = new Vector3(1, 1, 1);
            }
        }
        protected abstract RewardDisplay getRewardDisplayPrefabFor(RewardType type);
        protected abstract Sprite getRewardSprite(RewardTemplate template);
    }
}

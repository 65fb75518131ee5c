/*
 * Boss-town notification animated by an Animator and built by its Zenject factory from data that
 * names the boss town type. Its close button slides it to the hidden state. Its rewards button
 * looks up that type's template and instantiates the template's rewards popup prefab, passing the
 * type as the argument. Button handlers are attached in Start and detached in OnDestroy.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class BossTownNotification : AnimatorAnimatedNotification
    {
        public class Factory : PlaceholderFactory<ConstructionData, BossTownNotification> { }

        public class ConstructionData
        {
            public ConstructionData(BossTownNotificationData notificationData)
            {
                NotificationData = notificationData;
            }

            public BossTownNotificationData NotificationData { get; private set; }
        }

        /// <summary>
        /// Read through the construction data, so it is only valid after injection has run.
        /// </summary>
        public BossTownType BossTownType => _constructionData.NotificationData.BossTownType;

        private ConstructionData _constructionData;
        private BossTownTemplates _bossTownTemplates;
        private PrefabFactory _prefabFactory;

        [SerializeField] private AnimatedButton _closeButton;
        [SerializeField] private AnimatedButton _rewardsButton;

        [Inject]
        private void Construct(ConstructionData constructionData, BossTownTemplates bossTownTemplates, PrefabFactory prefabFactory)
        {
            _constructionData = constructionData;
            _bossTownTemplates = bossTownTemplates;
            _prefabFactory = prefabFactory;
        }

        protected override void Start()
        {
            base.Start();

            initView();

            _closeButton.OnClick += startHideAnimation;
            _rewardsButton.OnClick += createRewardsPopup;
        }

        protected virtual void OnDestroy()
        {
            _closeButton.OnClick -= startHideAnimation;
            _rewardsButton.OnClick -= createRewardsPopup;
        }

        public override NotificationData GetNotificationData()
        {
            return _constructionData.NotificationData;
        }

        protected override ScreenPositionKey getScreenPositionKey()
        {
            return ScreenPositionKey.BossTownNotification;
        }

        /// <summary>
        /// Sets nothing up here; the base class still calls it once after its one-frame delay,
        /// before the first show or hide.
        /// </summary>
        protected override void initView()
        {

        }

        private void createRewardsPopup()
        {
            // The popup prefab comes from the template for this notification's boss town type, not
            // from a serialized field.
            BossTownRewardsPopup prefab = _bossTownTemplates.GetTemplateOf(_constructionData.NotificationData.BossTownType).BossTownRewardsPopupPrefab;
            _prefabFactory.Create<BossTownRewardsPopup, BossTownType>(prefab, _constructionData.NotificationData.BossTownType);
        }
    }
}

/*
 * Keeps a text label in step with the kingdom level. Construct subscribes to Level changes as soon
 * as the data arrives, and OnDestroy removes that handler. Start calls the handler once so that
 * the label shows the current level even before any change arrives.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class KingdomLevelViewHandler : MonoBehaviour
    {
        private KingdomData _kingdomData;
        private Notification _levelUpNotification;
        private double _gloryToNextLevel;
        private TownTemplate _template;

        [SerializeField] private TextMeshProUGUI _levelNumberText;

        [Inject]
        public void Construct(KingdomDataRepository kingdomDataRepository)
        {
            _kingdomData = kingdomDataRepository.Data;
            initObserver();
        }

        private void initObserver()
        {
            _kingdomData.addObserver(KingdomData.ObservableOptions.Level, handleLevelChanged);
        }

        private void OnDestroy()
        {
            _kingdomData.removeObserver(KingdomData.ObservableOptions.Level, handleLevelChanged);
        }

        private void Start()
        {
            handleLevelChanged();
        }


        private void handleLevelChanged()
        {
            _levelNumberText.text = _kingdomData.Level.ToString();
        }
    }
}

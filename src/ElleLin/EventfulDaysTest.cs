/*
 * Debug harness: a button grants the eventful-days bonus, each time extension is logged, and the
 * remaining duration is written to a text field every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class EventfulDaysTest : MonoBehaviour
    {
        [SerializeField] private EventfulDaysService service;
        [SerializeField] private Text textDuration;
        [SerializeField] private Button grantButton;

        private void Awake()
        {
            service.OnBonusTimeExtended += (s, b) => { Debug.Log("EventfulDaysService Time " + service.BonusDuration); };
            grantButton.onClick.AddListener(() => { service.GrantBonus(); });
        }

        private void Update()
        {
            textDuration.text = service.BonusDuration.ToString();
        }
    }
}

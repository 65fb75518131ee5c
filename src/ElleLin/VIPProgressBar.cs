using TMPro;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Bar of the VIP panel: fills with the points towards the next level and shows the level; at
    /// the maximum level it shows the maximum state instead of the points.
    /// </summary>
    public class VIPProgressBar : MonoBehaviour
    {
        [SerializeField] private ProgressBar _progressBar;
        [SerializeField] private TextMeshProUGUI _pointsText;
        [SerializeField] private TextMeshProUGUI _levelText;
        [SerializeField] private GameObject _maximumReached;

        /// <summary>
        /// The player's points and the points the next level needs.
        /// </summary>
        public Pair<int, int> VIPPoints
        {
            set
            {
                _progressBar.Progress = value.Second > 0 ? (float) value.First / value.Second : 1f;
                _pointsText.text = string.Format("{0}/{1}", value.First, value.Second);
            }
        }

        public int Level
        {
            set { _levelText.text = value.ToString(); }
        }

        public void SetMaximumReached(bool maximumReached)
        {
            _maximumReached.SetActive(maximumReached);
            _pointsText.gameObject.SetActive(!maximumReached);
            if (maximumReached)
            {
                _progressBar.Progress = 1f;
            }
        }
    }
}

using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Shows the VIP progress
    /// </summary>
    public class VIPPanel : UnityEngine.MonoBehaviour
    {
        // the vip service
        private VIPService _vipService;
        //the progress bar
        [UnityEngine.SerializeField]
        private VIPProgressBar _progressBar;

        //sets the vip service
        [Inject]
        private void Construct(VIPService vipService)
        {
            _vipService = vipService;
        }

        // registers observers and updates the view
        private void Start()
        {
            // Subscribes before the first draw so a points change after Start is not missed;
            // OnDestroy removes the same handler.
            _vipService.OnPointsChange += updateView;

            updateView();
        }

        // removes observers
        private void OnDestroy()
        {
            _vipService.OnPointsChange -= updateView;
        }

        // update the view
        private void updateView()
        {
            _progressBar.VIPPoints = new Pair<int, int>(_vipService.Points, _vipService.PointsForNextLevel);
            _progressBar.Level = _vipService.Level;
            // The bar shows its maximum state only when the current level equals MaxLevel.
            _progressBar.SetMaximumReached(_vipService.Level == _vipService.MaxLevel);
        }
    }

} // ElleLin

using CalraNex;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
	/// <summary>
	/// Side menu opened and closed by button, side-area tap, swipe or the CloseMenu message.
	/// </summary>
	public class SideMenu : MonoBehaviour
	{
		MainMenuHandler _logicHandler;
		MessagingService _messager;
		BlockableService _blockableService;
		KingdomDataRepository _dataRepository;
		BackActionService _backActionService;
		SoundService _soundService;

		[Header("Menu Side Area")]
		[SerializeField] AnimatedButton _sideMenuArea;

		[Header("Menu Toggle")]
		[SerializeField] AnimatedButton _toggleButton;

		[Header("Menu Buttons")]
		[SerializeField] Button _impresButton;
		[SerializeField] Button _termsAndConditionsButton;
		[SerializeField] Button _dataPolicyButton;

		[Header("Menu Buttons")]
		[SerializeField] Animator _animator;

		[SerializeField] ViewStack _viewStack;
		[SerializeField] WebView _webView;
		[SerializeField] AudioClip _audioClip;
		[SerializeField] private SwipeDetector swipeDetector;

		private bool _menuOpen;
		/// <summary>
		/// Cached once because both the button and swipe checks use it.
		/// </summary>
		private string _toggleSideMenuButtonBlockableID = GlobalBlockableID.ToggleSideMenuButton.ToString();

		[SerializeField] private ScrollRect scrollRect;

		[Inject]
		public void Construct(MainMenuHandler logicHandler, MessagingService messager, BlockableService blockableService, KingdomDataRepository dataRepository, BackActionService backActionService, SoundService soundService)
		{
			_logicHandler = logicHandler;
			_messager = messager;
			_blockableService = blockableService;
			_dataRepository = dataRepository;
			_backActionService = backActionService;
			_soundService = soundService;
		}

		void OnEnable()
		{
			swipeDetector.OnSwipe += toggleMenuWithSwipe;
		}

		void OnDisable()
		{
			swipeDetector.OnSwipe -= toggleMenuWithSwipe;
		}

		private void initView()
		{
			_sideMenuArea.gameObject.SetActive(false);
			// Runs while the menu is closed, so this returns early and only the side area is
			// hidden.
			toggle(false);
		}

		private void Start()
		{
			_toggleButton.OnClick += toggleMenuWithButton;
			_sideMenuArea.OnClick += toggleMenuWithButton;
			_messager.AddListener(GeneralEvents.CloseMenu.ToString(), close);
			_impresButton.onClick.AddListener(_webView.ShowImprint);
			_termsAndConditionsButton.onClick.AddListener(_webView.ShowTerms);
			_dataPolicyButton.onClick.AddListener(_webView.ShowPrivacy);
			initView();
		}

		public void OnDestroy()
		{
			_messager.RemoveListener(GeneralEvents.CloseMenu.ToString(), close);
		}

		void toggleMenuWithButton()
		{
			// if toggle side menu button is blocked, dont allow interaction
			if (_blockableService.IsBlockableIDBlocked(_toggleSideMenuButtonBlockableID))
			{
				return;
			}
			
			// forward logic to toggle hidden
			toggle(!_menuOpen);
		}

		void toggleMenuWithSwipe(SwipeDetector.SwipeDirection direction)
		{
			// when sidemenu swipe or sidemenu button is blocked, dont allow interaction
			if (_blockableService.IsBlockableIDBlocked(GlobalBlockableID.SideMenuSwipe.ToString())
				|| _blockableService.IsBlockableIDBlocked(_toggleSideMenuButtonBlockableID))
			{
				return;
			}

			// check swipe direction, and close or open menu depending on user swipe
			if (direction == SwipeDetector.SwipeDirection.LEFT)
			{
				close();
			}
			else if (direction == SwipeDetector.SwipeDirection.RIGHT)
			{
				open();
			}
		}

		void toggle(bool show)
		{
			// same toggle as before prevent opening
			if (show == _menuOpen)
			{
				return;
			}
			
			if(show)
			{
				// Every open starts scrolled to the top, at normalized position 1.
				scrollMenuToTop();
			}

			// set state
			_menuOpen = show;

			// update state for animation
			_animator.SetBool("MenuOpen", _menuOpen);

			// send object active state in correspondence with visibility
			_sideMenuArea.gameObject.SetActive(_menuOpen);

			// send message to others about open state
			_messager.Broadcast(GeneralEvents.MenuDisplay.ToString(), _menuOpen);

			// store data about sidemenu visibility
			_dataRepository.Data.SideMenuOpen = _menuOpen;

			// play sound
			_soundService.PlayInstancedSound(_audioClip);

			// if the menu is shown, add a back action to be able to close the menu
			if (show)
			{
				// Opening is the only place the close back action is added, since a repeated open
				// returns early above.
				_backActionService.AddBackAction(close);
			}
			else if (_backActionService.HasBackActionRegisted(close))	// when the back action is known, remove the menu close action
			{
				_backActionService.RemoveBackAction(close);
			}
		}

		private void scrollMenuToTop()
		{
			scrollRect.verticalNormalizedPosition = 1f;
		}

		void open()
		{
			toggle(true);
		}

		void close()
		{
			toggle(false);
		}

		public void ShowWorldMap()
		{
			close();
			_logicHandler.NavigateToKingdom();
		}

		public void ShowLastTown()
		{
			close();
			_logicHandler.NavigateToLastTown();
		}

		public void ShowShop()
		{
			// The view opens before the menu closes.
			_viewStack.This(View.ConstructionOption.ShopScreen);
			close();
		}

		public void ShowSettings()
		{
			_viewStack.This(View.ConstructionOption.SettingsScreen);
			close();
		}

		public void ShowAchievements()
		{
			_viewStack.This(View.ConstructionOption.AchievementsScreen);
			close();
		}

		public void ShowDailyBonusCardsMenu()
		{
			_viewStack.This(View.ConstructionOption.DailyBonusCardsScreen);
			close();
		}

		public void ShowBluePrints()
		{
			_viewStack.This(View.ConstructionOption.BluePrintsScreen);
			close();
		}

		public void ShowAccount()
		{
			_viewStack.This(View.ConstructionOption.AccountScreen);
			close();
		}
	}
}

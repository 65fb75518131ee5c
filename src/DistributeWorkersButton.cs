/*
 * Drives the manager button that distributes workers in a town. It reflects the unlock flag stored
 * in TownData, refuses use in boss towns unless cheats are enabled, and offers an unlock popup
 * priced by the distribute service. Start looks up the town template once, so DistributeWorkers
 * relies on Start having run. Once the feature is unlocked, this component's click handler does
 * nothing more.
 */
using System;
using ElleLin;
using UnityEngine;
using Zenject;

public class DistributeWorkersButton : MonoBehaviour
{
    private DistributeWorkersService _distributeService;
    private PopupHandler _popupService;
    private PopupCreationService _popupCreationService;
    private TownData _townData;
    private TownTemplateRepository _townTemplateRepository;
    private CheatService.Settings _cheatSettings;

    private TownTemplate _townTemplate;

    [SerializeField] private ManagerButton managerButton;

    [Inject]
    public void Construct(
        DistributeWorkersService distributeService,
        TownData townData,
        PopupCreationService popupCreationService,
        PopupHandler popupService,
        TownTemplateRepository townTemplateRepository,
        CheatService.Settings cheatSettings
    )
    {
        _townData = townData;
        _popupService = popupService;
        _popupCreationService = popupCreationService;
        _distributeService = distributeService;
        _townTemplateRepository = townTemplateRepository;
        _cheatSettings = cheatSettings;
    }

    private void Start()
    {
        _townTemplate = _townTemplateRepository.GetTemplateOfLocation(_townData.LocationID);

        // Keeps the button's active look in step with later changes to the unlock flag; the next
        // line sets the initial state.
        _townData.addObserver(TownData.ObservableOptions.DistributeWorkersUnlocked, () => managerButton.SetManagerActive(_townData.DistributeWorkersUnlocked));
        managerButton.SetManagerActive(_townData.DistributeWorkersUnlocked);
        managerButton.OnClick += DistributeWorkers;
    }

    private void OnDestroy()
    {
        managerButton.OnClick -= DistributeWorkers;
    }

    public void DistributeWorkers()
    {
        if (_townTemplate.BossTownType != BossTownType.None && !_cheatSettings.CheatsEnabled)
        {
            _popupService.RequestDisplayPopup(_popupCreationService.CreateNoManagerInBossTownPopup(_townTemplate.BossTownType));
            return;
        }

        if (isManagerUnlocked)
        {
            return;
        }
        showUnlockPopup();
    }

    private bool isManagerUnlocked => _townData.DistributeWorkersUnlocked;

    private void showUnlockPopup()
    {
        // Runs only if the popup invokes it. It sets the unlock flag, which the observer above
        // reflects on the button, then fires the button's click event with -1.
        Action unlockAction = () =>
        {
            _townData.DistributeWorkersUnlocked = true;
            managerButton.FireClickEvent(-1);
        };

        _popupService.RequestDisplayPopup(_popupCreationService.CreateUnlockDistributeWorkersPopup(unlockAction, _distributeService.Cost));
    }
}

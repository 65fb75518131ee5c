/*
 * Drives the manager button that optimises a town's building. When the feature is unlocked, a
 * click runs a simulation and then shows either a result popup that applies it on confirmation or
 * a not-enough-money popup. Boss towns block use unless cheats are enabled, and a locked feature
 * offers an unlock popup priced by the service. Start must run first, since it caches the town
 * template and registers the observer that OnDestroy removes.
 */
using System;
using ElleLin;
using CalraNex;
using UnityEngine;
using Zenject;

public class MaximizeEfficiencyButton : MonoBehaviour
{
    private MaximizeEfficiencyService _maximizeService;
    private PopupHandler _popupService;
    private PopupCreationService _popupCreationService;
    private TownData _townData;
    private MessagingService _messager;
    private TownTemplateRepository _townTemplateRepository;
    private CheatService.Settings _cheatSettings;

    private TownTemplate _townTemplate;

    [SerializeField] private ManagerButton managerButton;

    [Inject]
    public void Construct(
        MaximizeEfficiencyService maximizeService,
        TownData townData,
        PopupCreationService popupCreationService,
        PopupHandler popupService,
        MessagingService messager,
        TownTemplateRepository townTemplateRepository,
        CheatService.Settings cheatSettings
    )
    {
        _townData = townData;
        _popupService = popupService;
        _popupCreationService = popupCreationService;
        _maximizeService = maximizeService;
        _messager = messager;
        _townTemplateRepository = townTemplateRepository;
        _cheatSettings = cheatSettings;
    }

    void Start()
    {
        _townTemplate = _townTemplateRepository.GetTemplateOfLocation(_townData.LocationID);

        // The same method is passed here and in OnDestroy, so removeObserver can match the
        // registration.
        _townData.addObserver(TownData.ObservableOptions.MultiBuildUnlocked, setManagerUnlockState);
        managerButton.OnClick += MaximizeEfficiency;
        managerButton.SetManagerActive(_townData.MultiBuildUnlocked);
    }

    private void setManagerUnlockState()
    {
        managerButton.SetManagerActive(_townData.MultiBuildUnlocked);
    }

    void OnDestroy()
    {
        _townData.removeObserver(TownData.ObservableOptions.MultiBuildUnlocked, setManagerUnlockState);
        managerButton.OnClick -= MaximizeEfficiency;
    }


    public void MaximizeEfficiency()
    {
        // This is checked before the unlock state, so boss towns get the refusal popup even when
        // the feature is unlocked.
        if (_townTemplate.BossTownType != BossTownType.None && !_cheatSettings.CheatsEnabled)
        {
            _popupService.RequestDisplayPopup(_popupCreationService.CreateNoManagerInBossTownPopup(_townTemplate.BossTownType));
            return;
        }

        if (isManagerUnlocked)
        {
            // The button is non-interactable only while the synchronous simulation call runs.
            setEnabled(false);

            var simulationResult = _maximizeService.MaximizeTownEfficiency(_townData);

            setEnabled(true);

            if (isValidResult(simulationResult))
            {
                showResultPopup(simulationResult);
            }
            else
            {
                showMoneyPopup();
            }
        }
        else
        {
            showUnlockPopup();
        }
    }

    private void setEnabled(bool enabled)
    {
        managerButton.Button.interactable = enabled;
    }

    private bool isManagerUnlocked => _townData.MultiBuildUnlocked;

    private bool isValidResult(MaximizeEfficiencyService.SimulationResult result)
    {
        // Only a strictly positive cost counts as valid; a result of 0 leads to the
        // not-enough-money popup.
        return result.costs > 0;
    }

    private void showMoneyPopup()
    {
        var popup = _popupCreationService.CreateNotEnoughMoneyForMultiBuildPopup();
        _popupService.RequestDisplayPopup(popup);
    }

    private void showUnlockPopup()
    {
        Action unlockAction = () =>
        {
            _townData.MultiBuildUnlocked = true;
            // Runs the click path again now that the flag is set, so unlocking goes straight into
            // a simulation. It then broadcasts the unlock with the flag's value.
            MaximizeEfficiency();
            _messager.Broadcast(TownEvents.MaximizeEfficiencyUnlocked.ToString(), _townData.MultiBuildUnlocked);
        };

        _popupService.RequestDisplayPopup(_popupCreationService.CreateUnlockMultiBuildPopup(unlockAction, _maximizeService.Cost));
    }

    private void showResultPopup(MaximizeEfficiencyService.SimulationResult simulationResult)
    {
        // useData is fetched now, but Uses is incremented only when the popup invokes the action,
        // together with applying the simulated results.
        ManagerUseData useData = _maximizeService.GetManagerUseData();
        Action action = () =>
        {
            _maximizeService.ApplySimulationResults(simulationResult);
            useData.Uses++;
        };

        _popupService.RequestDisplayPopup(_popupCreationService.CreateMultiBuildPopup(useData, action, simulationResult));
    }
}

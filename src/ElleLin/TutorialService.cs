using System;
using System.Collections.Generic;
using CalraNex;
using Teldator.Config;

namespace ElleLin
{
    /// <summary>
    /// Runs the tutorial steps of the kingdom. Each unsolved step starts when its start condition
    /// is fulfilled: a key step becomes the current key tutorial (or waits on the queue behind it)
    /// and is shown when the player taps its notification; any other step is shown at once.
    /// Solving a step grants its configured reward and broadcasts TutorialStepFinished.
    /// </summary>
    public class TutorialService
    {
        private KingdomDataRepository _repository;
        private TutorialTemplateRepository _templateRepository;
        private TutorialDataCreationService _dataCreationService;
        private TutorialViewModel.Factory _viewModelFactory;
        private ConditionsData _conditionsData;
        private MessagingService _messager;
        private RewardService _rewardService;
        private ConfigService _configService;

        private readonly Dictionary<TutorialData, TutorialViewModel> _views = new Dictionary<TutorialData, TutorialViewModel>();

        public TutorialService(KingdomDataRepository repository, TutorialTemplateRepository templateRepository,
            TutorialDataCreationService dataCreationService, TutorialViewModel.Factory viewModelFactory,
            ConditionsData conditionsData, MessagingService messager, RewardService rewardService,
            ConfigService configService)
        {
            _repository = repository;
            _templateRepository = templateRepository;
            _dataCreationService = dataCreationService;
            _viewModelFactory = viewModelFactory;
            _conditionsData = conditionsData;
            _messager = messager;
            _rewardService = rewardService;
            _configService = configService;
        }

        private TutorialsData tutorialsData
        {
            get { return _repository.Data.TutorialsData; }
        }

        /// <summary>
        /// Creates the data of new steps and starts, or waits for the start of, every unsolved one.
        /// Needs the conditions to be initialized.
        /// </summary>
        public void InitTutorials()
        {
            relinkCurrentKeyTutorial();

            foreach (string templateID in _templateRepository.TemplateIDs)
            {
                TutorialData data = getTutorialData(templateID);

                if (data == null)
                {
                    data = _dataCreationService.Create(tutorialsData, templateID);
                }

                if (data.Solved)
                {
                    continue;
                }

                waitForStart(data, _templateRepository.GetTemplate(templateID));
            }
        }

        /// <summary>
        /// Shows the current key tutorial, if there is one and it is not shown yet.
        /// </summary>
        public void RequestKeyTutorialDisplay()
        {
            if (tutorialsData.CurrentKeyTutorial == null)
            {
                return;
            }

            display(tutorialsData.CurrentKeyTutorial);
        }

        /// <summary>
        /// Marks the step solved, claims its reward and moves the key tutorial on to the next
        /// queued one. A step already solved is left alone.
        /// </summary>
        public void SolveTutorial(TutorialData tutorialData)
        {
            if (tutorialData == null || tutorialData.Solved)
            {
                return;
            }

            tutorialData.Solved = true;

            if (tutorialsData.CurrentKeyTutorial == tutorialData)
            {
                tutorialsData.CurrentKeyTutorial = tutorialsData.QueuedTutorials.Count > 0 ? tutorialsData.PopQueuedTutorial() : null;
            }
            else if (tutorialsData.QueuedTutorials.Contains(tutorialData))
            {
                tutorialsData.RemoveInQueuedTutorials(tutorialData);
            }

            claimReward(tutorialData);

            _messager.Broadcast<TutorialData>(TutorialEvents.TutorialStepFinished.ToString(), tutorialData);
        }

        /// <summary>
        /// Solves every step and closes the tutorial views still open.
        /// </summary>
        public void SolveTutorials()
        {
            foreach (string templateID in _templateRepository.TemplateIDs)
            {
                TutorialData data = getTutorialData(templateID);

                if (data == null)
                {
                    data = _dataCreationService.Create(tutorialsData, templateID);
                }

                SolveTutorial(data);
            }

            foreach (var view in new List<TutorialViewModel>(_views.Values))
            {
                if (view != null)
                {
                    view.TryToClose();
                }
            }
        }

        private TutorialData getTutorialData(string templateID)
        {
            return tutorialsData.TutorialDatas.Find(data => data.TemplateID == templateID);
        }

        /// <summary>
        /// A loaded key tutorial is a copy of its entry in TutorialDatas; it is pointed back at that
        /// entry, or cleared when the step is solved.
        /// </summary>
        private void relinkCurrentKeyTutorial()
        {
            TutorialData keyTutorial = tutorialsData.CurrentKeyTutorial;

            if (keyTutorial == null)
            {
                return;
            }

            TutorialData data = getTutorialData(keyTutorial.TemplateID);

            if (data == null)
            {
                tutorialsData.TutorialDatas.Add(keyTutorial);
                data = keyTutorial;
            }

            tutorialsData.CurrentKeyTutorial = data.Solved ? null : data;
        }

        private void waitForStart(TutorialData data, TutorialTemplate template)
        {
            Condition startCondition = getStartCondition(template);

            if (startCondition == null || startCondition.ConditionFulfilled)
            {
                start(data, template);
                return;
            }

            // The callback is declared first so the lambda can capture it and unsubscribe itself
            // once the condition is fulfilled.
            Action callback = null;

            callback = () =>
            {
                if (!startCondition.ConditionFulfilled)
                {
                    return;
                }

                startCondition.OnConditionFulfilledChange -= callback;
                start(data, template);
            };

            startCondition.OnConditionFulfilledChange += callback;
        }

        /// <summary>
        /// The live copy of the template's start condition; an asset that is not among the active
        /// conditions throws KeyNotFoundException.
        /// </summary>
        private Condition getStartCondition(TutorialTemplate template)
        {
            if (template.StartCondition == null)
            {
                return null;
            }

            return _conditionsData.Conditions[template.StartCondition.name];
        }

        private void start(TutorialData data, TutorialTemplate template)
        {
            if (data.Solved)
            {
                return;
            }

            if (!template.KeyTutorial)
            {
                display(data);
                return;
            }

            if (tutorialsData.CurrentKeyTutorial == data || tutorialsData.QueuedTutorials.Contains(data))
            {
                return;
            }

            if (tutorialsData.CurrentKeyTutorial == null)
            {
                tutorialsData.CurrentKeyTutorial = data;
            }
            else
            {
                tutorialsData.PushOnQueuedTutorials(data);
            }
        }

        /// <summary>
        /// InvokedBefore is set after the view is made, so the view still sees a first showing.
        /// </summary>
        private void display(TutorialData data)
        {
            TutorialViewModel view;

            if (_views.TryGetValue(data, out view) && view != null)
            {
                return;
            }

            _views[data] = _viewModelFactory.Create(new TutorialViewModel.ConstructionData(data));
            data.InvokedBefore = true;
        }

        /// <summary>
        /// The reward is stored as the last tutorial reward before it is claimed, so the particle
        /// player shows it. Steps without a configured reward grant nothing.
        /// </summary>
        private void claimReward(TutorialData data)
        {
            RewardConfig reward = _configService.TutorialsReward(data.TemplateID);

            if (reward == null)
            {
                return;
            }

            tutorialsData.LastTutorialReward = reward;
            _rewardService.ClaimReward(reward);
        }
    }
}

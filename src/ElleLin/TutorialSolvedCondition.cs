using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Fulfilled once the tutorial step with the given template ID is solved, read from the saved
    /// tutorial data at start and followed through TutorialStepFinished afterwards.
    /// </summary>
    [CreateAssetMenu(fileName = "TutorialSolvedCondition", menuName = "Conditions/TutorialSolvedCondition")]
    public class TutorialSolvedCondition : Condition
    {
        [SerializeField]
        private string _tutorialID;

        private MessagingService _messager;

        [Inject]
        public void Construct(KingdomDataRepository repository, MessagingService messager)
        {
            _messager = messager;
            _messager.AddListener<TutorialData>(TutorialEvents.TutorialStepFinished.ToString(), onTutorialStepFinished);

            ConditionFulfilled = repository.Data.TutorialsData.TutorialDatas.Exists(data => data.TemplateID == _tutorialID && data.Solved);
        }

        protected virtual void OnDestroy()
        {
            if (_messager != null)
            {
                _messager.RemoveListener<TutorialData>(TutorialEvents.TutorialStepFinished.ToString(), onTutorialStepFinished);
            }
        }

        private void onTutorialStepFinished(TutorialData tutorialData)
        {
            if (tutorialData.TemplateID == _tutorialID && tutorialData.Solved)
            {
                ConditionFulfilled = true;
            }
        }
    }
}

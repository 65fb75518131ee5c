using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Makes the view of a tutorial step from its template's prefab.
    /// </summary>
    public class TutorialFactory : IFactory<TutorialViewModel.ConstructionData, TutorialViewModel>
    {
        private DiContainer _container;
        private TutorialTemplateRepository _templateRepository;

        public TutorialFactory(DiContainer container, TutorialTemplateRepository templateRepository)
        {
            _container = container;
            _templateRepository = templateRepository;
        }

        /// <summary>
        /// The view model is injected with its data first, because the popups under it read that
        /// data while they are injected; the copy stays inactive until all are injected.
        /// </summary>
        public TutorialViewModel Create(TutorialViewModel.ConstructionData data)
        {
            TutorialTemplate template = _templateRepository.GetTemplate(data.TutorialData.TemplateID);
            GameObject prefab = template.Prefab.gameObject;

            bool prefabActive = prefab.activeSelf;
            prefab.SetActive(false);
            TutorialViewModel viewModel = Object.Instantiate(template.Prefab);
            prefab.SetActive(prefabActive);

            _container.Inject(viewModel, new object[] { data });

            foreach (var behaviour in viewModel.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (behaviour != viewModel)
                {
                    _container.Inject(behaviour);
                }
            }

            viewModel.gameObject.SetActive(prefabActive);

            return viewModel;
        }
    }
}

using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Injects a runtime condition copy, so that the condition can read the services it follows.
    /// </summary>
    public class ConditionInitializationService
    {
        private DiContainer _container;

        public ConditionInitializationService(DiContainer container)
        {
            _container = container;
        }

        public void InitCondition(Condition condition)
        {
            _container.Inject(condition);
        }
    }
}

using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// One tutorial step: the view shown for it, the condition that starts it (none starts it at
    /// once) and whether it is a key tutorial, which waits for the player to tap its notification.
    /// Its ID is its key in TutorialTemplates.
    /// </summary>
    [CreateAssetMenu(fileName = "TutorialTemplate", menuName = "TutorialTemplate")]
    public class TutorialTemplate : ScriptableObject
    {
        [SerializeField]
        private TutorialViewModel _prefab;

        [SerializeField]
        private Condition _startCondition;

        [SerializeField]
        private bool _keyTutorial;

        public TutorialViewModel Prefab => _prefab;

        public Condition StartCondition => _startCondition;

        public bool KeyTutorial => _keyTutorial;
    }
}

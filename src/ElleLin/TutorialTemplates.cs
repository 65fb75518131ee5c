using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Maps each tutorial ID to its TutorialTemplate asset. The keys are set in the inspector.
    /// </summary>
    [CreateAssetMenu(fileName = "TutorialTemplates", menuName = "TutorialTemplates")]
    public class TutorialTemplates : ScriptableObject
    {
        [SerializeField]
        private StringToTutorialTemplateDictionary _templates = CalraNex.SerializableDictionary<string, TutorialTemplate>.New<StringToTutorialTemplateDictionary>();

        public StringToTutorialTemplateDictionary Templates => _templates;
    }
}

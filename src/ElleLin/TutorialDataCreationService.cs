namespace ElleLin
{
    public class TutorialDataCreationService
    {
        /// <summary>
        /// Creates the unsolved state of a tutorial step and adds it to the kingdom's tutorials.
        /// </summary>
        public TutorialData Create(TutorialsData parent, string templateID)
        {
            var data = new TutorialData(templateID);
            parent.TutorialDatas.Add(data);
            return data;
        }
    }
}

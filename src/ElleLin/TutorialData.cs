using System.ComponentModel;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// The saved state of one tutorial step, keyed by the ID of its TutorialTemplate.
    /// </summary>
    public class TutorialData : INotifyPropertyChanged
    {
        public class ObservableOptions
        {
            public static readonly string SolvedChanged = "SolvedChanged";
        }

        [SerializeField]
        public string TemplateID { get; set; }

        private bool _solved;
        [SerializeField]
        public bool Solved
        {
            get { return _solved; }
            set
            {
                if (_solved == value) return;
                _solved = value;
                notifyPropertyChanged(ObservableOptions.SolvedChanged);
            }
        }

        /// <summary>
        /// Set once the step has been shown, so a step shown again after a restart skips what only
        /// its first showing does.
        /// </summary>
        [SerializeField]
        public bool InvokedBefore { get; set; }

        public TutorialData()
        {
        }

        public TutorialData(string templateID)
        {
            TemplateID = templateID;
        }

        #region events

        public event PropertyChangedEventHandler PropertyChanged;

        private void notifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}

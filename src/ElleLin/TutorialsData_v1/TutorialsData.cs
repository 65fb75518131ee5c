/*
 * Serialized (FullSerializer) container of all tutorial entries and the current key tutorial. It
 * also holds a runtime-only stack of queued tutorials and notification data, both excluded from
 * serialization. Assigning a different current key tutorial, and every push, pop or removal on the
 * queue, raises PropertyChanged with the matching option string. The queue is last-in-first-out,
 * and PopQueuedTutorial and RemoveInQueuedTutorials throw on an empty stack or a missing entry.
 */
using FullSerializer;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

namespace ElleLin.TutorialsData_v1
{

    [fsObject("TutorialsData_v1")]
    public class TutorialsData : INotifyPropertyChanged
    {
        public class ObservableOptions
        {
            /// <summary>
            /// The string differs from the field name; listeners compare against the field, so only
            /// its value must stay unique.
            /// </summary>
            public static readonly string CurrentKeyTutorialChanged = "ActiveKeyTutorialChanged";
            public static readonly string QueuedTutorialsChanged = "QueuedTutorialsChanged";
        }

        public static readonly string SerializationKey = "TutorialsData";

        [SerializeField]
        public List<TutorialData> TutorialDatas { get; set; }

        private TutorialData _currentKeyTutorial;
        [SerializeField]
        public TutorialData CurrentKeyTutorial
        {
            get {return _currentKeyTutorial;}
            set
            {
                // Reassigning the same instance raises no notification.
                if (_currentKeyTutorial == value) return;
                _currentKeyTutorial = value;
                notifyPropertyChanged(ObservableOptions.CurrentKeyTutorialChanged);
            }
        }

        [fsIgnore]
        public TutorialNotificationData NotifictionData { get; set; }

        [fsIgnore]
        public Stack<TutorialData> QueuedTutorials { get; private set; } 

        public TutorialsData()
        {
            TutorialDatas = new List<TutorialData>();
            QueuedTutorials = new Stack<TutorialData>();
            _currentKeyTutorial = null;
        }
        public void PushOnQueuedTutorials(TutorialData tutorialData)
        {
            QueuedTutorials.Push(tutorialData);
            notifyPropertyChanged(ObservableOptions.QueuedTutorialsChanged);
        }

        public TutorialData PopQueuedTutorial()
        {
            if (QueuedTutorials.Count == 0)
            {
                throw new System.Exception("There is no element on the stack");
            }

            var poppedTutorial = QueuedTutorials.Pop();

            notifyPropertyChanged(ObservableOptions.QueuedTutorialsChanged);

            return poppedTutorial;
        }

        public void RemoveInQueuedTutorials(TutorialData tutorialData)
        {
            if (!QueuedTutorials.Contains(tutorialData))
            {
                throw new System.Exception("QueuedTutorials does not contain tutorialData");
            }
            // Constructing a stack from a stack reverses it, and pushing while iterating the copy
            // reverses it back: with A on top of B and C, removing B leaves A on top of C. Every
            // element that matches by != comparison is dropped, so duplicates all go.
            var stackAsArray = new Stack<TutorialData>(QueuedTutorials);
            QueuedTutorials.Clear();
            foreach(var element in stackAsArray)
            {
                if (element != tutorialData)
                {
                    QueuedTutorials.Push(element);
                }
            }
            notifyPropertyChanged(ObservableOptions.QueuedTutorialsChanged);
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

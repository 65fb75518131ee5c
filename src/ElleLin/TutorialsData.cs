/*
 * Saved model of the tutorial steps and the current key tutorial, plus runtime-only state: the
 * notification data, a stack of queued steps and the last reward. Setters raise PropertyChanged
 * only when the value differs, and every queue change raises it too, each time with a name from
 * ObservableOptions. FullSerializer skips the fsIgnore members, so both constructors start them
 * afresh. The notification data is assigned by neither constructor and stays null until set.
 */
using FullSerializer;
using System.Collections.Generic;
using System.ComponentModel;
using Teldator.Config;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// The second argument names the previous model: FullSerializer reads old TutorialsData_v1
    /// saves and converts them through the constructor that takes that type.
    /// </summary>
    [fsObject("TutorialsData_v2", typeof(ElleLin.TutorialsData_v1.TutorialsData))]
    public class TutorialsData : INotifyPropertyChanged
    {
        public class ObservableOptions
        {
            /// <summary>
            /// The value differs from the constant's own name, so listeners must compare against
            /// this field, not against a property name.
            /// </summary>
            public static readonly string CurrentKeyTutorialChanged = "ActiveKeyTutorialChanged";
            public static readonly string QueuedTutorialsChanged = "QueuedTutorialsChanged";
            public static readonly string LastTutorialReward = "LastTutorialReward";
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
                // Reassigning the same step raises no notification.
                if (_currentKeyTutorial == value) return;
                _currentKeyTutorial = value;
                notifyPropertyChanged(ObservableOptions.CurrentKeyTutorialChanged);
            }
        }

        [fsIgnore]
        public TutorialNotificationData NotifictionData { get; set; }

        [fsIgnore]
        public Stack<TutorialData> QueuedTutorials { get; private set; }

        /// <summary>
        /// The reward of the last tutorial step, set before it is claimed so that the particle
        /// player shows it. Runtime only.
        /// </summary>
        private RewardConfig _lastTutorialReward;
        [fsIgnore]
        public RewardConfig LastTutorialReward
        {
            get { return _lastTutorialReward; }
            set
            {
                if (_lastTutorialReward == value) return;
                _lastTutorialReward = value;
                notifyPropertyChanged(ObservableOptions.LastTutorialReward);
            }
        }

        public TutorialsData()
        {
            TutorialDatas = new List<TutorialData>();
            QueuedTutorials = new Stack<TutorialData>();
            _currentKeyTutorial = null;
        }

        /// <summary>
        /// Migration from v1: the steps and the key tutorial are carried over; the runtime members
        /// start fresh.
        /// </summary>
        public TutorialsData(ElleLin.TutorialsData_v1.TutorialsData formerData)
        {
            // A v1 save without a step list gets an empty one, so a migrated save never yields a
            // null list here.
            TutorialDatas = formerData.TutorialDatas ?? new List<TutorialData>();
            QueuedTutorials = new Stack<TutorialData>();
            _currentKeyTutorial = formerData.CurrentKeyTutorial;
        }

        public void PushOnQueuedTutorials(TutorialData tutorialData)
        {
            QueuedTutorials.Push(tutorialData);
            notifyPropertyChanged(ObservableOptions.QueuedTutorialsChanged);
        }

        public TutorialData PopQueuedTutorial()
        {
            // Throws on an empty stack, so callers must check Count first; steps come out last
            // pushed, first out.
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
            // Copying a stack enumerates it top first, so the copy is reversed; walking the copy
            // and pushing back restores the original order without any matching entry. Example:
            // bottom-to-top A,B,C copies as C,B,A, is walked A,B,C, and removing B leaves A,C.
            var stackAsArray = new Stack<TutorialData>(QueuedTutorials);
            QueuedTutorials.Clear();
            foreach(var element in stackAsArray)
            {
                if (element != tutorialData)
                {
                    QueuedTutorials.Push(element);
                }
            }
            // One notification follows the whole rebuild, not one per pushed element.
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

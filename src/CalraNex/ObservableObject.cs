using System.Collections.Generic;
using System;

namespace CalraNex
{
    /// <summary>
    /// Builds an ObservableObject with Observer-Pattern.
    /// </summary>
    public abstract class ObservableObject
    {
        /// <summary>
        /// Callback lists per option. A list is created on the first addObserver for that option
        /// and stays in place even when it becomes empty.
        /// </summary>
        private Dictionary<string, List<System.Action>> _observers;

        /// <summary>
        /// Only options registered here can be observed or notified; any other option string is
        /// ignored with a log.
        /// </summary>
        private HashSet<string> _observerOption;

        //Constructor
        public ObservableObject()
        {
            // The fields must exist before initObserverOptions runs, because the override
            // registers its options through AddObservableOption.
            initFields();
            // Virtual call from the base constructor. The override runs before the derived
            // constructor body, so it must not depend on fields set there.
            initObserverOptions();
        }

        /// <summary>
        /// Initializes all observable options.
        /// </summary>
        protected abstract void initObserverOptions();

        /// <summary>
        /// Initializes all Fields for the Observer Pattern.
        /// </summary>
        private void initFields()
        {
            _observers = new Dictionary<string, List<System.Action>>();
            _observerOption = new HashSet<string>();
        }

        /// <summary>
        /// Adds an observer to the target callback.
        /// </summary>
        /// <param name="option">The type of callback to observe.</param>
        /// <param name="observer">The observing callback.</param>
        public void addObserver(string option, System.Action observer)
        {
            if (!isObserverOption(option)) {
                return;
            }

            List<System.Action> observersTarget;

            if(!_observers.TryGetValue(option, out observersTarget)) {
                observersTarget = new List<System.Action>();

                _observers[option] = observersTarget;
            }

            // The same delegate is rejected a second time, so an observer is called at most once
            // per notify.
            if(observersTarget.Contains(observer)) {
                DevDebug.Log(string.Format(Warnings.WARNING_ALREADY_CONTAINS_OBSERVER, observer.ToString()));

                return;
            }

            observersTarget.Add(observer);

        }

        /// <summary>
        /// Removes an observer from the target callback.
        /// </summary>
        /// <param name="option">The type of callback to remove the observer from.</param>
        /// <param name="observer">The observing callback.</param>
        public void removeObserver(string option, System.Action observer)
        {
            if (!isObserverOption(option)) {
                return;
            }

            List<System.Action> observersTarget;

            if(!_observers.TryGetValue(option, out observersTarget)) {
                DevDebug.Log(string.Format(Warnings.WARNING_NOT_CONTAINS_OBSERVER, observer.ToString()));

                return;
            }

            if(observersTarget.Remove(observer) == false) {
                DevDebug.Log(string.Format(Warnings.WARNING_NOT_CONTAINS_OBSERVER, observer.ToString()));

                return;
            }
        }

        /// <summary>
        /// Notifies all observers.
        /// </summary>
        /// <param name="option">The callback to notify. (obs. Methodname in 90% of cases)</param>
        protected void notifyObservers(string option)
        {
            if (!isObserverOption(option)) {
                return;
            }

            List<System.Action> observersTarget;

            // No observer was ever added for this option, so there is nothing to call and nothing
            // is logged.
            if(!_observers.TryGetValue(option, out observersTarget)) {
                return;
            }

            // Iterates over a copy, so callbacks may add or remove observers during notification.
            // A callback removed mid-round is still called in this round.
            foreach(var act in observersTarget.ToArray()) {
                act.Invoke();
            }
        }

        /// <summary>
        /// Adds an oberserver option.
        /// </summary>
        /// <param name="optionKey">The oberserver key option.</param>
        public void AddObservableOption(string optionKey)
        {
            if (_observerOption.Contains(optionKey))
            {
                DevDebug.Log(string.Format(Warnings.WARNING_ALREADY_CONTAINS_OBSERVER_OPTION, optionKey));

                return;
            }

            _observerOption.Add(optionKey);
        }

        /// <summary>
        /// Checks if a string is un observer option and logs a warning else.
        /// </summary>
        /// <param name="option">The string to check.</param>
        /// <returns></returns>
        bool isObserverOption(string option)
        {
            if (!_observerOption.Contains(option)) {
                DevDebug.Log(string.Format(Warnings.WARNING_IS_NO_OBSERVER_OPTION, option));

                return false;
            }

            return true;
        }

        //warning strings to print on error
        class Warnings
        {
            public static readonly string WARNING_ALREADY_CONTAINS_OBSERVER = "ObservableModel already contains callback: {0}";

            public static readonly string WARNING_ALREADY_CONTAINS_OBSERVER_OPTION = "ObservableModel already has observable option: {0}";

            public static readonly string WARNING_IS_NO_OBSERVER_OPTION = "'{0}' is no observer option!";

            public static readonly string WARNING_NOT_CONTAINS_OBSERVER = "ObservableModel does not contain callback: {0}";

            public static readonly string WARNING_NO_OBSERVERS = "No Observers are listening to: {0}.";
        } //class Warnings

    } //class ObservableObject

} //namespace CalraNex

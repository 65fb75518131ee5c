/*
 * Holds the one current action event and raises PropertyChanged with the name "eventChange"
 * whenever a different event, or null, is assigned.
 */
using System.ComponentModel;

namespace ElleLin
{
    public class ActionEventsRepository : INotifyPropertyChanged
    {
        private ActionEvent data;

        public event PropertyChangedEventHandler PropertyChanged;

        public ActionEvent Data
        {
            get
            {
                return data;
            }
            set
            {
                // Reassigning the same instance does nothing; replacing an event first marks the
                // old one inactive, so a cleared or replaced event no longer counts as running.
                if (data == value) { return; }
                if (data != null)
                {
                    data.IsActive = false;
                }
                data = value;
                notifyPropertyChanged(ObservableOptions.EventChange);
            }
        }

        public bool HasData
        {
            get
            {
                return Data != null;
            }
        }

        private void notifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public class ObservableOptions
        {
            public static readonly string EventChange = "eventChange";
        }
    }
}

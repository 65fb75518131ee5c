/*
 * Holds the currently selected object and raises PropertyChanged with the ObjectSelected option
 * whenever the selection changes. Only SelectedObjectSelectableID is meant to persist. The live
 * SelectedObject reference is marked fsIgnore, so FullSerializer leaves it out.
 */
using System.ComponentModel;
using FullSerializer;
using UnityEngine;

namespace ElleLin
{
    public class ObjectSelectionData_v1 : INotifyPropertyChanged
    {
        public static readonly string SerializationKey = "ObjectSelectionDatas";

        public class ObservableOptions
        {
            public static readonly string ObjectSelected = "ObjectSelected";
        }

        public ObjectSelectionData_v1()
        {
            SelectedObjectSelectableID = null;
            SelectedObject = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [SerializeField]
		public string SelectedObjectSelectableID { get; set; }

        private ISelectableObject _selectedObject;

        [fsIgnore]
        public ISelectableObject SelectedObject
        {
            get { return _selectedObject; }
            set
            {
                // This is a reference comparison. Assigning the same object again raises no event,
                // and the constructor's null assignment to an already null field raises none
                // either.
                if (_selectedObject == value)
                {
                    return;
                }
                _selectedObject = value;
                NotifyPropertyChanged(ObjectSelectionData_v1.ObservableOptions.ObjectSelected);
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

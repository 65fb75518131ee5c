/*
 * Holds the current selection of a town or region. The selectable ID and name are saved, while the
 * live object, FocusBuilding and PlaySelectionSound are skipped by FullSerializer. Setting
 * SelectedObject raises PropertyChanged named ObjectSelected, which ObjectSelectionService
 * triggers before it calls OnSelection.
 */
using System.ComponentModel;
using FullSerializer;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Current selection of a town or region. FullSerializer upgrades stored v2 data through the
    /// constructor taking ObjectSelectionData_v2. FocusBuilding and PlaySelectionSound are set
    /// before a selection and read by the selected building; they are not saved.
    /// </summary>
    [FullSerializer.fsObject("ObjectSelectionData_v3", typeof(ObjectSelectionData_v2))]
    public class ObjectSelectionData : INotifyPropertyChanged
    {
        public static readonly string SerializationKey = "ObjectSelectionDatas";

        public class ObservableOptions
        {
            public static readonly string ObjectSelected = "ObjectSelected";
        }

        /// <summary>
        /// A new selection starts with nothing selected, and SelectedObjectName keeps its default
        /// of null.
        /// </summary>
        public ObjectSelectionData()
        {
            SelectedObjectSelectableID = null;
            SelectedObject = null;
        }

        /// <summary>
        /// Only the saved ID and name carry over from v2 data; the live object stays null until
        /// something is selected again.
        /// </summary>
        public ObjectSelectionData(ObjectSelectionData_v2 former)
        {
            SelectedObjectSelectableID = former.SelectedObjectSelectableID;
            SelectedObjectName = former.SelectedObjectName;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [SerializeField]
        public string SelectedObjectSelectableID { get; set; }

        public string SelectedObjectName { get; set; }

        [fsIgnore]
        public bool FocusBuilding { get; set; }

        [fsIgnore]
        public bool PlaySelectionSound { get; set; }

        private ISelectableObject _selectedObject;

        [fsIgnore]
        public ISelectableObject SelectedObject
        {
            get { return _selectedObject; }
            set
            {
                // Assigning the same object again raises no event, though ObjectSelectionService
                // still calls OnSelection in that case.
                if (_selectedObject == value)
                {
                    return;
                }
                _selectedObject = value;
                // The event carries ObjectSelected rather than the property's name, so observers
                // must listen for that string.
                NotifyPropertyChanged(ObjectSelectionData.ObservableOptions.ObjectSelected);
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

/*
 * A second version of the selection data that adds SelectedObjectName. The fsObject attribute
 * makes ObjectSelectionData_v1 its previous version, so saved v1 data comes in through the
 * constructor that takes it. Change notification for SelectedObject works as in v1: only a
 * different reference fires ObjectSelected.
 */
using System.ComponentModel;
using System.Linq;
using FullSerializer;
using UnityEngine;

namespace ElleLin
{
    [FullSerializer.fsObject("ObjectSelectionData_v2", typeof(ObjectSelectionData_v1))]
    public class ObjectSelectionData_v2 : INotifyPropertyChanged
    {
        public static readonly string SerializationKey = "ObjectSelectionDatas";

        public class ObservableOptions
        {
            public static readonly string ObjectSelected = "ObjectSelected";
        }

        public ObjectSelectionData_v2()
        {
            SelectedObjectSelectableID = null;
            SelectedObject = null;
        }
		public ObjectSelectionData_v2(ObjectSelectionData_v1 former)
        {
            // Only the ID carries over, and SelectedObject stays null. The name is built from the
            // ID, so "tree_3" gives "tree_3_Name" and a null ID gives "_Name".
            SelectedObjectSelectableID = former.SelectedObjectSelectableID;
            //just testing no default values come from version 1
            SelectedObjectName = SelectedObjectSelectableID + "_Name";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [SerializeField]
		public string SelectedObjectSelectableID { get; set; }

        private ISelectableObject _selectedObject;
		/// <summary>
		/// Only the migration constructor sets this; the parameterless constructor leaves it null.
		/// </summary>
		public string SelectedObjectName { get; set; }
        [fsIgnore]
		public ISelectableObject SelectedObject
        {
            get { return _selectedObject; }
            set
            {
                if (_selectedObject == value)
                {
                    return;
                }
                _selectedObject = value;
                NotifyPropertyChanged(ObjectSelectionData_v2.ObservableOptions.ObjectSelected);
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

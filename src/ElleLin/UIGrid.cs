/*
 * Flows UI elements into rows so that the preferred widths in each row stay within a maximum sum.
 * Each new element goes into the first row with enough free width, and if no row has room a new
 * row is made from the prefab. Changing the maximum detaches every element from its row without
 * destroying it, adds them all again in their old order, and then destroys rows left empty. Clear
 * destroys the elements but keeps the rows.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
    [RequireComponent(typeof(RectTransform))]
    public class UIGrid : MonoBehaviour
    {
        [SerializeField] private UIGridRow _rowPrefab = default;
        private RectTransform _transform;
        /// <summary>
        /// A lazy lookup, so createRow also works if it is called before Awake has run.
        /// </summary>
        private RectTransform Transform 
        {
            get
            {
                if (_transform == null)
                {
                    _transform = GetComponent<RectTransform>();
                }
                return _transform;
            }
        }

        /// <summary>
        /// Width budget per row, in preferred-width units.
        /// </summary>
        [SerializeField] private float _maximalRowElementWidthSum = 800;

        private List<UIGridRow> _rows = new List<UIGridRow>();


        private void Awake()
        {
            _transform = GetComponent<RectTransform>();
        }

        public void AddElement(UIGridElement element)
        {
            UIGridRow row = getNextFreeRowForElement(element);
            row.AddRowElement(element);
        }

        public void Clear()
        {
            foreach(UIGridRow row in _rows)
            {
                row.Clear();
            }
        }

        private UIGridRow getNextFreeRowForElement(UIGridElement element)
        {
            // First fit: with a limit of 800, rows holding 700 and 300, and an element of 200, the
            // first row has only 100 free, so the element goes into the second row.
            foreach(UIGridRow row in _rows)
            {
                float freeSpace = _maximalRowElementWidthSum - row.ElementWidthSum;
                if (element.LayoutElement.preferredWidth <= freeSpace)
                {
                    return row;
                }
            }
            // An element wider than the whole limit, for example 900 against 800, never fits any
            // row and gets a new row of its own.
            return createRow();
        }

        private UIGridRow createRow()
        {
            Debug.Log($"Transform {Transform}");
            UIGridRow tempRow = Instantiate(_rowPrefab, Transform);
            _rows.Add(tempRow);
            tempRow.ElementHook.SetParent(Transform);
            tempRow.ElementHook.localScale = new Vector3(1, 1, 1);
            tempRow.ElementHook.anchoredPosition = new Vector2(0, 0);
            tempRow.ElementHook.sizeDelta = new Vector2(1, 1);
            return tempRow;
        }

        public void SetMaximalRowElementWidthSum(float maxWidth)
        {
            _maximalRowElementWidthSum = maxWidth;
            readjustElements();
        }

        private void readjustElements()
        {
            List<UIGridElement> readJustableElements = new List<UIGridElement>();
            foreach(UIGridRow row in _rows)
            {
                readJustableElements.AddRange(row.RowElements);
            }
            // Empties the rows but keeps them, so AddElement fills them again from the top.
            softClear();

            foreach(UIGridElement element in readJustableElements)
            {
                AddElement(element);
            }
            // Iterates over a copy because removeRow changes _rows.
            List<UIGridRow> rows = new List<UIGridRow>(_rows);
            foreach (UIGridRow row in rows)
            {
                if (row.RowElements.Count == 0)
                {
                    removeRow(row);
                }
            }
        }

        private void removeRow(UIGridRow row)
        {
            _rows.Remove(row);
            Destroy(row.gameObject);
        }

        private void softClear()
        {
            foreach (UIGridRow row in _rows)
            {
                row.SoftClear();
            }
        }
    }
}

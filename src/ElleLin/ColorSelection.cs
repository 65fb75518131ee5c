/*
 * Maps a value from 0 to 1 to a colour through an ordered list of colour ranges, each holding a
 * colour and a minimum value. UpdateListAndAnimationCurve sorts the list and builds a stepped
 * AnimationCurve whose output is a list index, and GetColor evaluates that curve to pick a range.
 * The list and the curve must be rebuilt together after any change to the ranges, because GetColor
 * indexes the list with the curve's result. Awake rebuilds them when the asset loads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLin
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ColorSelection", menuName = "King's Glory/ColorSelection")]
    [ExecuteInEditMode]
    public class ColorSelection : ScriptableObject
    {
        [System.Serializable]
        public class ColorRange
        {
            [SerializeField]
            public Color Color;
            [SerializeField]
            public float MinValue;

            /// <summary>
            /// Copy constructor, used to duplicate an existing range so that changing the copy
            /// leaves the source unchanged.
            /// </summary>
            public ColorRange(Color color, float minValue)
            {
                Color = color;
                MinValue = minValue;
            }

            public ColorRange(ColorRange original)
            {
                Color = original.Color;
                MinValue = original.MinValue;
            }
        }

        [SerializeField]
        private AnimationCurve _colorCurve;
        [SerializeField]
        private List<ColorRange> _colorRanges = new List<ColorRange>();

        /// <summary>
        /// Rebuilds the curve when the asset is loaded so that GetColor matches the serialized
        /// ranges.
        /// </summary>
        private void Awake()
        {
            UpdateListAndAnimationCurve();
        }

        /// <summary>
        /// Builds one key per range plus a closing key at 1. Infinite tangents make each key hold
        /// its value until the next key, so the curve steps instead of blending. Example: MinValues
        /// 0, 0.5 and 0.8 give keys (0,0), (0.5,1), (0.8,2) and (1,2), so 0.6 evaluates to index 1.
        /// The first range always starts at 0, whatever its own MinValue.
        /// </summary>
        public void UpdateListAndAnimationCurve()
        {
            _colorRanges = _colorRanges.OrderBy(colorRange => colorRange.MinValue).ToList();
            Keyframe[] colorKeyFrames = new Keyframe[_colorRanges.Count + 1];
            colorKeyFrames[0] = new Keyframe(0, 0, Mathf.Infinity, Mathf.Infinity);
            for (int i = 1; i < colorKeyFrames.Length - 1; i++)
            {
                colorKeyFrames[i] = new Keyframe(_colorRanges[i].MinValue, i, Mathf.Infinity, Mathf.Infinity);
            }
            colorKeyFrames[colorKeyFrames.Length - 1] = new Keyframe(1, colorKeyFrames.Length - 2, Mathf.Infinity, Mathf.Infinity);

            _colorCurve = new AnimationCurve(colorKeyFrames);
        }

        public Color GetColor(float percent)
        {
            if (_colorRanges.Count == 0)
            {
                CalraNex.DevDebug.LogWarning("ColorRanges are not set");
                return Color.white;
            }
            // The cast truncates the stepped curve value to a list index.
            int colorIndex = (int) _colorCurve.Evaluate(percent);
            return _colorRanges[colorIndex].Color;
        }

        /// <summary>
        /// Appends a copy of the range with the highest MinValue, or white at 0 when the list is
        /// empty. The curve is not rebuilt here, so UpdateListAndAnimationCurve must run before
        /// GetColor can reach the new entry.
        /// </summary>
        public void AddMaxValueColor()
        {
            if (_colorRanges.Count > 0)
            {
                _colorRanges.Add(new ColorRange(_colorRanges.OrderBy(colorRange => colorRange.MinValue).LastOrDefault()));
            }
            else
            {
                _colorRanges.Add(new ColorRange(Color.white, 0));
            }
        }
    }
}

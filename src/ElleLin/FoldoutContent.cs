/*
 * Keeps a boolean foldout state for subclasses to render. Awake seeds it from _foldoutAtStart
 * without calling updateView, so each subclass must draw its own initial state.
 */
using UnityEngine;

namespace ElleLin
{
	public abstract class FoldoutContent : MonoBehaviour 
	{
		[SerializeField] private bool _foldoutAtStart;
		private bool _isFoldout;

		protected virtual void Awake()
		{
			_isFoldout = _foldoutAtStart;
		}

		public bool IsFoldout {
			get {
				return _isFoldout;
			}
			set {
				// Assigning the current value returns here, so updateView runs only on a real
				// change.
				if (_isFoldout == value)
					return;

				_isFoldout = value;

				updateView ();
			}
		}

		protected abstract void updateView ();
	}
}

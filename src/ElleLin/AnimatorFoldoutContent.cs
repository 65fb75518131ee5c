/*
 * Drives the "Foldout" bool on the serialized Animator from the foldout state. Start pushes the
 * initial state because the base class only updates the view when the state changes.
 */
using UnityEngine;

namespace ElleLin
{
	public class AnimatorFoldoutContent : FoldoutContent 
	{
		[SerializeField] private Animator _foldoutContentAnimator;

		private void Start()
		{
			updateView ();
		}
			
		protected override void updateView ()
		{
			setAnimatorFoldoutState (IsFoldout);
		}

		private void setAnimatorFoldoutState(bool foldout)
		{
			_foldoutContentAnimator.SetBool ("Foldout", foldout);
		}
	}
}

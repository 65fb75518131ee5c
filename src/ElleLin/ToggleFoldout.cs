/*
 * Sets a FoldoutContent's state; setting a value the content already has triggers no view update.
 */
using UnityEngine;

namespace ElleLin
{
	public class ToggleFoldout : MonoBehaviour 
	{
		[SerializeField] private FoldoutContent _content;

		public void Toggle()
		{
			_content.IsFoldout = !_content.IsFoldout;
		}

		public void Foldin()
		{
			_content.IsFoldout = false;
		}

		public void Foldout()
		{
			_content.IsFoldout = true;
		}
	}
}

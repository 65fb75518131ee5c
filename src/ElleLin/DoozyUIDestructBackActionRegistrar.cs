/*
 * Uses Destruct as the back action. Destruct hides every listed UIElement, waits _destroyAfter
 * seconds, then destroys the _base GameObject. The coroutine runs on the injected AsyncProcessor
 * rather than on this component.
 */
using UnityEngine;
using System.Collections.Generic;
using DoozyUI;
using System.Collections;
using CalraNex;
using Zenject;


namespace ElleLin
{
	public class DoozyUIDestructBackActionRegistrar : BackActionRegistrar 
	{
		private AsyncProcessor _processor;

		[SerializeField] private List<UIElement> _elements;
		[SerializeField] private RectTransform _base;
		[SerializeField] private float _destroyAfter = 0.5f;

		protected override System.Action BackAction 
		{
			get 
			{
				return Destruct;
			}
		}

		[Inject]
		private void Construct(AsyncProcessor processor)
		{
			_processor = processor;
		}

		public void Destruct()
		{
			// Does nothing until injection has supplied the processor.
			if (_processor != null)
				_processor.StartCoroutine(doDestruct());
		}

		private IEnumerator doDestruct()
		{
			foreach (UIElement element in _elements)
			{
				// Hide(false) is not instant, so the hide animations play during the wait that
				// follows.
				element.Hide(false);
			}

			yield return new WaitForSeconds(_destroyAfter);

			Destroy(_base.gameObject);
		}
	}
}

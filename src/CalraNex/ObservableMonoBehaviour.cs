/*
 * Gives a Unity component observer support by delegating to a private ObservableContainer.
 * Zenject's call to Construct must come before any other member is used: it builds the container
 * and then calls the subclass's initObserverOptions, where option keys get registered. Until then
 * _container is null and every public method would throw NullReferenceException.
 */
using System;
using UnityEngine;
using Zenject;

namespace CalraNex
{
	public abstract class ObservableMonoBehaviour : MonoBehaviour
	{
		private ObservableContainer _container;

		[Inject]
		private void Construct()
		{
			_container = new ObservableContainer();
			initObserverOptions();
		}

		protected abstract void initObserverOptions();

		public void AddObserver(string option, Action observer)
		{
			_container.addObserver(option, observer);
		}

		public void RequestObserverRemoval(string option, Action observer)
		{
			_container.removeObserver(option, observer);
		}

		protected void notifyObservers(string option)
		{
			_container.notifyObservers(option);
		}

		protected virtual void Awake()
		{
		}

		public void AddObservableOption(string optionKey)
		{
			_container.AddObservableOption(optionKey);
		}
	}
}

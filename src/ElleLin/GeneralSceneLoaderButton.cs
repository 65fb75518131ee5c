/*
 * On click, turns the serialized scene enums into names with the injected formatter. It then loads
 * them on top of the open scenes when _loadAdditionaly is true, or changes to them otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Zenject;

namespace ElleLin
{
	public class GeneralSceneLoaderButton : MonoBehaviour 
	{
		private SceneLoadingService _sceneHandler;
		private EnumFormattingService _enumFormatter;

		[SerializeField] private AnimatedButton _button;
		[SerializeField] private List<GeneralSceneName> _sceneNames;
		[SerializeField] private bool _loadAdditionaly = true;

		[Inject]
		private void Construct(SceneLoadingService sceneHandler, EnumFormattingService enumFormatter)
		{
			_sceneHandler = sceneHandler;
			_enumFormatter = enumFormatter;
		}

		private void Awake()
		{
			_button.OnClick += navigateToScene;
		}

		private void navigateToScene()
		{
			// Casts each GeneralSceneName to Enum so the formatter's general enum method accepts
			// the list.
			List<string> sceneNames = _enumFormatter.EnumIEnumerableToStringList (_sceneNames.Cast<Enum> ());
			
			if (_loadAdditionaly)
				_sceneHandler.LoadScenes (sceneNames);
			else 
				_sceneHandler.ChangeScenes (sceneNames);
		}
	}
}

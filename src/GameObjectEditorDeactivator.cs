/*
 * Defines a MonoBehaviour whose Start method is empty.
 */
using UnityEngine;

public class GameObjectEditorDeactivator : MonoBehaviour
{
	private void Start()
	{

	}
}

/*
 * Empty MonoBehaviour subclass in the global namespace that adds no behavior of its own.
 */
using UnityEngine;

public class MonoBehaviourBase : MonoBehaviour
{ }

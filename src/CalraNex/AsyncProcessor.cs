/*
 * Declares an empty Unity component with no fields or methods of its own.
 */
using UnityEngine;

namespace CalraNex
{
	public class AsyncProcessor : MonoBehaviour{ }
}

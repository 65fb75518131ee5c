/*
 * Declares no members, so it adds nothing beyond MonoBehaviour itself.
 */
using UnityEngine;

namespace ElleLin
{
	public class InfoPopup : MonoBehaviour 
	{
	}
}

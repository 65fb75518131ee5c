/*
 * An empty MonoBehaviour that serves as the prefab type of the warning popup LevelUpPopupViewModel
 * creates through PrefabFactory.
 */
using ElleLin;
using CalraNex;
using DoozyUI;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class OneTimeChancePopup : MonoBehaviour
    {
    }
}

/*
 * Base component for a UI screen. Its Next, This, Back and Clear calls are passed to the
 * navigation it is attached to. Six lifecycle events (attach, pause, hide, show, resume and
 * destroy) let components such as BackButton react. Show and Hide raise their event before
 * changing the object's active state. The serialized type serves as the identifier ViewPresenter
 * uses to find a cached view, and as the key passed to the Factory.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class View : MonoBehaviour, INavigation<View.ConstructionOption>, IIdentifiable
    {
        /// <summary>
        /// Screens use values 1 to 6, shop tabs start at 100, and Undefined (0) means no view.
        /// </summary>
        public enum ConstructionOption
        {
            Undefined = 0,
            ShopScreen = 1,
            SettingsScreen = 2,
            AchievementsScreen = 3,
            BluePrintsScreen = 4,
            DailyBonusCardsScreen = 5,
            AccountScreen = 6,
            ShopInventoryTab = 100,
            ShopDiamandsTab = 101,
            ShopPremiumTab = 102,
            ShopDailyBonusTab = 103
        }

        [SerializeField] private ConstructionOption _type;

        /// <summary>
        /// Null until Attach; IsAttached tests this field, and every navigation call does nothing
        /// before it is set.
        /// </summary>
        private INavigation<ConstructionOption> navigation;

        public event Action<View> OnAttach;
        public event Action<View> OnPause;
        public event Action<View> OnHide;
        public event Action<View> OnShow;
        public event Action<View> OnResume;
        public event Action<View> OnDestroy;

        public void Attach(INavigation<ConstructionOption> navigation)
        {
            this.navigation = navigation;
            if (OnAttach != null) OnAttach(this);
        }

        public bool IsAttached
        {
            get { return navigation != null; }
        }

        public void Pause()
        {
            if (OnPause != null) OnPause(this);
        }

        public void Hide()
        {
            if (OnHide != null) OnHide(this);
            gameObject.SetActive(false);
        }

        public void Show()
        {
            if (OnShow != null) OnShow(this);
            gameObject.SetActive(true);
        }

        public void Resume()
        {
            if (OnResume != null) OnResume(this);
        }

        public void Destroy()
        {
            if (OnDestroy != null) OnDestroy(this);
            // The GameObject is removed one second later, after the OnDestroy listeners have run.
            UnityEngine.Object.Destroy(gameObject, 1f);
        }

        public void Next(ConstructionOption view)
        {
            if (IsAttached) navigation.Next(view);
        }

        public void This(ConstructionOption view)
        {
            if (IsAttached) navigation.This(view);
        }

        public void Back()
        {
            if (IsAttached) navigation.Back();
        }

        public void Clear()
        {
            if (IsAttached) navigation.Clear();
        }

        public string GetIdentifier()
        {
            return _type.ToString();
        }

        /// <summary>
        /// A Zenject factory that builds a view from a string key; ViewPresenter passes the
        /// ConstructionOption name.
        /// </summary>
        public class Factory : PlaceholderFactory<string, View>
        {
        }
    }
}

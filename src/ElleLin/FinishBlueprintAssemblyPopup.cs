/*
 * Popup that lets the player pay diamonds to finish a blueprint's assembly. ConstructionData
 * carries the blueprint and the action to run on purchase, and the Zenject factory creates the
 * popup from it. Start prices the blueprint through the exchange service. A successful buy runs
 * the action and closes the popup; a failed buy, the close button or back closes it without
 * acting.
 */
using System;
using CalraNex;
using Zenject;
using ElleLin;
using UIExtensions;
using UnityEngine;

namespace ElleLin
{
    public class FinishBlueprintAssemblyPopup : DoozyUIPopupViewModel
    {
        [SerializeField] private AnimatedButton _closeButton;
        [SerializeField] private DiamondCostsButton _costsButton;

        private ConstructionData constructionData;
        private CurrencyExchangeService exchangeService;

        [Inject]
        private void Construct(ConstructionData constructionData, CurrencyExchangeService exchangeService)
        {
            this.constructionData = constructionData;
            this.exchangeService = exchangeService;
        }

        protected override void Start()
        {
            base.Start();

            _closeButton.Button.onClick.AddListener(StartOutAnimation);

            _costsButton.Costs = exchangeService.CalculateDiamondCostsForBlueprint(constructionData.BluePrint);
            _costsButton.OnBuySucessful += onBuy;
            _costsButton.OnBuyFailed += StartOutAnimation;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _costsButton.OnBuySucessful -= onBuy;
        }

        private void onBuy()
        {
            // The caller decides what completing means; the blueprint view passes an action that
            // calls Finish on the blueprint.
            constructionData.Action.Invoke(constructionData.BluePrint);
            StartOutAnimation();
        }
        
        protected override Action getBackAction() => StartOutAnimation;

        public override string GetIdentifier()
        {
            // Uses the blueprint's config id, so popups for different blueprints get different
            // identifiers.
            return constructionData.BluePrint.Config.Id;
        }
        
        public class Factory : PlaceholderFactory<ConstructionData, FinishBlueprintAssemblyPopup> { }

        public class ConstructionData
        {
            public ConstructionData(BluePrint bluePrint, Action<BluePrint> action)
            {
                BluePrint = bluePrint;
                Action = action;
            }
            
            public BluePrint BluePrint { get; private set; }
            public Action<BluePrint> Action { get; private set; }
        }
    }
}

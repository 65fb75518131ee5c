/*
 * Daily bonus shop tab that shows its products on Start, ordered by ascending BonusValue of each
 * product's First entry, with one shared localized back text for all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teldator.Config;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class DailyBonusShopTap : UIShop
	{
		private void Start()
		{
			Show();
		}

        protected override string getInfoText(ProductInfo productInfo, int vipLevelReached)
		{
            return Localizer.Instance.Localize("shop.dailyBonus.back");
		}

        protected override void onShow(List<ProductInfo> productInfos)
        {
			var sorted = productInfos.OrderBy(pi => pi.First.BonusValue).ToList();

			foreach (var pi in sorted)
			{
				this.Show(pi, false, sorted.IndexOf(pi));
			}
        }
    }
}

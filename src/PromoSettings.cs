/*
 * Inspector-set promo configuration: the conditions whose fulfilment triggers a promo, the promo
 * entries that one is picked from at random, and the config that builds store URLs.
 */
using System;
using System.Collections.Generic;
using ElleLin;
using UnityEngine;

[Serializable]
public class PromoSettings
{
    [SerializeField]
    private Condition[] showConditions;
    [SerializeField]
    private PromoData[] promoData;
    [SerializeField]
    private AlvarioConfig config;
    
    public IList<Condition> ShowConditions
    {
        get { return showConditions; }
    }

    public IList<PromoData> PromoData
    {
        get { return promoData; }
    }

    public AlvarioConfig Config
    {
        get { return config; }
    }
}

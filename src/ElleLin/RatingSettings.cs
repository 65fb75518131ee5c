/*
 * Holds the rating popup settings edited in the inspector. These are the conditions that trigger
 * the popup, a switch to suppress it, and the bad-rating threshold. The constructor defaults are
 * an empty list, popups allowed, and a threshold of 3.
 */
using Teldator;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{

    [Serializable]
    public class RatingSettings
    {
        [SerializeField]
        private List<Condition> _ratingShowConditions;

        [SerializeField]
        private bool _neverShowRatingPopup;

        [SerializeField]
        [Range(1,5)]
        private int _badRating;

        [SerializeField]
        private AlvarioConfig config;

        public RatingSettings()
        {
            _ratingShowConditions = new List<Condition>();
            _neverShowRatingPopup = false;
            _badRating = 3;
        }

        public List<Condition> RatingShowConditions { get => _ratingShowConditions; private set => _ratingShowConditions = value; }

        public bool NeverShowRatingPopup { get => _neverShowRatingPopup; set => _neverShowRatingPopup = value; }

        public int BadRating { get => _badRating; set => _badRating = value; }

        /// <summary>
        /// Both URLs are read from the config asset on each access.
        /// </summary>
        public string MarketUrl => config.MarketUrl;
        public string FeedBackUrl => config.FeedBackUrl;

    }



}

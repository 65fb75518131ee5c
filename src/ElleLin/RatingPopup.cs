using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
	/// <summary>
	/// Asks for a star rating. A tap on a star chooses that many stars; submit, possible once stars
	/// are chosen, reports the rating. Later and the back key report that the player wants to rate
	/// later.
	/// </summary>
	public class RatingPopup : DoozyUIPopupViewModel
	{
		public class Factory : PlaceholderFactory<RatingPopup> { }

		/// <summary>
		/// One button per star, from one star to five.
		/// </summary>
		[SerializeField] private AnimatedButton[] _starButtons;
		[SerializeField] private AnimatedButton _submitButton;
		[SerializeField] private AnimatedButton _laterButton;
		[SerializeField] private Color _chosenStarColor = Color.yellow;
		[SerializeField] private Color _openStarColor = Color.grey;

		private UnityAction _laterAction;
		private UnityAction<int> _submitAction;
		private Action[] _starActions;
		private int _rating;

		public void SetLaterAction(UnityAction laterAction)
		{
			_laterAction = laterAction;
		}

		public void SetSubmitAction(UnityAction<int> submitAction)
		{
			_submitAction = submitAction;
		}

		protected override void Start()
		{
			base.Start();
			_starActions = new Action[_starButtons.Length];
			for (int i = 0; i < _starButtons.Length; i++)
			{
				int rating = i + 1;
				_starActions[i] = () => chooseRating(rating);
				_starButtons[i].OnClick += _starActions[i];
			}
			_submitButton.OnClick += submit;
			_laterButton.OnClick += later;
			chooseRating(0);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			for (int i = 0; i < _starButtons.Length; i++)
			{
				_starButtons[i].OnClick -= _starActions[i];
			}
			_submitButton.OnClick -= submit;
			_laterButton.OnClick -= later;
		}

		private void chooseRating(int rating)
		{
			_rating = rating;
			for (int i = 0; i < _starButtons.Length; i++)
			{
				Image starImage = _starButtons[i].Button.image;
				if (starImage != null)
					starImage.color = i < rating ? _chosenStarColor : _openStarColor;
			}
			_submitButton.Button.interactable = rating > 0;
		}

		/// <summary>
		/// The actions decide about closing: the rating handler removes the popup in both.
		/// </summary>
		private void submit()
		{
			if (_rating > 0 && _submitAction != null)
				_submitAction(_rating);
		}

		private void later()
		{
			if (_laterAction != null)
				_laterAction();
		}

		protected override Action getBackAction()
		{
			return later;
		}
	}
}

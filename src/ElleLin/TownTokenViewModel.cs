/*
 * Abstract base for the four town token views. Selecting any token plays its click sound, and each
 * subclass adds its own tap behaviour, data binding and show/hide animation.
 */
namespace ElleLin {
	using System;
	using Zenject;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	[Serializable]
	public abstract class TownTokenViewModel : MonoBehaviour, ISelectableObject {

		[SerializeField] private AudioClip onClickSound;
		private SoundService soundService;
		public virtual void OnSelection() {
			PlayOnClickSound();
		}

		public virtual string GetSelectableID() { return SelectableID.RegionTown.ToString(); }
		public abstract void SetTownData(TownData data);
		public abstract void Hide(bool immediately = false);
		public abstract void Show(bool immediately = false);

		public void PlayOnClickSound() {
			// The sound service is found once by searching the scene and then cached; if the scene
			// has none, selection throws MissingComponentException.
			if (this.soundService == null) {
				this.soundService = FindObjectOfType<SoundService>();
			}
			if (this.soundService == null) {
				throw new MissingComponentException(this.GetType().ToString() + " - No Sound Service In Scene");
			}
			this.soundService.PlayInstancedSound(onClickSound, transform);
		}
	}
}

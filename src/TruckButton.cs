/*
 * Gives a ButtonDeep an Enabled switch that toggles interactability and greys the ads icon with
 * the disabled material when off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TruckButton : ButtonDeep {

	[SerializeField] private Image _adsIcon;

	public Button Button {
		get {
			return _button;
		}
	}

	public bool Enabled {
		set {
			_button.interactable = value;
			_adsIcon.material = value ? null : SingletonScriptableObject<MaterialFactory>.Instance.UIDisabled;
		}
	}
}

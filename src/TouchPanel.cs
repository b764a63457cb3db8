/*
 * Passes pointer clicks on this UI element to OnClick subscribers, unless Enabled has been set
 * false.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchPanel : MonoBehaviour, IPointerClickHandler {

	private bool _enabled = true;

	public event Callback OnClick;

	public bool Enabled {
		set {
			_enabled = value;
		}
	}

	public void OnPointerClick(PointerEventData eventData) {
		if (_enabled) {
			OnClick.SafeInvoke();
		}
	}
}

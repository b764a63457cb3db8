/*
 * Shows a message through one shared notification instance, created under the main canvas on
 * demand.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINotificationText : MonoBehaviour {

	private static UINotificationText _instance;

	private Text _txtMessage;
	private Animator _animator;

	public void Construct(string message) {
		LazyInit();
		_txtMessage.text = message;
		// Rebind resets the animator, so Appear replays from its start when a new message arrives
		// during the current one.
		_animator.Rebind();
		_animator.Play(HashDictionary.Appear);
    }

	private void LazyInit() {
		if (_txtMessage == null) {
			_txtMessage = GetComponentInChildren<Text>();
		}
		if (_animator == null) {
			_animator = GetComponent<Animator>();
		}
	}

	private void DestroySelf() {
		Destroy(gameObject);
	}

	public static void Create(string message) {
		// A destroyed instance compares equal to null in Unity, so a new one is created after
		// DestroySelf.
		if (_instance == null) {
			_instance = SingletonScriptableObject<PrefabFactory>.Instance.UINotificationText.CreateUI(GameManager.MainCanvas.transform).GetComponent<UINotificationText>();
		}
		_instance.Construct(message);
	}
}

/*
 * Destroys its own game object when the configured Area broadcasts AreaFinished, or only
 * deactivates it if _onlyDeactive is set. It subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class AreaListener : MonoBehaviour {
    #region PublicValue
    [SerializeField]
    private Area _area;

    [SerializeField]
    private bool _onlyDeactive;
    #endregion PublicValue

    void Awake() {
        Messenger.AddListener<Area>(EventID.AreaFinished, OnAreaFinished);
    }

    void OnDestroy() {
        Messenger.RemoveListener<Area>(EventID.AreaFinished, OnAreaFinished);
    }

    void OnAreaFinished(Area area) {
        if (area == _area) {
            if (_onlyDeactive) {
                gameObject.SetActive(false);
            } else {
                Destroy(gameObject);
            }
        }
    }
}

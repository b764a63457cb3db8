/*
 * Flips sound effects on or off on each click, storing the choice in GamePrefs, applying it to
 * SoundManager and swapping the sprite. Awake loads the stored state and sprite but does not push
 * that state to SoundManager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ToggleSound : MonoBehaviour
{
    private Button _button;
    private bool _isSoundOn = true;

    private void Awake()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnClick);
        _isSoundOn = GamePrefs.SoundEnabled;
        _button.image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.Sound(_isSoundOn);
    }

    private void OnClick()
    {
        _isSoundOn = !_isSoundOn;
        GamePrefs.SoundEnabled = _isSoundOn;
        SoundManager.SoundEnabled = _isSoundOn;
        _button.image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.Sound(_isSoundOn);
    }
}

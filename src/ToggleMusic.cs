/*
 * Flips music on or off on each click, storing the choice in GamePrefs, applying it to
 * SoundManager and swapping the sprite. Awake loads the stored state and sprite but does not push
 * that state to SoundManager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ToggleMusic : MonoBehaviour
{
    private Button _button;
    private bool _isMusicOn = true;

    private void Awake()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnClick);
        _isMusicOn = GamePrefs.MusicEnabled;
        _button.image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.Music(_isMusicOn);
    }

    private void OnClick()
    {
        _isMusicOn = !_isMusicOn;
        GamePrefs.MusicEnabled = _isMusicOn;
        SoundManager.MusicEnabled = _isMusicOn;
        _button.image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.Music(_isMusicOn);
    }
}

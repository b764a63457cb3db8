using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One booster with its icon and the number the player owns. In the stage menu it is a toggle that
/// equips the booster for the next stage (Init with a callback); in the shop inventory it only shows
/// the count (Init with null). The count follows AddBoosterPos and AddBoosterDirect.
/// </summary>
public class BoosterButton : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private BoosterBar _bar;
    [SerializeField] private GameObject _toggleOn;
    [SerializeField] private Button _button;

    private Booster _type;
    private Callback<bool> _onToggle;
    private bool _isOn;
    private bool _listening;

    public void Init(Booster type, Callback<bool> onToggle)
    {
        _type = type;
        _onToggle = onToggle;

        _icon.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconBooster(type);
        _bar.Construct(type);

        if (_button != null)
        {
            _button.onClick.RemoveAllListeners();
            _button.interactable = onToggle != null;
            if (onToggle != null)
            {
                _button.onClick.AddListener(OnClick);
            }
        }

        SetToggleUI(false);

        if (!_listening)
        {
            _listening = true;
            Messenger.AddListener<int, Booster, Vector3>(EventID.AddBoosterPos, OnAddBoosterPos);
            Messenger.AddListener<int, Booster>(EventID.AddBoosterDirect, OnAddBoosterDirect);
        }
    }

    /// <summary>
    /// Shows the equipped state only; the callback is not called.
    /// </summary>
    public void SetToggleUI(bool isOn)
    {
        _isOn = isOn;
        if (_toggleOn != null)
        {
            _toggleOn.SetActive(isOn);
        }
    }

    /// <summary>
    /// A booster can be equipped only while the player owns at least one; one is used up when the
    /// stage starts (StageSelection.PlayStage).
    /// </summary>
    private void OnClick()
    {
        if (!_isOn && GamePrefs.GetTotalBooster(_type) <= 0)
        {
            SoundManager.PlaySound(SoundID.ButtonLock);
            return;
        }

        SoundManager.PlaySound(SoundID.ButtonClick);
        SetToggleUI(!_isOn);
        _onToggle.SafeInvoke(_isOn);
    }

    private void OnAddBoosterPos(int count, Booster type, Vector3 position)
    {
        if (type == _type)
        {
            _bar.AddLinear(count, position);
        }
    }

    private void OnAddBoosterDirect(int count, Booster type)
    {
        if (type == _type)
        {
            _bar.AddDirect(count);
        }
    }

    private void OnDestroy()
    {
        if (_listening)
        {
            Messenger.RemoveListener<int, Booster, Vector3>(EventID.AddBoosterPos, OnAddBoosterPos);
            Messenger.RemoveListener<int, Booster>(EventID.AddBoosterDirect, OnAddBoosterDirect);
        }
    }
}

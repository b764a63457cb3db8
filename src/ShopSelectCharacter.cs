/*
 * Shows every character on a rotating circle and lets the player browse, select or buy them. Awake
 * places one preview per character evenly around _circleRoot. Switching tweens the root's z
 * rotation, and each update keeps the previews upright and scales and tints them by depth. After a
 * switch, UpdateButtonUI rebuilds the action control for the current index. The instance
 * registered as ShopManager.SelectCharacter follows shop tab changes; any other instance, after
 * its own switch, makes that one refocus and reselect the saved character.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopSelectCharacter : MonoBehaviour
{
    [SerializeField] private float CharacterSpread = 100f;
    [SerializeField] private float RotateSpeed = 800f;

    /// <summary>
    /// The panel shows only while the open popup count is at most this value, as checked each
    /// LateUpdate.
    /// </summary>
    [SerializeField] private int _minPopupToShow;
    /// <summary>
    /// Scale range for previews: Max at the nearest depth, Min at the farthest.
    /// </summary>
    [MinMaxRange(0, 500)]
    [SerializeField] private RangedFloat _scaleRange;
    /// <summary>
    /// World z range that FixCharacterRotationAndScale maps to depth 0..1.
    /// </summary>
    [SerializeField]
    [MinMaxRange(-300, 300)] private RangedFloat _scaleRangeZ;
    [SerializeField] private Color _maxDepthColor;
    [SerializeField] private Button _btnRight;
    [SerializeField] private Button _btnLeft;
    [SerializeField] private Transform _circleRoot;

    [SerializeField, Header("UI Reference")] private Transform _buttonRoot;
    [SerializeField] private Transform _buyCharacterButtonRoot;

    private Transform[] _characters;
    private ColorComponent[] _characterColorComponents;
    private PlayerSkinComponent _alexSkinComponent;
    private static readonly string SelectText = "Select";
    private static readonly string SelectedText = "Selected";
    /// <summary>
    /// Index into _characters, also read as a PlayerType; kept in 0..NumCharacter-1 by wrapping.
    /// </summary>
    private int _currentIndex;
    private Tween _switchCharacterTween;
    private Tween _tintScaleCharacter;

    private Tween _focusBuyTween;
    private bool _isEnabled = true;

    public event Callback<int> OnSwitchCharacter;
    public event Callback<int> OnSelectCharacter;
    public int PlayerIndex { get { return _currentIndex; } }
    public PlayerType PlayerType { get { return (PlayerType)_currentIndex; } }

    private void Awake()
    {
        if (ShopManager.SelectCharacter == this)
        {
            SimpleSingleton<ShopManager>.Instance.OnSwitchTab += OnSwitchTab;
        }

        _characters = new Transform[Configs.NumCharacter];
        _characterColorComponents = new ColorComponent[Configs.NumCharacter];
        // Character i sits at -360/N × i from the bottom point. Rotating the root to +360/N ×
        // index, as SwitchCharacter does, brings that character to the bottom; with N = 4,
        // character 1 sits at -90° and the root turns to 90°.
        float stepAngle = -360f / Configs.NumCharacter;
        for (int i = 0; i < Configs.NumCharacter; i++)
        {
            PlayerType playerType = (PlayerType)i;
            var characterPrefab = SingletonScriptableObject<PrefabFactory>.Instance.PreviewCharacters((PlayerType)i);
            var charGameObj = characterPrefab.Create(_circleRoot);
            var characterTransform = charGameObj.transform;
            var spawnUpPoint = Quaternion.Euler(0, 0, stepAngle * i) * Vector3.down * CharacterSpread;
            characterTransform.localPosition = spawnUpPoint;
            _characterColorComponents[i] = new ColorComponent();
            _characterColorComponents[i].Construct(characterTransform);
            charGameObj.gameObject.ProsessMaskEffectSpriteRenderer();

            _characters[i] = characterTransform;

            var shadowPrefab = SingletonScriptableObject<PrefabFactory>.Instance.EntityShadowUI;
            var shadow = shadowPrefab.Create(_characters[i]).transform;
            shadow.localScale = Vector3.one;
            shadow.gameObject.ProsessMaskEffectSpriteRenderer();
            // Heroes take their shadow scale from the hero config; other characters keep scale
            // one.
            if (playerType.IsHero())
            {
                var heroConfig = SingletonScriptableObject<ShopConfig>.Instance.GetHeroConfig(playerType);
                shadow.localScale = heroConfig.ShadowScale;
            }
        }

        // Only the first preview's skin component is kept, for PreviewAlexCostume.
        _alexSkinComponent = _characters[0].GetComponent<PlayerSkinComponent>();

        _btnRight.onClick.AddListener(() =>
        {
            SwitchCharacter(-1, OnSwitchComplete);
            SimpleSingleton<ShopManager>.Instance.UnfocusItem();
        });

        _btnLeft.onClick.AddListener(() =>
        {
            SwitchCharacter(1, OnSwitchComplete);
            SimpleSingleton<ShopManager>.Instance.UnfocusItem();
        });

        FixCharacterRotationAndScale();
        UpdateButtonUI();
        InitTween();
    }

    private void Start()
    {
        if (_isEnabled)
        {
            // Jumps straight to the saved character without a visible rotation.
            SwitchCharacterImmediately(GamePrefs.PlayerType);
        }
    }

    private void InitTween()
    {
        // Endless pulse of the button root, kept paused except while a buy button is shown.
        _focusBuyTween = _buttonRoot.DOScale(Vector3.one * 1.15f, 0.25f)
            .SetLoops(-1, LoopType.Yoyo);
    }

    public void SwitchCharacter(int deltaIndex)
    {
        // The public step respects _isEnabled, while the private overload used by the arrow
        // buttons does not.
        if (!_isEnabled) return;

        SwitchCharacter(deltaIndex, OnSwitchComplete);
    }

    private Tween SwitchToCharacter(int characterIndex, Callback onSwitchComplete)
    {
        // Picks the shorter of the direct difference and the difference plus the character count.
        // With 5 characters, going from 3 to 1 gives -2 against 3, so it steps -2.
        int toRightStep = characterIndex - _currentIndex;
        int toLeftStep = _characters.Length + characterIndex - _currentIndex;
        if (Mathf.Abs(toRightStep) < Mathf.Abs(toLeftStep))
        {
            return SwitchCharacter(toRightStep, onSwitchComplete);
        }
        return SwitchCharacter(toLeftStep, onSwitchComplete);
    }

    private Tween SwitchCharacter(int deltaIndex, Callback onSwitchComplete)
    {
        // A zero delta runs the callback at once and returns null.
        if (deltaIndex == 0)
        {
            onSwitchComplete.SafeInvoke();
            return null;
        }
        _tintScaleCharacter.SafeKill();
        _switchCharacterTween.SafeKill();
        // Stepping past the last index goes to 0 and below 0 goes to the last, so a ±1 step wraps
        // around.
        _currentIndex += deltaIndex;
        if (_currentIndex >= Configs.NumCharacter)
        {
            _currentIndex = 0;
        }
        else if (_currentIndex < 0)
        {
            _currentIndex = Configs.NumCharacter - 1;
        }

        // eulerAngles.z reads in 0..360, so the target is shifted by 360 to turn in the direction
        // of deltaIndex. With 4 characters, going from index 3 (270°) by +1 gives target 0, which
        // becomes 360: a 90° forward turn.
        float targetAngle = (360f / Configs.NumCharacter) * _currentIndex;
        float currentAngle = _circleRoot.eulerAngles.z;
        if (deltaIndex > 0 && currentAngle > targetAngle)
        {
            targetAngle += 360;
        }
        else if (deltaIndex < 0 && currentAngle < targetAngle)
        {
            targetAngle -= 360;
        }

        // Constant angular speed; for example, 90° at 800 gives 0.1125 s.
        float duration = Mathf.Abs(targetAngle - currentAngle) / RotateSpeed;

        // Only z is animated. OnUpdate refreshes depth each frame, and OnComplete calls the
        // callback directly, not through SafeInvoke.
        return _switchCharacterTween = DOTween.To(x =>
         {
             _circleRoot.eulerAngles = new Vector3(_circleRoot.eulerAngles.x, _circleRoot.eulerAngles.y, x);
         }, _circleRoot.eulerAngles.z, targetAngle, duration)
            .SetEase(Ease.Linear)
            .OnUpdate(FixCharacterRotationAndScale)
            .OnComplete(() => { onSwitchComplete(); });
    }

    private void LateUpdate()
    {
        if (this == null) return;
        // Passes false so only visibility and _isEnabled change; the component keeps running and
        // can show again when popups close.
        SetEnabled(PopupBehaviour.PopupCount <= _minPopupToShow, false);
    }

    private void FixCharacterRotationAndScale()
    {
        for (int i = 0; i < Configs.NumCharacter; i++)
        {
            // z at the range's Min gives 0, full scale and white; z at Max gives 1, the smallest
            // scale and _maxDepthColor. InverseLerp clamps z outside the range.
            float normalizedZ = Mathf.InverseLerp(_scaleRangeZ.Min, _scaleRangeZ.Max, _characters[i].position.z);
            // Cancels the root's rotation so previews stay upright while the circle turns.
            _characters[i].rotation = Quaternion.identity;
            _characters[i].SetScaleXY(Mathf.Lerp(_scaleRange.Max, _scaleRange.Min, normalizedZ));
            Color color = Color.Lerp(Color.white, _maxDepthColor, normalizedZ);
            _characterColorComponents[i].Color = color;
        }
    }

    public void TintScaleCharacter()
    {
        // 10% larger and back, in 0.15 s each way.
        float tintScaleSize = _characters[_currentIndex].transform.localScale.x * 1.1F;

        _tintScaleCharacter = _characters[_currentIndex].transform.DOScale(tintScaleSize, 0.15F)
            .SetLoops(2, LoopType.Yoyo)
            .SetEase(Ease.Linear);
    }

    private void OnSwitchTab(ShopManager.Tab tab)
    {
        // Hidden on the Misc tab and shown on every other tab.
        SetEnabled(tab != ShopManager.Tab.Misc);
    }

    private void OnSwitchComplete()
    {
        UpdateButtonUI();
        OnSwitchCharacter.SafeInvoke(_currentIndex);

        // A secondary instance makes the main one rotate to the saved character and fire its
        // selection events.
        if (ShopManager.SelectCharacter != this)
        {
            ShopManager.SelectCharacter.FocusCharacter(GamePrefs.PlayerType);
            ShopManager.SelectCharacter.SelectCharacter(GamePrefs.PlayerType);
        }
    }

    private void OnSwitchCompleteWithoutInspect()
    {
        UpdateButtonUI();
    }

    private void OnClickSelect()
    {
        TintScaleCharacter();
        // Saves the choice before the events, so handlers read the new PlayerType.
        GamePrefs.PlayerType = (PlayerType)_currentIndex;
        SimpleSingleton<ShopManager>.Instance.UnfocusItem();
        OnSelectCharacter.SafeInvoke(_currentIndex);
        OnSwitchComplete();
    }

    private void OnClickBuy(bool success)
    {
        // A failed or cancelled purchase changes nothing.
        if (!success) return;
        BuyCharacter((PlayerType)_currentIndex);
        ShopManager.ShopMisc.OfferButton.RerollAnotherOffer();
    }

    public void SetEnabled(bool enabled, bool enabledScript = true)
    {
        if (enabledScript) this.enabled = enabled;
        _isEnabled = enabled;
        // Scale zero hides the panel without deactivating it, so LateUpdate keeps running.
        this.transform.SetScaleXY(enabled ? 1 : 0);
    }

    /// <summary>
    /// Hides every other preview and all controls, leaving the given character at full color.
    /// </summary>
    public void ShowOnlyCharacter(PlayerType type)
    {
        for (int i = 0; i < _characters.Length; i++)
        {
            if (i != (int)type)
            {
                _characters[i].SetShow(false);
            }
        }
        _characterColorComponents[(int)type].Color = Color.white;
        SwitchCharacterImmediately(type);
        _buttonRoot.SetShow(false);
        _buyCharacterButtonRoot.SetShow(false);
        _btnLeft.SetShow(false);
        _btnRight.SetShow(false);
        _isEnabled = false;
    }

    public void SwitchCharacterImmediately(PlayerType type)
    {
        // Complete jumps the tween to its end, so OnSwitchComplete runs now; the depth fix then
        // covers the null-tween case as well.
        SwitchToCharacter((int)type, OnSwitchComplete).Complete();
        FixCharacterRotationAndScale();
    }

    public void SwitchCharacter(PlayerType type)
    {
        SwitchToCharacter((int)type, OnSwitchComplete);
    }

    /// <summary>
    /// A negative index means the saved hat or shirt is used.
    /// </summary>
    public void PreviewAlexCostume(int hatIndex = -1, int shirtIndex = -1)
    {
        _alexSkinComponent.ApplyHatSkin(hatIndex >= 0 ? hatIndex : GamePrefs.PlayerHatIndex);
        _alexSkinComponent.ApplyShirtSkin(shirtIndex >= 0 ? shirtIndex : GamePrefs.PlayerShirtIndex);
    }

    public void FocusCharacter(PlayerType playerType)
    {
        // Rotates without firing OnSwitchCharacter or syncing the main instance; only the buttons
        // are rebuilt.
        SwitchToCharacter((int)playerType, OnSwitchCompleteWithoutInspect);
    }

    public void SelectCharacter(PlayerType player)
    {
        GamePrefs.PlayerType = player;
        // If the circle is already at that character, the events fire now; otherwise only the
        // saved choice changes.
        if (_currentIndex == (int)player)
        {
            OnSelectCharacter.SafeInvoke(_currentIndex);
            OnSwitchComplete();
        }
    }

    public void BuyCharacter(PlayerType type)
    {
        // Marks the character purchased and selected, refreshes the booster list, then rotates to
        // it.
        type.SetPurchased(true);
        GamePrefs.PlayerType = type;
        ShopManager.ShopMisc.RefreshShopBooster();
        SwitchToCharacter((int)type, OnSwitchComplete);
    }

    private void UpdateButtonUI()
    {
        // Resets the pulse to its resting scale and pauses it; only the buy-button path plays it
        // again.
        _focusBuyTween.Restart();
        _focusBuyTween.Pause();

        _buttonRoot.DestroyChildren();

        // With a dedicated buy root, only a character buy button appears, and only for unpurchased
        // characters; without one, _buttonRoot gets a Selected label, a Select button or a buy
        // button.
        if (_buyCharacterButtonRoot != null)
        {
            _buyCharacterButtonRoot.DestroyChildren();

            PlayerType playerType = (PlayerType)_currentIndex;
            if (!playerType.IsPurchased())
            {
                var prefab = SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyCharacterButton;
                var buyObj = prefab.Create(_buyCharacterButtonRoot);
                Transform buyButton = buyObj.transform;
                buyButton.localPosition = Vector3.zero;
                buyObj.GetComponent<ShopBuyCharacterButton>().Init(playerType, OnClickBuy);
            }
        }
        else
        {
            // The current index is the saved character, so a non-clickable Selected label is
            // shown.
            if (_currentIndex == (int)GamePrefs.PlayerType)
            {
                var prefab = SingletonScriptableObject<PrefabFactory>.Instance.ShopInGameSoldOut;
                var actionObj = prefab.Create(_buttonRoot);
                Transform actionBtn = actionObj.transform;
                actionBtn.GetComponentInChildren<Text>().text = SelectedText;
                actionBtn.localPosition = Vector3.zero;
            }
            else
            {
                PlayerType playerType = (PlayerType)_currentIndex;
                if (playerType.IsPurchased())
                {
                    var prefab = SingletonScriptableObject<PrefabFactory>.Instance.ShopActionButton;
                    var actionObj = prefab.Create(_buttonRoot);
                    Transform actionBtn = actionObj.transform;
                    actionBtn.GetComponentInChildren<Text>().text = SelectText;
                    actionBtn.localPosition = Vector3.zero;
                    actionBtn.GetComponent<Button>().onClick.AddListener(OnClickSelect);
                }
                else
                {
                    var prefab = SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyButton;
                    var buyObj = prefab.Create(_buttonRoot);
                    Transform buyButton = buyObj.transform;
                    buyButton.localPosition = Vector3.zero;
                    // Purchase cost comes from the costume config; a successful purchase goes to
                    // OnClickBuy.
                    buyObj.GetComponent<ShopBuyButton>().Init(SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetCharacterBuyData(playerType), OnClickBuy);
                    _focusBuyTween.Play();
                }
            }
        }
    }

    private void OnDestroy()
    {
        _tintScaleCharacter.SafeKill();
        _switchCharacterTween.SafeKill();
        _focusBuyTween.SafeKill();
    }
}

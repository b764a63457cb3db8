using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boss's HP on the main canvas, made by MainGameUI.ConstructBossHPBar. It reads the boss's Hp
/// every frame and feeds changes to its InfoBar, and removes itself HideDelay seconds after the
/// boss is dead or gone (the banner ad only comes back once no bar exists).
/// </summary>
public class BossHPBar : SimpleSingleton<BossHPBar>
{
    private static readonly float HideDelay = 1.5f;

    [SerializeField]
    private InfoBar _bar;

    [SerializeField]
    private Image _icon;

    /// <summary>
    /// The bar is split into this many segments whatever the boss's total HP.
    /// </summary>
    [SerializeField]
    private int _segmentCount = 10;

    private Entity _boss;
    private bool _isInitialized;
    private int _hp;
    private float _removeTime = -1f;

    public void InitBar(Entity bossEntity, Sprite icon)
    {
        _boss = bossEntity;
        _isInitialized = true;
        _hp = bossEntity.Hp;
        _removeTime = -1f;

        if (_icon != null && icon != null)
        {
            _icon.sprite = icon;
        }

        var total = Mathf.Max(bossEntity.TotalHp, 1);
        _bar.InitInfoBar(_hp, total, (float)total / Mathf.Max(_segmentCount, 1));
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (!_isInitialized)
        {
            return;
        }

        if (_removeTime >= 0f)
        {
            _removeTime -= Time.deltaTime;
            if (_removeTime < 0f)
            {
                Destroy(gameObject);
            }
            return;
        }

        if (_boss == null)
        {
            // The boss object was destroyed (Unity null): the bar empties and goes.
            if (_hp > 0)
            {
                _hp = 0;
                _bar.ChangeValue(0);
            }
            _removeTime = HideDelay;
            return;
        }

        var hp = _boss.Hp;
        if (hp != _hp)
        {
            _hp = hp;
            _bar.ChangeValue(hp);
        }

        if (_boss.Died)
        {
            _removeTime = HideDelay;
        }
    }

    protected override void OnDestroy()
    {
        if (MainGame.BossHpBar == this)
        {
            MainGame.BossHpBar = null;
        }
        base.OnDestroy();
    }
}

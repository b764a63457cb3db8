/*
 * Displays the player's level, the star count toward the next level and a fill bar, and animates
 * star gains and level-ups. UpdateUI without arguments reads PCInfo, and the other overloads draw
 * the numbers they are given. SetUI also caches the star counts that PlusAStar and PlayBarLevelUp
 * build on. Start prepares a paused pulse sequence that PlusAStar replays for each added star.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarBar : MonoBehaviour
{
    private static readonly string StrMaxLevel = "Max";
    private static readonly float LevelUpDuration = 0.5f;

    [SerializeField]
    [Header("UI Reference")]
    private Text _txtLevel = null;
    [SerializeField]
    private Text _txtStar = null;
    [SerializeField]
    private Image _imgBar = null;
    [SerializeField]
    private Image _imgBarBG = null;

    int _currentStar;
    int _nextLevelStar;

    Sequence _plusSequence;

    private void Start()
    {
        InitStarBarTween();
    }

    private void InitStarBarTween()
    {
        _imgBarBG.SetAlpha(0f);
        _plusSequence = DOTween.Sequence();
        // The two joined tweens run together: the bar scales uniformly to 1.1 times its current x
        // scale and back in 0.3 s, while SetAlpha on the background receives values rising to 1.5
        // and falling back.
        _plusSequence.Join(transform.DOScale(transform.localScale.x*1.1f, 0.15f)
            .SetLoops(2, LoopType.Yoyo)
            .SetEase(Ease.Linear));
        _plusSequence.Join(DOVirtual.Float(0f, 1.5f, 0.15f, x => _imgBarBG.SetAlpha(x))
            .SetLoops(2, LoopType.Yoyo)
            .SetEase(Ease.Linear));
        _plusSequence.Pause().SetAutoKill(false);
    }

    public void UpdateUI()
    {
        _currentStar = PCInfo.Exp;
        _nextLevelStar = PCInfo.ExpToNextLevel(-1);

        _txtLevel.text = PCInfo.Level.ToString();
        if (!PCInfo.IsMaxLevel)
        {
            _txtStar.text = string.Format("{0}/{1}", _currentStar, _nextLevelStar);
            _imgBar.fillAmount = (float)_currentStar / (float)_nextLevelStar;
        }
        else
        {
            _txtStar.text = StrMaxLevel;
            _imgBar.fillAmount = 1.0f;
        }
    }

    public void UpdateUI(int star, int nextLevelStar)
    {
        _txtStar.text = string.Format("{0}/{1}", star, nextLevelStar);
        _imgBar.fillAmount = (float)star / (float)nextLevelStar;
    }

    public void UpdateUI(int star, int nextLevelStar, float fillAmount)
    {
        _txtStar.text = string.Format("{0}/{1}", star, nextLevelStar);
        _imgBar.fillAmount = Mathf.Clamp(fillAmount, 0, 1);
    }

    public void SetUI(int level, int star, int nextLevelStar)
    {
        // At or above the max level, the cached star counts are left unchanged and only the level,
        // the max text and a full bar are shown.
        if (level >= Configs.PlayerMaxLevel)
        {
            _txtLevel.text = Configs.PlayerMaxLevel.ToString();
            _txtStar.text = StrMaxLevel;
            _imgBar.fillAmount = 1;
        }
        else
        {
            _currentStar = star;
            _nextLevelStar = nextLevelStar;
            _txtLevel.text = level.ToString();
            UpdateUI(star, nextLevelStar);
        }
    }

    /// <summary>
    /// Drains the bar from the cached star count to zero over 0.5 s. It then hides this object,
    /// refreshes from PCInfo, fades in a new background on the main canvas and opens the level-up
    /// popup. When the popup closes, onComplete runs and the background is destroyed.
    /// </summary>
    public void PlayBarLevelUp(Callback onComplete)
    {
        float currentStar = _currentStar;
        DOTween.To(() => currentStar, x =>
            {
                currentStar = x;
                UpdateUI((int)currentStar, _nextLevelStar, currentStar / _nextLevelStar);
            }, 0f, LevelUpDuration)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                UpdateUI();
                var repeatBG = SingletonScriptableObject<PrefabFactory>.Instance.RepeatBG.Create(GameManager.MainCanvas.transform, false).GetComponent<RepeatBackground>();
                repeatBG.FadeIn(0.5f);
                LevelUpPopup2.Create(GamePrefs.PlayerLevel, true).OnClosed += () =>
                {
                    onComplete.SafeInvoke();
                    Destroy(repeatBG.gameObject);
                };
            });
    }

    public void PlusAStar()
    {
        SoundManager.PlaySound(SoundID.PlusStar);
        _currentStar = _currentStar + 1;

        _plusSequence.Restart();
        _plusSequence.Play();

        // _nextLevelStar stays 0 until UpdateUI or SetUI caches it; until then the star is still
        // counted, but the text and bar are left alone.
        if (_nextLevelStar != 0)
            UpdateUI(_currentStar, _nextLevelStar);
    }

    private void OnDestroy()
    {
        _plusSequence.SafeKill();
    }
}

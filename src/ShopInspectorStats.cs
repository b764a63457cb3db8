/*
 * Fills one stat row in the shop inspector with a title, an icon and a base value, plus an
 * optional bonus. Each Construct overload first calls InitUI, which activates the row, sets the
 * plus or normal background colours, and swaps in the icon and title for the stat type. Each
 * overload then writes its own numbers or text.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ShopInspectorStatsData
{
    public GameObject Icon
    {
        get { return _icon; }
    }

    public string Title
    {
        get { return _title; }
    }

    [SerializeField]
    private GameObject _icon;

    [SerializeField]
    private string _title;
}

public class ShopInspectorStats : MonoBehaviour
{
    private static readonly Color PlusColorNumber = new Color(57f / 255f, 206f / 255f, 0);
    private static readonly Color PlusColorIcon = new Color(34f / 255f, 130f / 255f, 0);
    
    private static readonly Color NormalColorNumber = new Color(224f / 255f, 187f / 255f, 134f / 255f);
    private static readonly Color NormalColorIcon = new Color(186f / 255f, 137f / 255f, 73f / 255f);

    [SerializeField]
    [Header("UI Reference")]
    private Text _txtTitle;

    [SerializeField]
    private Text _txtBase;

    [SerializeField]
    private Text _txtPlus;

    [SerializeField]
    private Image _iconBG;

    [SerializeField]
    private Image _numberBG;

    /// <summary>
    /// When there is no base value but there is a bonus, the bonus alone is shown in green in the
    /// base field; base 0 with bonus 5 shows "5". Otherwise base 10 with bonus 3 shows "10" and
    /// "+3", and the bonus text stays hidden when it is 0 or less.
    /// </summary>
    public void Construct(ShopInspectorStatsType type, int baseStats, int plusStats)
    {
        InitUI(type, plusStats > 0);

        if (baseStats <= 0 && plusStats > 0)
        {
            _txtBase.color = Color.green;
            _txtBase.text = plusStats.ToString();
            _txtPlus.gameObject.SetActive(false);
        }
        else
        {
            _txtBase.text = baseStats.ToString();
            _txtPlus.gameObject.SetActive(plusStats > 0);
            _txtPlus.text = string.Format("+{0}", plusStats);
        }
    }

    public void Construct(ShopInspectorStatsType type, int baseStats)
    {
        InitUI(type, false);
        _txtBase.text = baseStats.ToString();
        _txtPlus.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows free text instead of numbers, in green when isBetter is true.
    /// </summary>
    public void Construct(ShopInspectorStatsType type, string message, bool isBetter)
    {
        InitUI(type, isBetter);
        _txtBase.color = isBetter ? Color.green : Color.white;
        _txtBase.text = message;
        _txtPlus.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the lock icon, but the title set by InitUI is replaced with the title of the real stat
    /// type.
    /// </summary>
    public void ConstructLock(ShopInspectorStatsType type, bool isPlus)
    {
        InitUI(ShopInspectorStatsType.Lock, isPlus);
        _txtTitle.text = ShopConfig.Instance.GetInspectorData(type).Title;
        _txtBase.text = "Locked";
        _txtPlus.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys the previous icon before creating a new one, so rows that are reused do not stack
    /// icons. It also resets the base text to white, so green from an earlier call does not carry
    /// over.
    /// </summary>
    private void InitUI(ShopInspectorStatsType type, bool isPlus)
    {
        gameObject.SetActive(true);

        _iconBG.color = isPlus ? PlusColorIcon : NormalColorIcon;
        _numberBG.color = isPlus ? PlusColorNumber : NormalColorNumber;

        var data = ShopConfig.Instance.GetInspectorData(type);
        _iconBG.transform.DestroyChildren();
        data.Icon.CreateLocal(_iconBG.transform);

        _txtTitle.text = data.Title;
        _txtBase.color = Color.white;
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the stage menu's stage info: an icon and how many of that thing the stage holds.
/// </summary>
public class StageInfoItem : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private Text _count;
    [SerializeField] private Color _enoughColor = new Color(0.4f, 1f, 0.3f, 1f);
    [SerializeField] private Color _notEnoughColor = new Color(1f, 0.3f, 0.2f, 1f);

    /// <summary>
    /// A negative count means the stage has no count for it (for example a skill mission), so only
    /// the icon is shown.
    /// </summary>
    public void Construct(Sprite icon, int count)
    {
        _icon.sprite = icon;
        _count.gameObject.SetActive(count >= 0);
        _count.text = count >= 0 ? count.ToString() : string.Empty;
    }

    /// <summary>
    /// Colors the count by whether the stage holds enough for what the mission still needs.
    /// </summary>
    public void SetTextColor(bool enough)
    {
        _count.color = enough ? _enoughColor : _notEnoughColor;
    }
}

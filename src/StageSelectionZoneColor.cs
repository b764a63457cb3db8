using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tints the stage selection's backdrop with the color of the page in view, blending between two
/// pages while the map scrolls. Colors are by page index: 0 the shop, then the zones.
/// </summary>
public class StageSelectionZoneColor : MonoBehaviour
{
    [SerializeField] private Graphic[] _targets;
    [SerializeField] private Color[] _pageColors;

    private HorizontalScrollSnap _scrollSnap;

    public void Init()
    {
        _scrollSnap = StageSelection.Instance.HorizontalScrollSnap;
        _scrollSnap.OnScrollCallback += OnScroll;
        OnScroll(_scrollSnap.PageIndex);
    }

    /// <summary>
    /// pageLerp is the scroll position in pages; 1.25 is a quarter of the way from page 1 to page 2.
    /// Pages past the color list take its last color.
    /// </summary>
    private void OnScroll(float pageLerp)
    {
        if (_pageColors == null || _pageColors.Length == 0)
        {
            return;
        }

        int last = _pageColors.Length - 1;
        float position = Mathf.Clamp(pageLerp, 0f, last);
        int from = Mathf.FloorToInt(position);
        int to = Mathf.Min(from + 1, last);
        var color = Color.Lerp(_pageColors[from], _pageColors[to], position - from);

        for (int i = 0; i < _targets.Length; i++)
        {
            _targets[i].color = color;
        }
    }

    private void OnDestroy()
    {
        if (_scrollSnap != null)
        {
            _scrollSnap.OnScrollCallback -= OnScroll;
        }
    }
}

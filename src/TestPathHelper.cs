/*
 * Test component that takes the player's platform and collider at start and follows the platform
 * on each PlayerLanding event. It selects one of two inspector parabolas through an enum, and when
 * that enum changes it swaps the parabola and clears PathHelper's cached trees so they are rebuilt
 * for the new jump.
 */
using UnityEngine;

/// <summary>
/// 测试用路径生成
/// </summary>
public class TestPathHelper : MonoBehaviour
{
    private enum ParabolaType
    {
        Parabola1,
        Parabola2
    }

    /// <summary>
    /// CheckChange names OnParabolaTypeChanged as the handler for changes to this field.
    /// </summary>
    [CheckChange("OnParabolaTypeChanged")] [SerializeField]
    private ParabolaType _parabolaType;

    /// <summary>
    /// 平台
    /// </summary>
    private Collider2D _platform;

    /// <summary>
    /// 实体
    /// </summary>
    private Collider2D _entity;

    [SerializeField] private Parabola2 _parabola1 = new Parabola2(3f, 2f, 1f);
    [SerializeField] private Parabola2 _parabola2 = new Parabola2(3f, 3f, 1f);
    private Parabola2 _parabola;

    private Parabola2 Parabola
    {
        get
        {
            if (_parabolaType == ParabolaType.Parabola1)
            {
                return _parabola1;
            }
            if (_parabolaType == ParabolaType.Parabola2)
            {
                return _parabola2;
            }
            // Any value outside the two enum members gives a null parabola.
            return null;
        }
    }

    // ================================================== 主流程 ================================================== //
    private void Start()
    {
        var player = FindObjectOfType<Player>();
        if (player != null)
        {
            _platform = player.Platform;
            _entity = player.Collider;
        }

        // Reads the selection once at start; later changes go through OnParabolaTypeChanged.
        _parabola = Parabola;

        // The listener is registered with the same arguments that OnDestroy passes to remove it.
        Messenger.AddListener<Player>(EventID.PlayerLanding, OnPlayerLanding, false);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<Player>(EventID.PlayerLanding, OnPlayerLanding, false);
    }
    
    // ================================================== HANDLE //
    private void OnPlayerLanding(Player player)
    {
        _platform = player.Platform;
    }

    // ================================================== PROPERTY //
    /// <summary>
    /// 抛物线参数发生变化时
    /// </summary>
    private void OnParabolaTypeChanged()
    {
        _parabola = Parabola;
        // Cached trees were built for the previous parabola, so they are dropped.
        PathHelper.Clear();
    }
}

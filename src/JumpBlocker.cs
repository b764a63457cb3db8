/*
 * A trigger zone that turns off the player's jump while the player is inside it. A player who
 * enters airborne is re-checked after every physics step. A player who enters grounded keeps
 * jumping until the first jump inside the zone. Leaving always restores jumping, stops the checks
 * and removes the listener. Optional enter and exit callbacks are set through write-only
 * properties.
 */
using System;
using System.Collections;
using UnityEngine;
using Cydavia.Entity.PC;

public class JumpBlocker : MonoBehaviour
{
    private Action<Player> _onPlayerEnter;
    private Action<Player> _onPlayerExit;
    private Collider2D _collider;
    private Player _player;

    public Action<Player> OnPlayerEnter
    {
        set
        {
            _onPlayerEnter = value;
        }
    }

    public Action<Player> OnPlayerExit
    {
        set
        {
            _onPlayerExit = value;
        }
    }

    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
    }

    /// <summary>
    /// Compares bottom edges. For example, a zone bottom of 0 and a player bottom of 0.3 gives
    /// true.
    /// </summary>
    private bool IsEntered(Collider2D col)
    {
        return col.Bottom() > _collider.Bottom();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        var player = col.GetComponent<Player>();
        if (player != null)
        {
            if (player.IsAir)
            {
                _player = player;

                // Blocks jumping only once the player's feet are already above the zone's bottom;
                // the coroutine keeps this value current afterwards.
                player.JumpEnabled = !IsEntered(col);
                StartCoroutine(LateFixedUpdate());

                _onPlayerEnter?.Invoke(player);
            }
            else
            {
                // On a grounded entry, jumping is left as it is until the player jumps inside the
                // zone.
                Messenger.AddListener<Player>(EventID.PlayerJump, OnPlayerJump);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        var player = col.GetComponent<Player>();
        if (player != null)
        {
            // Undoes both entry paths, whichever one was taken.
            Messenger.RemoveListener<Player>(EventID.PlayerJump, OnPlayerJump);
            StopAllCoroutines();

            player.JumpEnabled = true;

            _onPlayerExit?.Invoke(player);
        }
    }

    /// <summary>
    /// Removes its own listener, so only the first jump inside the zone blocks jumping and fires
    /// the enter callback.
    /// </summary>
    private void OnPlayerJump(Player player)
    {
        Messenger.RemoveListener<Player>(EventID.PlayerJump, OnPlayerJump);
        player.JumpEnabled = false;

        _onPlayerEnter?.Invoke(player);
    }

    /// <summary>
    /// Runs until exit stops it. After each physics step it re-allows jumping while the player is
    /// grounded or has feet not above the zone bottom.
    /// </summary>
    private IEnumerator LateFixedUpdate()
    {
        while (true)
        {
            yield return Global.WaitForFixedUpdate;
            _player.JumpEnabled = _player.IsGround || !IsEntered(_player.Collider);
        }
    }

    #region Debug

    private void OnDrawGizmos()
    {
        // Looks up the collider on each call, because Awake does not run in edit mode.
        var col = GetComponent<Collider2D>();
        if (col != null)
        {
            GizmosHelper.DrawCollider(col, Color.red);
        }
    }

    #endregion Debug
}

/*
 * Bounces the player up from a one-way platform, with a stronger jump when a jump press is timed
 * close to the top. In play mode Awake builds a JumpBlocker trigger as wide as the collider and
 * _enterMaxHeight tall. Entering it resets the landing state and subscribes OnButtonPressed to
 * control presses, and leaving it unsubscribes. An action press while falling records the player's
 * height, which OnPlayerLanding uses to pick the max or min jump. After landing, a jump press
 * tunes the jump height and speed by how far above the top the player is.
 */
using System;
using UnityEngine;

public class ElasticPlatform : Platform
{
    [SerializeField]
    private float _minJumpHeight = 2.7f;
    [SerializeField]
    private float _minJumpSpeed = 5;
    [SerializeField]
    private float _maxJumpHeight = 5;
    [SerializeField]
    private float _maxJumpSpeed = 5;
    [SerializeField]
    private float _enterMaxHeight = 0.45f;
    [SerializeField]
    [Range(0, 100)]
    private float _exitMaxHeightPercentage = 50;

    private Animator _animator;
    private float _exitMaxHeight;
    private float _enterPosY;

    private bool _isPlayerLanded;

    protected override void Awake()
    {
        base.Awake();
        _animator = GetComponentInChildren<Animator>();
        // With the defaults 0.45 and 50 the threshold is 0.45 * 50 * 0.01 = 0.225; at or below it,
        // a jump press after landing gets the full max jump.
        _exitMaxHeight = _enterMaxHeight * _exitMaxHeightPercentage * 0.01f;
        if (Application.isPlaying)
        {
            GameObject go = SingletonScriptableObject<PrefabFactory>.Instance.JumpBlocker.Create(transform);
            BoxCollider2D blockCo = go.GetComponent<BoxCollider2D>();
            float width = _collider.Width();
            float height = _enterMaxHeight;
            blockCo.size = new Vector2(width, height);
            // Centring the box at half its size puts its lower-left corner at the local origin, so
            // width 3 and height 0.45 cover x 0..3 and y 0..0.45.
            blockCo.offset = new Vector2(width * 0.5f, height * 0.5f);
            JumpBlocker blocker = go.GetComponent<JumpBlocker>();
            blocker.OnPlayerEnter = (player) =>
            {
                // MaxValue holds until a falling press records a height, and with it the landing
                // height is far above _enterMaxHeight, so the landing gives the min jump.
                _enterPosY = float.MaxValue;
                _isPlayerLanded = false;
                AddButtonPressedListener();
            };

            blocker.OnPlayerExit = (player) =>
            {
                RemoveButtonPressedListener();
            };
        }
    }

    private void Start()
    {
        Messenger.AddListener<Player>(EventID.PlayerLanding, OnPlayerLanding);
        Messenger.AddListener<Player>(EventID.PlayerStandUp, OnPlayerStandUp);
    }

    protected override void OnDestroy()
    {
        Messenger.RemoveListener<Player>(EventID.PlayerLanding, OnPlayerLanding);
        Messenger.RemoveListener<Player>(EventID.PlayerStandUp, OnPlayerStandUp);
        RemoveButtonPressedListener();
        base.OnDestroy();
    }

    private void AddButtonPressedListener()
    {
        // Removing before adding keeps a single subscription even if the player enters again
        // before exiting.
        Messenger.RemoveListener<ControlButtonType>(EventID.ControlButtonPressed, OnButtonPressed);
        Messenger.AddListener<ControlButtonType>(EventID.ControlButtonPressed, OnButtonPressed);
    }

    private void RemoveButtonPressedListener()
    {
        Messenger.RemoveListener<ControlButtonType>(EventID.ControlButtonPressed, OnButtonPressed);
    }

    private void PlayAniJump()
    {
        if (_column == 1)
        {
            _animator.SetTrigger(TriggerHelper.Jump1);
        }
        else if (_column == 2)
        {
            _animator.SetTrigger(TriggerHelper.Jump2);
        }
        else
        {
            _animator.SetTrigger(TriggerHelper.Jump3);
        }
    }

    public override bool IsOneway()
    {
        return true;
    }

    public void Setting()
    {
        OnSync();
    }

    protected override void UpdateCollider()
    {
        SetCollider(_column * Configs.TileWidth, _row * Configs.TileHeight / 4);
    }

    protected override void OnSync()
    {
        SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        spriteRenderer.sprite = SingletonScriptableObject<SpriteFactory>.Instance.GetElasticPlatform(_column);
        spriteRenderer.sortingOrder = _layer * SortingOrder.PlatformLayerStep;
        base.OnSync();
    }

    private void OnPlayerLanding(Player player)
    {
        if (player.Platform != _collider)
        {
            return;
        }
        _isPlayerLanded = true;
        PlayAniJump();

        if (player.ActionButtonType.IsJump())
        {
            // A press recorded at y 3.3 over a top at 3.0 gives 0.3, which is inside 0 to 0.45, so
            // the max jump is used; a press below the top, or no press at all, gives the min jump.
            float height = _enterPosY - _collider.Top();
            if (height >= 0 && height <= _enterMaxHeight)
            {
                player.OnJumpUp(_maxJumpHeight, _maxJumpSpeed);
            }
            else
            {
                player.OnJumpUp(_minJumpHeight, _minJumpSpeed);
            }
            player.ClearActionButton();
        }
        else
        {
            player.OnJumpUp(_minJumpHeight, _minJumpSpeed);
        }
    }

    private void OnPlayerStandUp(Player player)
    {
        if (player.Platform != _collider)
        {
            return;
        }
        _isPlayerLanded = true;
        player.ClearActionButton();
        player.OnJumpUp(_minJumpHeight, _minJumpSpeed);
    }

    private void OnButtonPressed(ControlButtonType type)
    {
        if (!type.IsAction())
        {
            return;
        }

        Player player = MainGame.MainPlayer;

        if (_isPlayerLanded)
        {
            // Only the first action press after landing is handled, because the handler
            // unsubscribes before it checks the height.
            RemoveButtonPressedListener();
            if (type.IsJump())
            {
                float height = player.transform.position.y - _collider.Top();
                if (height >= 0 && height <= _enterMaxHeight)
                {
                    float jumpHeight = _maxJumpHeight;
                    float jumpSpeed = _maxJumpSpeed;
                    if (height > _exitMaxHeight)//调整跳跃速度和高度
                    {
                        // p falls from 1 at the exit threshold to 0 at the enter limit. With
                        // height 0.3, p = 1 - (0.3 - 0.225) / (0.45 - 0.225) ≈ 0.67, so the jump
                        // height is 2.7 + 0.67 * 2.3 ≈ 4.23 and the speed stays 5, since both
                        // speed limits are 5.
                        float p = 1 - (height - _exitMaxHeight) / (_enterMaxHeight - _exitMaxHeight);
                        jumpHeight = _minJumpHeight + p * (_maxJumpHeight - _minJumpHeight);
                        jumpSpeed = _minJumpSpeed + p * (_maxJumpSpeed - _minJumpSpeed);
                    }
                    player.JumpHeight = jumpHeight;
                    player.JumpSpeed = jumpSpeed;
                    player.ClearActionButton();
                }
            }
        }
        else
        {
            // Before landing, only presses made while moving down count, and each overwrites the
            // last, so the latest press decides the landing jump.
            if (player.MovingDown)
            {
                _enterPosY = player.transform.position.y;
            }
        }
    }
}

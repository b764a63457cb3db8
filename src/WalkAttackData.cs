/*
 * Serializable settings for a walking attacker, read only through getters: the reach and walk
 * speed of the normal attack, then a jump group and a dash group, each with its own random flag
 * and cooldown. The class holds no logic. The field initializers give the defaults, and serialized
 * values set in the inspector replace them.
 */
using System;
using UnityEngine;

/// <summary>
/// Approach moves of a walking attacker: walk in to Distance of the player, or, when allowed and
/// off cooldown, a jump attack along JumpParabola or a dash of DashDistance.
/// </summary>
[Serializable]
public class WalkAttackData
{
    [SerializeField] private SoundID _soundID;
    [SerializeField, Tooltip("Reach of the normal attack in front of the collider")]
    private float _distance = 0.5f;
    [SerializeField] private float _speed = 4f;

    [Header("Jump")]
    [SerializeField] private bool _randomJump;
    [SerializeField] private Parabola2 _jumpParabola = new Parabola2(2f, 1f, 5f);
    /// <summary>
    /// An unset value stays 0, so by default the jump starts with no wind-up.
    /// </summary>
    [SerializeField, Tooltip("Wind-up before the jump; 0 jumps at once")]
    private float _jumpPrepareTime;
    [SerializeField, Tooltip("Cooldown between jumps")]
    private float _jumpRate = 3f;
    /// <summary>
    /// Both objects may be left unassigned, in which case their getters return null.
    /// </summary>
    [SerializeField] private GameObject _jumpBullet;
    [SerializeField] private GameObject _jumpBulletEffect;

    [Header("Dash")]
    [SerializeField] private bool _randomDash;
    [SerializeField] private float _dashDistance = 3f;
    [SerializeField] private float _dashSpeed = 10f;
    [SerializeField, Tooltip("Cooldown between dashes")]
    private float _dashRate = 3f;

    /// <summary>
    /// Each getter returns its field unchanged; nothing checks ranges, so zero or negative values
    /// set in the inspector reach the caller as they are.
    /// </summary>
    public SoundID SoundID { get { return _soundID; } }

    public float Distance { get { return _distance; } }

    public float Speed { get { return _speed; } }

    public bool RandomJump { get { return _randomJump; } }

    public Parabola2 JumpParabola { get { return _jumpParabola; } }

    public float JumpPrepareTime { get { return _jumpPrepareTime; } }

    public float JumpRate { get { return _jumpRate; } }

    public GameObject JumpBullet { get { return _jumpBullet; } }

    public GameObject JumpBulletEffect { get { return _jumpBulletEffect; } }

    public bool RandomDash { get { return _randomDash; } }

    public float DashDistance { get { return _dashDistance; } }

    public float DashSpeed { get { return _dashSpeed; } }

    public float DashRate { get { return _dashRate; } }
}

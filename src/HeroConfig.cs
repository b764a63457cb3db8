/*
 * A ScriptableObject asset holding one hero's tuning. Inspector attributes group its serialized
 * fields into sections, and read-only properties expose those fields. All attacks share a single
 * damage value: the getters for ground hits, air hits, double jump data and run attack pass
 * _damage to SetDamage on every read. Some getters build a fresh array per read by taking one
 * field from each ground hit, while others return the stored instances directly. Defend data is
 * only returned when _defendable is set. The virtual skill effect, throw effect and throw damage
 * members default to null or zero.
 */
using UnityEngine;
using Cydavia.Entity.PC;

public class HeroConfig : ScriptableObject
{
    #region UI

    /// <summary>
    /// These initializers only seed newly created assets; an existing asset's saved values take
    /// precedence.
    /// </summary>
    [Header("Stats")]
    [SerializeField]
    private int _hp = 36;

    [SerializeField]
    private int _mana = 42;

    [SerializeField]
    private int _skillMana = 12;

    [SerializeField]
    private int _weight = 10;

    /// <summary>
    /// Shared damage that the getters below pass to SetDamage on every hit and on the double jump
    /// and run attack data.
    /// </summary>
    [SerializeField]
    private int _damage = 36;

    [Header("Misc")]
    [InspectorLine(1f)]
    [SerializeField]
    private Vector3 _shadowScale = Vector3.one;

    #endregion UI

    #region Ground Attack

    /// <summary>
    /// Five ground hits by default. Per-hit ready time, bullet time, effect and sound are exposed
    /// as parallel arrays by the getters further down.
    /// </summary>
    [InspectorLine(1f)]
    [Header("Ground Attack")]
    [SerializeField]
    [Element("Hit")]
    private GroundAttackHit[] _groundAttackHits = new GroundAttackHit[5];

    [SerializeField]
    private DoubleGameObject _groundAttackDamageEffect;

    #endregion Ground Attack

    #region Air Attack

    /// <summary>
    /// Two air hits by default, which receive the shared damage the same way the ground hits do.
    /// </summary>
    [InspectorLine(1f)]
    [Header("Air Attack")]
    [SerializeField]
    [Element("Hit")]
    private AirAttackHit[] _airAttackHits = new AirAttackHit[2];
    [SerializeField]
    [Tooltip("Top-Down |\\")]
    private MoveData _airAttackMove = new MoveData(40f, 10f, 0.3f);
    [SerializeField]
    [InspectorName("Min Height")]
    private float _airAttackMinHeight = 0.9f;
    [SerializeField]
    [InspectorName("Min Time")]
    private float _airAttackMinTime = 0.25f;

    [InspectorName("Attack Effect")]
    [SerializeField]
    private GameObject _airAttackEffect;

    [SerializeField]
    private DoubleGameObject _airAttackDamageEffect;

    [InspectorName("Collider")]
    [SerializeField]
    private GameObject _airAttackCollider;

    [Header("Air Backward")]
    [Tooltip("Bottom-Up \\|")]
    [SerializeField]
    private MoveData _airBackwardMove = new MoveData(15f, 10f, -0.8f);

    [InspectorName("Time")]
    [SerializeField]
    private float _airBackwardTime = 0.25f;

    #endregion Air Attack

    #region Double Jump

    [Header("Double Jump")]
    [SerializeField]
    [InspectorLine(1f)]
    [InspectorName("Attack Data")]
    private DoubleJumpAttackData _doubleJumpAttackData;

    #endregion Double Jump

    #region Hold Throw

    [InspectorLine(1f)]
    [Header("Hold Throw")]
    [InspectorName("Grab")]
    [SerializeField]
    private GrabData _grabData;

    #endregion Hold Throw

    #region Run Attack

    [Header("Run Attack")]
    [InspectorLine(1f)]
    [SerializeField]
    private RunData _runData;

    /// <summary>
    /// Not exposed directly, only wrapped inside the RunAttackDataAdapter getter.
    /// </summary>
    [InspectorName("Attack Data")]
    [SerializeField]
    private RunAttackData _runAttackData;

    [InspectorName("Attack Effect")]
    [SerializeField]
    private GameObject _runAttackEffect;

    #endregion Run Attack

    #region Defend

    /// <summary>
    /// Gates the DefendData getter: when this is off, that getter yields null even if _defendData
    /// is filled in.
    /// </summary>
    [Header("Defend")]
    [InspectorLine(1f)]
    [SerializeField]
    private bool _defendable;

    [ConditionalShow("_defendable")]
    [SerializeField]
    private DefendData _defendData;

    #endregion Defend

    #region Gun

    [Header("Gun")]
    [InspectorLine(1f)]
    [SerializeField]
    private GunData _gunData;

    #endregion Gun

    #region UI

    public GunData GunData
    {
        get
        {
            return _gunData;
        }
    }

    public int Hp
    {
        get
        {
            return _hp;
        }
    }

    public int Mana
    {
        get
        {
            return _mana;
        }
    }

    public int SkillMana
    {
        get
        {
            return _skillMana;
        }
    }

    public int Weight
    {
        get
        {
            return _weight;
        }
    }

    public int Damage
    {
        get
        {
            return _damage;
        }
    }

    public Vector3 ShadowScale
    {
        get
        {
            return _shadowScale;
        }
    }

    #endregion UI

    #region Ground Attack

    /// <summary>
    /// Sets damage on the live serialized array in place and returns that same array, not a copy.
    /// </summary>
    public GroundAttackHit[] GroundAttackHits
    {
        get
        {
            for (var i = 0; i < _groundAttackHits.Length; i++)
            {
                _groundAttackHits[i].SetDamage(_damage);
            }
            return _groundAttackHits;
        }
    }

    /// <summary>
    /// Returns a fresh array with the same length and order as the hits. For example, three hits
    /// with Ready 0.1, 0.2 and 0.15 give {0.1, 0.2, 0.15}.
    /// </summary>
    public float[] GroundAttackReadyTimes
    {
        get
        {
            var data = new float[_groundAttackHits.Length];
            for (var i = 0; i < _groundAttackHits.Length; i++)
            {
                data[i] = _groundAttackHits[i].Time.Ready;
            }
            return data;
        }
    }

    /// <summary>
    /// Builds a fresh array the same way, taking each hit's Bullet time in hit order.
    /// </summary>
    public float[] GroundAttackBulletTimes
    {
        get
        {
            var data = new float[_groundAttackHits.Length];
            for (var i = 0; i < _groundAttackHits.Length; i++)
            {
                data[i] = _groundAttackHits[i].Time.Bullet;
            }
            return data;
        }
    }

    public DoubleGameObject GroundAttackDamageEffect
    {
        get
        {
            return _groundAttackDamageEffect;
        }
    }

    /// <summary>
    /// Index i holds hit i's attack effect and may be null where a hit has none assigned.
    /// </summary>
    public GameObject[] GroundAttackEffects
    {
        get
        {
            var data = new GameObject[_groundAttackHits.Length];
            for (var i = 0; i < _groundAttackHits.Length; i++)
            {
                data[i] = _groundAttackHits[i].AttackEffect;
            }
            return data;
        }
    }

    /// <summary>
    /// Index i holds hit i's sound; the array is rebuilt on every read.
    /// </summary>
    public AudioClip[] GroundAttackSounds
    {
        get
        {
            var data = new AudioClip[_groundAttackHits.Length];
            for (var i = 0; i < _groundAttackHits.Length; i++)
            {
                data[i] = _groundAttackHits[i].Sound;
            }
            return data;
        }
    }

    #endregion Ground Attack

    #region Air Attack

    /// <summary>
    /// Like the ground hits, this mutates the stored array and returns it.
    /// </summary>
    public AirAttackHit[] AirAttackHits
    {
        get
        {
            for (var i = 0; i < _airAttackHits.Length; i++)
            {
                _airAttackHits[i].SetDamage(_damage);
            }
            return _airAttackHits;
        }
    }

    public MoveData AirAttackMove
    {
        get
        {
            return _airAttackMove;
        }
    }

    public float AirAttackMinHeight
    {
        get
        {
            return _airAttackMinHeight;
        }
    }

    public float AirAttackMinTime
    {
        get
        {
            return _airAttackMinTime;
        }
    }

    public GameObject AirAttackEffect
    {
        get
        {
            return _airAttackEffect;
        }
    }

    public DoubleGameObject AirAttackDamageEffect
    {
        get
        {
            return _airAttackDamageEffect;
        }
    }

    public GameObject AirAttackCollider
    {
        get
        {
            return _airAttackCollider;
        }
    }

    public MoveData AirBackwardMove
    {
        get
        {
            return _airBackwardMove;
        }
    }

    public float AirBackwardTime
    {
        get
        {
            return _airBackwardTime;
        }
    }

    #endregion Air Attack

    #region Double Jump

    /// <summary>
    /// Sets damage on the stored instance before returning it.
    /// </summary>
    public DoubleJumpAttackData DoubleJumpAttackData
    {
        get
        {
            _doubleJumpAttackData.SetDamage(_damage);
            return _doubleJumpAttackData;
        }
    }

    #endregion Double Jump

    #region Hold Throw

    public GrabData GrabData
    {
        get
        {
            return _grabData;
        }
    }

    #endregion Hold Throw

    #region Run Attack

    public RunData RunData
    {
        get
        {
            return _runData;
        }
    }

    public RunAttackDataAdapter RunAttackDataAdapter
    {
        get
        {
            _runAttackData.SetDamage(_damage);
            // Builds a new adapter on every read, reusing the Last entry of the air attack damage
            // effect for the run attack.
            return new RunAttackDataAdapter(_runAttackData, _runAttackEffect, _airAttackDamageEffect.Last);
        }
    }

    #endregion Run Attack

    #region Defend

    /// <summary>
    /// A null result means this hero cannot defend.
    /// </summary>
    public DefendData DefendData
    {
        get
        {
            return _defendable ? _defendData : null;
        }
    }

    #endregion Defend

    /// <summary>
    /// These defaults mean no skill effect, no throw effect and zero throw damage unless a subclass
    /// overrides them.
    /// </summary>
    public virtual GameObject SkillAttackEffect
    {
        get
        {
            return null;
        }
    }

    public virtual GameObject ThrowAttackEffectPrefab
    {
        get
        {
            return null;
        }
    }

    public virtual int ThrowDamage
    {
        get
        {
            return 0;
        }
    }
}

/*
 * Serializable inspector settings for a rolling attack, exposed through read-only properties.
 * Distances default to multiples of Configs.TileWidth. The prepare time and roll rate are ranges
 * that are sampled anew on every property read, so a caller that needs one consistent value must
 * read it once and keep it.
 */
using UnityEngine;

[System.Serializable]
public class RollAttackData {
    [SerializeField]
    private SoundID _soundID;
    [MinMaxRange(0f, 10f), SerializeField]
    private RangedFloat _prepareTime;
    [SerializeField]
    private GameObject _rollBullet;
    [SerializeField]
    private GameObject _rollBulletEffect;
    [SerializeField, Tooltip("Max distance to near attack")]
    private float _attackDistance = Configs.TileWidth;
    [SerializeField]
    private float _rollDistance = 3 * Configs.TileWidth;
    [SerializeField]
    private float _rollSpeed = 5;
    [SerializeField, MinMaxRange(0f, 10f)]
    private RangedFloat _rollRate = new RangedFloat(1);

    public RollAttackData() {
    }
    public SoundID SoundID {
        get {
            return _soundID;
        }
    }
    public float AttackDistance {
        get {
            return _attackDistance;
        }
    }
    /// <summary>
    /// Each read returns a fresh random value within the 0–10 range set in the inspector.
    /// </summary>
    public float PrepareTime {
        get {
            return _prepareTime.Random;
        }
    }
    public float RollDistance {
        get {
            return _rollDistance;
        }
    }
    public float RollSpeed {
        get {
            return _rollSpeed;
        }
    }
    /// <summary>
    /// Defaults to new RangedFloat(1); like PrepareTime, each read draws again.
    /// </summary>
    public float RollRate {
        get {
            return _rollRate.Random;
        }
    }
    public GameObject RollBullet {
        get {
            return _rollBullet;
        }
    }
    public GameObject RollBulletEffect {
        get {
            return _rollBulletEffect;
        }
    }
}

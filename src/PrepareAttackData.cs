/*
 * Serializable inspector data for a prepare-attack step: a sound to play and a 0–100 chance to
 * attack after losing the target, both exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class PrepareAttackData {
    [SerializeField]
    private SoundID _soundID;
    [SerializeField]
    [Range(0, 100), Tooltip("Chance to attack when lost target")]
    private float _attackChance = 50;

    public PrepareAttackData() {
    }
    public SoundID SoundID {
        get {
            return _soundID;
        }
    }
    public float AttackChance {
        get {
            return _attackChance;
        }
    }
}

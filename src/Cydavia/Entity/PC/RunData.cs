/*
 * Inspector settings for running: the speed Run passes to Walk, optional dust and wind effect
 * prefabs, and the step Run passes to HEmit for each effect every frame.
 */
using System;
using UnityEngine;

namespace Cydavia.Entity.PC
{
    [Serializable]
    public class RunData
    {
        public float Speed { get { return _speed; } }
        public GameObject DustEffect { get { return _dustEffect; } }
        public float DustStep { get { return _dustStep; } }
        public GameObject WindEffect { get { return _windEffect; } }
        public float WindStep { get { return _windStep; } }

        [SerializeField]
        GameObject _dustEffect;
        [SerializeField]
        GameObject _windEffect;
        [SerializeField]
        float _speed = 7f;
        [ConditionalShow("_dustEffect")]
        [SerializeField]
        float _dustStep = 0.2f;
        [ConditionalShow("_windEffect")]
        [SerializeField]
        float _windStep = 0.2f;
    }
}

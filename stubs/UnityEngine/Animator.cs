// Stands in for Unity's UnityEngine.Animator: keeps its parameters and the state last played (no animation runs).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static uint[] _crcTable;

        private readonly Dictionary<int, float> _numbers = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> _flags = new Dictionary<int, bool>();
        private float _speed = 1f;
        private int _stateHash;

        public float speed
        {
            get => _speed;
            set => _speed = value;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// The engine's hash of a state or parameter name: the CRC-32 of its UTF-8 bytes.
        /// </summary>
        public static int StringToHash(string name)
        {
            if (_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }

                    table[n] = c;
                }

                _crcTable = table;
            }

            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }

            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        public bool GetBool(string name) => GetBool(StringToHash(name));

        public bool GetBool(int id) => _flags.TryGetValue(id, out var value) && value;

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value) => _flags[id] = value;

        public int GetInteger(string name) => GetInteger(StringToHash(name));

        /// <summary>
        /// Ints and floats share one table here, so this truncates whatever SetFloat stored; Unity
        /// keeps each parameter's type and warns for a name the controller lacks instead of giving
        /// 0.
        /// </summary>
        public int GetInteger(int id) => (int)GetFloat(id);

        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);

        public void SetInteger(int id, int value) => _numbers[id] = value;

        public float GetFloat(string name) => GetFloat(StringToHash(name));

        public float GetFloat(int id) => _numbers.TryGetValue(id, out var value) ? value : 0f;

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);

        public void SetFloat(int id, float value) => _numbers[id] = value;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        /// <summary>
        /// Sets the trigger and, as the transitions are not known here, counts its name as the current state.
        /// </summary>
        public void SetTrigger(int id)
        {
            _flags[id] = true;
            _stateHash = id;
        }

        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));

        public void ResetTrigger(int id) => _flags[id] = false;

        public void Play(string stateName) => Play(StringToHash(stateName), -1, float.NegativeInfinity);

        public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, float.NegativeInfinity);

        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);

        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);

        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);

        /// <summary>
        /// Layer and normalizedTime are ignored and any hash becomes the state; Unity warns when
        /// the state is not found and starts it at normalizedTime.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            _stateHash = stateNameHash;
        }

        /// <summary>
        /// Returns to the default state with every parameter at its default (0 or false).
        /// </summary>
        public void Rebind()
        {
            _numbers.Clear();
            _flags.Clear();
            _stateHash = 0;
        }

        /// <summary>
        /// layerIndex is ignored: every layer reports the same state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_stateHash);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int _nameHash;

        internal AnimatorStateInfo(int nameHash)
        {
            _nameHash = nameHash;
        }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == _nameHash;
        }
    }
}

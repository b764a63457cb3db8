/*
 * Lets a flame effect fade out and then remove itself. Stop turns off emission on every particle
 * system, and once the first system has no live particles left, the game object is destroyed.
 */
using UnityEngine;

public class GunFlameScript : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] _particleSystems = null;
    
    private bool _isStopped;

    public void Stop()
    {
        for (int i = 0; i < _particleSystems.Length; i++)
        {
            _particleSystems[i].SetEmissionEnabled(false);
        }

        _isStopped = true;
    }

    private void Update()
    {
        if (_isStopped && !_particleSystems[0].IsAlive())
        {
            Destroy(gameObject);
        }
    }
}

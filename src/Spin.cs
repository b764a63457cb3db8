/*
 * Spins the object about its local Z axis at Speed degrees per second, replacing any local X or Y
 * rotation each frame.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
    [SerializeField] private float _speed = 360f;

    private float _angle;

    public float Speed
    {
        get => _speed;
        set => _speed = value;
    }

    private void Update()
    {
        // The angle accumulates without wrapping, and Euler accepts values beyond 360.
        _angle += _speed * Time.deltaTime;
        transform.localRotation = Quaternion.Euler(0f, 0f, _angle);
    }
}

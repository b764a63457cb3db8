using UnityEngine;

/// <summary>
/// Counts the game time since it was added to its object.
/// </summary>
public class Timer : MonoBehaviour
{
    public float Time { get; private set; }

    private void Update()
    {
        Time += UnityEngine.Time.deltaTime;
    }
}

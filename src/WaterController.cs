using UnityEngine;

/// <summary>
/// Child of a water obstacle: plays the splash effect, if one is set, where something lands on the
/// surface.
/// </summary>
public class WaterController : MonoBehaviour
{
    [SerializeField]
    private GameObject _splashPrefab;

    public void Splash(Vector3 position)
    {
        if (_splashPrefab != null)
        {
            EffectManager.PlayEffect(_splashPrefab, position);
        }
    }
}

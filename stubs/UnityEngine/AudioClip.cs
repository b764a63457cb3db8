// Stands in for Unity's UnityEngine.AudioClip: a named sound asset with no samples (nothing is played).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}

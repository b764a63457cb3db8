using UnityEngine;

public class Mover
{
    protected Transform _transform;

    public Mover()
    {

    }
    /// <summary>
    /// Overridable; this base version does no work and always returns true.
    /// </summary>
    public virtual bool Update(float deltaTime)
    {
        return true;
    }
}

/*
 * Empty base class whose virtual UpdateMovement does nothing unless overridden.
 */
using UnityEngine;

public class BaseMovement
{
    public BaseMovement()
    {
        
    }

    public virtual void UpdateMovement()
    {
    }
}

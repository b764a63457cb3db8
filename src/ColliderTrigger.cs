/*
 * Forwards each 2D trigger entry to EnterCallback while its GameObject is active.
 */
using UnityEngine;


[RequireComponent(typeof(Collider2D))]
public class ColliderTrigger : MonoBehaviour {

    System.Action<Collider2D> _enterCallback;
    public System.Action<Collider2D> EnterCallback
    {
        get
        {
            return _enterCallback;
        }
        set
        {
            _enterCallback = value;
        }
    }

	void OnTriggerEnter2D(Collider2D col)
	{
        // The callback is invoked without a null check, so it must be assigned before anything can
        // enter.
        if (this.gameObject.activeSelf)
            _enterCallback(col);

    }
}

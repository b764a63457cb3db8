/*
 * Builds a trigger BoxCollider2D on start, reusing an existing one, sized and offset from a hidden
 * Box that defaults to 2.7 by 2.7. Start is virtual, so overrides should call it.
 */
using UnityEngine;

public class TriggerBehaviour : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    Box _box = new Box(2.7f, 2.7f);

    protected virtual void Start()
    {
        BoxCollider2D collider = gameObject.GetOrAddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.offset = _box.Offset;
        collider.size = _box.Size;
    }
}

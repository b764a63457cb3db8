/*
 * Mirrors a MeshRenderer's sorting order in an inspector field, in edit mode too. Awake copies the
 * renderer's order in, and OnValidate clamps edits to the 16-bit range and writes them back.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class MeshRendererHelper : MonoBehaviour
{
    public int orderInLayer;

    private void Awake()
    {
        var mr = GetComponent<MeshRenderer>();
        if (mr != null)
        {
            orderInLayer = mr.sortingOrder;
        }
    }

    private void OnValidate()
    {
        orderInLayer = Mathf.Clamp(orderInLayer, short.MinValue, short.MaxValue);

        var mr = GetComponent<MeshRenderer>();
        if (mr != null)
        {
            mr.sortingOrder = orderInLayer;
        }
    }
}

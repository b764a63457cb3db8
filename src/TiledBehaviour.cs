/*
 * Base class for objects measured in rows and columns of Configs tiles, running in the editor as
 * well as in play. Awake and OnValidate both end in OnSync, which by default fits the object's
 * BoxCollider2D to the grid size. Subclasses hook OnAwake, OnValidateCallback and OnSync, and can
 * fit a single axis with SetHCollider or SetVCollider.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TiledBehaviour : ObjectBehaviour
{
    [SerializeField]
    [CheckChange("OnLayerChanged")]
    protected int _layer;

    [SerializeField]
    protected int _row = 1;

    [SerializeField]
    protected int _column = 1;

    public int Row
    {
        get { return _row; }
        set { _row = value; }
    }

    public virtual int Column
    {
        get { return _column; }
        set { _column = value; }
    }

    public virtual int Layer
    {
        get { return _layer; }
        set { _layer = value; }
    }

    public virtual void Construct(TiledBehaviour other)
    {
        // Copies only the grid values; the collider is not resynced here.
        _row = other._row;
        _column = other._column;
        _layer = other._layer;
    }

    protected override void Awake()
    {
        // Only play mode runs base Awake, while the edit-mode path runs the OnAwake hook instead;
        // both then sync.
        if (Application.isPlaying)
        {
            base.Awake();
            OnSync();
        }
        else
        {
            OnAwake();
            OnSync();
        }
    }

    protected virtual void OnValidate()
    {
        // Prefab assets are skipped, so inspector edits resize only scene instances.
        if(gameObject.IsPrefab())
        {
            return;
        }

        OnValidateCallback();
        OnSync();
    }

    protected virtual void OnValidateCallback()
    {
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnSync()
    {
        UpdateCollider();
    }

    protected virtual void UpdateCollider()
    {
        SetCollider(_column * Configs.TileWidth, _row * Configs.TileHeight);
    }

    protected void SetCollider(float width, float height)
    {
        var col = GetComponent<BoxCollider2D>();

        if (col == null)
        {
            return;
        }

        col.isTrigger = true;

        // The offset (w/2, -h/2) puts the box to the right of and below the pivot, making the
        // pivot its top-left corner; for example, 3 by 2 gives offset (1.5, -1).
        col.size = new Vector2(width, height);
        col.offset = new Vector2(width * 0.5f, -height * 0.5f);
    }

    protected void SetHCollider(float width, float anchor = 0)
    {
        var col = GetComponent<BoxCollider2D>();

        if (col == null)
        {
            return;
        }

        col.isTrigger = true;


        Vector2 vec = col.size;
        vec.x = width;

        col.size = vec;

        Vector2 offset = col.offset;
        // Only x changes. Anchor 0 starts the box at the pivot and extends it right, 0.5 centres
        // it, and 1 ends it at the pivot; for example, width 4 with anchor 0 gives offset x 2.
        offset.x = width * (0.5f - anchor);
        col.offset = offset;
    }

    protected void SetVCollider(float height, float anchor = 1)
    {
        var col = GetComponent<BoxCollider2D>();

        if (col == null)
        {
            return;
        }

        col.isTrigger = true;


        Vector2 vec = col.size;
        vec.y = height;

        col.size = vec;

        Vector2 offset = col.offset;
        // The default anchor 1 gives offset -h/2, so the box hangs below the pivot; anchor 0 puts
        // it above.
        offset.y = height * (0.5f - anchor);
        col.offset = offset;
    }
}

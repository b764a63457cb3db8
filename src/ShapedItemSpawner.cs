/*
 * Places a row or block of static items along a Line or Rectangle shape, one pooled item per
 * position the shape yields. By default Start spawns the items and then destroys this spawner.
 * Setting AutoSpawn to false before Start leaves the spawner in place, so Spawn can be called
 * later.
 */
using UnityEngine;
using System;


public class ShapedItemSpawner : MonoBehaviour
{
    [SerializeField]
    private ItemTypeLevel _item;

    [SerializeField]
    private Cydavia.Shapes.ShapeType _shapeType;
    [SerializeField]
    private Cydavia.Shapes.Line _line;
    [SerializeField]
    private Cydavia.Shapes.Rectangle _rectangle;

    [SerializeField]
    private bool _changeFrame = true;

	private bool _autoSpawn = true;
	public bool AutoSpawn
	{
		set { _autoSpawn = value; }
	}

	// Start is called before the first frame update
	void Start()
    {
        if (_autoSpawn)
        {
			Spawn();
			Destroy(this.gameObject);
		}
    }

    public Vector3 GetCenterPosition()
    {
        var shape = this.GetShape();
        if (shape != null)
        {
            return shape.GetCenterPosition(this.transform.position);
        }
        return this.transform.position;
    }


    /// <summary>
    /// GetShape returns null for shape types other than Line and Rectangle, so Spawn needs one of
    /// those two. When frame changing is on and the type animates, each item's AnimationItem starts
    /// at the frame equal to its position index, so neighbouring items start on different frames.
    /// </summary>
    public void Spawn()
    {

		ItemType itemType = _item.Type;
		int itemLevel = _item.Level;
		bool changeFrame = _changeFrame && itemType.HasAnimation();
        var traverseShape = GetShape();
        traverseShape.TraversePositions(this.transform.position, (position, index) =>
        {
            var itemObject = ItemManager.CreateStaticItem(position, itemType, itemLevel);
            if (changeFrame)
            {
                var animationItem = itemObject.GetComponentInChildren<AnimationItem>();
                if (animationItem != null)
                {
                    animationItem.CurrentFrame = index;
                }
            }
        });
    }

    private Cydavia.Shapes.Shape GetShape()
    {
        if (_shapeType == Cydavia.Shapes.ShapeType.Line)
        {
            return _line;
        }
        else if (_shapeType == Cydavia.Shapes.ShapeType.Rectangle)
        {
            return _rectangle;
        }
        return null;
    }

}

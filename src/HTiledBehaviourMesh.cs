/*
 * A tiled object whose box collider spans its columns minus 0.2 units of width.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(HTiledBorderSprite))]
public class HTiledBehaviourMesh : TiledBehaviour
{
	protected override void UpdateCollider()
	{
		SetHCollider(_column * Configs.TileWidth, 0);

		BoxCollider2D col = GetComponent<BoxCollider2D>();
		if (col != null)
		{
			Vector2 size = col.size;
			size.x -= 0.2f;
			col.size = size;
		}
	}

	protected override void OnValidate()
	{
		// Zero or negative columns are clamped to 1 before the base validation runs.
		if (_column < 1)
		{
			_column = 1;
		}
		
		base.OnValidate();
	}
}

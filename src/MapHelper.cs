/*
 * Snaps transforms onto a tile grid anchored at the world origin and sized by the configured tile
 * width and height, and shifts them by whole tiles. Snap moves an object to the chosen pivot of
 * the tile it lies in. GetSnapOffset computes the same move for the top-left pivot without
 * applying it.
 */
using UnityEngine;

public static class MapHelper
{
	private static Vector3 OriginPosition => Vector3.zero;
	private static readonly float Eps = 0.001f;

	public static void Snap(Transform transform, Pivot pivot)
	{
		Vector3 position = transform.position;

		Vector3 originPosition = OriginPosition;
		float x = position.x - originPosition.x;
		float y = position.y - originPosition.y - Eps;

		float unitX = Configs.TileWidth;
		float unitY = Configs.TileHeight;

		int yIndex = Mathf.FloorToInt(y / unitY + Eps);
		// The Eps added inside the floor counts a position just under a boundary as the next tile.
		// For example, x 2.9995 with width 1 becomes 3.0005, giving index 3.
		int xIndex = Mathf.FloorToInt(x / unitX + Eps);

		// Tile index plus the pivot's anchor gives the target point. For example, xIndex 3 with
		// width 1 gives x equal to 3 plus the pivot's X anchor.
		position.x = originPosition.x + (xIndex + pivot.GetAnchorX()) * unitX;
		position.y = originPosition.y + (yIndex + pivot.GetAnchorY()) * unitY;
		transform.position = position;
	}
	
	public static void Snap(TiledBehaviour tb)
	{
		if (tb != null)
		{
			Snap(tb.transform, Pivot.TopLeft);
		}
	}

	public static void GetSnapOffset(Transform transform, out float deltaX, out float deltaY)
	{
		Pivot pivot = Pivot.TopLeft;
		Vector3 position = transform.position;

		Vector3 originPosition = OriginPosition;
		float x = position.x - originPosition.x;
		float y = position.y - originPosition.y - Eps;

		float unitX = Configs.TileWidth;
		float unitY = Configs.TileHeight;

		int yIndex = Mathf.FloorToInt(y / unitY + Eps);
		int xIndex = Mathf.FloorToInt(x / unitX + Eps);

		// The offset is target minus current, so adding deltaX and deltaY to the position gives
		// the result of Snap with Pivot.TopLeft.
		deltaX = originPosition.x + (xIndex + pivot.GetAnchorX()) * unitX - position.x;
		deltaY = originPosition.y + (yIndex + pivot.GetAnchorY()) * unitY - position.y;
	}
	
	public static void ShiftLeft(Transform transform)
	{
		// Each Shift moves exactly one tile along one axis, without snapping.
		transform.TranslateX(-Configs.TileWidth);
	}

	public static void ShiftRight(Transform transform)
	{
		transform.TranslateX(Configs.TileWidth);
	}
	
	public static void ShiftUp(Transform transform)
	{
		transform.TranslateY(Configs.TileHeight);
	}

	public static void ShiftDown(Transform transform)
	{
		transform.TranslateY(-Configs.TileHeight);
	}
}

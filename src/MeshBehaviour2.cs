/*
 * Builds mesh geometry from reusable vertex, triangle and UV buffers that the component owns,
 * filled through a write cursor. Update consumes _isDirty and calls OnUpdate, which sizes the
 * buffers from the subclass's QuadCount and rewinds the cursor. OnUpdate then lets the OnRender
 * override append quads through AddQuad, AddSprite, the sub-quad methods and the tiling helpers. A
 * true result uploads the buffers to the mesh, and false empties it. The current UV corners are
 * held in _uv0 to _uv3 and shared by every quad added.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class MeshBehaviour2 : MonoBehaviour
{
	protected static readonly Color32 White = new Color32(255, 255, 255, 255);

	[SerializeField]
	protected int _sortingLayerIndex;
	[SerializeField]
	protected int _orderInLayer;
	[SerializeField]
	protected Pivot _pivot;

	private Mesh _mesh;

	/// <summary>
	/// OnUpdate sizes these to 4 vertices and UVs and 6 triangle indices per quad, and keeps them
	/// while QuadCount stays the same.
	/// </summary>
	protected Vector3[] _vertices;
	protected int[] _triangles;
	protected Vector2[] _uvs;
	/// <summary>
	/// These are the UV corners for the next quad, in AddVertices order. The sub-quad methods
	/// narrow one pair and then reset it, which assumes corners on the same edge share that
	/// coordinate.
	/// </summary>
	protected Vector2 _uv0;
	protected Vector2 _uv1;
	protected Vector2 _uv2;
	protected Vector2 _uv3;

	/// <summary>
	/// These form the write cursor: _index4 is the next vertex and UV slot, _index6 the next
	/// triangle slot.
	/// </summary>
	private int _index4;
	private int _index6;

	/// <summary>
	/// Holds the quad count the buffers were last allocated for; it starts at 0, so the first
	/// nonzero QuadCount allocates.
	/// </summary>
	protected int _quadCount;

	[SerializeField]
	[Header("Others")]
	protected Color _color = Color.white;
	protected bool _isDirty = true;

	public Color Color
	{
		get { return _color; }
		set
		{
			_color = value;
			var renderer = GetComponent<Renderer>();
			RendererHelper.SetColor(renderer, value);
		}
	}

	public int SortingLayerIndex
	{
		get { return _sortingLayerIndex; }
		set
		{
			_sortingLayerIndex = value;
			var renderer = GetComponent<Renderer>();
			renderer.sortingLayerID = SortingLayer.layers[value].id;
		}
	}

	public int SortingOrder
	{
		get { return _orderInLayer; }
		set
		{
			_orderInLayer = value;
			var renderer = GetComponent<Renderer>();
			renderer.sortingOrder = value;
		}
	}

	public Pivot Pivot
	{
		get { return _pivot; }
		// Marks dirty on every assignment, even of the same value, unlike Set(ref Pivot, ...).
		set
		{
			_pivot = value;
			_isDirty = true;
		}
	}

	protected Mesh Mesh
	{
		get
		{
			if (_mesh == null)
			{
				var meshFilter = GetComponent<MeshFilter>();
				if (meshFilter != null)
				{
					_mesh = new Mesh()
					{
						name = GetType().Name
					};

					meshFilter.mesh = _mesh;
					_mesh = meshFilter.sharedMesh;
				}
			}
			return _mesh;
		}
	}

	void Awake()
	{
		var renderer = GetComponent<Renderer>();
		// Applies the sorting layer and, when RendererHelper returns a material, the MainTexture
		// and color. The sorting order is not applied here.
		renderer.sortingLayerID = SortingLayer.layers[_sortingLayerIndex].id;

		var material = RendererHelper.Material(renderer);
		if (material != null)
		{
			material.mainTexture = MainTexture;
			material.color = _color;
		}
	}

	/// <summary>
	/// Refills the buffers through OnUpdate but does not upload them; only Update passes them to
	/// UpdateMesh.
	/// </summary>
	public void ForceUpdate()
	{
		OnUpdate();
	}

	/// <summary>
	/// Like the two methods below, this reapplies one value to the renderer and sets _isDirty to
	/// false, so the next Update skips the rebuild unless something marks the mesh dirty again.
	/// </summary>
	void OnColorChanged()
	{
		var renderer = GetComponent<Renderer>();
		RendererHelper.SetColor(renderer, _color);

		_isDirty = false;
	}

	void OnSortingLayerChanged()
	{
		var renderer = GetComponent<Renderer>();
		renderer.sortingLayerID = SortingLayer.layers[_sortingLayerIndex].id;
		_isDirty = false;
	}

	void OnSortingOrderChanged()
	{
		var renderer = GetComponent<Renderer>();
		renderer.sortingOrder = _orderInLayer;
		_isDirty = false;
	}

	/// <summary>
	/// Set(ref Sprite, ...) calls this after assigning the field, so a MainTexture override reading
	/// that field sees the new sprite.
	/// </summary>
	void OnSpriteChanged()
	{
		var renderer = GetComponent<Renderer>();
		var material = RendererHelper.Material(renderer);
		if (material != null)
			material.mainTexture = MainTexture;
	}

	/// <summary>
	/// With the defaults, null texture and 0 quads, OnUpdate reports nothing to draw.
	/// </summary>
	protected virtual Texture2D MainTexture
	{
		get { return null; }
	}

	protected virtual int QuadCount
	{
		get { return 0; }
	}

	protected virtual void OnValidate()
	{
		_isDirty = true;
	}

	protected virtual void OnRender()
	{
	}

	/// <summary>
	/// Returns false when there are no quads, which makes Update empty the mesh. Going from 3 to 5
	/// quads replaces 12/18/12-entry arrays with 20/30/20. OnRender must add exactly QuadCount
	/// quads: fewer leaves earlier or zero entries at the end, and more throws
	/// IndexOutOfRangeException.
	/// </summary>
	protected virtual bool OnUpdate()
	{
		var quadCount = QuadCount;
		if (quadCount < 1)
			return false;

		if (quadCount != _quadCount)
		{
			_quadCount = quadCount;
			_vertices = new Vector3[quadCount << 2];
			_triangles = new int[quadCount * 6];
			_uvs = new Vector2[quadCount << 2];
		}
		ClearQuads();
		OnRender();

		return true;
	}

	protected virtual void Update()
	{
		if (_isDirty)
		{
			// Clearing the flag first lets OnRender call Set and schedule another rebuild next
			// frame.
			_isDirty = false;

			if (OnUpdate())
				UpdateMesh();
			else
				ClearMesh();
		}
	}

	/// <summary>
	/// Clear comes first so that old triangle indices cannot refer past a shorter vertex array. No
	/// vertex colors are set.
	/// </summary>
	void UpdateMesh()
	{
		var mesh = Mesh;
		mesh.Clear();
		mesh.vertices = _vertices;
		mesh.triangles = _triangles;
		mesh.uv = _uvs;
		mesh.RecalculateNormals();
	}

	/// <summary>
	/// Uses the field, so clearing never creates a mesh.
	/// </summary>
	void ClearMesh()
	{
		if (_mesh != null)
		{
			_mesh.Clear();
			_mesh.RecalculateBounds();
		}
	}

	/// <summary>
	/// Each overload stores the value and marks dirty only when it differs.
	/// </summary>
	protected void Set(ref float field, float value)
	{
		if (field != value)
		{
			field = value;
			_isDirty = true;
		}
	}

	protected void Set(ref int field, int value)
	{
		if (field != value)
		{
			field = value;
			_isDirty = true;
		}
	}

	protected void Set(ref bool field, bool value)
	{
		if (field != value)
		{
			field = value;
			_isDirty = true;
		}
	}

	/// <summary>
	/// Unity's Vector2 inequality is approximate, so a change smaller than about 1e-5 leaves both
	/// the field and the flag untouched.
	/// </summary>
	protected void Set(ref Vector2 field, Vector2 value)
	{
		if (field != value)
		{
			field = value;
			_isDirty = true;
		}
	}

	/// <summary>
	/// A changed sprite also updates the material texture at once through OnSpriteChanged.
	/// </summary>
	protected void Set(ref Sprite sprite, Sprite value)
	{
		if (sprite != value)
		{
			sprite = value;
			_isDirty = true;

			OnSpriteChanged();
		}
	}

	protected void Set(ref Pivot pivot, Pivot value)
	{
		if (pivot != value)
		{
			pivot = value;
			_isDirty = true;
		}
	}

	protected void Set(ref PlaneType planeType, PlaneType value)
	{
		if (planeType != value)
		{
			planeType = value;
			_isDirty = true;
		}
	}

	/// <summary>
	/// Writes corners in place at the cursor (bottom-left, top-left, bottom-right, top-right, at z
	/// = 0) without moving it.
	/// </summary>
	void AddVertices(float left, float top, float right, float bottom)
	{
		_vertices[_index4].Set(left, bottom, 0);
		_vertices[_index4 + 1].Set(left, top, 0);
		_vertices[_index4 + 2].Set(right, bottom, 0);
		_vertices[_index4 + 3].Set(right, top, 0);
	}

	/// <summary>
	/// Emits triangles (0,1,2) and (2,1,3) from the cursor vertex and advances only _index6.
	/// </summary>
	void AddTriangles()
	{
		_triangles[_index6] = _index4;
		_triangles[_index6 + 1] = _index4 + 1;
		_triangles[_index6 + 2] = _index4 + 2;
		_triangles[_index6 + 3] = _index4 + 2;
		_triangles[_index6 + 4] = _index4 + 1;
		_triangles[_index6 + 5] = _index4 + 3;
		_index6 += 6;
	}

	/// <summary>
	/// Advances _index4, so it must come last for each quad.
	/// </summary>
	void AddUVs()
	{
		_uvs[_index4] = _uv0;
		_uvs[_index4 + 1] = _uv1;
		_uvs[_index4 + 2] = _uv2;
		_uvs[_index4 + 3] = _uv3;
		_index4 += 4;
	}

	protected void SetUVs(Sprite sprite)
	{
		// The loaded corners stay in use for every later quad until replaced.
		SpriteHelper.GetUVs(sprite, out _uv0, out _uv1, out _uv2, out _uv3);
	}

	protected void AddQuad(float left, float top, float right, float bottom)
	{
		AddVertices(left, top, right, bottom);
		AddTriangles();
		AddUVs();
	}

	/// <summary>
	/// Places the rectangle so that (x, y) lies GetLeftExtent right of its left edge and
	/// GetBottomExtent above its bottom edge. For example, x 5 with left extent 1 and width 2 spans
	/// 4..6.
	/// </summary>
	protected void AddSprite(Sprite sprite, float x, float y)
	{
		var left = x - SpriteHelper.GetLeftExtent(sprite);
		var right = left + SpriteHelper.GetWidth(sprite);
		var bottom = y - SpriteHelper.GetBottomExtent(sprite);
		var top = bottom + SpriteHelper.GetHeight(sprite);

		SetUVs(sprite);
		AddQuad(left, top, right, bottom);
	}

	protected void ClearQuads()
	{
		_index4 = 0;
		_index6 = 0;
	}

	/// <summary>
	/// Counts the quads a 2x strip needs: an isOdd leading half, one quad per pair and a trailing
	/// half for a leftover tile. Example: count 4 with isOdd true gives 1 + (3 + 1) &gt;&gt; 1 = 3;
	/// count 0 with isOdd false gives 0.
	/// </summary>
	protected int GetQuadCount(int count, bool isOdd)
	{
		var result = 0;
		if (isOdd)
		{
			result++;
			count--;
		}
		result += (count + 1) >> 1;
		return result;
	}

	protected int GetQuadCount(int count, bool is2x, bool isOdd)
	{
		return is2x ? GetQuadCount(count, isOdd) : count;
	}

	/// <summary>
	/// A positive factor keeps the left fraction, while zero or negative keeps the right fraction
	/// of size -factor, reading _uv1.x as left U and _uv2.x as right U. Example: x 0..4 at -0.5
	/// gives x 2..4 with the right half of U.
	/// </summary>
	protected void AddHSubQuad(float left, float top, float right, float bottom, float factor)
	{
		float shiftUV;

		if (factor > 0)
		{
			AddVertices(left, top, left + (right - left) * factor, bottom);
			AddTriangles();

			shiftUV = _uv1.x;
			var uv0 = _uv2.x;
			_uv2.x = _uv3.x = shiftUV + (uv0 - shiftUV) * factor;

			AddUVs();
			_uv2.x = _uv3.x = uv0;
		}
		else
		{
			AddVertices(right + (right - left) * factor, top, right, bottom);
			AddTriangles();

			shiftUV = _uv1.x;
			var uv1 = _uv2.x;
			_uv0.x = _uv1.x = uv1 + (uv1 - shiftUV) * factor;

			AddUVs();
			_uv0.x = _uv1.x = shiftUV;
		}
	}

	/// <summary>
	/// Emits the slice between width fractions factor1 and factor2. For example, 0.25 and 0.75 on x
	/// 0..4 give x 1..3 with the middle half of U. Both U pairs are reset afterwards.
	/// </summary>
	protected void AddHSubQuad(float left, float top, float right, float bottom, float factor1, float factor2)
	{
		var extent = right - left;
		AddVertices(left + extent * factor1, top, left + extent * factor2, bottom);
		AddTriangles();

		var shiftUV = _uv1.x;
		var uv2 = _uv2.x;
		var extentUV = uv2 - shiftUV;
		_uv0.x = _uv1.x = shiftUV + extentUV * factor1;
		_uv2.x = _uv3.x = shiftUV + extentUV * factor2;

		AddUVs();
		_uv0.x = _uv1.x = shiftUV;
		_uv2.x = _uv3.x = uv2;
	}

	/// <summary>
	/// A positive factor keeps the top fraction and zero or negative the bottom one, reading _uv1.y
	/// as top V and _uv2.y as bottom V.
	/// </summary>
	protected void AddVSubQuad(float left, float top, float right, float bottom, float factor)
	{
		float shiftUV;

		if (factor > 0)
		{
			AddVertices(left, top, right, top - (top - bottom) * factor);
			AddTriangles();

			shiftUV = _uv1.y;
			var uv0 = _uv2.y;
			_uv0.y = _uv2.y = shiftUV + (uv0 - shiftUV) * factor;

			AddUVs();
			_uv0.y = _uv2.y = uv0;
		}
		else
		{
			AddVertices(left, bottom + (bottom - top) * factor, right, bottom);
			AddTriangles();

			shiftUV = _uv1.y;
			var uv1 = _uv2.y;
			_uv1.y = _uv3.y = uv1 + (uv1 - shiftUV) * factor;

			AddUVs();
			_uv1.y = _uv3.y = shiftUV;
		}
	}

	/// <summary>
	/// Builds a corner piece: factorX keeps the left (positive) or right side, and factorY keeps
	/// the top (positive) or bottom.
	/// </summary>
	protected void AddSubQuad(float left, float top, float right, float bottom, float factorX, float factorY)
	{
		float shiftUVX;
		float shiftUVY;

		if (factorX > 0)
		{
			var _right = left + (right - left) * factorX;

			if (factorY > 0)
			{
				var _bottom = top + (bottom - top) * factorY;
				AddVertices(left, top, _right, _bottom);
				AddTriangles();

				shiftUVX = _uv1.x;
				var uv0X = _uv2.x;
				_uv2.x = _uv3.x = shiftUVX + (uv0X - shiftUVX) * factorX;

				shiftUVY = _uv1.y;
				var _uv0Y = _uv2.y;
				_uv0.y = _uv2.y = shiftUVY + (_uv0Y - shiftUVY) * factorY;

				AddUVs();
				_uv2.x = _uv3.x = uv0X;
				_uv0.y = _uv2.y = _uv0Y;
			}
			else
			{
				var _top = bottom + (bottom - top) * factorY;
				AddVertices(left, _top, _right, bottom);
				AddTriangles();

				shiftUVX = _uv1.x;
				var uv0X = _uv2.x;
				_uv2.x = _uv3.x = shiftUVX + (uv0X - shiftUVX) * factorX;

				shiftUVY = _uv1.y;
				var _uv1Y = _uv2.y;
				_uv1.y = _uv3.y = _uv1Y + (_uv1Y - shiftUVY) * factorY;

				AddUVs();
				_uv2.x = _uv3.x = uv0X;
				_uv1.y = _uv3.y = shiftUVY;
			}
		}
		else
		{
			var _left = right + (right - left) * factorX;

			if (factorY > 0)
			{
				var _bottom = top + (bottom - top) * factorY;
				AddVertices(_left, top, right, _bottom);
				AddTriangles();

				shiftUVX = _uv1.x;
				var _uv1X = _uv2.x;
				_uv0.x = _uv1.x = _uv1X + (_uv1X - shiftUVX) * factorX;

				shiftUVY = _uv1.y;
				var _uv0Y = _uv2.y;
				_uv0.y = _uv2.y = shiftUVY + (_uv0Y - shiftUVY) * factorY;

				AddUVs();
				_uv0.x = _uv1.x = shiftUVX;
				_uv0.y = _uv2.y = _uv0Y;
			}
			else
			{
				var _top = bottom + (bottom - top) * factorY;
				AddVertices(_left, _top, right, bottom);
				AddTriangles();

				shiftUVX = _uv1.x;
				var _uv1X = _uv2.x;
				_uv0.x = _uv1.x = _uv1X + (_uv1X - shiftUVX) * factorX;

				shiftUVY = _uv1.y;
				var _uv1Y = _uv2.y;
				_uv1.y = _uv3.y = _uv1Y + (_uv1Y - shiftUVY) * factorY;

				AddUVs();
				_uv0.x = _uv1.x = shiftUVX;
				_uv1.y = _uv3.y = shiftUVY;
			}
		}
	}

	protected void AddHTiled(float left, float top, float tileWidth, float tileHeight, int count)
	{
		var bottom = top - tileHeight;
		var tileLeft = left;
		float tileRight;

		for (int i = 0; i < count; i++)
		{
			tileRight = tileLeft + tileWidth;
			AddQuad(tileLeft, top, tileRight, bottom);
			tileLeft = tileRight;
		}
	}

	/// <summary>
	/// Each quad spans two tiles with the full texture. With isOdd, the strip opens with the right
	/// half of a double quad starting one tile before left, and a leftover tile ends it with a left
	/// half. Example: count 4 with isOdd true gives halves at left..left+w and left+3w..left+4w
	/// around one pair, 3 quads in all.
	/// </summary>
	protected void AddHTiled2x(float left, float top, float tileWidth, float tileHeight, int count, bool isOdd)
	{
		var tileWidth2 = tileWidth * 2;
		var bottom = top - tileHeight;
		var tileLeft = left;
		float tileRight;
		if (isOdd)
		{
			tileLeft -= tileWidth;
			tileRight = tileLeft + tileWidth2;
			AddHSubQuad(tileLeft, top, tileRight, bottom, -0.5f);
			tileLeft = tileRight;
			count--;
		}

		var doubleTileCount = count >> 1;
		for (int i = 0; i < doubleTileCount; i++)
		{
			tileRight = tileLeft + tileWidth2;
			AddQuad(tileLeft, top, tileRight, bottom);
			tileLeft = tileRight;
		}

		if (count % 2 == 1)
		{
			tileRight = tileLeft + tileWidth2;
			AddHSubQuad(tileLeft, top, tileRight, bottom, 0.5f);
		}
	}

	protected void AddHTiled(float left, float top, float tileWidth, float tileHeight, int count, bool is2x, bool isOdd)
	{
		if (is2x)
			AddHTiled2x(left, top, tileWidth, tileHeight, count, isOdd);
		else
			AddHTiled(left, top, tileWidth, tileHeight, count);
	}

	protected void AddVTiled(float left, float top, float tileWidth, float tileHeight, int count)
	{
		var right = left + tileWidth;
		var tileTop = top;
		float tileBottom;

		for (int i = 0; i < count; i++)
		{
			tileBottom = tileTop - tileHeight;
			AddQuad(left, tileTop, right, tileBottom);
			tileTop = tileBottom;
		}
	}

	/// <summary>
	/// Works like AddHTiled2x downward: an odd leading tile shows the bottom half of a double quad
	/// starting one tile above top, and a leftover tile at the end shows the top half.
	/// </summary>
	protected void AddVTiled2x(float left, float top, float tileWidth, float tileHeight, int count, bool isOdd)
	{
		var tileHeight2 = tileHeight * 2;
		var doubleCount = isOdd ? count - 1 : count;
		var doubleTileCount = doubleCount >> 1;
		var hasUnpairedFromBegin = isOdd;
		var hasUnpairedAtEnd = doubleCount % 2 == 1;

		var tileLeft = left;
		var tileRight = tileLeft + tileWidth;
		float tileTop;
		float tileBottom;

		if (hasUnpairedFromBegin)
		{
			tileTop = top + tileHeight;
			tileBottom = tileTop - tileHeight2;
			AddVSubQuad(tileLeft, tileTop, tileRight, tileBottom, -0.5f);
			tileTop = tileBottom;
		}
		else
			tileTop = top;

		for (int i = 0; i < doubleTileCount; i++)
		{
			tileBottom = tileTop - tileHeight2;
			AddQuad(left, tileTop, tileRight, tileBottom);
			tileTop = tileBottom;
		}

		if (hasUnpairedAtEnd)
		{
			tileBottom = tileTop - tileHeight2;
			AddVSubQuad(left, tileTop, tileRight, tileBottom, 0.5f);
		}
	}

	protected void AddVTiled(float left, float top, float tileWidth, float tileHeight, int count, bool is2x, bool isOdd)
	{
		if (is2x)
			AddVTiled2x(left, top, tileWidth, tileHeight, count, isOdd);
		else
			AddVTiled(left, top, tileWidth, tileHeight, count);
	}

	/// <summary>
	/// Fills row by row downward, reusing top as the running row edge.
	/// </summary>
	protected void AddTiled(float left, float top, float tileWidth, float tileHeight, int row, int column)
	{
		float tileLeft;
		float tileRight;
		float tileBottom;

		for (int i = 0; i < row; i++)
		{
			tileLeft = left;
			tileBottom = top - tileHeight;
			for (int j = 0; j < column; j++)
			{
				tileRight = tileLeft + tileWidth;
				AddQuad(tileLeft, top, tileRight, tileBottom);
				tileLeft = tileRight;
			}
			top = tileBottom;
		}
	}

	/// <summary>
	/// Fills column by column and top to bottom within each column, unlike the row-major AddTiled.
	/// isColumnOdd adds a leading half-width column showing the texture's right half. isRowOdd adds
	/// a leading half-height row showing its bottom half. Leftovers after pairing add trailing
	/// halves, and the corners get quarter pieces. The quad count equals GetQuadCount(row,
	/// isRowOdd) * GetQuadCount(column, isColumnOdd).
	/// </summary>
	protected void AddTiled2x(float left, float top, float tileWidth, float tileHeight, int row, int column, bool isRowOdd, bool isColumnOdd)
	{
		var tileWidth2 = tileWidth * 2;
		var tileHeight2 = tileHeight * 2;
		var doubleRow = isRowOdd ? row - 1 : row;
		var doubleColumn = isColumnOdd ? column - 1 : column;
		var doubleRowTileCount = doubleRow >> 1;
		var doubleColumnTileCount = doubleColumn >> 1;
		// Flags named AtRow concern a partial column at the left or right, and flags named
		// AtColumn a partial row at the top or bottom.
		var hasUnpairedFromBeginAtRow = isColumnOdd;
		var hasUnpairedFromBeginAtColumn = isRowOdd;
		var hasUnpairedAtEndAtRow = doubleColumn % 2 == 1;
		var hasUnpairedAtEndAtColumn = doubleRow % 2 == 1;

		float tileLeft;
		float tileRight;
		float tileTop;
		float tileBottom;

		if (hasUnpairedFromBeginAtRow)
		{
			tileLeft = left - tileWidth;
			tileRight = tileLeft + tileWidth2;
			if (hasUnpairedFromBeginAtColumn)
			{
				tileTop = top + tileHeight;
				tileBottom = tileTop - tileHeight2;
				AddSubQuad(tileLeft, tileTop, tileRight, tileBottom, -0.5f, -0.5f);
				tileTop = tileBottom;
			}
			else
				tileTop = top;
			for (int i = 0; i < doubleRowTileCount; i++)
			{
				tileBottom = tileTop - tileHeight2;
				AddHSubQuad(tileLeft, tileTop, tileRight, tileBottom, -0.5f);
				tileTop = tileBottom;
			}
			if (hasUnpairedAtEndAtColumn)
			{
				tileBottom = tileTop - tileHeight2;
				AddSubQuad(tileLeft, tileTop, tileRight, tileBottom, -0.5f, 0.5f);
			}
			// Shifts the grid start past the half-width column so that the paired columns begin to
			// its right.
			left += tileWidth;
		}
		tileRight = left;

		for (int i = 0; i < doubleColumnTileCount; i++)
		{
			tileLeft = tileRight;
			tileRight = tileLeft + tileWidth2;
			if (hasUnpairedFromBeginAtColumn)
			{
				tileTop = top + tileHeight;
				tileBottom = tileTop - tileHeight2;
				AddVSubQuad(tileLeft, tileTop, tileRight, tileBottom, -0.5f);
				tileTop = tileBottom;
			}
			else
				tileTop = top;
			for (int j = 0; j < doubleRowTileCount; j++)
			{
				tileBottom = tileTop - tileHeight2;
				AddQuad(tileLeft, tileTop, tileRight, tileBottom);
				tileTop = tileBottom;
			}
			if (hasUnpairedAtEndAtColumn)
			{
				tileBottom = tileTop - tileHeight2;
				AddVSubQuad(tileLeft, tileTop, tileRight, tileBottom, 0.5f);
			}
		}

		if (hasUnpairedAtEndAtRow)
		{
			tileLeft = tileRight;
			tileRight = tileLeft + tileWidth2;
			if (hasUnpairedFromBeginAtColumn)
			{
				tileTop = top + tileHeight;
				tileBottom = tileTop - tileHeight2;
				AddSubQuad(tileLeft, tileTop, tileRight, tileBottom, 0.5f, -0.5f);
				tileTop = tileBottom;
			}
			else
				tileTop = top;
			for (int i = 0; i < doubleRowTileCount; i++)
			{
				tileBottom = tileTop - tileHeight2;
				AddHSubQuad(tileLeft, tileTop, tileRight, tileBottom, 0.5f);
				tileTop = tileBottom;
			}
			if (hasUnpairedAtEndAtColumn)
			{
				tileBottom = tileTop - tileHeight2;
				AddSubQuad(tileLeft, tileTop, tileRight, tileBottom, 0.5f, 0.5f);
			}
		}
	}

	protected void AddTiled(float left, float top, float tileWidth, float tileHeight, int row, int column, bool is2x, bool isRowOdd, bool isColumnOdd)
	{
		if (is2x)
			AddTiled2x(left, top, tileWidth, tileHeight, row, column, isRowOdd, isColumnOdd);
		else
			AddTiled(left, top, tileWidth, tileHeight, row, column);
	}
}

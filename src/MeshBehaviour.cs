/*
 * Turns a sprite into geometry on the MeshFilter's mesh, in the editor as well as in play mode.
 * Sprite changes and the Set overloads record a pending rebuild in _isDirty. Update consumes the
 * flag once per frame. It empties the mesh when no sprite is assigned and otherwise calls the
 * OnUpdate hook. Subclasses override OnUpdate to fill vertex, triangle and UV arrays through the
 * SetQuad family and then hand them to UpdateMesh. Color and sorting changes go straight to the
 * renderer and do not mark the mesh dirty.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class MeshBehaviour : MonoBehaviour
{
	/// <summary>
	/// Opaque white in byte form, the element type UpdateMesh accepts for vertex colors.
	/// </summary>
	protected static readonly Color32 White = new Color32(255, 255, 255, 255);

	[SerializeField]
	protected Sprite _sprite;
	[SerializeField]
	protected int _sortingLayerIndex;
	[SerializeField]
	protected int _orderInLayer;

	/// <summary>
	/// Created lazily by the Mesh property and null until first read; ClearMesh relies on that to
	/// do nothing before any mesh exists.
	/// </summary>
	protected Mesh _mesh;
	[SerializeField]
	protected Color _color = Color.white;
	/// <summary>
	/// Starts true so the first Update builds the mesh.
	/// </summary>
	protected bool _isDirty = true;

	public Sprite Sprite
	{
		get { return _sprite; }
		set
		{
			// Only a different sprite reapplies the texture and schedules a rebuild; assigning the
			// same sprite does nothing.
			if (_sprite != value)
			{
				_sprite = value;

				var renderer = GetComponent<Renderer>();
				RendererHelper.SetTexture(renderer, _sprite);

				_isDirty = true;
			}
		}
	}

	public Color Color
	{
		get { return _color; }
		set
		{
			// Color is applied through the renderer, so the mesh is not marked dirty.
			_color = value;

			var renderer = GetComponent<Renderer>();
			RendererHelper.SetColor(renderer, _color);
		}
	}

	public int SortingLayerIndex
	{
		get { return _sortingLayerIndex; }
		set
		{
			_sortingLayerIndex = value;
			var renderer = GetComponent<Renderer>();
			// The index selects from SortingLayer.layers; a value outside 0 to layers.Length - 1
			// throws IndexOutOfRangeException.
			renderer.sortingLayerID = SortingLayer.layers[_sortingLayerIndex].id;
		}
	}

	public int SortingOrder
	{
		get { return _orderInLayer; }
		set
		{
			_orderInLayer = value;
			var renderer = GetComponent<Renderer>();
			renderer.sortingOrder = _orderInLayer;
		}
	}

	protected Mesh Mesh
	{
		get
		{
			// On first access, creates a mesh named after the runtime subclass and caches whatever
			// the filter then reports as its shared mesh, so later reads allocate nothing. Without
			// a MeshFilter this returns null.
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
		// Pushes the serialized texture and color to the renderer, then calls the virtual
		// OnValidate so subclass overrides run too and the mesh is marked for rebuilding.
		var renderer = GetComponent<Renderer>();
		RendererHelper.SetTexture(renderer, _sprite);
		RendererHelper.SetColor(renderer, _color);

		OnValidate();
	}

	/// <summary>
	/// These hooks each reapply one serialized value to the renderer without touching the mesh.
	/// </summary>
	public virtual void OnSpriteChanged()
	{
		var renderer = GetComponent<Renderer>();
		RendererHelper.SetTexture(renderer, _sprite);
	}

	public virtual void OnColorChanged()
	{
		var renderer = GetComponent<Renderer>();
		RendererHelper.SetColor(renderer, _color);
	}

	public virtual void OnSortingLayerChanged()
	{
		var renderer = GetComponent<Renderer>();
		renderer.sortingLayerID = SortingLayer.layers[_sortingLayerIndex].id;
	}

	public virtual void OnSortingOrderChanged()
	{
		var renderer = GetComponent<Renderer>();
		renderer.sortingOrder = _orderInLayer;
	}

	/// <summary>
	/// Runs OnUpdate at once, regardless of _isDirty and without the null-sprite check that Update
	/// makes.
	/// </summary>
	public void ForceUpdate()
	{
		OnUpdate();
	}

	protected virtual void OnValidate()
	{
		_isDirty = true;
	}

	protected virtual void Update()
	{
		if (_isDirty)
		{
			// Clearing the flag before OnUpdate lets a Set call made during the rebuild schedule
			// another one for the next frame.
			_isDirty = false;

			if (_sprite == null)
				ClearMesh();
			else
				OnUpdate();
		}
	}

	protected virtual void OnUpdate()
	{
	}

	/// <summary>
	/// Each overload stores the value and marks dirty only when it differs; the float version
	/// compares exactly, so any change, however small, triggers a rebuild.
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
	/// Writes one quad's corners at z = 0 in a fixed order: index4 bottom-left, +1 top-left, +2
	/// bottom-right, +3 top-right. The UV corners passed to SetUVs follow the same order.
	/// </summary>
	void SetVertices(Vector3[] vertices, int index4, float left,
		float top, float right, float bottom)
	{
		vertices[index4] = new Vector3(left, bottom, 0);
		vertices[index4 + 1] = new Vector3(left, top, 0);
		vertices[index4 + 2] = new Vector3(right, bottom, 0);
		vertices[index4 + 3] = new Vector3(right, top, 0);
	}

	/// <summary>
	/// Emits triangles (0,1,2) and (2,1,3) relative to index4, both with the same winding. This
	/// advances index6 but not index4.
	/// </summary>
	void SetTriangles(int[] triangles, int index4, ref int index6)
	{
		triangles[index6] = index4;
		triangles[index6 + 1] = index4 + 1;
		triangles[index6 + 2] = index4 + 2;
		triangles[index6 + 3] = index4 + 2;
		triangles[index6 + 4] = index4 + 1;
		triangles[index6 + 5] = index4 + 3;
		index6 += 6;
	}

	void SetUVs(Vector2[] uvs, ref int index4, Vector2 uv0,
		Vector2 uv1, Vector2 uv2, Vector2 uv3)
	{
		uvs[index4] = uv0;
		uvs[index4 + 1] = uv1;
		uvs[index4 + 2] = uv2;
		uvs[index4 + 3] = uv3;
		index4 += 4;
	}

	/// <summary>
	/// Vertices and triangles must be written before SetUVs, because SetUVs advances index4 by 4.
	/// From the current indices, the arrays need 4 vertex and UV slots and 6 triangle slots per
	/// quad.
	/// </summary>
	protected void SetQuad(Vector3[] vertices, int[] triangles, Vector2[] uvs,
		ref int index4, ref int index6,
		float left, float top, float right, float bottom,
		Vector2 uv0, Vector2 uv1, Vector2 uv2, Vector2 uv3)
	{
		SetVertices(vertices, index4, left, top, right, bottom);
		SetTriangles(triangles, index4, ref index6);
		SetUVs(uvs, ref index4, uv0, uv1, uv2, uv3);
	}

	/// <summary>
	/// A positive factor keeps the left fraction of the width, while zero or negative keeps the
	/// right fraction of size -factor. U is narrowed to match, reading uv1.x as left U and uv2.x as
	/// right U. Example: x 0..4, U 0..1 and factor 0.25 give x 0..1 and U 0..0.25, while factor
	/// -0.25 gives x 3..4 and U 0.75..1.
	/// </summary>
	protected void SetHSubQuad(Vector3[] vertices, int[] triangles, Vector2[] uvs,
		ref int index4, ref int index6,
		float left, float top, float right, float bottom,
		Vector2 uv0, Vector2 uv1, Vector2 uv2, Vector2 uv3, float factor)
	{
		float shiftUV;

		if (factor > 0)
		{
			SetVertices(vertices, index4, left, top, left + (right - left) * factor, bottom);
			SetTriangles(triangles, index4, ref index6);

			shiftUV = uv1.x;
			var _uv0 = uv2.x;
			uv2.x = uv3.x = shiftUV + (_uv0 - shiftUV) * factor;

			SetUVs(uvs, ref index4, uv0, uv1, uv2, uv3);
			uv2.x = uv3.x = _uv0;
		}
		else
		{
			SetVertices(vertices, index4, right + (right - left) * factor, top, right, bottom);
			SetTriangles(triangles, index4, ref index6);

			shiftUV = uv1.x;
			var _uv1 = uv2.x;
			uv0.x = uv1.x = _uv1 + (_uv1 - shiftUV) * factor;

			SetUVs(uvs, ref index4, uv0, uv1, uv2, uv3);
			uv0.x = uv1.x = shiftUV;
		}
	}

	/// <summary>
	/// A positive factor keeps the top fraction and zero or negative keeps the bottom one, reading
	/// uv1.y as top V and uv2.y as bottom V. Example: y 0..2 with top V 1 and bottom V 0 at factor
	/// 0.5 gives y 1..2, with bottom V 1 + (0 - 1) * 0.5 = 0.5.
	/// </summary>
	protected void SetVSubQuad(Vector3[] vertices, int[] triangles, Vector2[] uvs,
		ref int index4, ref int index6,
		float left, float top, float right, float bottom,
		Vector2 uv0, Vector2 uv1, Vector2 uv2, Vector2 uv3, float factor)
	{
		float shiftUV;

		if (factor > 0)
		{
			SetVertices(vertices, index4, left, top, right, top - (top - bottom) * factor);
			SetTriangles(triangles, index4, ref index6);

			shiftUV = uv1.y;
			var _uv0 = uv2.y;
			uv0.y = uv2.y = shiftUV + (_uv0 - shiftUV) * factor;

			SetUVs(uvs, ref index4, uv0, uv1, uv2, uv3);
			uv0.y = uv2.y = _uv0;
		}
		else
		{
			SetVertices(vertices, index4, left, bottom + (bottom - top) * factor, right, bottom);
			SetTriangles(triangles, index4, ref index6);

			shiftUV = uv1.y;
			var _uv1 = uv2.y;
			uv1.y = uv3.y = _uv1 + (_uv1 - shiftUV) * factor;

			SetUVs(uvs, ref index4, uv0, uv1, uv2, uv3);
			uv1.y = uv3.y = shiftUV;
		}
	}

	/// <summary>
	/// Builds a corner piece: factorX keeps the left (positive) or right side, and factorY keeps
	/// the top (positive) or bottom. Each cut uses the same arithmetic as the single-axis methods.
	/// </summary>
	protected void SetSubQuad(Vector3[] vertices, int[] triangles, Vector2[] uvs,
		ref int index4, ref int index6,
		float left, float top, float right, float bottom,
		Vector2 uv0, Vector2 uv1, Vector2 uv2, Vector2 uv3,
		float factorX, float factorY)
	{
		float shiftUVX;
		float shiftUVY;

		if (factorX > 0)
		{
			var _right = left + (right - left) * factorX;

			if (factorY > 0)
			{
				var _bottom = top + (bottom - top) * factorY;
				SetVertices(vertices, index4, left, top, _right, _bottom);
				SetTriangles(triangles, index4, ref index6);

				shiftUVX = uv1.x;
				var _uv0X = uv2.x;
				uv2.x = uv3.x = shiftUVX + (_uv0X - shiftUVX) * factorX;

				shiftUVY = uv1.y;
				var _uv0Y = uv2.y;
				uv0.y = uv2.y = shiftUVY + (_uv0Y - shiftUVY) * factorY;

				SetUVs(uvs, ref index4, uv0, uv1, uv2, uv3);
				uv2.x = uv3.x = _uv0X;
				uv0.y = uv2.y = _uv0Y;
			}
			else
			{
				var _top = bottom + (bottom - top) * factorY;
				SetVertices(vertices, index4, left, _top, _right, bottom);
				SetTriangles(triangles, index4, ref index6);

				shiftUVX = uv1.x;
				var _uv0X = uv2.x;
				uv2.x = uv3.x = shiftUVX + (_uv0X - shiftUVX) * factorX;

				shiftUVY = uv1.y;
				var _uv1Y = uv2.y;
				uv1.y = uv3.y = _uv1Y + (_uv1Y - shiftUVY) * factorY;

				SetUVs(uvs, ref index4, uv0, uv1, uv2, uv3);
				uv2.x = uv3.x = _uv0X;
				uv1.y = uv3.y = shiftUVY;
			}
		}
		else
		{
			var _left = right + (right - left) * factorX;

			if (factorY > 0)
			{
				var _bottom = top + (bottom - top) * factorY;
				SetVertices(vertices, index4, _left, top, right, _bottom);
				SetTriangles(triangles, index4, ref index6);

				shiftUVX = uv1.x;
				var _uv1X = uv2.x;
				uv0.x = uv1.x = _uv1X + (_uv1X - shiftUVX) * factorX;

				shiftUVY = uv1.y;
				var _uv0Y = uv2.y;
				uv0.y = uv2.y = shiftUVY + (_uv0Y - shiftUVY) * factorY;

				SetUVs(uvs, ref index4, uv0, uv1, uv2, uv3);
				uv0.x = uv1.x = shiftUVX;
				uv0.y = uv2.y = _uv0Y;
			}
			else
			{
				var _top = bottom + (bottom - top) * factorY;
				SetVertices(vertices, index4, _left, _top, right, bottom);
				SetTriangles(triangles, index4, ref index6);

				shiftUVX = uv1.x;
				var _uv1X = uv2.x;
				uv0.x = uv1.x = _uv1X + (_uv1X - shiftUVX) * factorX;

				shiftUVY = uv1.y;
				var _uv1Y = uv2.y;
				uv1.y = uv3.y = _uv1Y + (_uv1Y - shiftUVY) * factorY;

				SetUVs(uvs, ref index4, uv0, uv1, uv2, uv3);
				uv0.x = uv1.x = shiftUVX;
				uv1.y = uv3.y = shiftUVY;
			}
		}
	}

	/// <summary>
	/// Clearing first drops the old triangles, so assigning a shorter vertex array cannot leave
	/// indices pointing past it. When colors is null, the cleared mesh carries no vertex colors.
	/// </summary>
	protected void UpdateMesh(Vector3[] vertices, int[] triangles, Vector2[] uvs, Color32[] colors = null)
	{
		var mesh = Mesh;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		if (colors != null)
			mesh.colors32 = colors;
		mesh.RecalculateNormals();
	}

	/// <summary>
	/// Reads the field rather than the Mesh property so that clearing never creates a mesh, then
	/// recomputes bounds for the empty mesh.
	/// </summary>
	protected void ClearMesh()
	{
		if (_mesh != null)
		{
			_mesh.Clear();
			_mesh.RecalculateBounds();
		}
	}
}

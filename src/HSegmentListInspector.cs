/*
 * Collects HSegment data from active child objects into an HSegmentList2 for runtime height
 * lookups. Whenever inspector values change, it also pushes its colour to those children.
 */
using System.Collections.Generic;
using UnityEngine;

// Gameplay instance with specific X ranges, tied to HSegment object
public class HSegmentListInspector : MonoBehaviour
{
	[SerializeField] private float _baseY;
	[SerializeField] private Color _color = Color.blue;

	public Color Color => _color;
	
	public HSegmentList2 GetSegmentList(bool ascending)
	{
		HSegmentList2 segmentList = new HSegmentList2();

		// Serialized data
		segmentList.BaseY = _baseY;
		
		// Set of HSegment with runtime data
		int count = transform.childCount;
		// Inactive children and children without an HSegment are skipped, so count is only the
		// list's capacity.
		List<HSegmentElement> list = new List<HSegmentElement>(count);

		for (int i = 0; i < count; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeInHierarchy)
			{
				HSegment segment = child.GetComponent<HSegment>();
				if (segment != null)
				{
					// Construct sorts this list and removes elements from it as it groups them, so
					// the list is empty afterwards.
					list.Add(segment.Data2);
				}
			}
		}
		
		// Construct for runtime
		segmentList.Construct(list, ascending);

		return segmentList;
	}

	private void OnValidate()
	{
		int count = transform.childCount;
		for (int i = 0; i < count; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeInHierarchy)
			{
				HSegment segment = child.GetComponent<HSegment>();
				if (segment != null)
				{
					segment.Color = _color;
				}
			}
		}
	}

	private void OnDrawGizmos()
	{
		// The base line is drawn from x -100 to 100.
		GizmosHelper.DrawHLine(_baseY, -100, 100, _color);
	}
}

using System.Collections.Generic;
using UnityEngine;

// Build from HSegmentElement list
public class HSegmentList2
{
	private float _baseY;
	private HSegmentGroup _head;
	private HSegmentGroup _tail;
	private HSegmentGroup _current;
	
	public HSegmentList2()
	{
		
	}
	
	// Position Y of platform top border
	public float BaseY
	{
		get => _baseY;
		set => _baseY = value;
	}
	
	/// <summary>
	/// Sorts and empties the passed list in place, so the caller's list is always left empty.
	/// Segments that touch or overlap are chained into one group; a gap between them starts a new
	/// group.
	/// </summary>
	public void Construct(List<HSegmentElement> segments, bool ascending)
	{
		int count = segments.Count;
		if (count == 0)
		{
			return;
		}
		
		// Sorting by X1 lets each pass take only from the front: once segments[0] starts past the
		// current X2, no later segment can touch it either.
		segments.Sort((segment1, segment2) => segment1.X1.CompareTo(segment2.X1));
		Queue<HSegmentElement> queue = new Queue<HSegmentElement>(count);
		
		// Can have several groups if they are not aligned in 1 platform
		do
		{
			HSegmentGroup group = new HSegmentGroup(count, ascending);
			// RemoveFirst is the seed of a new group; every segment reached from it through
			// overlapping neighbours ends up in the same group.
			queue.Enqueue(segments.RemoveFirst());
			
			// Each group is 1 platform
			do
			{
				HSegmentElement element1 = queue.Dequeue();
				group.Add(element1);
				
				while (segments.Count > 0)
				{
					HSegmentElement element2 = segments[0];
					
					// Maybe has gap between next and current element
					if (element2.X1 > element1.X2)
					{
						// Test next element in next cycle
						break;
					}
					
					// X1 <= element1.X2
					queue.Enqueue(element2);
					// Element2 is queued, not added at once, so its own X2 also gets to pull in
					// further segments.
					segments.RemoveAt(0);
				}
			} while (queue.Count > 0);
			
			// 1 group add to list finish
			Add(group);
		} while (segments.Count > 0);
	}
	
	// All elements have been added sorted by X
	private void Add(HSegmentGroup group)
	{
		// Groups are linked in the order they are added, which is ascending X, and GetY relies on
		// that when it walks Prev and Next.
		if (_head == null)
		{
			_head = group;
			_tail = _head;
		}
		else if (_head == _tail)
		{
			_tail = group;
			_head.Next = _tail;
			_tail.Prev = _head;
		}
		else
		{
			_tail.Next = group;
			group.Prev = _tail;
			_tail = group;
		}
	}

	// Get platform Y value at position
	public float GetY(Vector3 position)
	{
		// With no groups, every position reads as the base height.
		if (_head == null)
		{
			return _baseY;
		}
		
		// _current caches the last group that was hit, so nearby lookups skip the walk from the
		// head.
		if (_current == null)
		{
			_current = _head;
		}

		float x = position.x;

		// Not in current group
		if (x < _current.X1)
		{
			// Go left, move previous group
			do
			{
				HSegmentGroup prev = _current.Prev;
				if (prev != null)
				{
					// Being right of prev.X2 while left of _current.X1 means x lies in the gap
					// between two groups.
					if (x > prev.X2)
					{
						// In gap area, use base
						return _baseY;
					}
					
					_current = prev;
					
					if (x >= _current.X1)
					{
						// In new current group, check y value
						return _current.GetY(position, _baseY);
					}
				}
				else
				{
					// x < X1 of first group
					return _baseY;
				}
			} while (true);
		}
		
		// Not in current group
		if (x > _current.X2)
		{
			// Go right, move next group
			do
			{
				HSegmentGroup next = _current.Next;
				if (next != null)
				{
					// Mirrors the left walk: below next.X1 while above _current.X2 means x lies in
					// a gap.
					if (x < next.X1)
					{
						// In gap area, use base
						return _baseY;
					}

					_current = next;

					if (x <= _current.X2)
					{
						// In new current group, check y value
						return _current.GetY(position, _baseY);
					}
				}
				else
				{
					// x > X2 of last group
					return _baseY;
				}
			} while (true);
		}
		
		// In current group
		return _current.GetY(position, _baseY);
	}

	// Iterate through all groups data
	public void Traverse(System.Action<HSegmentGroup> callback)
	{
		HSegmentGroup group = _head;
		while (group != null)
		{
			callback(group);
			group = group.Next;
		}
	}

	public void OnDrawGizmos(Color color)
	{
		for (HSegmentGroup group = _head; group != null; group = group.Next)
		{
			group.OnDrawGizmos(color);
		}
		
		GizmosHelper.DrawHLine(_baseY, -100, 100, color);
	}
}

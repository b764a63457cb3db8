/*
 * Draws a laser beam as one sprite stretched to a set length, swapping to another segment sprite
 * picked by RandomHelper at each frame interval. Awake must run before Construct, which uses the
 * renderer and sprite set that Awake loads.
 */
using UnityEngine;

public class LaserRay : MonoBehaviour
{
	private Sprite[] _segments;
	private RandomHelper _segmentIndexHelper;

	private SpriteRenderer _spriteRenderer;
	private float _length;

	// Duration to change sprite
	private float _frameDuration;
	
	// Remaining time to change sprite
	private float _frameRemainTime;
	
	private void Awake()
	{
		_segments = SpriteFactory.Instance.LaserSegments;
		_segmentIndexHelper = new RandomHelper(_segments.Length, true, true);
		_spriteRenderer = GetComponentInChildren<SpriteRenderer>();
	}

	public void Construct(float length, float frameDuration, int sortingOrder)
	{
		_length = length;
		_frameDuration = frameDuration;
		_spriteRenderer.sortingOrder = sortingOrder;

		SetSprite(_segments[_segmentIndexHelper.GetStep()]);
		
		_frameRemainTime = frameDuration;
	}

	private void SetSprite(Sprite sprite)
	{
		// Update sprite with new length
		Vector2 size = sprite.bounds.size;
		// The width is replaced by the laser length, while the height keeps the sprite's own
		// bounds.
		size.x = _length;

		_spriteRenderer.sprite = sprite;
		_spriteRenderer.size = size;
	}

	public void SetAlpha(float a)
	{
		Color color = _spriteRenderer.color;
		color.a = a;
		_spriteRenderer.color = color;
	}

	// Update sprite
	private void Update()
	{
		// Swapping continues while the countdown is positive, and nothing in this class pauses it,
		// so alpha changes do not stop the animation.
		if (_frameRemainTime > 0)
		{
			_frameRemainTime -= Time.deltaTime;
			
			if (_frameRemainTime <= 0)
			{
				SetSprite(_segments[_segmentIndexHelper.GetStep()]);
				_frameRemainTime = _frameDuration;
			}
		}
	}
}

/*
 * Shows a base diode sprite with a glowing overlay. While shown, the overlay swaps to a sprite
 * picked by RandomHelper every frame duration. Awake loads the sprite set, Construct sets sorting
 * order and hides the overlay, and LaserController then toggles and fades it.
 */
using UnityEngine;

public class LaserDiode : MonoBehaviour
{
	[SerializeField] private GameObject _on;

	private Sprite[] _ons;
	private RandomHelper _onIndexHelper;

	private SpriteRenderer _onSpriteRenderer;

	private float _frameDuration;
	private float _frameRemainTime;

	private void Awake()
	{
		_ons = SpriteFactory.Instance.LaserDiodeOns;
		_onIndexHelper = new RandomHelper(_ons.Length, true, true);
	}

	public void Construct(float frameDuration, int sortingOrder)
	{
		_frameDuration = frameDuration;
		
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sortingOrder = sortingOrder;

		_onSpriteRenderer = _on.GetComponent<SpriteRenderer>();
		// The overlay draws two sorting orders above the diode body.
		_onSpriteRenderer.sortingOrder = sortingOrder + 2;
		_onSpriteRenderer.SetShow(false);
	}

	public void SetShowOn(bool show)
	{
		// Case lerp show or hide, resume frame
		if (show)
		{
			// _frameRemainTime is negated when the overlay is hidden, which pauses the animation
			// but keeps the remaining time. Showing it again restores the sign. A value of zero
			// means no frame has been picked yet, so one is chosen now.
			if (_frameRemainTime == 0)
			{
				_onSpriteRenderer.sprite = _ons[_onIndexHelper.GetStep()];
				_frameRemainTime = _frameDuration;
			}
			else
			{
				_frameRemainTime = Mathf.Abs(_frameRemainTime);
			}
		}
		else
		{
			_frameRemainTime = -Mathf.Abs(_frameRemainTime);
		}

		_onSpriteRenderer.SetShow(show);
	}

	public float GetAlpha()
	{
		return _onSpriteRenderer.color.a;
	}

	public void SetAlpha(float a)
	{
		Color color = _onSpriteRenderer.color;
		color.a = a;
		_onSpriteRenderer.color = color;
	}

	// Update sprite
	private void Update()
	{
		if (_frameRemainTime > 0)
		{
			_frameRemainTime -= Time.deltaTime;
			
			if (_frameRemainTime <= 0)
			{
				_onSpriteRenderer.sprite = _ons[_onIndexHelper.GetStep()];
				_frameRemainTime = _frameDuration;
			}
		}
	}
}

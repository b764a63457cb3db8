/*
 * Moves a truck and scrolls a tiled road in step with the stage-selection horizontal scroll snap.
 * Init subscribes to the scroll events, scales the truck to the screen and records its start x.
 * StartMove enables truck moves and places the truck. OnScroll shifts the truck render and the
 * road by the scroll fraction. OnScrollFinish tweens the truck to the settled page, facing it left
 * while it moves back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StageSelectionHighway : MonoBehaviour
{
	private static readonly float TruckMoveDuration = 0.8f;
	[SerializeField]
	private Transform _truckTransform;
	[SerializeField]
	private Transform _truckRenderTransform;
	[SerializeField]
	private Transform _roadTransform;
	private Tween _truckMoveTween;
	private float _originalTruckPosX;
	private float _worldWidth;
	private int _currentPageIndex = -1;
	private float _currentPageLerp;
	private bool _isStart;
	private float _roadSpriteWidth;

	private void Awake()
	{
		this._roadSpriteWidth = this._roadTransform.GetComponent<Image>().sprite.rect.width;
	}

	public void Init()
	{
		StageSelection.Instance.HorizontalScrollSnap.OnScrollFinishCallback += new Callback<int>(this.OnScrollFinish);
		StageSelection.Instance.HorizontalScrollSnap.OnScrollCallback += new Callback<float>(this.OnScroll);
		this._worldWidth = 1920f;
		// Screen aspect over 16:9; for example, 2400x1080 gives 2.22 / 1.78 = 1.25.
		float d = (float)Screen.width / (float)Screen.height / 1.7777778f;
		this._truckRenderTransform.SetScaleXY(d, d);
		this._originalTruckPosX = this._truckTransform.localPosition.x;
		this.OnScrollFinish(GamePrefs.CurrentZone);
	}

	public void StartMove()
	{
		this._isStart = true;
		this._truckTransform.SetLocalPositionX((float)(GamePrefs.CurrentZone - 1) * this._worldWidth * 0.5f + this._originalTruckPosX);
		this.OnScrollFinish(GamePrefs.CurrentZone);
	}

	private void OnScroll(float pageLerp)
	{
		this._truckRenderTransform.SetLocalPositionX((-pageLerp + 1f) * this._worldWidth);
		this._roadTransform.TranslateLocalX((this._currentPageLerp - pageLerp) * this._worldWidth);
		// These loops wrap the road so its x stays within one sprite width either side of zero.
		while (this._roadTransform.localPosition.x > this._roadSpriteWidth)
		{
			this._roadTransform.TranslateLocalX(-this._roadSpriteWidth);
		}
		while (this._roadTransform.localPosition.x < -this._roadSpriteWidth)
		{
			this._roadTransform.TranslateLocalX(this._roadSpriteWidth);
		}
		this._currentPageLerp = pageLerp;
	}

	private void OnScrollFinish(int pageIndex)
	{
		// Pages are clamped to 1..4. Nothing moves before StartMove, on the same page, or for a
		// locked zone.
		pageIndex = Mathf.Clamp(pageIndex, 1, 4);
		if (!this._isStart || this._currentPageIndex == pageIndex || !StageDataManager.IsZoneUnlocked(pageIndex))
		{
			return;
		}
		this._truckMoveTween.SafeKill(false);
		float endValue = this._originalTruckPosX + (float)(pageIndex - 1) * this._worldWidth;
		this._truckMoveTween = this._truckTransform.DOLocalMoveX(endValue, StageSelectionHighway.TruckMoveDuration, false).SetEase(Ease.OutSine);
		this._truckRenderTransform.SetFlipX(false);
		// Moving to a lower page flips the truck for the duration of the tween.
		if (this._currentPageIndex > pageIndex)
		{
			this._truckMoveTween.OnStart(delegate
			{
				this._truckRenderTransform.SetFlipX(true);
			});
			this._truckMoveTween.OnComplete(delegate
			{
				this._truckRenderTransform.SetFlipX(false);
			});
		}
		this._currentPageIndex = pageIndex;
	}

	private void OnDestroy()
	{
		this._truckMoveTween.SafeKill(false);
	}
}

/*
 * Fires a burst: OnFire shoots once at the component's local position, then OnUpdate fires each
 * listed bullet when its time arrives, at most one per call.
 */
using System;
using UnityEngine;

public class DiscreteBulletController : IBulletController
{
	private DiscreteBulletData[] _bullets;
	private Action<Vector3, BoxCollider2D> _fireCallback;

	#region Cache
	private int _bulletCount;
	private Vector3 _startPos;
	private BoxCollider2D _collider;
	#endregion

	public DiscreteBulletController(DiscreteBullet discreteBullet, Action<Vector3, BoxCollider2D> fireCallback) : base()
	{
		_bullets = discreteBullet.Bullets;
		_fireCallback = fireCallback;

		_bulletCount = _bullets.Length;

		_startPos = discreteBullet.transform.localPosition;
		_collider = discreteBullet.GetComponent<BoxCollider2D>();
	}

	private int _currentIndex;

	private float _time;

	public void OnFire(float time)
	{
		_currentIndex = 0;

		_fireCallback(_startPos, _collider);

		if (!Finished)
		{ 
			_time = _bullets[_currentIndex].Time - time;
		}
	}

	public bool Finished
	{
		get { return _currentIndex >= _bulletCount; }
	}

	/// <summary>
	/// Leftover time carries over. With times 0.1 and 0.3, OnFire(0.02) starts at 0.08; a 0.1 step
	/// gives -0.02, fires the first bullet, then adds 0.2 for 0.18. Call only while Finished is
	/// false.
	/// </summary>
	public void OnUpdate(float deltaTime)
	{
		_time -= deltaTime;

		if (_time <= 0)
		{
			var bullet = _bullets[_currentIndex++];
			_fireCallback(bullet.Position, _collider);

			if (!Finished)
			{ 
				_time += _bullets[_currentIndex].Time - _bullets[_currentIndex - 1].Time;
			}
		}
	}
}

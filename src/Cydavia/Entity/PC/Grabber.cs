/*
 * Runs a small state machine that finds a grabbable enemy in a box in front of the player and
 * passes it to the player's Grab call. The delegate held in _updateCallback marks the current
 * phase. Construct must run first: it binds the player and collider and parks the machine in the
 * idle update. OnEnter either regrabs the previous enemy, if the player has not moved or turned
 * since that grab, or starts a search. A stunned enemy is grabbed as soon as the search finds it,
 * and any other enemy first waits out a timed prepare phase. Update must be called every frame to
 * drive whichever phase is current.
 */
using UnityEngine;
using System;

namespace Cydavia.Entity.PC
{
    public class Grabber
    {
        private Player _player;
        private Collider2D _collider;

        private GrabData _data;
        private Enemy _enemy;
        /// <summary>
        /// Countdown in seconds shared by two phases: the prepare phase starts it at HitTime, and
        /// the release phase starts it at ReGrabTime.
        /// </summary>
        private float _time;

        private bool _isLeft;
        /// <summary>
        /// Opposite corners of the search box. OnEnter sets their y once, and each search update
        /// recomputes their x from the collider's current edge.
        /// </summary>
        private Vector2 _pointA;
        private Vector2 _pointB;

        /// <summary>
        /// Player x position and facing recorded at the last grab. OnEnter compares the current
        /// values against these to decide whether to regrab.
        /// </summary>
        private float _grabPosX;
        private HDirection _grabDirection;

        /// <summary>
        /// Holds one of the Update methods. It stays null until Construct runs, so calling Update
        /// before Construct throws.
        /// </summary>
        private Action _updateCallback;

        public Grabber(GrabData data)
        {
            _data = data;
        }

        public float GrabTime
        {
            get
            {
                return _data.GrabTime;
            }
        }

        public Enemy Enemy
        {
            get
            {
                return _enemy;
            }
        }

        public void Construct(Player player)
        {
            _player = player;
            _collider = player.Collider;
            _updateCallback = UpdateNothing;
        }

        public void OnEnter()
        {
            _isLeft = _player.Direction.IsLeft();

            // The box's vertical span is fixed on entry, from OffsetY above the player's position
            // up by Height, so vertical movement during the search is not followed.
            _pointA.y = _player.transform.position.y + _data.OffsetY;
            _pointB.y = _pointA.y + _data.Height;

            var regrab = false;
            if (_grabDirection == _player.Direction)
            {
                // A regrab needs the same facing, an x within 0.01 of the last grab position, and
                // the previous enemy still set and grabbable. After a release, _enemy is only
                // cleared once the ReGrabTime countdown runs out.
                if (Mathf.Abs(_grabPosX - _player.transform.position.x) < 0.01f && _enemy != null && _enemy.CanBeGrabbed)
                {
                    var col = _enemy.Collider;

                    float areaMin;
                    float areaMax;
                    // This is the same x range that UpdateSearch covers. For example, a right edge
                    // of 2 with OffsetX 0.5 and Width 1 gives the range 2.5 to 3.5 when facing
                    // right.
                    if (_isLeft)
                    {
                        areaMax = _collider.Left() - _data.OffsetX;
                        areaMin = areaMax - _data.Width;
                    }
                    else
                    {
                        areaMin = _collider.Right() + _data.OffsetX;
                        areaMax = areaMin + _data.Width;
                    }

                    // Any horizontal overlap between the enemy's collider and the range counts;
                    // the enemy's vertical position is not checked here.
                    if (col.Right() >= areaMin && col.Left() <= areaMax)
                    {
                        regrab = true;
                    }
                }
            }

            if (regrab)
            {
                OnGrab();
            }
            else
            {
                OnSearch();
            }
        }

        /// <summary>
        /// Drops the target and goes idle. Unlike OnRelease, this leaves no regrab window, so the
        /// next OnEnter starts a fresh search.
        /// </summary>
        public void Stop()
        {
            _enemy = null;
            _updateCallback = UpdateNothing;
        }

        /// <summary>
        /// Turning abandons any target or prepare phase and restarts the search on the new side.
        /// </summary>
        public void OnPlayerDirectionChanged()
        {
            _isLeft = _player.Direction.IsLeft();
            OnSearch();
        }

        public void Update()
        {
            _updateCallback();
        }

        private void OnSearch()
        {
            _enemy = null;
            _updateCallback = UpdateSearch;
        }

        private void OnPrepareGrab()
        {
            _time = _data.HitTime;
            _updateCallback = UpdatePrepareGrab;
        }

        /// <summary>
        /// Records the facing and x position for a later regrab check. UpdateGrab does nothing, so
        /// the machine stays in this phase until Stop, OnRelease or a direction change.
        /// </summary>
        private void OnGrab()
        {
            _grabDirection = _player.Direction;
            _grabPosX = _player.transform.position.x;
            _updateCallback = UpdateGrab;
            _player.Grab(_enemy);
        }

        /// <summary>
        /// Does nothing if there is no target. Otherwise it keeps _enemy for ReGrabTime seconds, so
        /// an OnEnter within that window can regrab it without searching.
        /// </summary>
        public void OnRelease()
        {
            if (_enemy == null)
            {
                return;
            }
            _time = _data.ReGrabTime;
            _updateCallback = UpdateRelease;
        }

        #region Update

        private void UpdateSearch()
        {
            if (_isLeft)
            {
                _pointA.x = _collider.Left() - _data.OffsetX;
                _pointB.x = _pointA.x - _data.Width;
            }
            else
            {
                _pointA.x = _collider.Right() + _data.OffsetX;
                _pointB.x = _pointA.x + _data.Width;
            }

            // The shared Cache.Colliders buffer receives the hits, so any hits beyond its capacity
            // are not reported.
            var colliders = Cache.Colliders;
            var hitCount = Physics2D.OverlapAreaNonAlloc(_pointA, _pointB, colliders);
            for (int i = 0; i < hitCount; i++)
            {
                var collider = colliders[i];
                if (collider.IsEnemy())
                {
                    var enemy = collider.GetComponent<Enemy>();
                    // The first enemy in hit order wins if it is grabbable and not already
                    // overlapping the player's collider.
                    if (enemy.CanBeGrabbed && !enemy.IsOverlap(_collider))
                    {
                        _enemy = enemy;
                        if (_enemy.Stunning)
                        {
                            OnGrab();
                        }
                        else
                        {
                            OnPrepareGrab();
                        }
                        return;
                    }
                }
            }
        }

        private void UpdatePrepareGrab()
        {
            // If the target stops being grabbable during the delay, the search restarts.
            if (!_enemy.CanBeGrabbed)
            {
                OnSearch();
                return;
            }

            // For example, a HitTime of 0.2 at 60 fps grabs after about 12 frames.
            _time -= Time.deltaTime;
            if (_time <= 0)
            {
                OnGrab();
            }
        }

        private void UpdateGrab()
        {
        }

        private void UpdateRelease()
        {
            // Clears the target when the countdown crosses zero. After that the phase does
            // nothing, because _time stays at or below zero.
            if (_time > 0)
            {
                _time -= Time.deltaTime;
                if (_time <= 0)
                {
                    _enemy = null;
                }
            }
        }

        private void UpdateNothing()
        {
        }

        #endregion Update
    }
}

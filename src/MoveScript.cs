/*
 * Starts a looping movement on this transform under one of four activation modes and drives it
 * every frame. Start either begins at once, arms a countdown, hands OnStart to
 * PlayerTrigger.Create with _box, or listens for the player standing on this object's collider.
 * Each path ends in OnStart, which builds a horizontal, vertical or diagonal loop mover from the
 * serialized settings. Update runs the countdown first and then, once a mover exists, steps it and
 * removes this component when it reports that it has finished.
 */
using UnityEngine;

public class MoveScript : MonoBehaviour
{
    [SerializeField]
    private MoveType _moveType;

    [SerializeField]
    private float _speed = 1;

    [SerializeField]
    private float _angle;

    [SerializeField]
    private float _distance1;

    [SerializeField]
    private float _distance2;

    [SerializeField]
    private int _count = -1;

    [SerializeField]
    private bool _isLeftDown;

    [SerializeField]
    private bool _isSnap;

    [SerializeField]
    private MoveActiveType _activeType;

    [SerializeField]
    private float _delay = 1;

    [SerializeField]
    private Box _box;

    [SerializeField]
    private bool _isLockControl;

    private Mover _mover;

    /// <summary>
    /// IsLeft and IsDown both read _isLeftDown, so one flag sets the starting side for every move
    /// type.
    /// </summary>
    private bool IsLeft
    {
        get { return _isLeftDown; }
    }

    private bool IsDown
    {
        get { return _isLeftDown; }
    }

    private float _time;

    private void Start()
    {
        if (_activeType == MoveActiveType.Always)
        {
            OnStart();
        }
        else if (_activeType == MoveActiveType.Time)
        {
            // Time mode only stores the delay; Update counts it down and calls OnStart when it
            // reaches zero or below.
            _time = _delay;
        }
        else if (_activeType == MoveActiveType.Trigger)
        {
            PlayerTrigger.Create(transform, _box, OnStart);
        }
        else if(_activeType == MoveActiveType.Stand)
        {
            // Any of these three events counts as standing, and each passes the player whose
            // Platform is compared with this object's collider.
            Messenger.AddListener<Player>(EventID.PlayerLanding, OnPlayerStand);
            Messenger.AddListener<Player>(EventID.PlayerForwardPlatform, OnPlayerStand);
            Messenger.AddListener<Player>(EventID.PlayerStandUp, OnPlayerStand);
        }        
    }

    private void OnPlayerStand(Player player)
    {
        // On the first match all three listeners are dropped, so OnStart runs once; players on
        // other platforms are ignored.
        if(player.Platform == GetComponent<Collider2D>())
        {
            Messenger.RemoveListener<Player>(EventID.PlayerLanding, OnPlayerStand);
            Messenger.RemoveListener<Player>(EventID.PlayerForwardPlatform, OnPlayerStand);
            Messenger.RemoveListener<Player>(EventID.PlayerStandUp, OnPlayerStand);

            if(_isLockControl)
            {
                MainGameUI.Instance.SetShowControlButtons(false);
            }


            OnStart();
        }
    }

    private void OnStart()
    {
        // A MoveType outside these three leaves _mover null, and Update then does nothing further.
        if (_moveType == MoveType.Horizontal)
        {
            var m = new HLoopMover();

            m.Construct(transform, _speed, _distance1, _distance2, IsLeft, _isSnap, _count);

            _mover = m;
        }
        else if (_moveType == MoveType.Vertical)
        {
            var m = new VLoopMover();

            m.Construct(transform, _speed, _distance1, _distance2, IsDown, _isSnap, _count);

            _mover = m;
        }
        else if (_moveType == MoveType.Diagonal)
        {
            var m = new DLoopMover();

            m.Construct(transform, _speed, _angle, _distance1, _distance2, IsDown, _isSnap, _count);

            _mover = m;
        }
    }

    private void Update()
    {
        // The return keeps the mover from being stepped while the countdown runs, including on the
        // frame that starts it.
        if(_time > 0)
        {
            _time -= Time.deltaTime;

            if(_time <= 0)
            {
                OnStart();
            }

            return;
        }

        if (_mover != null)
        {
            var finish = _mover.Update(Time.deltaTime);
            
            // Only this component is destroyed; the object keeps the position where the mover left
            // it.
            if(finish)
            {
                Destroy(this);
            }
        }


    }
}

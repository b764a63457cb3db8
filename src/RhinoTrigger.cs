/*
 * Runs a boss intro once, on the first player contact. It activates the boss, freezes the player
 * with ForceStand, locks the camera, pans it to the focus point, and then deactivates itself.
 * Without an elevator, the finished pan starts the boss cinematic, and that cinematic's completion
 * resumes the player, starts the fight and unlocks the camera. With an elevator, a DOTween
 * sequence of fixed intervals shows the elevator, opens its door, plays the break-out and the roar
 * shake, then does the same resume, fight and unlock. The camera callback does nothing in that
 * case.
 */
using DG.Tweening;
using UnityEngine;

public class RhinoTrigger : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Offset point to boss position")]
    [Header("Camera Cinematic Focus")]
    private Vector3 _cameraFocusPoint;

    [SerializeField]
    [Header("Rhino Knight Only")]
    private GameObject _elevator;

    [SerializeField]
    private float _cameraFocusSpeed = 5;

    [SerializeField]
    private float _elevatorCameraDuration = 3;
    [SerializeField]
    private float _elevatorMoveDownDuration = 3;
    [SerializeField]
    private float _elevatorOpenDuration = 2;
    [SerializeField]
    private float _elevatorRhinoBreakDuration = 4;
    [SerializeField]
    private float _elevatorRhinoRoarDuration = 1;

    private Animator _elevatorAnimator;

    private bool _isCollided;
    private Rhino _rhino;
    private Player _player;

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Makes sure the intro starts only once.
        if (_isCollided) return;
        if (ColliderHelper.IsPlayer(col))
        {
            _rhino = MainGame.Boss.GetComponent<Rhino>();
            _player = MainGame.MainPlayer;

            _rhino.gameObject.SetActive(true);
            _player.ForceStand();

            var cameraManager = CameraManager.Instance;
            cameraManager.Lock();
            cameraManager.ManualMove(_cameraFocusPoint, _cameraFocusSpeed, OnCameraFocusFinished);

            _isCollided = true;
            gameObject.SetActive(false);

            StartKnightTrigger();
        }
    }

    private void StartKnightTrigger()
    {
        if (_elevator == null) return;

        _elevatorAnimator = _elevator.GetComponentInChildren<Animator>();

        // The boss rides inside the elevator animator's transform at local height 0, hidden and
        // without a shadow until the sequence shows it.
        _rhino.transform.SetParent(_elevatorAnimator.transform);
        _rhino.transform.SetLocalPositionY(0);
        _rhino.gameObject.SetActive(false);
        _rhino.SetShowShadow(false);

        _elevator.gameObject.SetActive(false);
        // With the default intervals of 3, 3, 2, 4 and 1 seconds, the callbacks fire at 3, 6, 8,
        // 12 and 13 seconds.
        Sequence s = DOTween.Sequence();
        s.AppendInterval(_elevatorCameraDuration);
        s.AppendCallback(OnElevatorStart);
        s.AppendInterval(_elevatorMoveDownDuration);
        s.AppendCallback(OnElevatorOpen);
        s.AppendInterval(_elevatorOpenDuration);
        s.AppendCallback(OnElevatorRhinoBreak);
        s.AppendInterval(_elevatorRhinoBreakDuration);
        s.AppendCallback(OnElevatorRhinoRoar);
        s.AppendInterval(_elevatorRhinoRoarDuration);
        s.AppendCallback(OnElevatorFinish);
    }

    private void OnElevatorStart()
    {
        _rhino.gameObject.SetActive(true);
        _elevator.SetActive(true);
        _elevatorAnimator.enabled = true;
    }

    private void OnElevatorOpen()
    {
        _rhino.SetShowShadow(true);
        _elevatorAnimator.Play("OpenDoor");
    }

    private void OnElevatorRhinoBreak()
    {
        _elevatorAnimator.Play(HashDictionary.Attack);
        _rhino.PlayKnightCinematic();
    }

    private void OnElevatorRhinoRoar()
    {
        // The shake lasts the roar interval, so it ends when OnElevatorFinish is due.
        CameraManager.Instance.ManualShake(0.2f, 7, _elevatorRhinoRoarDuration);
    }

    private void OnElevatorFinish()
    {
        _rhino.StartFight();

        _player.Resume();
        CameraManager.Instance.UnLock();
    }

    private void OnCameraFocusFinished()
    {
        // With an elevator, OnElevatorFinish does this work instead.
        if (_elevator == null)
        {
            _rhino.PlayCinematic(() =>
            {
                _player.Resume();
                _rhino.StartFight();
                CameraManager.Instance.UnLock();
            });
        }
    }
}

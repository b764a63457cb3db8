/*
 * A checkpoint that activates when the player touches it: it disables its own trigger, plays the
 * appear animation, sound and effect, broadcasts the event, notifies missions, saves local data,
 * and half a second later shows a Saved notice, after an interstitial unless enforced ads are off.
 * Construct(true) instead sets it up as already reached, and LateUpdate keeps firing the On
 * trigger until the animator is in the Bouncing state.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    private int _nextTrigger = TriggerHelper.Null;
    private Animator _animator;

    public int Id { get; set; }

    public void Construct(bool on)
    {
        var col = GetComponent<Collider2D>();
        // A checkpoint built as already on gets its collider disabled, so it cannot activate
        // again.
        col.enabled = !on;

        if (on)
        {
            _animator = GetComponentInChildren<Animator>();
            _nextTrigger = TriggerHelper.On;
        }
    }

    private void OnDestroy()
    {
        gameObject.KillTweens();
    }

    private void LateUpdate()
    {
        // _animator is only assigned by Construct(true), which is also the only place that sets a
        // trigger here. The trigger is sent every frame until Bouncing is the current state, then
        // cleared.
        if (_nextTrigger != TriggerHelper.Null)
        {
            if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Bouncing"))
            {
                _nextTrigger = TriggerHelper.Null;
            }
            else
            {
                _animator.SetTrigger(_nextTrigger);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlayer(col))
        {
            var action = GetComponent<Collider2D>();
            // Disabled first, so further contacts do not run the activation again.
            action.enabled = false;

            var animator = GetComponentInChildren<Animator>();
            animator.SetTrigger(TriggerHelper.Appear);
            SoundManager.PlaySound(SoundID.CheckpointAppear);
            EffectManager.PlayEffect(SingletonScriptableObject<EffectFactory>.Instance.CheckpointAppear, transform);

            Messenger.Broadcast(EventID.CheckpointTriggered, this);
            MissionManager.OnHitCheckpoint();
            GameDataManager.SaveLocal();

           
            gameObject.DelayCall(0.5f, () =>
            {
                if (GamePrefs.NoEnforcedAds)
                    ShowSaved();
                else
                    MainGame.Instance.ShowInterstitial(ShowSaved);
            }, false);
        }
    }

    private void ShowSaved()
    {
        TextManager.ShowNotification(NotificationText.Saved, transform.position);
    }
}

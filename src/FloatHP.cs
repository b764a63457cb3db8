/*
 * Shows a sprite for an hp value, floats it up by deltaY over duration while fading it out in the
 * second half, and then destroys the object.
 */
using UnityEngine;



public class FloatHP : MonoBehaviour {
    public void Construct(int hp, float deltaY, float duration)
    {
        var sr = GetComponent<SpriteRenderer>();
        if (sr != null)
            sr.sprite = SpriteFactory.Instance.GetHP(hp);

        var moveAction = MoveAction.MoveBy(
            new Vector3(0, deltaY, 0f),
            duration, null);

        // With duration 1 the fade waits 0.5 seconds, fades over the last 0.5, and the object is
        // destroyed after 1 second.
        var delayAction = DelayAction.Create(duration * 0.5f);
        var fadeAction = FadeAction.FadeOut(duration * 0.5f, null);
        var seqAction = SequenceAction.Create(delayAction, fadeAction);

        var parallelAction = ParallelAction.ParallelAll(moveAction, seqAction);
        gameObject.PlayAction(parallelAction, () =>
        {
            Destroy(gameObject);
        });
    }
}

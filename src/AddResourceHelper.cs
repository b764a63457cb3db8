/*
 * Spawns copies of an effect prefab under the main canvas, animates each one with DOTween from a
 * start point to an end point, and destroys each copy when its flight ends. Each method builds one
 * sequence per copy and joins them into a parent sequence, so the copies run in parallel and
 * differ only in their staggered delays. The caller gets the parent sequence back and can chain
 * it, kill it or wait on it. Per-copy callbacks fire as each copy finishes, and parent callbacks
 * fire once all have finished.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public static class AddResourceHelper
{
    #region StartSkinPlus

    /// <summary>
    /// Copies launch one after another, delayBetweenFX apart, and each flies straight to endPos
    /// over fxDuration. With numFX 3, delayBetweenFX 0.2 and fxDuration 1, copies launch at 0, 0.2
    /// and 0.4, and the whole sequence ends at 1.4. endFXCallback runs once per copy and onComplete
    /// once at the end.
    /// </summary>
    public static Sequence PlayPlusFXTransfrom(Transform startTarget, Vector3 endPos,
                                        GameObject effectPrefab, int numFX,
                                        float fxDuration, float delayBetweenFX,
                                        TweenCallback endFXCallback, TweenCallback onComplete)
    {
        Sequence allFXSequence = DOTween.Sequence();

        for (int i = 0; i < numFX; i++)
        {
            Sequence thisFXSequence = DOTween.Sequence();

            // Copies are created hidden up front, so none shows at the origin before its delay has
            // passed.
            GameObject effect = effectPrefab.Create(GameManager.MainCanvas.transform, false);
            effect.SetActive(false);

            thisFXSequence.Append(DOVirtual.DelayedCall(delayBetweenFX * i, () =>
            {
                // The start point is read from startTarget when the delay ends, not when the
                // method is called, so a moving target is tracked up to the moment of launch.
                effect.transform.position = startTarget.position;
                effect.SetActive(true);
            }, true));

            thisFXSequence.Append(effect.transform.DOMove(endPos, fxDuration)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    Object.Destroy(effect);
                }));

            thisFXSequence.OnComplete(endFXCallback);

            allFXSequence.Join(thisFXSequence);
        }

        allFXSequence.OnComplete(onComplete);
        allFXSequence.Play();

        return allFXSequence;
    }

    public static Sequence PlayPlusFXSphere(Vector3 startPos, Vector3 endPos,
                                    GameObject effectPrefab, float radius, int numFX,
                                    float fxDuration, float delay,
                                    TweenCallback endFXCallback, TweenCallback onComplete)
    {
        Sequence allFXSequence = DOTween.Sequence();

        // Copies are spaced evenly around a circle from a random base angle; with 4 copies they
        // sit 90 degrees apart.
        float deltaRotation = 360f / numFX;
        float rnRotation = Random.Range(0f, 360f);

        for (int i = 0; i < numFX; i++)
        {
            // Each copy gets its own random launch delay between 0 and delay.
            float rnDelay = Random.Range(0f, delay);
            Sequence thisFXSequence = DOTween.Sequence();
            GameObject effect = effectPrefab.Create(GameManager.MainCanvas.transform, false);
            effect.SetActive(false);

            thisFXSequence.Append(DOVirtual.DelayedCall(rnDelay, () =>
            {
                effect.transform.position = startPos;
                effect.SetActive(true);

            }, true));

            // Burst phase: a short move lasting a tenth of fxDuration, from startPos out along the
            // copy's angle to a random distance between 30% and 100% of radius.
            thisFXSequence.Append(effect.transform.DOMove(startPos + (Vector3)VectorHelper.DegreeToVector2(rnRotation + deltaRotation * i) * Random.Range(radius * 0.3f, radius), fxDuration * 0.1f)
                .SetEase(Ease.Linear));

            // The hold time shrinks as the index grows: with delay 0.5 and numFX 4 it is 0.4 for
            // copy 0 and 0.1 for copy 3. The final move below subtracts rnDelay again, so each
            // copy's total time is 0.7 * fxDuration plus this hold. Higher indices therefore reach
            // endPos first, whatever their random delay.
            thisFXSequence.Append(DOVirtual.DelayedCall(delay * 0.2f * (numFX - i), () =>
            {

            }, true));
            // InSine starts slowly and speeds up, so copies accelerate into endPos.
            thisFXSequence.Append(effect.transform.DOMove(endPos, fxDuration * 0.6f - rnDelay)
                .SetEase(Ease.InSine)
                .OnComplete(() =>
                {
                    Object.Destroy(effect);
                }));

            thisFXSequence.OnComplete(endFXCallback);

            allFXSequence.Join(thisFXSequence);
        }

        allFXSequence.OnComplete(onComplete);
        allFXSequence.Play();

        return allFXSequence;
    }

    public static Sequence PlayPlusSpread(Vector3 startPos, Vector3 endPos,
                                GameObject effectPrefab, float radius, int numFX,
                                float spreadDuration, float spreadDelay,
                                float plusDelay, float plusDuration,
                                Callback onComplete = null)
    {
        Sequence fxSequence = DOTween.Sequence();

        float deltaRotation = 360f / numFX;
        float rnRotation = Random.Range(0f, 360f);

        // This is the gap between departures, chosen so the shuffled slots span plusDuration:
        // numFX 5 and plusDuration 1 give a gap of 0.25 and waits of 0, 0.25, 0.5, 0.75 and 1. A
        // single copy gets 0, which avoids dividing by zero.
        float deltaFXDelay = numFX > 1 ? plusDuration / (float)(numFX - 1) : 0f;

        List<int> order = new List<int>();

        for (int i = 0; i < numFX; ++i)
        {
            order.Add(i);
        }

        // Shuffling the slot indices makes copies leave the spread in random order rather than in
        // order of angle.
        order.Shuffle();

        for (int i = 0; i < numFX; i++)
        {
            Sequence singleFxSequence = DOTween.Sequence();
            // Unlike the methods above, copies here are visible at startPos from the first frame.
            GameObject fx = effectPrefab.Create(GameManager.MainCanvas.transform, false);
            Transform fxTransform = fx.transform;
            fxTransform.position = startPos;

            singleFxSequence.Append(fxTransform.DOMove(startPos + (Vector3)VectorHelper.DegreeToVector2(rnRotation + deltaRotation * i) * Random.Range(radius * 0.2f, radius), spreadDuration)
                .SetEase(Ease.Linear));

            singleFxSequence.AppendInterval(order[i] * deltaFXDelay + spreadDelay);
                
            // plusDelay is the length of the flight to endPos, not a wait.
            singleFxSequence.Append(fxTransform.DOMove(endPos, plusDelay).SetEase(Ease.Linear));

            singleFxSequence.OnComplete(() =>
            {
                Object.Destroy(fxTransform.gameObject);
            });

            fxSequence.Join(singleFxSequence);
        }

        fxSequence.OnComplete(() => 
        {
            onComplete.SafeInvoke();
        });

        // The sequence runs on unscaled time, so it still plays while timeScale is 0.
        fxSequence.SetUpdate(true);

        return fxSequence;
    }
    #endregion // StartSkinPlus
    #region FollowPlus
    public static Sequence PlayPlusFollow(Transform followTarget, Vector3 endPos,
                                GameObject effectPrefab, int numFX,
                                float delay, float duration)
    {
        Sequence allSequences = DOTween.Sequence();

        // Launches are spread across duration: numFX 3 and duration 1 start copies at 0, 0.5 and
        // 1.
        float deltaSpawnTime = numFX > 1 ? duration / (numFX - 1) : 0f;

        for (int i = 0; i < numFX; ++i)
        {
            Transform fxTransform = effectPrefab.Create(GameManager.MainCanvas.transform, false).transform;
            fxTransform.gameObject.SetActive(false);

            // Declared inside the loop so that each copy's closures share their own start point,
            // which is set when that copy launches.
            Vector3 startPos = Vector3.zero;

            Sequence singleSequence = DOTween.Sequence();

            singleSequence.AppendInterval(deltaSpawnTime * i);

            singleSequence.AppendCallback(() =>
            {

                // Captures the target's position at launch. The flight then lerps from this fixed
                // point to endPos over delay seconds.
                startPos = followTarget.position;

                fxTransform.position = followTarget.position;

                fxTransform.gameObject.SetActive(true);

            });

            singleSequence.Append(
                    DOVirtual.Float(0f, 1f, delay, x =>
                    {
                        fxTransform.position = UnityEngine.Vector3.Lerp(startPos, endPos, x);

                    })
                .OnComplete(() =>
                {
                    Object.Destroy(fxTransform.gameObject);
                })
                .SetEase(Ease.Linear));

            allSequences.Join(singleSequence);
        }

        allSequences.SetUpdate(true);

        return allSequences;
    }

    public static Sequence PlayPlusLinear(Vector3 startPos, Vector3 endPos,
                                            GameObject effectPrefab, int numFX,
                                            float delay, float duration, float endScaleFactor = 1,
                                            Callback<Transform> fxSpawnCallback = null)
    {
        Sequence allSequences = DOTween.Sequence();

        float deltaSpawnTime = numFX > 1 ? duration / (numFX - 1) : 0f;

        for (int i = 0; i < numFX; ++i)
        {
            Transform fxTransform = effectPrefab.Create(GameManager.MainCanvas.transform, false).transform;
            // The first copy is visible right away; the others stay hidden until their launch
            // time.
            fxTransform.gameObject.SetActive(i == 0);

            fxTransform.position = startPos;

            // fxSpawnCallback runs after positioning and before the tweens are built, so any scale
            // it sets is the one endScaleFactor multiplies below.
            fxSpawnCallback.SafeInvoke(fxTransform);

            Sequence singleSequence = DOTween.Sequence();

            singleSequence.Append(DOVirtual.DelayedCall(deltaSpawnTime * i, () =>
            {
                fxTransform.gameObject.SetActive(true);

            }, true));

            singleSequence.Append(fxTransform.DOMove(endPos, delay)
                .SetEase(Ease.Linear));

            // The scale tween is joined to the move, so both take delay seconds. The target scale
            // is uniform and uses only localScale.x: a factor of 0.5 on a scale of 2 ends at 1.
            singleSequence.Join(fxTransform.DOScale(endScaleFactor * fxTransform.localScale.x, delay).SetEase(Ease.Linear))
                .OnComplete(() =>
                {
                    Object.Destroy(fxTransform.gameObject);
                });

            allSequences.Join(singleSequence);
        }

        return allSequences;
    }

    /// <summary>
    /// Moves one copy along a Catmull-Rom path through controlPoint, so the curve passes through
    /// that point instead of only bending toward it. With a positive delay the copy stays hidden
    /// until the delay ends, and the copy is destroyed by a callback after the path completes.
    /// </summary>
    public static Sequence PlayPlusBezier(Vector3 startPos, Vector3 endPos, Vector3 controlPoint,
    GameObject effectPrefab, float delay, float duration)
    {
        Transform fxTransform = effectPrefab.Create(GameManager.MainCanvas.transform, false).transform;
        fxTransform.position = startPos;

        Sequence bezierSequence = DOTween.Sequence();

        if (delay > 0f)
        {
            fxTransform.gameObject.SetActive(false);
            bezierSequence.AppendInterval(delay);
            bezierSequence.AppendCallback(() =>
            {
                fxTransform.gameObject.SetActive(true);
            });
        }
        else
        {
            fxTransform.gameObject.SetActive(true);
        }

        // PathMode.Ignore leaves rotation untouched. The value 10 is the path resolution, and the
        // red color applies only to the path gizmo.
        bezierSequence.Append(fxTransform.DOPath(new Vector3[] { startPos, controlPoint, endPos }, duration, PathType.CatmullRom, PathMode.Ignore, 10, Color.red)
            .SetEase(Ease.Linear));

        bezierSequence.AppendCallback(() =>
        {
            Object.Destroy(fxTransform.gameObject);
        });

        bezierSequence.SetUpdate(true);

        return bezierSequence;
    }

    /// <summary>
    /// Overload that tracks endTarget: the lerp re-reads endTarget.position on every update, so
    /// copies land on the target even if it moves during the flight.
    /// </summary>
    public static Sequence PlayPlusLinear(Vector3 startPos, Transform endTarget,
                                            GameObject effectPrefab, int numFX,
                                            float delay, float duration)
    {
        Sequence allSequences = DOTween.Sequence();

        float deltaSpawnTime = numFX > 1 ? duration / (numFX - 1) : 0f;

        for (int i = 0; i < numFX; ++i)
        {
            Transform fxTransform = effectPrefab.Create(GameManager.MainCanvas.transform, false).transform;
            fxTransform.gameObject.SetActive(i == 0);

            fxTransform.position = startPos;

            Sequence singleSequence = DOTween.Sequence();

            singleSequence.Append(DOVirtual.DelayedCall(deltaSpawnTime * i, () =>
            {
                fxTransform.gameObject.SetActive(true);

            }, true));

            singleSequence.Append(
                    DOVirtual.Float(0f, 1f, delay, x =>
                    {
                        fxTransform.position = UnityEngine.Vector3.Lerp(startPos, endTarget.position, x);

                    })
                .OnComplete(() =>
                {
                    Object.Destroy(fxTransform.gameObject);
                })
                .SetEase(Ease.Linear));

            allSequences.Join(singleSequence);
        }

        return allSequences;
    }

    /// <summary>
    /// Single-copy version of the tracking flight, returned as a plain tween on unscaled time; the
    /// copy is visible from the first frame.
    /// </summary>
    public static Tween PlayPlusSingleLinear(Vector3 startPos, Transform endTarget,
                                            GameObject effectPrefab, float delay)
    {
        Transform fxTransform = effectPrefab.Create(GameManager.MainCanvas.transform, false).transform;

        fxTransform.position = startPos;

        return DOVirtual.Float(0f, 1f, delay, x =>
        {
            fxTransform.position = UnityEngine.Vector3.Lerp(startPos, endTarget.position, x);

        })
            .OnComplete(() =>
            {
                Object.Destroy(fxTransform.gameObject);
            })
            .SetUpdate(true);
    }

    #endregion // FollowPlus
}

/*
 * Static helpers that animate effect objects toward a destination with DOTween and call the
 * caller's callbacks along the way. DoEffect and DoEffect2 spawn a number of copies of the prefab,
 * spaced evenly over a total duration by empty timer tweens; DoEffect moves each copy on a curved
 * path and DoEffect2 in a straight line. DoEffectNormal, DoEffectTransform and DoEffectSpread
 * create one hidden copy under the main canvas and show it only when its first tween starts. Every
 * spawned copy is destroyed when its last tween completes. All tweens except FlyWorldObjToUI's use
 * SetUpdate(true), so they ignore Time.timeScale.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;

public class PlusEffectUI {
    static DOSetter<float> bkx, bky;
    /// <summary>
    /// Moves the caller's own object linearly to endPos and then calls endCallback; nothing is
    /// created or destroyed, and because SetUpdate is not called this tween follows Time.timeScale.
    /// </summary>
    public static void FlyWorldObjToUI (Transform target, Vector3 endPos, float flyDuration, TweenCallback endCallback) {
        target.DOMove (endPos, flyDuration).SetEase (Ease.Linear).OnComplete (() => {
            endCallback ();
        });
    }

    // UI tren Before bay ve
    public static void DoEffect (Vector2 startPos, Vector2 endPos, GameObject effectPrefab, int effectTime,
        float effectTotalDuration, float effectDuration, int plusValue, TweenCallback startFXCallback,
        TweenCallback<int> endFXCallback, TweenCallback endCallback) {
        // Spacing between spawns: for a total of 1 second and 5 copies, delay is 0.2 and copies
        // start at 0, 0.2, 0.4, 0.6 and 0.8 seconds; an effectTime of 0 spawns nothing and
        // endCallback never fires.
        var delay = effectTotalDuration / effectTime;
        for (var n = 0; n < effectTime; n++) {
            // Each closure gets its own copy of the index, because the for-loop variable n is
            // shared by every lambda created in the loop.
            var i = n;
            // An empty tween lasting delay * n is used only as a timer, so copy 0 spawns at once.
            DOTween.To (delegate { }, 0, 1, delay * n).SetUpdate (true).OnComplete (delegate {
                // The bend is the start-to-end direction scaled to length 3 and turned by a random
                // angle between -90 and 90, so each copy takes a differently curved path.
                var dir = (endPos - startPos).normalized * 3;
                var qudraticBezier = dir.Rotate (Random.Range (-90f, 90f));
                var effect = effectPrefab.Create (startPos);
                effect.transform.QuadBezierTo (endPos, qudraticBezier, effectDuration)
                    .SetUpdate (true).OnComplete (delegate {
                        endFXCallback (plusValue);
                        // Only the copy with the last index fires endCallback; every copy has the
                        // same duration and starts last, so it also finishes last.
                        if (i == effectTime - 1) endCallback ();
                        Object.Destroy (effect);
                    }).OnStart (delegate {
                        if (startFXCallback != null) startFXCallback ();
                    });
            });
        }
    }

    // UI tren dang hien
    public static void DoEffect2 (Vector2 startPos, Vector2 endPos, GameObject effectPrefab, int effectTime,
        float effectTotalDuration, float effectDuration, int plusValue, TweenCallback startFXCallback,
        TweenCallback<int> endFXCallback, TweenCallback endCallback) {
        var delay = effectTotalDuration / effectTime;
        for (var n = 0; n < effectTime; n++) {
            var i = n;
            DOTween.To (delegate { }, 0, 1, delay * n).SetUpdate (true).OnComplete (delegate {
                // Same schedule and callbacks as DoEffect, but each copy moves straight to endPos
                // with the default ease.
                var effect = effectPrefab.Create (startPos);
                effect.transform.DOMove (endPos, effectDuration)
                    .SetUpdate (true).OnComplete (delegate {
                        endFXCallback (plusValue);
                        if (i == effectTime - 1) endCallback ();
                        Object.Destroy (effect);
                    }).OnStart (delegate {
                        if (startFXCallback != null) startFXCallback ();
                    });
            });
        }
    }

    // Them hieu ung xuat hien goi tien khi dap wall
    public static Tween DoEffectNormal (Vector3 startPos, Vector3 endPos, GameObject effectPrefab, float effectDuration, TweenCallback endFXCallback) {
        // The copy stays inactive until OnStart, so it does not show at startPos while any delay
        // the caller adds to the returned tween is running.
        var effect = effectPrefab.Create (GameManager.MainCanvas.transform, false);
        effect.transform.position = startPos;
        effect.SetActive (false);
        var tween = effect.transform.DOMove (endPos, effectDuration)
            .SetUpdate (true).SetEase (Ease.Linear).OnComplete (delegate {
                endFXCallback ();
                Object.Destroy (effect);
            }).OnStart (delegate {
                effect.SetActive (true);
            });
        return tween;
    }

    public static Tween DoEffectTransform (Transform target, Vector3 endPos, GameObject effectPrefab, float effectDuration,
        TweenCallback endFXCallback) {
        var effect = effectPrefab.Create (GameManager.MainCanvas.transform, false);
        // The start position is read once here, so later movement of target does not affect the
        // path.
        effect.transform.position = target.position;
        effect.SetActive (false);
        var tween = effect.transform.DOMove (endPos, effectDuration)
            .SetUpdate (true).SetEase (Ease.Linear).OnComplete (delegate {
                endFXCallback ();
                Object.Destroy (effect);
            }).OnStart (delegate {
                effect.SetActive (true);
            });
        return tween;
    }

    public static void DoEffectSpread (Vector2 startPos, Vector2 endPos, float angle, float spreadScale, GameObject effectPrefab, float effectDuration, TweenCallback endFXCallback) {
        var effect = effectPrefab.Create (GameManager.MainCanvas.transform, false);
        effect.transform.position = startPos;
        effect.SetActive (false);
        // Three chained stages: a jump of height 2 to the spread point in 30% of the duration, a
        // small jump of height 0.5 to 1.3 times that offset in 20%, then a 10% pause and a
        // straight move to endPos in 50%; for a duration of 1 the whole run takes 1.1 seconds.
        effect.transform.DOJump (startPos + VectorHelper.DegreeToVector2 (angle) * spreadScale, 2, 1, effectDuration * 0.3f)
            .SetUpdate (true).SetEase (Ease.Linear).OnComplete (delegate {
                effect.transform.DOJump (startPos + VectorHelper.DegreeToVector2 (angle) * spreadScale * 1.3f, 0.5f, 1, effectDuration * 0.2f)
                    .SetUpdate (true).SetEase (Ease.Linear).OnComplete (delegate {
                        effect.transform.DOMove (endPos, effectDuration * 0.5f).SetDelay (effectDuration * 0.1f).SetUpdate (true).SetEase (Ease.Linear).OnComplete (delegate {
                            // Unlike the other helpers, the object is destroyed before
                            // endFXCallback runs.
                            Object.Destroy (effect);
                            endFXCallback ();
                        });
                    });
            }).OnStart (delegate {
                effect.SetActive (true);
            });
    }
}

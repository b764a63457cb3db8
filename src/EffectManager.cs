/*
 * Spawns visual effects from factory prefabs, positioned relative to a given transform and
 * mirrored by an HDirection value. Most of them are parented under a shared transform assigned
 * through ParentTransform. It also owns two full-screen overlays attached to the main camera. Each
 * overlay is built on its first show and then reused through a DOTween tween kept alive with
 * auto-kill off. Destroy drops both overlays and kills their tweens, so the next show call builds
 * them again.
 */
using UnityEngine;


using DG.Tweening;


public static class EffectManager
{
    // Manager
    static Transform _parentTransform;
    const float OverlayFadeDuration = 0.1f;

    /// <summary>
    /// Write-only; it must be set before the helpers that pass _parentTransform are called.
    /// </summary>
    public static Transform ParentTransform
    {
        set
        {
            _parentTransform = value;
        }
    }

    public readonly static Vector3 AirAttackOffset = new Vector3(-0.7f, -0.5f, 0);
    /// <summary>
    /// Unlike AirAttackOffset these offsets are mutable statics, and callers use only their x (and
    /// y for the pre-crawl offset).
    /// </summary>
    public static Vector3 BossPreCrawlOffset = new Vector3(0.9f, 0f, 0);
    public static Vector3 BossDieOffset = new Vector3(0.5f, 0f, 0);

    // Shadow
    public static EntityShadow AddShadow(Entity entity)
    {
        // The shadow is spawned at the entity's position, and Construct hands it the entity to
        // follow.
        var go = PrefabFactory.Instance.EntityShadow.Create(position: entity.transform.position, parent: _parentTransform);

        var component = go.GetComponent<EntityShadow>();
        component.Construct(entity);
        return component;
    }

    // Entity Effect
    public static void PlayLandingEffect(Transform ownerTransform)
    {
        var prefab = EffectFactory.Instance.Landing;
        prefab.Create(position: ownerTransform.position, parent: _parentTransform);
    }
    public static void PlayEnemyAppearEffect(Transform ownerTransform)
    {
        var prefab = EffectFactory.Instance.EnemyAppear;
        prefab.Create(position: ownerTransform.position, parent: _parentTransform);
    }
    /// <summary>
    /// Maps columns 1 to 3 to their Appear trigger ids; any other column yields TriggerHelper.Null.
    /// </summary>
    static int GetTriggerAppear(int column)
    {
        switch (column)
        {
            case 1:
                return TriggerHelper.Appear1;
            case 2:
                return TriggerHelper.Appear2;
            case 3:
                return TriggerHelper.Appear3;
            default:
                return TriggerHelper.Null;
        }
    }
    public static void PlayPlatformAppearEffect(Transform ownerTransform, int column)
    {
        var spawnPosition = ownerTransform.position;
        // Each column shifts the spawn half a tile right: column 3 lands 1.5 * TileWidth right and
        // half a tile down.
        spawnPosition.x += column * Configs.TileWidth * 0.5f;
        spawnPosition.y -= Configs.TileHeight * 0.5f;

        // Columns are 1-based here, so column 1 picks prefab index 0.
        var prefab = EffectFactory.Instance.PlatformAppears.Get(column - 1);
        prefab.Create(position: spawnPosition, parent: _parentTransform);
    }

    public static void PlayBossHitPlatform(Transform tranform, HDirection direction)
    {
        var spawnPosition = tranform.position;
        // The spawn sits two units along the direction's value.
        spawnPosition.x += direction.ToValue() * 2f;
        var prefab = EffectFactory.Instance.EnemyHitPlatform;
        // The scale is written onto the factory prefab's own children, not onto the instance, so
        // every instance copies the sign set by the latest call.
        for (int i = 0; i < prefab.transform.childCount; ++i)
            prefab.transform.GetChild(i).SetScaleX(direction.ToValue());
        prefab.Create(position: spawnPosition, parent: _parentTransform);
    }

    public static GameObject PlayBossStun(Transform tranform, HDirection direction)
    {
        var spawnPosition = tranform.position;
        // The stun effect sits 2.23 units above the owner and 0.64 units along the direction.
        spawnPosition.y += 2.23f;
        spawnPosition.x += direction.ToValue() * 0.64f;

        var prefab = EffectFactory.Instance.EnemyStun;
        return prefab.Create(position: spawnPosition, parent: _parentTransform);
    }

    public static GameObject PlayAirAttack(GameObject prefab, Transform parent)
    {
        // The prefab's stored position serves as the spawn point. Afterwards the instance's world
        // position is copied into its localPosition, which re-expresses that same value relative
        // to parent.
        var effect = prefab.Create(parent, prefab.transform.position);
        effect.transform.localPosition = effect.transform.position;

        return effect;
    }

    public static GameObject PlaySpecicalSkill(GameObject prefab, Transform tranform)
    {
        // Spawns under the shared parent at the given transform's position, with no direction
        // applied.
        return prefab.Create(_parentTransform, tranform.position);
    }

    public static GameObject PlayBossSlide(Transform tranform, HDirection direction)
    {
        // The cast to Vector2 drops z, and the spawn is lowered 0.3 and moved 1.3 along the
        // direction.
        var spawnPosition = (Vector2)tranform.position;
        spawnPosition.y += -0.3f;
        spawnPosition.x += direction.ToValue() * 1.3f;

        var prefab = EffectFactory.Instance.EnemySlide;

        // The children are flipped with the reversed direction, the opposite of
        // PlayBossHitPlatform. As there, the change is made on the prefab itself.
        for (int i = 0; i < prefab.transform.childCount; ++i)
            prefab.transform.GetChild(i).SetScaleX(direction.Reverse().ToValue());

        // Parented to the boss's transform rather than the shared parent, so the slide effect
        // moves with it.
        return prefab.Create(tranform, spawnPosition);
    }

    public static GameObject PlayBossDie(GameObject effect, Transform parent, HDirection direction)
    {
        var spawnPosition = parent.position;
        // If ToValue() returns -1, the effect sits 0.5 units to the left of the parent; otherwise
        // it scales BossDieOffset.x by that value.
        spawnPosition.x += BossDieOffset.x * direction.ToValue();
        var prefab = effect;
        return prefab.Create(position: spawnPosition, parent: parent);
    }

    public static GameObject PlayBossAttack(GameObject effect, Transform parent, HDirection direction)
    {
        // The prefab's own world position is read as an offset template: x is mirrored by the
        // direction and y is added unchanged, under the given parent.
        var offset = effect.transform.position; 
        var spawnPosition = parent.position;
        spawnPosition.x += offset.x * direction.ToValue();
        spawnPosition.y += offset.y;
        var newEffect = effect.Create(position: spawnPosition, parent: parent);
        return newEffect;
    }

    public static GameObject PlayBossAttackUp(GameObject effect, Transform parent, HDirection direction)
    {
        // Applies the same offset computation as PlayBossAttack to a separate prefab.
        var offset = effect.transform.position;
        var spawnPosition = parent.position;
        spawnPosition.x += offset.x * direction.ToValue();
        spawnPosition.y += offset.y;
        var newEffect = effect.Create(position: spawnPosition, parent: parent);
        return newEffect;
    }

    public static GameObject PlayBossPreCrawlAttack(GameObject effect, Transform parent, HDirection direction)
    {
        var spawnPosition = parent.position;
        // Reverse() places the effect on the side opposite the direction, unlike the die offset.
        spawnPosition.x += BossPreCrawlOffset.x * direction.Reverse().ToValue();
        spawnPosition.y += BossPreCrawlOffset.y;
        var prefab = effect;
        return prefab.Create(position: spawnPosition, parent: parent);
    }

    public static GameObject PlayButton(Transform tranform)
    {
        // The spawn point is the transform's position without z, and the effect is parented to
        // that transform.
        var spawnPosition = (Vector2)tranform.position;
        var prefab = EffectFactory.Instance.Button;
        return prefab.Create(tranform, spawnPosition);
    }

    public static GameObject PlayEffect(GameObject prefab, Vector3 position, bool includeLocalPosition = false)
    {
        // When requested, the prefab's localPosition is added as an extra offset. No parent is
        // passed in either case.
        if (includeLocalPosition)
            position += prefab.transform.localPosition;

        return prefab.Create(position: position);
    }
    public static GameObject PlayEffect(GameObject prefab, Vector3 position, HDirection direction)
    {
        return prefab.Create(position: position, direction: direction);
    }
    public static void PlayEffect2(GameObject prefab, Vector3 position)
    {
        // Always adds the prefab's localPosition and does not return the instance.
        prefab.Create(position: position + prefab.transform.localPosition);
    }

    public static GameObject PlayEffect(GameObject prefab, Transform parent)
    {
        // Instantiates under parent through CreateLocal, placing nothing from this side.
        return prefab.CreateLocal(parent);
    }

    public static void PlayEffectWithLocal(GameObject prefab, Vector3 position, HDirection direction)
    {
        prefab.CreateWithLocal(position: position, direction: direction);
    }


    // Platform
    public static void PlayAppearEffect(Platform platform)
    {
        // Same placement rule as PlayPlatformAppearEffect, but the drop also scales with the row:
        // row 2 moves one full TileHeight down, row 1 half a tile.
        var row = platform.Row;
        var column = platform.Column;

        // Offset
        var prefab = EffectFactory.Instance.PlatformAppears.Get(column - 1);
        var position = platform.transform.position;
        position.x += column * Configs.TileWidth * 0.5f;
        position.y -= row * Configs.TileHeight * 0.5f;
        PlayEffect(prefab, position, false);
    }

    public static void DestroyEffect(ref GameObject effect)
    {
        // The caller's reference is cleared whenever it is non-null. The object itself is
        // destroyed only if it carries a Timer whose Time is below Configs.EffectMinTime. Without
        // a Timer, or past that time, the effect keeps running on its own.
        if (effect != null)
        {
            var timer = effect.GetComponent<Timer>();
            if (timer != null && timer.Time < Configs.EffectMinTime)
                Object.Destroy(effect);
            effect = null;
        }
    }

    public static GameObject UpgradeEffect(Transform parent, Vector3 position)
    {
        var prefab = EffectFactory.Instance.UnlockUse;
        var effect = prefab.Create(parent, position);
        return effect;
    }

    public static GameObject UnLockBuyEffect(Transform parent, Vector3 position)
    {
        var prefab = EffectFactory.Instance.BreakLock;
        var effect = prefab.Create(parent, position);
        return effect;
    }

    public static GameObject SelectedItemShop(Transform parent, Vector3 position)
    {
        var prefab = EffectFactory.Instance.SelectedItem;
        // Created as a UI element under parent, then moved to the given world position.
        var effect = prefab.CreateUI(parent);
        effect.transform.position  = position;
        return effect;
    }

    public static void ProsessMaskEffectParticleSystem(this GameObject effect)
    {
        // Sets every ParticleSystemRenderer found in the hierarchy to render only outside sprite
        // masks.
        effect.transform.TraverseComponentsInChildren<ParticleSystemRenderer>(psr =>
        {
            psr.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        });
    }

    public static void ProsessMaskEffectSpriteRenderer(this GameObject effect)
    {
        // Does the same for SpriteRenderers.
        effect.transform.TraverseComponentsInChildren<SpriteRenderer>(psr =>
        {
            psr.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        });
    }

    /// <summary>
    /// Built lazily by ShowMapOverlay and reused afterwards; the tweener drives its alpha both
    /// ways.
    /// </summary>
    static GameObject _mapOverlay;
    static Tweener _mapOverlayTweener;

    public static void ShowMapOverlay(float duration = -1)
    {
        if (_mapOverlay == null)
        {
            // The overlay is parented to the main camera and placed at the negated camera local z.
            // It is scaled to the camera's width and height so it covers the view.
            var camera = Camera.main;
            _mapOverlay = Object.Instantiate(EffectFactory.Instance.MapOverlay);
            var spriteRenderer = _mapOverlay.GetComponent<SpriteRenderer>();
            _mapOverlay.transform.SetParent(camera.transform);
            _mapOverlay.transform.localPosition = new Vector3(0f, 0f, -camera.transform.localPosition.z);
            _mapOverlay.transform.localScale = spriteRenderer.GetScale(camera.GetWidth(), camera.GetHeight());

            var color = spriteRenderer.color;
            // The sprite's authored alpha becomes the fade target, and the colour is then zeroed.
            // The lambda writes a captured copy of that colour, keeping RGB fixed while alpha
            // changes.
            var toAlpha = color.a;

            color.a = 0f;
            spriteRenderer.color = color;
            _mapOverlayTweener = DOTween.To((a) =>
            {
                color.a = a;
                spriteRenderer.color = color;
            }, 0f, toAlpha, OverlayFadeDuration).SetAutoKill(false);
            // Rewinding to alpha 0 through HideMapOverlay deactivates the overlay, and the next
            // show reactivates it.
            _mapOverlayTweener.onRewind = () =>
            {
                _mapOverlay.SetActive(false);
            };
        }
        else
        {
            _mapOverlay.SetActive(true);
            _mapOverlayTweener.PlayForward();
        }

        // A positive duration schedules HideMapOverlay after that many seconds, ignoring
        // timeScale. The default of -1 leaves the overlay up until HideMapOverlay is called.
        if(duration > 0)
        {
            DOVirtual.DelayedCall(duration, HideMapOverlay, true);
        }
    }

    public static void HideMapOverlay()
    {
        // Does nothing before the first ShowMapOverlay or after Destroy.
        if (_mapOverlayTweener != null)
        {
            _mapOverlayTweener.PlayBackwards();
        }
    }

    static GameObject _mapOverlayFlash;
    static Sequence _mapOverlayFlashTween;
    static readonly float FlashInDuration = 0.8f;
    static readonly float FlashOutDuration = 0.3f;

    /// <summary>
    /// Builds a second instance of the same overlay prefab, tinted white, starting transparent and
    /// sorted at 10000. It fades in over 0.8 seconds, back out over 0.3, and then deactivates.
    /// Later calls reactivate it and Restart the kept sequence from the beginning.
    /// </summary>
    public static void ShowMapOverlayFlash()
    {
        if(_mapOverlayFlash == null)
        {
            var camera = Camera.main;
            _mapOverlayFlash = Object.Instantiate(EffectFactory.Instance.MapOverlay);
            var spriteRenderer = _mapOverlayFlash.GetComponent<SpriteRenderer>();
            _mapOverlayFlash.transform.SetParent(camera.transform);
            _mapOverlayFlash.transform.localPosition = new Vector3(0f, 0f, -camera.transform.localPosition.z);
            _mapOverlayFlash.transform.localScale = spriteRenderer.GetScale(camera.GetWidth(), camera.GetHeight());

            spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
            spriteRenderer.sortingOrder = 10000;

            _mapOverlayFlashTween = DOTween.Sequence();
            _mapOverlayFlashTween.Append(spriteRenderer.DOFade(1f, FlashInDuration));
            _mapOverlayFlashTween.Append(spriteRenderer.DOFade(0f, FlashOutDuration));
            _mapOverlayFlashTween.SetAutoKill(false);
            _mapOverlayFlashTween.OnComplete(() =>
            {
                _mapOverlayFlash.SetActive(false);
            });
        }
        else
        {
            _mapOverlayFlash.SetActive(true);
            _mapOverlayFlashTween.Restart();
        }
    }

    public static void Destroy()
    {
        // Only the references are dropped here; the tweens are killed below, so any later show
        // call rebuilds both overlays.
        _mapOverlay = null;
        _mapOverlayFlash = null;

        if (_mapOverlayTweener != null)
        {
            _mapOverlayTweener.Kill();
            _mapOverlayTweener = null;
        }

        if (_mapOverlayFlashTween != null)
        {
            _mapOverlayFlashTween.Kill();
            _mapOverlayFlashTween = null;
        }
    }
}

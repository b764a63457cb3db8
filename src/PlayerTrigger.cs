/*
 * A one-shot box trigger: when a player collider enters, it performs the action chosen by its
 * trigger type, runs an optional callback and then destroys itself. It is either placed in a scene
 * with a type set, or built at runtime through Create at another object's position.
 */
using UnityEngine;

public class PlayerTrigger : MonoBehaviour
{
    private System.Action<Collider2D> _enterCallback;

    [SerializeField]
    private TriggerType _triggerType = TriggerType.None;
    [HideInInspector]
    [SerializeField]
    private Box _box = new Box();


    public System.Action<Collider2D> EnterCallback { set { _enterCallback = value; } }
    public TriggerType TriggerType { get { return _triggerType; } }

    void Awake()
    {
        // For secret items the spawner is kept from spawning on its own, so the items appear only
        // when the player enters.
        if (_triggerType == TriggerType.SecretItem)
        {
            var spawner = GetComponent<ShapedItemSpawner>();
            if (spawner != null)
            {
                spawner.AutoSpawn = false;
            }
        }
    }

	void Start ()
    {
        // The collider is sized from _box here in Start rather than in Awake, so a _box assigned
        // by Create, which runs right after AddComponent, is already in place.
        var col = gameObject.GetOrAddComponent<BoxCollider2D>();
        col.isTrigger = true;
        col.offset = _box.Offset;
        col.size = _box.Size;
	}
	
    void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlayer(col))
        {
            // None is also the type of every trigger built by Create, so those triggers hide the
            // control buttons on entry.
            if (_triggerType == TriggerType.None)
            {
                SimpleSingleton<MainGameUI>.Instance.SetShowControlButtons(false);
            }
            else if (_triggerType == TriggerType.EnableControl)
            {
                SimpleSingleton<MainGameUI>.Instance.SetShowControlButtons(true);
            }
            else if (_triggerType == TriggerType.SecretArea)
            {
                TextManager.ShowHighlight(HighlightText.SecretArea);
                MissionManager.OnDiscover(DiscoveryTarget.SecretArea);
            }
            else if (_triggerType == TriggerType.Fight)
            {
                TextManager.ShowHighlight(HighlightText.Fight);
            }
            else if (_triggerType == TriggerType.SecretItem)
            {
                var pos = transform.position;
                var spawner = GetComponent<ShapedItemSpawner>();
                if (spawner != null)
                {
                    // With a spawner present, the position reported to MainGame is the spawner's
                    // center rather than the trigger's.
                    pos = spawner.GetCenterPosition();
                    spawner.Spawn();
                }
                MainGame.OnHitSecretItem(pos);
            }

            if (_enterCallback != null)
            {
                _enterCallback(col);
            }
            // Every handled player entry ends here, so the trigger is removed after its first
            // player entry.
            Destroy(gameObject);
        }
    }

    public static PlayerTrigger Create(Transform owner, Box box, System.Action callback)
    {
        // The trigger becomes a sibling of owner at owner's position, not a child, so it neither
        // moves nor is destroyed along with owner.
        var obj = new GameObject(owner.name + "-PlayerTrigger");
        obj.transform.SetParent(owner.parent);
        obj.transform.position = owner.position;
        var trigger = obj.AddComponent<PlayerTrigger>();
        trigger._box = box;
        // The collider argument is dropped, since the callback takes none.
        trigger._enterCallback = (player) =>
        {
            callback();
        };
        return trigger;
    }
}

/*
 * Scene marker that, on Start, turns itself into one item of the configured type and level. The
 * item is either spread with the normal force range through ItemSpread or taken from ItemManager
 * and placed at its position. The marker then destroys its own GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ItemSpawner : MonoBehaviour
{
	[SerializeField]
	private bool _spreadOnSpawn;
	[SerializeField]
	private ItemType _itemType = ItemType.Coin;

	[SerializeField]
	private int _level = -1;

	public ItemType ItemType => _itemType;
	public int ItemLevel => _level;


	// Start is called before the first frame update
	void Start()
	{
		if (_spreadOnSpawn)
		{
			ItemSpread.SpreadItem(_itemType, transform.position, 1, _level, ForceRangeType.Normal);
		}
		else
		{
			GameObject go = ItemManager.CreateItem(_itemType, _level);
			go.GetComponent<ItemObject>().PutItemInScene(transform.position);
		}
		Destroy(this.gameObject);
	}
}

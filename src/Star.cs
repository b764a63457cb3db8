/*
 * Level stars, each identified by a bit flag, with the collected set kept in a static field shared
 * by all stars. A star already in that set is swapped on Start for a top-level coin. Touching a
 * star shows an effect and a popup, adds its flag to the set and broadcasts StarCollected.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Flags]
public enum StarFlag
{
	Star1 = 1,
	Star2 = 2,
	Star3 = 4,
}

public class Star : MonoBehaviour
{
	public static StarFlag CollectedStarFlag = 0;
	public static StarFlag BeginStarFlag;


	public static void InitStarFlag(StarFlag beginStar, StarFlag collectedStar)
	{
		BeginStarFlag = beginStar;
		CollectedStarFlag = collectedStar;
	}

	[SerializeField]
	private StarFlag _flag = StarFlag.Star1;
	public StarFlag Flag => _flag;

	// Start is called before the first frame update
	void Start()
	{
		if ((_flag & CollectedStarFlag) != 0) //it is collected
		{
			var go = ItemManager.CreateItem(ItemType.Coin, Configs.CoinMaxLevel);
            go.GetComponent<ItemObject>().PutItemInScene(transform.position);
            Destroy(this.gameObject);
		}
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.IsPlayer())
		{
			Collect();
		}
	}

	public void Collect()
	{
		SingletonScriptableObject<EffectFactory>.Instance.FXStarCollect.Create(null, transform.position);
		gameObject.SetActive(false);

		// The popup receives the set from before this star is added, so the flag is ORed in only
		// afterwards. For example, with Star1 held, collecting Star3 passes 1 to the popup and
		// then stores 5.
		StarCollectPopup.CreateStarCollectPopup(CollectedStarFlag, _flag);
		CollectedStarFlag |= _flag;
		Messenger.Broadcast(EventID.StarCollected, gameObject);
	}

	/// <summary>
	/// Renames scene instances after their flag in the editor; prefab assets are left alone.
	/// </summary>
	void OnValidate()
	{
		if (this.gameObject.IsPrefab())
		{
			return;
		}
		this.name = this._flag.ToString();
	}
}

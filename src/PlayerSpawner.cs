/*
 * Creates the prefab for a player type at this spawner's position and returns its Player
 * component.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
	public Player Spawn(PlayerType playerType)
	{
		GameObject gameObject = SingletonScriptableObject<PrefabFactory>.Instance.GetPlayer(playerType).Create(base.transform.position);
		return gameObject.GetComponent<Player>();
	}
}

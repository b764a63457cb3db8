/*
 * Empty scriptable config whose singleton base is parameterized by ItemConfig.
 */
using UnityEngine;

public class GameConfig : SingletonScriptableObject<ItemConfig>
{
}

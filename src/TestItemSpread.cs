/*
 * Inspector button that spreads a random number of level-1 coins between min and max inclusive.
 * The upper bound is max + 1 because the int overload of Random.Range excludes its upper bound.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class TestItemSpread : MonoBehaviour
{
    public int min, max;
    public ForceRangeType forceRange;


    [InspectorButton(nameof(Test))]
    public bool spread;

    public void Test()
    {
        ItemSpread.SpreadItem(ItemType.Coin, transform.position, UnityEngine.Random.Range(min,max + 1), 1, forceRange);
    }

    public void Test2()
    {
        
    }


}

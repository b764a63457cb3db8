/*
 * Configures the currency bar for gems: amounts from 5 to 50 map onto 5 to 40 fragments, so 27
 * gems spawn 22 and anything above 50 spawns 40.
 */
using UnityEngine;

public class GemBar : CurrencyBar {
    
    protected override GameObject _resourcePrefab {
        get { return PrefabFactory.Instance.GemPlusObj; }
    }
    
    protected override int _minFragment {
        get { return 5; }
    }
    
    protected override int _minFragmentRange {
        get { return 5; }
    }
    
    protected override int _maxFragment {
        get { return 40; }
    }
    
    protected override int _maxFragmentRange {
        get { return 50; }
    }

}

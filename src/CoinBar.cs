/*
 * Configures the currency bar for coins: amounts from 10 to 200 map linearly onto 10 to 40 flying
 * fragments, so 105 coins spawn 25.
 */
using UnityEngine;

public class CoinBar : CurrencyBar {
    protected override GameObject _resourcePrefab {
        get { return PrefabFactory.Instance.CoinPlusObj; }
    }

    protected override int _minFragment {
        get { return 10; }
    }
    
    protected override int _minFragmentRange {
        get { return 10; }
    }

    protected override int _maxFragment {
        get { return 40; }
    }
    
    protected override int _maxFragmentRange {
        get { return 200; }
    }
}

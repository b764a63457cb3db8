/*
 * Value bar with a trailing indicator: the main bar follows each value change at once, while a
 * second virtual bar lags behind on decreases, waiting one second and then shrinking at ten units
 * per second to show the lost amount. ChangeValue switches the component on, and Update switches
 * it off again once the trail has caught up.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoBar : MonoBehaviour {
    private static readonly float FollowDelay = 1f;
    private static readonly float FollowSpeed = 10f;

    [Header("UI Reference")]
    public RectTransform barRoot;
    public RectTransform lineRoot;
    public RectTransform bar;
    public RectTransform virtualBar;
    public Text txtValue;

    [Header("Size Properties")]
    public float minBarWidth = 200;
    public float maxBarWidth = 340;
    public float seedWidth = 65;
    
    private float _value;
    private float _virtualValue;
    private float _maxValue;
    private float _delayTimeCD;
    
    private bool _isRunning;

    void Start() {
        this.enabled = false;
    }

    public void InitInfoBar( float value, float maxValue, float valuePerSeed = 1, int hardLine = -1 ) {
        this._value = value;
        this._maxValue = maxValue;
        this._virtualValue = value;
        
        // Width grows with the number of seeds and is then clamped; for example, maxValue 10 at 2
        // per seed gives 5 × 65 = 325.
        float totalWidth = maxValue / valuePerSeed * seedWidth;
        totalWidth = Mathf.Clamp( totalWidth, minBarWidth, maxBarWidth );
        
        barRoot.sizeDelta = new Vector2( totalWidth, barRoot.sizeDelta.y );

        // A given hardLine overrides the seed count for the dividers.
        if ( hardLine != -1 ) {
            BarLineUI.CreateLine( lineRoot, hardLine, 2 );
        }
        else {
            BarLineUI.CreateLine( lineRoot, maxValue / valuePerSeed, 2 );
        }
        
        bar.SetScaleX( value / maxValue );
        virtualBar.SetScaleX( value / maxValue );

        UpdateText( value );
        
        _isRunning = false;
    }

    public void SetVirtualValue( float value ) {
        value = Mathf.Clamp( value, 0, _maxValue );

        virtualBar.SetScaleX( value / _maxValue );
    }

    public void ChangeValue( float newValue ) {
        // A zero maximum would make every scale a division by zero, so the call is ignored.
        if ( _maxValue == 0 ) return;
        
        newValue = Mathf.Clamp( newValue, 0, _maxValue );

        if ( newValue > _value ) {
            _virtualValue = newValue;
            virtualBar.SetScaleX( _virtualValue / _maxValue );
            _isRunning = false;
        }
        else {
            // Repeated decreases while the trail is pending do not restart the one-second wait.
            if ( _isRunning == false ) {
                _delayTimeCD = FollowDelay;
                _isRunning = true;    
            }
        }
        
        _value = newValue;

        bar.SetScaleX( _value / _maxValue );
        UpdateText( newValue );
        
        this.enabled = true;
    }


    void Update() {
        // Example: a drop from 8 to 3 holds the virtual bar for one second, then it slides down
        // for 0.5 seconds and the component turns itself off.
        if ( _delayTimeCD > 0 ) {
            _delayTimeCD -= Time.deltaTime;
            return;
        }
        
        if ( _virtualValue > _value ) {
            _virtualValue -= FollowSpeed * Time.deltaTime;
            if ( _virtualValue <= _value ) {
                _virtualValue = _value;
                this.enabled = false;
                _isRunning = false;
            }

            virtualBar.SetScaleX( _virtualValue / _maxValue );
        }
    }

    private void UpdateText( float newValue ) {
        if ( txtValue != null ) {
            txtValue.text = $"{newValue}/{_maxValue}";
        }
    }
}

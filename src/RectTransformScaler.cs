/*
 * Waits until the end of the first frame so the layout has computed rect sizes. It then scales
 * _target uniformly so its rect matches _scaler's, and moves it onto _scaler's position.
 */
using UnityEngine;

// Tu them cai nay vao de co gi de scale 1 cai rect phu hop voi 1 cai rect khac

public class RectTransformScaler : MonoBehaviour {
    public enum Mode { FitHeight, FitWidth, FitWidthAndHeight }

    [SerializeField] private RectTransform _scaler, _target;
    [SerializeField] private Mode _mode;

    void Awake ()
    {
        StartCoroutine (IEStart ());
    }

    void ScaleRectTransform ()
    {
        float scalerHeight = _scaler.rect.height, targetHeight = _target.rect.height; // la ratioY
        // A scaler height of 200 and a target height of 100 give a ratio of 2.
        var heightRatio = scalerHeight / targetHeight;
        float scalerWidth = _scaler.rect.width, targetWidth = _target.rect.width;
        var widthRatio = scalerWidth / targetWidth;

        var scale = 1f;
        switch (_mode) {
            case Mode.FitWidthAndHeight:
                // The smaller ratio keeps the target inside the scaler on both axes.
                scale = Mathf.Min (heightRatio, widthRatio);
                break;
            case Mode.FitHeight:
                scale = heightRatio;
                break;
            case Mode.FitWidth:
                scale = widthRatio;
                break;
        }
        _target.SetScaleXY(scale);
        _target.position = _scaler.position;
    }

    System.Collections.IEnumerator IEStart ()
    {
        yield return new WaitForEndOfFrame ();
        ScaleRectTransform ();
    }
}

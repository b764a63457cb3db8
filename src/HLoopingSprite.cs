/*
 * Covers the camera's width with a row of child copies of one sprite, each a sprite width apart,
 * created when the object wakes. Each LateUpdate checks the leftmost copy. If it has fully left
 * the camera's left edge, it moves to the right end. If a gap has opened before it, the rightmost
 * copy moves to the front. `_children` is rotated to match each move, so it stays ordered left to
 * right. OnUnlayout removes the copies and puts the parent back at x = 0.
 */
using UnityEngine;

public class HLoopingSprite : MonoBehaviour {
    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private Sprite _sprite;

    [SerializeField]
    private int _orderInLayer;

    [SerializeField]
    private int _extra = 1;

    /// <summary>
    /// The copies are kept ordered left to right. Index 0 is the leftmost and is the only one
    /// LateUpdate tests.
    /// </summary>
    private Transform[] _children;
    private float _cameraLeftExtent;
    private float _spriteLeftExtent;
    private float _spriteRightExtent;
    private float _stepX;

    private void Awake() {
        OnLayout();
    }

    private void OnLayout() {
        transform.DestroyImmediateChildren();
        // LateUpdate returns early while this is null, so with no camera or sprite no recycling
        // happens.
        _children = null;
        if (_camera == null) return;
        if (_sprite == null) return;
        float cameraWidth = CameraHelper.GetWidth(_camera);
        float spriteWidth = SpriteHelper.GetWidth(_sprite);
        // Enough copies to span the camera, plus `_extra` spares. A camera width of 10 and a
        // sprite width of 3 give 4 + 1 = 5.
        int childCount = Mathf.CeilToInt(cameraWidth / spriteWidth) + _extra;
        _cameraLeftExtent = cameraWidth * 0.5f;
        _spriteLeftExtent = SpriteHelper.GetLeftExtent(_sprite);
        _spriteRightExtent = SpriteHelper.GetRightExtent(_sprite);
        _stepX = spriteWidth;
        // The parent starts at the camera's left edge as it is at layout time.
        transform.SetPositionX(_camera.transform.position.x - _cameraLeftExtent);
        _children = new Transform[childCount];
        // The first copy is shifted by the sprite's left extent, so its left edge sits at the
        // parent's origin.
        var childPosition = new Vector3(SpriteHelper.GetLeftExtent(_sprite), 0f, 0f);
        for (int i = 0; i < childCount; i++) {
            GameObject child = new GameObject(string.Format("Child {0}", i + 1));
            child.transform.SetParent(transform);
            child.transform.localPosition = childPosition;
            child.layer = gameObject.layer;
            SpriteRenderer spriteRenderer = child.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = _sprite;
            spriteRenderer.sortingOrder = _orderInLayer;
            childPosition.x += _stepX;
            _children[i] = child.transform;
        }
    }

    private void OnUnlayout() {
        transform.DestroyImmediateChildren();
        _children = null;
        transform.SetPositionX(0f);
    }

    private void LateUpdate() {
        if (_children == null) return;
        Transform firstObject = _children[0];
        // Past this point, the first copy's right edge is left of the camera's view.
        float leftBoundary = _camera.transform.position.x - _cameraLeftExtent - _spriteRightExtent;
        if (firstObject.position.x < leftBoundary) {
            int last = _children.Length - 1;
            Vector3 position = _children[last].position;
            // The first copy moves one step right of the last one, and the array then rotates
            // left. The following loop repeats this when the camera moved more than one sprite
            // width in a single frame.
            firstObject.SetPositionX(position.x + _stepX);
            for (int i = 0; i < last; i++) _children[i] = _children[i + 1];
            _children[last] = firstObject;
            firstObject = _children[0];
            while (firstObject.position.x < leftBoundary) {
                last = _children.Length - 1;
                position = _children[last].position;
                firstObject.SetPositionX(position.x + _stepX);
                for (int i = 0; i < last; i++) _children[i] = _children[i + 1];
                _children[last] = firstObject;
                firstObject = _children[0];
            }
        }
        // Past this point, the first copy's left edge is right of the camera's left edge, which
        // leaves an uncovered gap.
        float rightBoundary = _camera.transform.position.x - _cameraLeftExtent + _spriteLeftExtent;
        if (firstObject.position.x > rightBoundary) {
            int last = _children.Length - 1;
            Transform lastObject = _children[last];
            Vector3 position = firstObject.position;
            // The last copy is placed one step before the first one, and the array rotates right
            // to keep the order.
            lastObject.SetPositionX(position.x - _stepX);
            for (int i = last; i > 0; i--) _children[i] = _children[i - 1];
            _children[0] = lastObject;
            firstObject = lastObject;
            while (firstObject.position.x > rightBoundary) {
                last = _children.Length - 1;
                lastObject = _children[last];
                position = firstObject.position;
                lastObject.SetPositionX(position.x - _stepX);
                for (int i = last; i > 0; i--) _children[i] = _children[i - 1];
                _children[0] = lastObject;
                firstObject = lastObject;
            }
        }
    }
}

/*
 * Keeps an HTiledSprite spanning the main camera's width by moving it in whole tile steps every
 * LateUpdate, so the strip appears endless. Start sizes the tile count from the camera width and
 * caches the width and step that OnUpdate uses, so the shifting only works correctly after Start.
 */
using UnityEngine;

[RequireComponent(typeof(HTiledSprite))]
public class RecycleHTiledSprite : MonoBehaviour
{
    private Camera _camera;

    private HTiledSprite _tiledSprite;

    private float _spriteWidth;
    private float _tileStep;

    private void Awake()
    {
        _camera = Camera.main;
        _tiledSprite = GetComponent<HTiledSprite>();
    }

    private void Start()
    {
        _tiledSprite.Count = _tiledSprite.GetCountForRecycle(CameraHelper.GetWidth(_camera));

        _spriteWidth = _tiledSprite.Width;
        _tileStep = _tiledSprite.TileStep;
        OnUpdate();
    }

    private void OnUpdate()
    {
        var pos = transform.position;
        var cameraLeft = CameraHelper.GetLeft(_camera);
        // When the left end is inside the view, the sprite steps left until it passes the camera's
        // left edge; with step 2, position 1 and left edge -2 it goes 1, -1, -3. Otherwise it
        // steps right while its right end falls short of the camera's right edge.
        if (pos.x > cameraLeft)
        {
            do
            {
                pos.x -= _tileStep;
            } while (pos.x > cameraLeft);
            transform.position = pos;
        }
        else
        {
            var cameraRight = CameraHelper.GetRight(_camera);
            if (pos.x + _spriteWidth < cameraRight)
            {
                do
                {
                    pos.x += _tileStep;
                } while (pos.x + _spriteWidth < cameraRight);
                transform.position = pos;
            }
        }
    }

    private void LateUpdate()
    {
        OnUpdate();
    }
}

using UnityEngine;

/// <summary>
/// Receives the side on which a moving body met or left a collider. Enter/Exit Bottom is the
/// collider under the body (ground), Top the one above it, Left and Right the ones beside it.
/// </summary>
public interface ICollisionListener
{
    void OnEnterTop(Collider2D col);

    void OnEnterBottom(Collider2D col);

    void OnEnterLeft(Collider2D col);

    void OnEnterRight(Collider2D col);

    void OnExitTop(Collider2D col);

    void OnExitBottom(Collider2D col);

    void OnExitLeft(Collider2D col);

    void OnExitRight(Collider2D col);
}

/// <summary>
/// Fires the bullets of one ground attack hit: OnFire at the hit's bullet time, then OnUpdate each
/// frame until Finished.
/// </summary>
public interface IBulletController
{
    void OnFire(float time);

    void OnUpdate(float deltaTime);

    bool Finished { get; }
}

/// <summary>
/// Two parameterless callbacks, one for activation and one for deactivation.
/// </summary>
public interface IActiveListener
{
    void OnActive();

    void OnDeactive();
}

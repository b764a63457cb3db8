/// <summary>
/// State object that forwards Enter, Update and Exit to the three delegates given at construction,
/// so a state machine can build a state from plain methods or lambdas.
/// </summary>
public class BaseState
{
    private Callback _enterCallback;
    private Callback _updateCallback;
    private Callback _exitCallback;

    public BaseState(Callback enter, Callback update, Callback exit)
    {
        _enterCallback = enter;
        _updateCallback = update;
        _exitCallback = exit;
    }
    
    public void Enter()
    {
        _enterCallback();
    }

    public void Update()
    {
        _updateCallback();
    }

    public void Exit()
    {
        _exitCallback();
    }
}

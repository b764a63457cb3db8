/// <summary>
/// Runs its actions one after another; the next one starts in the frame the previous one
/// finished.
/// </summary>
public class SequenceAction : BaseAction
{
    private BaseAction[] _actions;
    private int _index;

    public static SequenceAction Create(params BaseAction[] actions)
    {
        SequenceAction action = new SequenceAction();
        action._actions = actions ?? new BaseAction[0];
        return action;
    }

    protected override void OnPlay()
    {
        _index = 0;
        if (_actions.Length > 0)
        {
            _actions[0].Play(Target);
        }
    }

    public override bool Update(float deltaTime)
    {
        while (_index < _actions.Length)
        {
            if (!_actions[_index].Update(deltaTime))
            {
                return false;
            }

            _index++;
            if (_index < _actions.Length)
            {
                _actions[_index].Play(Target);
            }
            deltaTime = 0;
        }
        return true;
    }
}

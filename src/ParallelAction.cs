/// <summary>
/// Runs its actions together and finishes when all of them have finished.
/// </summary>
public class ParallelAction : BaseAction
{
    /// <summary>
    /// Holds the array passed to ParallelAll itself, so later changes to that array show up here.
    /// </summary>
    private BaseAction[] _actions;
    /// <summary>
    /// One entry per action; once true, that action is skipped until OnPlay resets it.
    /// </summary>
    private bool[] _finished;

    public static ParallelAction ParallelAll(params BaseAction[] actions)
    {
        ParallelAction action = new ParallelAction();
        // A null argument becomes an empty set, whose Update returns true at once.
        action._actions = actions ?? new BaseAction[0];
        action._finished = new bool[action._actions.Length];
        return action;
    }

    protected override void OnPlay()
    {
        for (int i = 0; i < _actions.Length; i++)
        {
            _finished[i] = false;
            _actions[i].Play(Target);
        }
    }

    public override bool Update(float deltaTime)
    {
        bool allFinished = true;
        for (int i = 0; i < _actions.Length; i++)
        {
            if (!_finished[i])
            {
                _finished[i] = _actions[i].Update(deltaTime);
                // Earlier finishers leave allFinished unchanged, so the result is true only when
                // every entry is true.
                allFinished &= _finished[i];
            }
        }
        return allFinished;
    }
}

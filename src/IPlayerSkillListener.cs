/// <summary>
/// Two parameterless callbacks for the start and finish of a player skill.
/// </summary>
public interface IPlayerSkillListener
{
    void OnPlayerSkillStart();

    void OnPlayerSkillFinished();
}

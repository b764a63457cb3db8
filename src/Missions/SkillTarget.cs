namespace Missions
{
    /// <summary>
    /// Player attacks reported to Missions.MissionManager.OnPlayerAttack; not the global SkillTarget of
    /// the mission data.
    /// </summary>
    public enum SkillTarget
    {
        AirAttack,
        AllHit,
        HoldThrow,
        SpecialSkill
    }
}

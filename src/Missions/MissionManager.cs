namespace Missions
{
    /// <summary>
    /// Entry for the player's skill code: reports an attack, in the terms of Missions.SkillTarget,
    /// to the global MissionManager, which counts it toward the current skill mission.
    /// </summary>
    public static class MissionManager
    {
        /// <summary>
        /// AllHit (an air attack that hit more than one enemy) counts as the mission target
        /// AirAttackDoubleHit; HoldThrow and SpecialSkill map to the targets of the same name. A
        /// plain AirAttack hit matches no mission target and is not reported.
        /// </summary>
        public static void OnPlayerAttack(SkillTarget target)
        {
            switch (target)
            {
                case SkillTarget.AllHit:
                    global::MissionManager.OnPlayerAttack(global::SkillTarget.AirAttackDoubleHit);
                    break;
                case SkillTarget.HoldThrow:
                    global::MissionManager.OnPlayerAttack(global::SkillTarget.HoldThrow);
                    break;
                case SkillTarget.SpecialSkill:
                    global::MissionManager.OnPlayerAttack(global::SkillTarget.SpecialSkill);
                    break;
            }
        }
    }
}

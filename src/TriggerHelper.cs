/*
 * Precomputes Animator hash IDs from animation names, for use with Animator methods that take an
 * int ID in place of a string. Each field is static readonly and is computed once, when the class
 * is first used. An ID matches only if its string equals the controller's name exactly, so
 * changing a string here without changing the controller breaks that link.
 */
using UnityEngine;

public static class TriggerHelper
{
    /// <summary>
    /// Hashes the literal text "null"; it is an ordinary name, not a missing value.
    /// </summary>
    public static readonly int Null = Animator.StringToHash("null");

    /// <summary>
    /// The field is named PreStand, but its string uses the full "prepare_" prefix.
    /// </summary>
    public static readonly int PreStand = Animator.StringToHash("prepare_stand");

    public static readonly int Stand = Animator.StringToHash("stand");

    public static readonly int Stand2 = Animator.StringToHash("stand2");

    public static readonly int Idle = Animator.StringToHash("idle");

    /// <summary>
    /// Walk and Walk2 hash different strings and so are two separate IDs; the same holds for every
    /// numbered group below.
    /// </summary>
    public static readonly int Walk = Animator.StringToHash("walk");
    public static readonly int Walk2 = Animator.StringToHash("walk2");

    public static readonly int WalkAttack = Animator.StringToHash("walk_attack");

    public static readonly int Run = Animator.StringToHash("run");

    public static readonly int RunAttack = Animator.StringToHash("run_attack");

    public static readonly int Chase = Animator.StringToHash("chase");

    public static readonly int PrepareChase = Animator.StringToHash("prepare_chase");

    public static readonly int StopChase = Animator.StringToHash("stop_chase");

    public static readonly int Jump = Animator.StringToHash("jump");

    public static readonly int PrepareJump = Animator.StringToHash("prepare_jump");

    public static readonly int JumpAttack = Animator.StringToHash("jump_attack");

    public static readonly int DoubleJump = Animator.StringToHash("double_jump");

    public static readonly int DoubleJumpAttack = Animator.StringToHash("double_jump_attack");

    public static readonly int Search = Animator.StringToHash("search");

    public static readonly int PreAttack = Animator.StringToHash("prepare_attack");

    /// <summary>
    /// Attack and Attack1 through Attack5 are six distinct IDs; Attack1 is not an alias of Attack.
    /// </summary>
    public static readonly int Attack = Animator.StringToHash("attack");
    public static readonly int Attack1 = Animator.StringToHash("attack1");
    public static readonly int Attack2 = Animator.StringToHash("attack2");
    public static readonly int Attack3 = Animator.StringToHash("attack3");
    public static readonly int Attack4 = Animator.StringToHash("attack4");
    public static readonly int Attack5 = Animator.StringToHash("attack5");

    public static readonly int AirAttack = Animator.StringToHash("air_attack");

    public static readonly int Skill = Animator.StringToHash("skill");

    /// <summary>
    /// PreStun hashes "prepare_stun", following the same prefix pattern as PreStand.
    /// </summary>
    public static readonly int PreStun = Animator.StringToHash("prepare_stun");

    public static readonly int Stun = Animator.StringToHash("stun");
    public static readonly int Stun1 = Animator.StringToHash("stun1");
    public static readonly int Stun2 = Animator.StringToHash("stun2");

    public static readonly int Fall = Animator.StringToHash("fall");

    public static readonly int FallSlide = Animator.StringToHash("fall_slide");

    public static readonly int Down = Animator.StringToHash("down");

    public static readonly int StandUp = Animator.StringToHash("stand_up");

    public static readonly int HitSpike = Animator.StringToHash("hit_spike");

    public static readonly int Die = Animator.StringToHash("die");

    public static readonly int HasGun = Animator.StringToHash("has_gun");

    public static readonly int Shoot = Animator.StringToHash("shoot");

    /// <summary>
    /// Standing hashes "standing", which is distinct from Stand's "stand".
    /// </summary>
    public static readonly int Standing = Animator.StringToHash("standing");

    /// <summary>
    /// Defense hashes "defense" and Defend below hashes "defend"; the two IDs differ and cannot be
    /// swapped for each other.
    /// </summary>
    public static readonly int Defense = Animator.StringToHash("defense");

    /// <summary>
    /// Unlike the other shortened prefixes, this string uses "pre_" rather than "prepare_", so it
    /// must match a controller name spelled that way.
    /// </summary>
    public static readonly int PreDefense = Animator.StringToHash("pre_defense");

    public static readonly int Appear = Animator.StringToHash("appear");

    public static readonly int Disappear = Animator.StringToHash("disappear");

    public static readonly int Blink = Animator.StringToHash("blink");

    public static readonly int Slide = Animator.StringToHash("slide");

    public static readonly int AttackUp = Animator.StringToHash("attack_up");

    /// <summary>
    /// Appear1 to Appear3 are separate names from Appear and need their own entries in the
    /// controller.
    /// </summary>
    public static readonly int Appear1 = Animator.StringToHash("appear1");

    public static readonly int Appear2 = Animator.StringToHash("appear2");

    public static readonly int Appear3 = Animator.StringToHash("appear3");

    public static readonly int Grab = Animator.StringToHash("grab");

    public static readonly int Grabbed = Animator.StringToHash("grabbed");

    public static readonly int Throw = Animator.StringToHash("throw");

    public static readonly int Defend = Animator.StringToHash("defend");

    public static readonly int DefendHit = Animator.StringToHash("defend_hit");

    public static readonly int WinMoveStop = Animator.StringToHash("win_move_stop");

    public static readonly int LoseMove = Animator.StringToHash("lose_move");

    public static readonly int LoseMoveStop = Animator.StringToHash("lose_move_stop");

    public static readonly int LoseContinue = Animator.StringToHash("lose_continue");

    public static readonly int On = Animator.StringToHash("on");

    /// <summary>
    /// Jump1 to Jump3 are separate from Jump, PrepareJump and DoubleJump.
    /// </summary>
    public static readonly int Jump1 = Animator.StringToHash("jump1");

    public static readonly int Jump2 = Animator.StringToHash("jump2");

    public static readonly int Jump3 = Animator.StringToHash("jump3");

    public static readonly int DashAttack = Animator.StringToHash("dash_attack");

    public static readonly int PrepareRoll = Animator.StringToHash("prepare_roll");

    public static readonly int Rolling = Animator.StringToHash("rolling");

    public static readonly int EndRoll = Animator.StringToHash("end_roll");

    public static readonly int Collect = Animator.StringToHash("collect");

    public static readonly int LockedClick = Animator.StringToHash("locked_click");

    public static readonly int ProgressingClick = Animator.StringToHash("progressing_click");

    public static readonly int Ready = Animator.StringToHash("ready");

    public static readonly int BeHit = Animator.StringToHash("be_hit");

    public static readonly int Broken = Animator.StringToHash("broken");

    /// <summary>
    /// Hashes the lowercase "hp"; differently cased text would produce a different ID.
    /// </summary>
    public static readonly int Hp = Animator.StringToHash("hp");

    public static readonly int Joke = Animator.StringToHash("joke");

    public static readonly int Patrol = Animator.StringToHash("patrol");
    public static readonly int Patrol2 = Animator.StringToHash("patrol2");

    public static readonly int Crazy = Animator.StringToHash("crazy");

    public static readonly int Active = Animator.StringToHash("active");

    /// <summary>
    /// Hashes "deactive" exactly as written, so the controller name must use the same spelling.
    /// </summary>
    public static readonly int Deactive = Animator.StringToHash("deactive");

    public static readonly int Break = Animator.StringToHash("break");
}

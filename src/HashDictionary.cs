/*
 * Precomputes integer ids for Animator parameter and state names, so callers can pass an int to
 * Animator methods instead of hashing a string on every call. Animator.StringToHash is
 * case-sensitive and deterministic. Each id therefore matches only an Animator entry spelled
 * exactly like its string here; the field name plays no part.
 */
using UnityEngine;

public static class HashDictionary
{
    // Animator Parameter
    public readonly static int Appear = Animator.StringToHash("Appear");
    /// <summary>
    /// Each field is static readonly: computed once in the type initializer, then shared by every
    /// caller.
    /// </summary>
    public readonly static int Disappear = Animator.StringToHash("Disappear");
    public readonly static int Collect = Animator.StringToHash("Collect");

    public readonly static int Blink = Animator.StringToHash("Blink");

    /// <summary>
    /// Move2 and Stand2 hash different strings from Move and Stand, so they address separate
    /// Animator entries.
    /// </summary>
    public readonly static int Move = Animator.StringToHash("Move");
    public readonly static int Move2 = Animator.StringToHash("Move2");
    public readonly static int Stand = Animator.StringToHash("Stand");
    public readonly static int Stand2 = Animator.StringToHash("Stand2");

    public readonly static int PreAttack = Animator.StringToHash("PreAttack");
    public readonly static int Attack = Animator.StringToHash("Attack");
    public readonly static int AttackUp = Animator.StringToHash("AttackUp");

    /// <summary>
    /// PreBoomerang and GetBoomerang are distinct names with their own ids, not variants derived
    /// from Boomerang's id.
    /// </summary>
    public readonly static int Boomerang = Animator.StringToHash("Boomerang");
    public readonly static int PreBoomerang = Animator.StringToHash("PreBoomerang");
    public readonly static int GetBoomerang = Animator.StringToHash("GetBoomerang");

    public readonly static int Summon = Animator.StringToHash("Summon");
    public readonly static int Die = Animator.StringToHash("Die");

    public readonly static int Hit = Animator.StringToHash("Hit");

    public readonly static int PreJump = Animator.StringToHash("PreJump");
    public readonly static int Recovery = Animator.StringToHash("Recovery");
    public readonly static int Idle = Animator.StringToHash("Idle");
    public readonly static int Fly = Animator.StringToHash("Fly");
    public readonly static int BeHold = Animator.StringToHash("BeHold");
    public readonly static int Fall = Animator.StringToHash("Fall");
    public readonly static int TouchGround = Animator.StringToHash("TouchGround");
    public readonly static int StandUp = Animator.StringToHash("StandUp");

    /// <summary>
    /// Stun, Stun1 and Stun2 are three separate strings and so produce three different ids.
    /// </summary>
    public readonly static int Stun = Animator.StringToHash("Stun");
    public readonly static int Stun1 = Animator.StringToHash("Stun1");
    public readonly static int Stun2 = Animator.StringToHash("Stun2");

    public readonly static int Joke = Animator.StringToHash("Joke");

    public readonly static int FallRotate = Animator.StringToHash("FallRotate");

    public readonly static int GetStar = Animator.StringToHash("GetStar");
    public readonly static int GetCoin = Animator.StringToHash("GetCoin");
    public readonly static int AfterGetStars = Animator.StringToHash("AfterGetStars");

    public readonly static int Leave = Animator.StringToHash("Leave");
    public readonly static int Arrive = Animator.StringToHash("Arrive");
    /// <summary>
    /// The hashed string is "Endtime" with a lowercase t. The Animator entry must use that spelling
    /// even though the field is called EndTime.
    /// </summary>
    public readonly static int EndTime = Animator.StringToHash("Endtime");
    public readonly static int ComeBack = Animator.StringToHash("ComeBack");

    public readonly static int Down = Animator.StringToHash("Down");

    public readonly static int Open = Animator.StringToHash("Open");
    public readonly static int Close = Animator.StringToHash("Close");

    public readonly static int Walk = Animator.StringToHash("Walk");
    /// <summary>
    /// The dog entries are separate names and hashes from Walk and Normal.
    /// </summary>
    public readonly static int WalkDog = Animator.StringToHash("WalkDog");
    public readonly static int NormalDog = Animator.StringToHash("NormalDog");
    public readonly static int Normal = Animator.StringToHash("Normal");
    public readonly static int SayDog = Animator.StringToHash("SayDog");
    public readonly static int NemDog = Animator.StringToHash("NemDog");
    public readonly static int Smile = Animator.StringToHash("Smile");
    public readonly static int Jump = Animator.StringToHash("Jump");
    public readonly static int WalkAttack = Animator.StringToHash("WalkAttack");

    public readonly static int Action = Animator.StringToHash("Action");

    public readonly static int Disappear3Stars = Animator.StringToHash("Disappear3Stars");

    // BOSS
    public readonly static int Rocket = Animator.StringToHash("Rocket");
    /// <summary>
    /// The boss ids use the same hashing rules as the ids above.
    /// </summary>
    public readonly static int DropBomb = Animator.StringToHash("DropBomb");
    public readonly static int Autogun = Animator.StringToHash("Autogun");

    public readonly static int SmashDown = Animator.StringToHash("SmashDown");
    public readonly static int BeginSmashDown = Animator.StringToHash("BeginSmashDown");

    public readonly static int Phase = Animator.StringToHash("Phase");

    public readonly static int Begin = Animator.StringToHash("Begin");
    public readonly static int Focus = Animator.StringToHash("Focus");
    public readonly static int LockOn = Animator.StringToHash("LockOn");

    public readonly static int Slide = Animator.StringToHash("Slide");
    /// <summary>
    /// The fields are named CrawAttackPrepare and CrawAttack, but the hashed strings are
    /// "CrawlAttackPrepare" and "CrawlAttack". Those are the names the Animator must contain.
    /// </summary>
    public readonly static int CrawAttackPrepare = Animator.StringToHash("CrawlAttackPrepare");
    public readonly static int CrawAttack = Animator.StringToHash("CrawlAttack");
    public readonly static int Crazy = Animator.StringToHash("Crazy");

    public readonly static int Special = Animator.StringToHash("Special");

    public readonly static int Unlock = Animator.StringToHash("Unlock");
    public readonly static int Upgrade = Animator.StringToHash("Upgrade");
    /// <summary>
    /// A new id needs a new field here with the exact Animator name. Two fields hashing the same
    /// string would get the same id.
    /// </summary>
    public readonly static int LevelUp = Animator.StringToHash("LevelUp");
}

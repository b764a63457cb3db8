/*
 * A serializable set of 27 sprite references for one costume, assigned in the Inspector and read
 * through getters. Nothing here checks, picks among or combines the sprites, so a field left
 * unassigned reads as null. The numbered fields are variants of one part.
 */
using System;
using UnityEngine;

/// <summary>
/// Sprites of one costume. A missing Hat means the costume shows the hair instead.
/// </summary>
[Serializable]
public class PlayerSkinData
{
    /// <summary>
    /// Null when not assigned, which the class summary treats as showing hair.
    /// </summary>
    [SerializeField] private Sprite _hat;
    /// <summary>
    /// Eye1..Eye4 and Mouth1..Mouth4 are four variants each; this class holds them all and does not
    /// choose among them.
    /// </summary>
    [SerializeField] private Sprite _eye1;
    [SerializeField] private Sprite _eye2;
    [SerializeField] private Sprite _eye3;
    [SerializeField] private Sprite _eye4;
    [SerializeField] private Sprite _face;
    [SerializeField] private Sprite _mouth1;
    [SerializeField] private Sprite _mouth2;
    [SerializeField] private Sprite _mouth3;
    [SerializeField] private Sprite _mouth4;
    /// <summary>
    /// Limb parts come in separate left and right fields, from shoulder down to hand.
    /// </summary>
    [SerializeField] private Sprite _shoulderL;
    [SerializeField] private Sprite _shoulderR;
    [SerializeField] private Sprite _armL;
    [SerializeField] private Sprite _armR;
    [SerializeField] private Sprite _handL;
    [SerializeField] private Sprite _handR;
    /// <summary>
    /// Seven body variants, Body1..Body7, with no order or meaning given here.
    /// </summary>
    [SerializeField] private Sprite _body1;
    [SerializeField] private Sprite _body2;
    [SerializeField] private Sprite _body3;
    [SerializeField] private Sprite _body4;
    [SerializeField] private Sprite _body5;
    [SerializeField] private Sprite _body6;
    [SerializeField] private Sprite _body7;
    /// <summary>
    /// Thigh and leg sprites also come in left and right pairs.
    /// </summary>
    [SerializeField] private Sprite _thighL;
    [SerializeField] private Sprite _thighR;
    [SerializeField] private Sprite _legL;
    [SerializeField] private Sprite _legR;

    /// <summary>
    /// Getters only: nothing in this class assigns the fields, and no other code can assign them,
    /// so sprites come from serialized data.
    /// </summary>
    public Sprite Hat { get { return _hat; } }
    public Sprite Eye1 { get { return _eye1; } }
    public Sprite Eye2 { get { return _eye2; } }
    public Sprite Eye3 { get { return _eye3; } }
    public Sprite Eye4 { get { return _eye4; } }
    public Sprite Face { get { return _face; } }
    public Sprite Mouth1 { get { return _mouth1; } }
    public Sprite Mouth2 { get { return _mouth2; } }
    public Sprite Mouth3 { get { return _mouth3; } }
    public Sprite Mouth4 { get { return _mouth4; } }
    public Sprite ShoulderL { get { return _shoulderL; } }
    public Sprite ShoulderR { get { return _shoulderR; } }
    public Sprite ArmL { get { return _armL; } }
    public Sprite ArmR { get { return _armR; } }
    public Sprite HandL { get { return _handL; } }
    public Sprite HandR { get { return _handR; } }
    public Sprite Body1 { get { return _body1; } }
    public Sprite Body2 { get { return _body2; } }
    public Sprite Body3 { get { return _body3; } }
    public Sprite Body4 { get { return _body4; } }
    public Sprite Body5 { get { return _body5; } }
    public Sprite Body6 { get { return _body6; } }
    public Sprite Body7 { get { return _body7; } }
    public Sprite ThighL { get { return _thighL; } }
    public Sprite ThighR { get { return _thighR; } }
    public Sprite LegL { get { return _legL; } }
    public Sprite LegR { get { return _legR; } }
}

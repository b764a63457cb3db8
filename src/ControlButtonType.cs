/// <summary>
/// None is 0 and means no button; Nothing is the same value. SpriteFactory.GetControlButton reads
/// sprite (int)type - 1, so Left is the first sprite.
/// </summary>
public enum ControlButtonType
{
    None,
    Nothing = None,
    Left,
    Right,
    Attack,
    Jump,
    Skill,
    Shooting
}

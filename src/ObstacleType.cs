/// <summary>
/// Eleven obstacle kinds; Spike, Water and Laser each have three numbered variants.
/// </summary>
public enum ObstacleType
{
    Spike,
    Spike2,
    Spike3,
    Water,
    Water2,
    Water3,
    Laser,
    Laser2,
    Laser3,
    Blade,
    Gear
}

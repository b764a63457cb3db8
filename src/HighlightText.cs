/// <summary>
/// Four highlight texts, with implicit values 0 to 3 in declared order.
/// </summary>
public enum HighlightText
{
    Fight,
    FinalWave,
    SecretArea,
    StageClear
}

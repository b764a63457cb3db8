/// <summary>
/// Lists four gorilla actions; implicit values run 0 to 3 in order.
/// </summary>
public enum GorillaAction
{
    ChangePosition,
    SummonMinion,
    SummonRock,
    ThrowBoomerang
}

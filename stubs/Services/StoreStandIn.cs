// Stands in for a paying customer at the store behind Unity IAP: only a test's call lets one purchase succeed.
/// <summary>
/// Stand-in-only test hook for the billing stand-in.
/// </summary>
public static class StoreStandIn
{
    private static bool _approveNext;

    /// <summary>
    /// Lets the next InitiatePurchase succeed: the listener's ProcessPurchase gets that product
    /// (on the next frame). Later purchases fail again.
    /// </summary>
    public static void ApproveNextPurchase()
    {
        _approveNext = true;
    }

    internal static bool TakeApproval()
    {
        bool approved = _approveNext;
        _approveNext = false;
        return approved;
    }
}

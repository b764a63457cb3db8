public interface ICollectable
{
    /// <summary>
    /// Returns true when the item was collected by this call.
    /// </summary>
    bool Collect();
}

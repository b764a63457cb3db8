using System.Collections.Generic;

/// <summary>
/// The platforms reachable from one platform by the jump identified by Id.
/// </summary>
public class ColliderTree
{
    private static readonly ColliderNode[] Empty = new ColliderNode[0];

    /// <summary>
    /// A null list gives no nodes.
    /// </summary>
    public ColliderTree(int id, List<ColliderNode> nodes)
    {
        Id = id;
        Nodes = nodes != null ? nodes.ToArray() : Empty;
    }

    public int Id { get; private set; }

    public ColliderNode[] Nodes { get; private set; }
}

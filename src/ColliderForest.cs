using System.Collections.Generic;

/// <summary>
/// The trees built for one platform, one per jump id.
/// </summary>
public class ColliderForest
{
    private readonly Dictionary<int, ColliderTree> _trees = new Dictionary<int, ColliderTree>();

    /// <summary>
    /// Replaces a tree with the same id.
    /// </summary>
    public void AddTree(ColliderTree tree)
    {
        _trees[tree.Id] = tree;
    }

    /// <summary>
    /// Null when no tree has that id.
    /// </summary>
    public ColliderTree GetTree(int id)
    {
        ColliderTree tree;
        return _trees.TryGetValue(id, out tree) ? tree : null;
    }
}

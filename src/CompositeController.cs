/*
 * Forwards each save, load, default and cloud step to a fixed list of member controllers, in
 * constructor order. Serialize joins the members' strings with commas, while the other calls reach
 * each member in turn. When SyncFunc is set, SyncCloud runs only that delegate.
 */
using System;
using System.Text;

/// <summary>
/// Groups fields that move together between the local and cloud copies. Without a SyncFunc each
/// member merges by its own rule.
/// </summary>
public class CompositeController : PropertyController
{
    private readonly PropertyController[] _controllers;

    public CompositeController(params PropertyController[] controllers)
    {
        // The params array is kept as passed. With no members, Serialize returns an empty string
        // and both bool methods return false.
        _controllers = controllers;
    }

    /// <summary>
    /// The group's merge; returns true when it changed local data.
    /// </summary>
    public Func<bool> SyncFunc { get; set; }

    public override string Serialize()
    {
        var builder = new StringBuilder();
        for (int i = 0; i < _controllers.Length; i++)
        {
            // A comma goes only between entries, so members giving "a" and "b=1" produce "a,b=1".
            if (i > 0)
                builder.Append(',');
            builder.Append(_controllers[i].Serialize());
        }
        return builder.ToString();
    }

    public override void Deserialize(KeyValueList keyValues)
    {
        foreach (PropertyController controller in _controllers)
            controller.Deserialize(keyValues);
    }

    public override void SetDefault()
    {
        foreach (PropertyController controller in _controllers)
            controller.SetDefault();
    }

    public override void ReadCloud()
    {
        foreach (PropertyController controller in _controllers)
            controller.ReadCloud();
    }

    public override void WriteCloud()
    {
        foreach (PropertyController controller in _controllers)
            controller.WriteCloud();
    }

    public override bool WriteCloud2()
    {
        bool changed = false;
        foreach (PropertyController controller in _controllers)
        {
            // The call comes before the flag, so every member writes even after an earlier one
            // reports a change.
            if (controller.WriteCloud2())
                changed = true;
        }
        return changed;
    }

    public override bool SyncCloud()
    {
        // The members' own SyncCloud is then never called, so the delegate must merge them itself.
        if (SyncFunc != null)
            return SyncFunc();

        bool changed = false;
        foreach (PropertyController controller in _controllers)
        {
            // As in WriteCloud2, every member syncs with no short-circuit.
            if (controller.SyncCloud())
                changed = true;
        }
        return changed;
    }
}

/*
 * Mana pickup that reports the Mana type and its Value through ICollectable. Collecting it
 * destroys the GameObject inside a profiler sample and always returns true.
 */
using UnityEngine;

public class Mana : Item, ICollectable
{
	public override ItemType Type
	{
		get { return ItemType.Mana; }
	}

	// Start is called before the first frame update
	protected override void OnStart()
	{
		base.OnStart();
	}

	public ItemType GetItemType()
	{
		return ItemType.Mana;
	}

	public int GetValue()
	{
		return this.Value;
	}
	public bool Collect()
	{
		UnityEngine.Profiling.Profiler.BeginSample(nameof(Mana) + "." + nameof(Collect));
		Destroy(this.gameObject);
		UnityEngine.Profiling.Profiler.EndSample();
		return true;
	}
}

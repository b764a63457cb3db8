/*
 * Blocks collisions from one horizontal side only: it is collidable on the left or right when
 * Direction matches that side, never on top or bottom, and the default None blocks nothing.
 */
using UnityEngine;
using Cydavia.Entity.PC;

public class PlayerBlocker : MonoBehaviour, ICollidable
{
	HDirection _direction = HDirection.None;

	public HDirection Direction {
		get { return _direction; }
		set { _direction = value; }
	}

	#region ICollidable implementation

	bool ICollidable.IsCollidableLeft ()
	{
		return _direction == HDirection.Left;
	}

	bool ICollidable.IsCollidableTop ()
	{
		return false;
	}

	bool ICollidable.IsCollidableRight ()
	{
		return _direction == HDirection.Right;
	}

	bool ICollidable.IsCollidableBottom ()
	{
		return false;
	}

	#endregion
}

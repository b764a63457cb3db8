/*
 * Implements ICollisionListener with empty methods, so handlers can call it without checks;
 * CollisionHandler uses it when given no listener.
 */
using UnityEngine;

public class NullCollisionListener : ICollisionListener
{
	private static NullCollisionListener _instance;

	/// <summary>
	/// Created on first access and shared afterwards; creation is not locked.
	/// </summary>
	public static NullCollisionListener Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new NullCollisionListener();
			}
			return _instance;
		}
	}

	public void OnEnterTop(Collider2D col)
	{
	}

	public void OnEnterBottom(Collider2D col)
	{
	}

	public void OnEnterRight(Collider2D col)
	{
	}

	public void OnEnterLeft(Collider2D col)
	{
	}

	public void OnExitBottom(Collider2D col)
	{
	}

	public void OnExitTop(Collider2D col)
	{
	}

	public void OnExitRight(Collider2D col)
	{
	}

	public void OnExitLeft(Collider2D col)
	{
	}
}

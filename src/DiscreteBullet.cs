/*
 * Inspector list of timed bullet positions that DiscreteBulletController fires in sequence.
 */
using UnityEngine;

public class DiscreteBullet : MonoBehaviour 
{
	[SerializeField, Element("Bullet")] private DiscreteBulletData[] _bullets;

	public DiscreteBulletData[] Bullets
	{
		get { return _bullets; }
	}
}

/*
 * Shop offer visual effects: each frame the flare is hidden while any popup is open, and on
 * request the Animator is removed and every listed effect object is destroyed.
 */
using UnityEngine;

public class ShopOfferEffects : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _effects;
	[SerializeField]
	private GameObject	_flare;
	
	//////////////////////////////////////////////////////////////////////
	// Implementation
	//////////////////////////////////////////////////////////////////////

	// Destroy all components what have reference of overhaul effects
	public void DestroyAllEffect()
	{
		// Animator holds away many bundles
		if (gameObject.GetComponent<Animator>() != null)
		{
			gameObject.RemoveComponent<Animator>();
		}
		
		for (var j = 0; j < _effects.Length; ++j)
		{
			Destroy(_effects[j]);
		}
	}

	private void Update()
	{
		// With no flare assigned there is nothing to toggle.
		if (_flare == null)
		{
			return;
		}

		if (PopupBehaviour.PopupCount > 0)
		{
			_flare.SetActive(false);
		}
		else
		{
			_flare.SetActive(true);
		}
	}
}

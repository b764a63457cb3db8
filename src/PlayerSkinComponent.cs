/*
 * Swaps sprites on a player rig to match skin data. Hat and shirt indices select entries in
 * PlayerConfig's SkinConfig.SkinDatas, and a GunData supplies gun sprites by position. Hat and
 * shirt remember the last index they applied and skip a repeat call, while the gun skin is
 * reapplied on every call.
 */
using UnityEngine;

public class PlayerSkinComponent : MonoBehaviour
{
	public void ApplyHatSkin(int hatIndex)
	{
		// The stored index starts at -1, so the first call applies the skin even for index 0.
		if (hatIndex == this._hatIndex)
		{
			return;
		}
		this._hatIndex = hatIndex;
		PlayerSkinData playerSkinData = SingletonScriptableObject<PlayerConfig>.Instance.SkinConfig.SkinDatas[hatIndex];
		this._hat.sprite = playerSkinData.Hat;
		// A skin with no hat sprite hides the hat renderer and shows the hair object instead; a
		// skin with a hat hides the hair.
		this._hat.gameObject.SetActive(playerSkinData.Hat != null);
		this._hair.SetActive(playerSkinData.Hat == null);
	}

	public void ApplyShirtSkin(int shirtIndex)
	{
		if (shirtIndex == this._shirtIndex)
		{
			return;
		}
		this._shirtIndex = shirtIndex;
		// The shirt index reads the face, eyes, mouths, limbs and body sprites from the same
		// SkinDatas list that hats use.
		PlayerSkinData playerSkinData = SingletonScriptableObject<PlayerConfig>.Instance.SkinConfig.SkinDatas[shirtIndex];
		this._eye1.sprite = playerSkinData.Eye1;
		this._eye2.sprite = playerSkinData.Eye2;
		this._eye3.sprite = playerSkinData.Eye3;
		this._eye4.sprite = playerSkinData.Eye4;
		this._mouth1.sprite = playerSkinData.Mouth1;
		this._mouth2.sprite = playerSkinData.Mouth2;
		this._mouth3.sprite = playerSkinData.Mouth3;
		this._mouth4.sprite = playerSkinData.Mouth4;
		this._face.sprite = playerSkinData.Face;
		this._shoulderL.sprite = playerSkinData.ShoulderL;
		this._shoulderR.sprite = playerSkinData.ShoulderR;
		this._armL.sprite = playerSkinData.ArmL;
		this._armR.sprite = playerSkinData.ArmR;
		this._handL.sprite = playerSkinData.HandL;
		this._handR.sprite = playerSkinData.HandR;
		this._body1.sprite = playerSkinData.Body1;
		this._body2.sprite = playerSkinData.Body2;
		this._body3.sprite = playerSkinData.Body3;
		this._body4.sprite = playerSkinData.Body4;
		this._body5.sprite = playerSkinData.Body5;
		this._body6.sprite = playerSkinData.Body6;
		this._body7.sprite = playerSkinData.Body7;
		this._thighL.sprite = playerSkinData.ThighL;
		this._thighR.sprite = playerSkinData.ThighR;
		this._legL.sprite = playerSkinData.LegL;
		this._legR.sprite = playerSkinData.LegR;
	}

	public void ApplyGunSkin(GunData config)
	{
		// Copies sprites by position, so config.SkinSprites needs at least as many entries as
		// _gunSkinRefs or indexing throws.
		for (int i = 0; i < this._gunSkinRefs.Length; i++)
		{
			this._gunSkinRefs[i].sprite = config.SkinSprites[i];
		}
	}

	/// <summary>
	/// Shown in place of the hat whenever the applied skin has no hat sprite.
	/// </summary>
	[SerializeField]
	[Header("Costume Skin")]
	private GameObject _hair;

	[SerializeField]
	private SpriteRenderer _hat;

	[SerializeField]
	private SpriteRenderer _eye1;

	[SerializeField]
	private SpriteRenderer _eye2;

	[SerializeField]
	private SpriteRenderer _eye3;

	[SerializeField]
	private SpriteRenderer _eye4;

	[SerializeField]
	private SpriteRenderer _face;

	[SerializeField]
	private SpriteRenderer _mouth1;

	[SerializeField]
	private SpriteRenderer _mouth2;

	[SerializeField]
	private SpriteRenderer _mouth3;

	[SerializeField]
	private SpriteRenderer _mouth4;

	[SerializeField]
	private SpriteRenderer _shoulderL;

	[SerializeField]
	private SpriteRenderer _shoulderR;

	[SerializeField]
	private SpriteRenderer _armL;

	[SerializeField]
	private SpriteRenderer _armR;

	[SerializeField]
	private SpriteRenderer _handL;

	[SerializeField]
	private SpriteRenderer _handR;

	[SerializeField]
	private SpriteRenderer _body1;

	[SerializeField]
	private SpriteRenderer _body2;

	[SerializeField]
	private SpriteRenderer _body3;

	[SerializeField]
	private SpriteRenderer _body4;

	[SerializeField]
	private SpriteRenderer _body5;

	[SerializeField]
	private SpriteRenderer _body6;

	[SerializeField]
	private SpriteRenderer _body7;

	[SerializeField]
	private SpriteRenderer _thighL;

	[SerializeField]
	private SpriteRenderer _thighR;

	[SerializeField]
	private SpriteRenderer _legL;

	[SerializeField]
	private SpriteRenderer _legR;

	/// <summary>
	/// Four slots by default, filled in order from GunData.SkinSprites.
	/// </summary>
	[SerializeField]
	[Header("Gun Skin")]
	private SpriteRenderer[] _gunSkinRefs = new SpriteRenderer[4];

	/// <summary>
	/// A value of -1 means no skin has been applied yet.
	/// </summary>
	private int _hatIndex = -1;

	private int _shirtIndex = -1;
}

using System;
using UnityEngine;

/*
 * How to add new Permanent item
 * 1. Add new item  in Enum in define.cs
 * 2. Modify each extension method in this file
 *  - GetValue
 *  - SetValue
 *  - GetTitle
 *  - GetContent
 * 3. Set text in EN language file (excel)
 * 4. Add new sprite into atlas (excel)
 * 5. Add corresponding entry in spreadsheet (server side)
 */
public static class PermanentHelper
{
	//////////////////////////////////////////////////////////////////////
	// Properties
	//////////////////////////////////////////////////////////////////////

	/*
	 * Simple getter to retrieve total number of permanent item
	 */
	public static int	NumPermanent
	{
		get
		{
			//									NONE is not process as valid option
			if (_numPermanent < 0) _numPermanent = Enum.GetValues(typeof(Permanent)).Length - 1;

			return _numPermanent;
		}
	}

	//////////////////////////////////////////////////////////////////////
	// Extension methods
	//////////////////////////////////////////////////////////////////////

	public static bool	GetValue(this Permanent permanent)
	{
		switch (permanent)
		{
		case Permanent.DoubleCoinEndGame:
			return GamePrefs.DoubleCoin;
		case Permanent.RemoveEnforcedAds:
			return GamePrefs.NoEnforcedAds;
		case Permanent.RemoveAdsChest:
			return GamePrefs.NoVideoAdsChest;
		case Permanent.FreeContinueCheckpoint:
			return GamePrefs.FreeContinue;
		}

		// Values not listed here, including NONE, read as not owned.
		return false;
	}

	public static void	SetValue(this Permanent permanent, bool value)
	{
		switch (permanent)
		{
		case Permanent.DoubleCoinEndGame:
			GamePrefs.DoubleCoin	 = value;
			break;
		case Permanent.RemoveEnforcedAds:
			GamePrefs.NoEnforcedAds	 = value;
			break;
		case Permanent.RemoveAdsChest:
			GamePrefs.NoVideoAdsChest	 = value;
			break;
		case Permanent.FreeContinueCheckpoint:
			GamePrefs.FreeContinue	 = value;
			break;
		}
	}

	public static string	GetTitle(this Permanent permanent)
	{
		switch (permanent)
		{
		case Permanent.DoubleCoinEndGame:
			return Configs.TextInspectDoubleCoinTitle;
		case Permanent.RemoveEnforcedAds:
			return Configs.TextInspectRemoveEnforceAdsTitle;
		case Permanent.RemoveAdsChest:
			return Configs.TextInspectRemoveAdsChestTitle;
		case Permanent.FreeContinueCheckpoint:
			return Configs.TextInspectFreeCheckpointTitle;
		}

		return string.Empty;
	}

	public static string	GetContent(this Permanent permanent)
	{
		switch (permanent)
		{
		case Permanent.DoubleCoinEndGame:
			return Configs.TextInspectDoubleCoinContent;
		case Permanent.RemoveEnforcedAds:
			return Configs.TextInspectRemoveEnforceAdsContent;
		case Permanent.RemoveAdsChest:
			return Configs.TextInspectRemoveAdsChestContent;
		case Permanent.FreeContinueCheckpoint:
			return Configs.TextInspectFreeCheckpointContent;
		}

		return string.Empty;
	}

	// Use with offer to converse value into Permanent field
	public static int	GetPermanentIndex(string strType)
	{
		// Maps a name to its enum index by string comparison. Example: "RemoveAdsChest" returns
		// that member's value. An unknown name returns -1.
		for (var i = 0; i < NumPermanent; ++i)
		{
			if (strType == ((Permanent)i).ToString())
			{
				return i;
			}
		}

		return -1;
	}

	//////////////////////////////////////////////////////////////////////
	// Data
	//////////////////////////////////////////////////////////////////////

	private static	int	_numPermanent	= -1;
}

using UnityEngine;

/// <summary>
/// The saved mid-stage checkpoint: where it is, who plays, the stars and the player's state there,
/// and what the player already paid for continuing from it. Saved as one KeyValueList string
/// (GamePrefs.CheckpoinJson).
/// </summary>
public class CheckpointData
{
    private const string KeyZone = "z";
    private const string KeyStage = "s";
    private const string KeyPlayer = "p";
    private const string KeyCheckpoint = "c";
    private const string KeyStar = "st";
    private const string KeyDieTime = "d";
    private const string KeyPurchased = "pu";
    private const string KeyCheckpointAds = "ad";
    private const string KeyWatchAdsGem = "wg";
    private const string KeyBoosterDamage = "bd";
    private const string KeyShield = "sh";
    private const string KeyExtraMana = "em";
    private const string KeyHp = "hp";
    private const string KeyTotalHp = "thp";
    private const string KeyMana = "mp";
    private const string KeyTotalMana = "tmp";
    private const string KeyAmmo = "am";
    private const string KeyTotalAmmo = "tam";

    private int _hp;
    private int _totalHp;
    private int _mana;
    private int _totalMana;
    private int _ammo;
    private int _totalAmmo;

    public CheckpointData()
    {
        Zone = -1;
        Stage = -1;
        ShieldCount = -1;
        ExtraManaCount = -1;
    }

    public CheckpointData(int zone, int stage, int checkpointIndex, int checkpointStar, int hp, int totalHp,
        int mana, int totalMana, int ammo, int totalAmmo, bool boosterDamage, int shieldCount, int extraManaCount,
        PlayerType playerType)
    {
        Zone = zone;
        Stage = stage;
        CheckpointIndex = checkpointIndex;
        CheckpointStar = checkpointStar;
        _hp = hp;
        _totalHp = totalHp;
        _mana = mana;
        _totalMana = totalMana;
        _ammo = ammo;
        _totalAmmo = totalAmmo;
        BoosterDamage = boosterDamage;
        ShieldCount = shieldCount;
        ExtraManaCount = extraManaCount;
        PlayerIndex = (int)playerType;
    }

    /// <summary>
    /// -1 when there is no checkpoint.
    /// </summary>
    public int Zone { get; private set; }

    /// <summary>
    /// -1 when there is no checkpoint.
    /// </summary>
    public int Stage { get; private set; }

    public int PlayerIndex { get; set; }

    public PlayerType PlayerType
    {
        get { return (PlayerType)PlayerIndex; }
    }

    /// <summary>
    /// The 1-based id of the area whose checkpoint was reached.
    /// </summary>
    public int CheckpointIndex { get; private set; }

    /// <summary>
    /// StarFlag bits collected when the checkpoint was reached.
    /// </summary>
    public int CheckpointStar { get; private set; }

    /// <summary>
    /// Deaths since the checkpoint was reached that were not revived; the continue price grows with it.
    /// </summary>
    public int DieTime { get; set; }

    /// <summary>
    /// The current continue was paid (or revived), so continuing is free.
    /// </summary>
    public bool Purchased { get; set; }

    /// <summary>
    /// A video ad was already watched to continue from this checkpoint.
    /// </summary>
    public bool CheckpointAds { get; set; }

    /// <summary>
    /// The in-stage shop's gem video was already given for this checkpoint.
    /// </summary>
    public bool WatchAdsGem { get; set; }

    public bool BoosterDamage { get; set; }

    /// <summary>
    /// -1 when the shield booster was off.
    /// </summary>
    public int ShieldCount { get; set; }

    /// <summary>
    /// -1 when the mana booster was off.
    /// </summary>
    public int ExtraManaCount { get; set; }

    /// <summary>
    /// The saved hp in proportion to the player's current total (which may have grown since).
    /// </summary>
    public int GetHP(int totalHp)
    {
        return Scale(_hp, _totalHp, totalHp, 1);
    }

    public int GetMana(int totalMana)
    {
        return Scale(_mana, _totalMana, totalMana, 0);
    }

    public int GetAmmo(int totalAmmo)
    {
        return Scale(_ammo, _totalAmmo, totalAmmo, 0);
    }

    public string Serialize()
    {
        var keyValues = new KeyValueList();
        keyValues.SetInt(KeyZone, Zone);
        keyValues.SetInt(KeyStage, Stage);
        keyValues.SetInt(KeyPlayer, PlayerIndex);
        keyValues.SetInt(KeyCheckpoint, CheckpointIndex);
        keyValues.SetInt(KeyStar, CheckpointStar);
        keyValues.SetInt(KeyDieTime, DieTime);
        keyValues.SetBool(KeyPurchased, Purchased);
        keyValues.SetBool(KeyCheckpointAds, CheckpointAds);
        keyValues.SetBool(KeyWatchAdsGem, WatchAdsGem);
        keyValues.SetBool(KeyBoosterDamage, BoosterDamage);
        keyValues.SetInt(KeyShield, ShieldCount);
        keyValues.SetInt(KeyExtraMana, ExtraManaCount);
        keyValues.SetInt(KeyHp, _hp);
        keyValues.SetInt(KeyTotalHp, _totalHp);
        keyValues.SetInt(KeyMana, _mana);
        keyValues.SetInt(KeyTotalMana, _totalMana);
        keyValues.SetInt(KeyAmmo, _ammo);
        keyValues.SetInt(KeyTotalAmmo, _totalAmmo);
        return keyValues.Serialize();
    }

    /// <summary>
    /// An empty string gives "no checkpoint" (Zone and Stage -1).
    /// </summary>
    public static CheckpointData Deserialize(string json)
    {
        var data = new CheckpointData();
        if (string.IsNullOrEmpty(json))
            return data;

        KeyValueList keyValues = JsonHelper.GetKeyValues(json);
        data.Zone = keyValues.GetInt(KeyZone, -1);
        data.Stage = keyValues.GetInt(KeyStage, -1);
        data.PlayerIndex = keyValues.GetInt(KeyPlayer, 0);
        data.CheckpointIndex = keyValues.GetInt(KeyCheckpoint, 0);
        data.CheckpointStar = keyValues.GetInt(KeyStar, 0);
        data.DieTime = keyValues.GetInt(KeyDieTime, 0);
        data.Purchased = keyValues.GetBool(KeyPurchased, false);
        data.CheckpointAds = keyValues.GetBool(KeyCheckpointAds, false);
        data.WatchAdsGem = keyValues.GetBool(KeyWatchAdsGem, false);
        data.BoosterDamage = keyValues.GetBool(KeyBoosterDamage, false);
        data.ShieldCount = keyValues.GetInt(KeyShield, -1);
        data.ExtraManaCount = keyValues.GetInt(KeyExtraMana, -1);
        data._hp = keyValues.GetInt(KeyHp, 0);
        data._totalHp = keyValues.GetInt(KeyTotalHp, 0);
        data._mana = keyValues.GetInt(KeyMana, 0);
        data._totalMana = keyValues.GetInt(KeyTotalMana, 0);
        data._ammo = keyValues.GetInt(KeyAmmo, 0);
        data._totalAmmo = keyValues.GetInt(KeyTotalAmmo, 0);
        return data;
    }

    /// <summary>
    /// value/savedTotal of the new total, rounded, at least min (when value was above 0) and at
    /// most the new total. A saved total of 0 gives the full new total.
    /// </summary>
    private static int Scale(int value, int savedTotal, int total, int min)
    {
        if (savedTotal <= 0)
            return total;

        int scaled = Mathf.RoundToInt(value * (float)total / savedTotal);
        if (value > 0 && scaled < min)
            scaled = min;
        return Mathf.Clamp(scaled, 0, total);
    }
}

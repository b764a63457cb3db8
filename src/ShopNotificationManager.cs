/*
 * Holds shop notification counts in three tiers, plus whether character index 0 is selected.
 * Update recomputes all three counts and broadcasts ShopNotificationUpdated; the other update
 * methods recompute part of the state and broadcast the same event.
 */
using System;
using UnityEngine;

public static class ShopNotificationManager {
    static int _numNotificationLow = 0, _numNotificationNormal, _numNotificationHigh;
    static bool _isAlex;

    public static bool IsAlex {
        get {
            return _isAlex;
        }
    }

    public static int NumNotificationLow {
        get {
            return _numNotificationLow;
        }
    }

    public static int NumNotificationNormal {
        get {
            return _numNotificationNormal;
        }
    }

    public static int NumNotificationHigh {
        get {
            return _numNotificationHigh;
        }
    }

    public static void Update() {
        _numNotificationLow = CheckNotificationLow();
        _numNotificationHigh = CheckNotificationHigh();
        _numNotificationNormal = CheckNotificationNormal();

        Messenger.Broadcast(EventID.ShopNotificationUpdated);
    }

    public static void UpdateNotificationNormal() {
        _numNotificationNormal = CheckNotificationNormal();
        Messenger.Broadcast(EventID.ShopNotificationUpdated);
    }

    public static void UpdateCharacter(int characterIndex) {
        _isAlex = (characterIndex == 0);
        Messenger.Broadcast(EventID.ShopNotificationUpdated);
    }

    static int CheckNotificationLow() {
        int count = 0;

        // Time elapsed since the stored daily reward time; if none is stored,
        // Configs.DailyRewardTime seconds are used instead.
        var deltaTime = GamePrefs.DailyRewardTime == null ? 
            TimeSpan.FromSeconds(Configs.DailyRewardTime) : 
            DateTime.Now.Subtract(GamePrefs.DailyRewardTime.Value);
        var timeLeft = TimeSpan.FromSeconds(SingletonScriptableObject<ShopConfig>.Instance.MiscConfig.DailyRewardSec)
            .Subtract(deltaTime);
        // Rounded to whole seconds, so 0.4 seconds left rounds to 0 and already counts as ready.
        timeLeft = TimeSpan.FromSeconds(Mathf.Round((float) timeLeft.TotalSeconds));

        if (timeLeft.TotalSeconds <= 0) {
            count++;
        }

        // A negative OfferState adds one Low notification.
        if (GamePrefs.OfferState < 0) {
            count++;
        }

        return count;
    }

    static int CheckNotificationNormal()
    {
        int count = 0;
        // Covers skill indexes 0 to TotalSkill - 2, skips skills whose level is negative, and
        // counts each remaining skill whose upgrade has not been notified.
        for (int i = 0; i < Configs.TotalSkill - 1; i++) {
            var type = (SkillType) i;
            if (type.GetLevel() < 0) {
                continue;
            }

            if (!type.UpgradeableNotified()) {
                count++;
            }
        }

        return count;
    }

    static int CheckNotificationHigh()
    {
        int count = 0;
        // Counts every skill in the same index range whose unlock has not been shown, with no
        // level check.
        for (int i = 0; i < Configs.TotalSkill - 1; i++) {
            var type = (SkillType) i;
            
            if (!type.UnlockNewShowed()) {
                count++;
            }
        }
        
        return count;
    }
}

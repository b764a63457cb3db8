/*
 * Maps player type names to enum indices and caches the number of PlayerType values.
 */
using System;

public static class PlayerTypeHelper
{
    public static int GetPlayerTypeIndex(string strType)
    {
        for (int i = 0; i < Enum.GetValues(typeof(PlayerType)).Length; i++)
        {
            // Casting the loop index assumes the values run 0 to n-1; a name with no match returns
            // -1.
            var type = (PlayerType)i;
            if (strType == type.ToString())
            {
                return i;
            }
        }
        return -1;
    }

    public static int TotalPlayer
    {
        get
        {
            // A value of -1 means the count has not been computed yet.
            if (_totalPlayer < 0)
            {
                _totalPlayer = Enum.GetValues(typeof(PlayerType)).Length;
            }
            return _totalPlayer;
        }
    }

    private static int _totalPlayer = -1;
}

/*
 * Counts the Booster enum's values, excluding one for None, and computes it only on the first
 * read.
 */
using System;

public static class BoosterHelper
{
    private static int _numBooster = -1;
    
    public static int NumBooster
    {
        get
        {
            if (_numBooster < 0)
            {
                _numBooster = Enum.GetValues(typeof(Booster)).Length - 1; //Remove None
            }
            return _numBooster;
        }
    }
}

/*
 * Maps word-battle levels to cumulative experience thresholds from a ten-entry table, and maps
 * experience back to a level.
 */
using System;
using System.Linq;

public class GlobalData
{
    private static int[] WordBattleLevelExpTable = new[]{0, 30, 100, 250, 500, 750, 1000, 1300, 1650, 2000};

    public static int WordBattleLevelToExp(int level)
    {
        if (level < 1)
        {
            return 0;
        }

        if (level > WordBattleLevelExpTable.Length)
        {
            return WordBattleLevelExpTable[WordBattleLevelExpTable.Length-1];
        }

        return WordBattleLevelExpTable[level-1];
    }

    public static int WordBattleExpToLevel(int totalexp)
    {
        // Returns the last level whose threshold totalexp reaches. For example, 120 passes 0, 30
        // and 100 but not 250, so at l = 4 it returns 3. A total of 2000 or more yields 10, and
        // negative input returns 0.
        for(int l=1;l<=GlobalData.WordBattleMaxLevel();l++)
        {
            if (totalexp < GlobalData.WordBattleLevelToExp(l))
            {
                return Math.Max(l-1, 0);                            
            }            
        }

        return GlobalData.WordBattleMaxLevel();
    }

    public static int WordBattleMaxLevel()
    {
        return WordBattleLevelExpTable.Length;
    }


}

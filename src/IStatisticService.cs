/*
 * Contract that maps an unlocked-endings count to a float percentage.
 */
using UnityEngine;

public interface IStatisticService
{

    float PlayersEndingsUnlockedPercentage(int endingsUnlocked);

}

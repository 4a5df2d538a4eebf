/*
 * Fakes the share of players with n endings as 100 × 0.96^n with ±0.5% jitter, clamped; n = 10
 * gives about 66.5.
 */
using System;
using RSG;
using Atto;
using UnityEngine;

public class SimulatedStatisticProvider : IStatisticService
{
    public float PlayersEndingsUnlockedPercentage(int endingsUnlocked)
    {
        return 100 * Mathf.Clamp01(Mathf.Pow(0.96f, endingsUnlocked) * (1 + (UnityEngine.Random.value - 0.5f) * .01f));
    }
}

/*
 * Builds a 0-100 meter from gauge hits. Reaching exactly 100 reports activation and restarts the
 * meter at zero.
 */
using System.Collections.Generic;
using UnityEngine;
public class DoubleEarnings : MonoBehaviour
{
    private static readonly Dictionary<GaugeHit, int> valuesForHitType = new Dictionary<GaugeHit, int>
    {
        {GaugeHit.Ok, 10},
        {GaugeHit.Good, 15},
        {GaugeHit.Perfect, 20},
        {GaugeHit.Insane, 25},
    };

    public int HitsPercentage { get;private set; }

    public bool AddHit(GaugeHit gaugeHitType)
    {
        // Example: 90 plus Perfect (20) is capped at 100, so AddHit returns true and the meter
        // goes back to 0. A hit type missing from the table throws KeyNotFoundException.
        HitsPercentage = Mathf.Min(100, Mathf.CeilToInt(HitsPercentage + valuesForHitType[gaugeHitType]));

        var activated = HitsPercentage == 100;
        if (activated)
            HitsPercentage = 0;

        return activated;
    }

    public void Reset() => HitsPercentage = 0;
}

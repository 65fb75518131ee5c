/*
 * Award completed once the game stat set's click counter reaches 10; the counter starts at 0 when
 * missing.
 */
using UnityEngine;

public class Click10TimesAward : Award
{
    public const int THRESHOLD = 10;
    public override bool IsComplete(Statistics statistics)
    {
        return statistics.GetStatSet("statset_game").GetStat<int>("stat_clicks").Value >= THRESHOLD;
    }

    /// <summary>
    /// Not clamped: 4 clicks give 0.4 and 15 clicks give 1.5.
    /// </summary>
    public override float Progress(Statistics statistics)
    {
        return statistics.GetStatSet("statset_game").GetStat<int>("stat_clicks").Value/10f;
    }
}

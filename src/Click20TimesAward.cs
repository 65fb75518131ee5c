/*
 * Award completed once the game stat set's click counter reaches 20; the counter starts at 0 when
 * missing.
 */
using UnityEngine;

public class Click20TimesAward : Award
{
    public const int THRESHOLD = 20;
    public override bool IsComplete(Statistics statistics)
    {
        return statistics.GetStatSet("statset_game").GetStat<int>("stat_clicks").Value >= THRESHOLD;
    }

    /// <summary>
    /// Not clamped: 5 clicks give 0.25 and 30 clicks give 1.5.
    /// </summary>
    public override float Progress(Statistics statistics)
    {
        return statistics.GetStatSet("statset_game").GetStat<int>("stat_clicks").Value/20f;
    }
}

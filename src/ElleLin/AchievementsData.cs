/*
 * Container of per-achievement saved data keyed by string, versioned for FullSerializer and
 * constructed with an empty dictionary.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace ElleLin
{
    [fsObject("AchievementsData_v1", new Type[0])]
	public class AchievementsData
	{
        public AchievementsData()
        {
            Achievements = new Dictionary<string, AchievementData>();
        }

        public Dictionary<string, AchievementData> Achievements { get; private set; }
	}
}

/*
 * Inspector-set description of one achievement (its id, level and image), kept in private
 * serialized fields and exposed read-only.
 */
using System;
using UnityEngine;

namespace ElleLin
{
    [Serializable]
	public class AchievementTemplate
    {
        [SerializeField]
        private string iD;
        public string ID { get { return iD; } }

        [SerializeField]
        private int level;

        public int Level { get { return level; } }

        [SerializeField]
        private Texture2D achievementImage;

        public Texture2D AchievementImage { get { return achievementImage; } }
    }
}

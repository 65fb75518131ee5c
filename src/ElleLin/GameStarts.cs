/*
 * A persisted counter of game starts that only grows one at a time through Increase.
 */
using FullSerializer;
using UnityEngine;

namespace ElleLin
{
    [fsObject("GameStarts_v1")]
    public class GameStarts
    {
        [SerializeField] private int count;

        public void Increase()
        {
            ++count;
        }

        public int Count
        {
            get { return count; }
        }
    }
}

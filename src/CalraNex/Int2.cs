using System;

namespace CalraNex
{
    /// <summary>
    /// The 2D Integer Logic-Implementation
    /// Seprated from Unity Logic, because of Threading-Concept.
    /// </summary>
    [Serializable]
    public struct Int2
    {
        /// <summary>
        /// The X-Value
        /// </summary>
        public int x;

        /// <summary>
        /// The Y-Value
        /// </summary>
        public int y;

        /// <summary>
        /// Constructor of Int2
        /// </summary>
        /// <param name="x">The X-Value</param>
        /// <param name="y">The Y-Value</param>
        public Int2(int x, int y) {
            // As a struct, assignment copies both fields, so changing a copy's x or y leaves the
            // original unchanged.
            this.x = x;
            this.y = y;
        }
    }
}

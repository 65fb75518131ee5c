/*
 * Shared blocking state: per-ID blocked flags, the registered components, and the mode used to
 * derive states for new IDs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
    public class BlockablesData
    {
        /// <summary>
        /// Starts false, so IDs seen before any exclusive block start unblocked.
        /// </summary>
        public bool IsBlockedExclusively;
        private Dictionary<string, bool> _blockableStates = new Dictionary<string, bool>();

        /// <summary>
        /// Starts true, so default-unblock IDs are exempt unless a caller turns this off.
        /// </summary>
        public bool UseDefaultUnblockSettings = true;
        private HashSet<IBlockable> _blockables = new HashSet<IBlockable>();
        private List<string> _blockableIDsThatGetUnblockedByDefault = new List<string>();

        public Dictionary<string, bool> BlockableStates { get { return _blockableStates; } }
        public HashSet<IBlockable> Blockables { get { return _blockables; } }
        public List<string> BlockableIDsThatGetUnblockedByDefault { get { return _blockableIDsThatGetUnblockedByDefault; } }

    }
}

/*
 * Keeps the blocked state of string IDs in the shared BlockablesData and pushes each change to
 * registered IBlockable components whose ID matches. Components register through SetIBlockable,
 * while view-model helpers register bare IDs. A new ID gets a state derived from the current mode:
 * it is blocked only while exclusive blocking is on and the default-unblock list does not exempt
 * it. BlockAllBut and ToggleBlockOfEverything rewrite every known ID and record the mode, so IDs
 * registered later follow the same rule. Editing the default-unblock list changes only later
 * derivations, not states already stored.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{

    public class BlockableService
    {
        private BlockablesData _blockData;

        #region Methods

        [Inject]
        private void Construct(BlockableRepository blockableRepository)
        {
            _blockData = blockableRepository.BlockablesData;
        }

        /// <summary>
        /// Applies the same explicit state to each ID and skips the derivation rule.
        /// </summary>
        public void SetBlockable(ICollection<string> blockableIDs, bool isBlocked)
        {
            foreach (string id in blockableIDs)
            {
                SetBlockable(id, isBlocked);
            }
        }

        /// <summary>
        /// Derives a state only for unknown IDs. For example, with exclusive blocking on and "Map"
        /// in the default list, "Map" starts unblocked and "Shop" starts blocked; with exclusive
        /// blocking off, both start unblocked.
        /// </summary>
        public void SetBlockable(string blockableID)
        {
            // An existing state is kept, so registering a second component or view model with the
            // same ID does not reset it.
            if (_blockData.BlockableStates.ContainsKey(blockableID) == true)
            {
                return;
            }

            bool isBlocked = _blockData.IsBlockedExclusively;
            isBlocked &= _blockData.UseDefaultUnblockSettings == false || _blockData.BlockableIDsThatGetUnblockedByDefault.Contains(blockableID) == false;

            SetBlockable(blockableID, isBlocked);
        }
        public void SetBlockable(string blockableID, bool isBlocked)
        {
            // The state is stored even when no component carries this ID yet.
            _blockData.BlockableStates[blockableID] = isBlocked;
            notifiyIBlockable(blockableID, isBlocked);
        }
        private void notifiyIBlockable(string blockableID, bool isBlocked)
        {
            // The type pattern filters out Unity objects that were destroyed but are still
            // referenced in the set, since Unity's == reports them as null.
            var blockables = _blockData.Blockables
                .Where(b => !(b is UnityEngine.Object unityObject && unityObject == null) && b.GetBlockableID() == blockableID)
                .ToList();

            foreach (var blockable in blockables)
            {
                blockable.ToggleBlocked(isBlocked);
            }
        }
        public void SetIBlockable(IBlockable blockable)
        {
            // A HashSet ignores repeated registration. The call below notifies the new component
            // only when its ID was unknown; otherwise the existing state is left as it is.
            _blockData.Blockables.Add(blockable);
            SetBlockable(blockable.GetBlockableID());
        }

        /// <summary>
        /// Forgets only the stored state; components stay registered, and the next query derives
        /// the state again.
        /// </summary>
        public void RemoveBlockable(string blockableID)
        {
            if (_blockData.BlockableStates.ContainsKey(blockableID) == true)
            {
                _blockData.BlockableStates.Remove(blockableID);
            }
        }

        /// <summary>
        /// Unregisters the component but leaves its ID's state in place.
        /// </summary>
        public void RemoveBlockable(IBlockable blockable)
        {
            if (_blockData.Blockables.Contains(blockable) == true)
            {
                _blockData.Blockables.Remove(blockable);
            }
        }

        /// <summary>
        /// First blocks every known ID, exempting defaults when the flag is set, then unblocks the
        /// listed IDs, then records the mode. Example: known A, B and C, default list holding C,
        /// BlockAllBut(B) leaves A blocked and B and C unblocked. Listed IDs that were unknown are
        /// stored as unblocked.
        /// </summary>
        public void BlockAllBut(ICollection<string> IDsToUnblock, bool useDefaultUnblockSettings = true)
        {
            ToggleBlockOfEverything(true, useDefaultUnblockSettings);

            foreach (string id in IDsToUnblock)
            {
                SetBlockable(id, false);
            }

            _blockData.UseDefaultUnblockSettings = useDefaultUnblockSettings;
            _blockData.IsBlockedExclusively = true;
        }
        public void BlockAllBut(string idToexclusivelyUnblock, bool useDefaultUnblockSettings = true)
        {
            BlockAllBut(new List<string> { idToexclusivelyUnblock }, useDefaultUnblockSettings);
        }

        public void ToggleBlockOfEverything(bool isBlocked, bool useDefaultUnblockSettings = true)
        {
            // The copy lets SetBlockable write into BlockableStates while the loop runs over every
            // key.
            var currentBlockables = new Dictionary<string, bool>(_blockData.BlockableStates);
            foreach (var element in currentBlockables)
            {
                // When unblocking, every ID becomes false. When blocking, default IDs stay
                // unblocked unless useDefaultUnblockSettings is false.
                SetBlockable(element.Key, isBlocked && (useDefaultUnblockSettings == false || _blockData.BlockableIDsThatGetUnblockedByDefault.Contains(element.Key) == false));
            }

            // The mode is stored after the loop, so it governs only IDs derived from now on.
            _blockData.UseDefaultUnblockSettings = useDefaultUnblockSettings;
            _blockData.IsBlockedExclusively = isBlocked;
        }

        public bool IsBlockableIDBlocked(string id)
        {
            if (_blockData.BlockableStates.ContainsKey(id) == false)
            {
                // Querying an unknown ID registers it with a derived state, so the lookup below
                // always finds a key.
                SetBlockable(id);
            }

            return _blockData.BlockableStates[id];
        }

        public void AddDefaultUnblockID(List<string> ids)
        {
            foreach (var id in ids)
            {
                AddDefaultUnblockID(id);
            }
        }

        /// <summary>
        /// Skips IDs already in the list, so adding never creates duplicates.
        /// </summary>
        private void AddDefaultUnblockID(string id)
        {
            if (_blockData.BlockableIDsThatGetUnblockedByDefault.Contains(id) == false)
            {
                _blockData.BlockableIDsThatGetUnblockedByDefault.Add(id);
            }
        }

        public void RemoveDefaultUnblockID(List<string> ids)
        {
            foreach (var id in ids)
            {
                // List.Remove drops only the first matching entry; IDs not in the list are
                // ignored.
                _blockData.BlockableIDsThatGetUnblockedByDefault.Remove(id);
            }
        }
        #endregion
    }
}

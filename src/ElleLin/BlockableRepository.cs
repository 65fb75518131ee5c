/*
 * Creates the single BlockablesData that BlockableService works on, seeding its default-unblock
 * list from inspector-configurable Settings.
 */
using System;
using System.Collections.Generic;
using Zenject;

namespace ElleLin {
    public class BlockableRepository {
        private Settings _settings;
        private BlockablesData _blockablesData;

        public BlockableRepository(Settings settings) {
            _settings = settings;

            _blockablesData = new BlockablesData();
            // Entries are copied as they are, so duplicates in the settings stay duplicated in the
            // list.
            foreach (string blockableID in _settings.BlockableIDsToUnblockByDefault)
            {
            _blockablesData.BlockableIDsThatGetUnblockedByDefault.Add(blockableID);
            }
        }

        public BlockablesData BlockablesData { get { return _blockablesData; } }


        [System.Serializable]
        public class Settings {
            public List<string> BlockableIDsToUnblockByDefault = new List<string>();
        }
    }
}

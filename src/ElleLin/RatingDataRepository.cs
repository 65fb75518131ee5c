/*
 * Loads and saves the player's RatingData through the remote save/load service under its
 * serialization key. Loading is lazy: the first read of Data fetches it. A missing save is
 * replaced by a fresh default object. SaveData goes through Data, so saving before any read loads
 * first.
 */
using ElleLin.Backend;

namespace ElleLin
{
    public class RatingDataRepository
    {
        private RemoteSaveLoadService _saveLoadService;

        private RatingData _data;

        public RatingDataRepository(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;
        }

        public void SaveData()
        {
            _saveLoadService.Set(Data, RatingData.SerializationKey);
        }

        private void loadRatingData()
        {
            _data = _saveLoadService.Get<RatingData>(RatingData.SerializationKey);
            if (_data == null)
            {
                _data = new RatingData();
            }
        }

        public RatingData Data
        {
            get 
            {
                if (_data != null)
                    return _data;
                loadRatingData();
                return _data;
            }
        }

    }
}

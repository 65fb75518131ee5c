/*
 * Offers open, save and load calls that take no arguments and return nothing;
 * SteamSocialBackendUserSaver receives it by injection.
 */
namespace ElleLin
{
    public class SteamSavegameService
    {
        public void OpenGameData()
        {
            
        }

        public void SaveGame()
        {
            
        }
        
        public void LoadGameData()
        {
            
        }
    }
}

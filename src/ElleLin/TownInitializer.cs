/*
 * Announces a loaded town: Zenject calls Initialize once the context is set up, and it broadcasts
 * TownLoaded with the injected town.
 */
using Zenject;

namespace ElleLin
{
    public class TownInitializer : IInitializable
    {
        private TownData _town;

        private CalraNex.MessagingService _messager;

        public TownInitializer(TownData town, CalraNex.MessagingService messager)
        {
            _town = town;
            _messager = messager;
        }

        public void Initialize()
        {
            _messager.Broadcast(TownEvents.TownLoaded.ToString(), _town);
        }
    }
}

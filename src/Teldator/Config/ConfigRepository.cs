/*
 * Binds the generic file repository to Config for caching and reloading.
 */
namespace Teldator.Config
{
    public class ConfigRepository : FileRepository<Config> { }
}

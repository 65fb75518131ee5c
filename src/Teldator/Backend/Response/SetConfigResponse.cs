/*
 * Reply to a set-config request; it adds nothing beyond success and error.
 */
namespace Teldator.Backend.Response
{
    public class SetConfigResponse : Response
    {
    }
}

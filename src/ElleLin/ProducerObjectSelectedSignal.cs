/*
 * Declares a Zenject signal type whose single parameter is a string.
 */
using Zenject;

namespace ElleLin
{
    public class ProducerObjectSelectedSignal : Signal<ProducerObjectSelectedSignal, string>
    {
    }
}

// Engine stand-in (UnityEngine): the base of the game's scripts.
namespace UnityEngine
{
    public class Component : Object
    {
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }
}

// UiParticles stand-in: the UI particle graphic; nothing is drawn.
namespace UiParticles
{
    public class UiParticles : UnityEngine.UI.MaskableGraphic
    {
    }
}

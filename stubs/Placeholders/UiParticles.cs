// UiParticles stand-in: the UI particle graphic; nothing is drawn.
namespace UiParticles
{
    public class UiParticles : UnityEngine.UI.MaskableGraphic
    {
        /// <summary>The material the particles would be drawn with; only kept.</summary>
        public UnityEngine.Material material { get; set; }
    }
}

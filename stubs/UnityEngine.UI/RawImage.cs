// UI stand-in (UnityEngine.UI): RawImage.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
    }
}

/*
 * Reads the editable curve at a caller-supplied position and emits that many particles from the
 * attached particle system, or none when the value is below one.
 */
using UnityEngine;

namespace ElleLin
{
    [RequireComponent(typeof(ParticleSystem))]
    public class AnimationBasedParticleEmission : MonoBehaviour
    {
        [SerializeField] private ParticleSystem ps;
        [SerializeField]
        private AnimationCurve _emissionCurve = new AnimationCurve(
            new Keyframe(0, 0),
            new Keyframe(1, 0)
            );
        public AnimationCurve EmissionCurve { get => _emissionCurve; }

        public void EvaluateCurvePosition(float position)
        {
            // The cast truncates toward zero, so 2.7 emits 2 particles, and the default curve,
            // which is flat at 0, emits nothing.
            int emmisionCount = (int)_emissionCurve.Evaluate(position);
            if(emmisionCount > 0)
            {
                Emit(emmisionCount);
            }
        }

        public void Emit(int count)
        {
            ps.Emit(count);
        }
    }
}

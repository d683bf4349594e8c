/*
 * PropertyAttribute that carries a lower bound, min, for a serialized field.
 */
namespace UnityEngine.PostProcessing {
    public sealed class MinAttribute : PropertyAttribute {
        public readonly float min;

        public MinAttribute(float min) {
            this.min = min;
        }
    }
}

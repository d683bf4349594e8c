/*
 * Two property attributes: one tags a field with a method name kept in method, the other marks a
 * group and holds no data.
 */
namespace UnityEngine.PostProcessing {
    public sealed class TrackballAttribute : PropertyAttribute {
        public readonly string method;

        public TrackballAttribute(string method) {
            this.method = method;
        }
    }

    public sealed class TrackballGroupAttribute : PropertyAttribute {
        public TrackballGroupAttribute() {}
    }
}

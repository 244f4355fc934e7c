// Stand-in for UnityEngine's math value types (Unity itself is not available here): UnityEngine.Random,
// backed by one System.Random with a fixed starting seed so runs repeat; setting seed reseeds it.
namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = 12345;
        static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed
        {
            get => s_Seed;
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        // Uniform in [0, 1], both ends included (24-bit resolution, like a float mantissa).
        public static float value => s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // min inclusive, max exclusive; returns min when equal; when max < min the result is in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + s_Rng.NextInt64((long)max - min));
            return (int)(min - s_Rng.NextInt64((long)min - max));
        }

        // Both ends inclusive.
        public static float Range(float min, float max)
        {
            float t = value;
            return t * max + (1f - t) * min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = insideUnitSphere;
                    float m = v.sqrMagnitude;
                    if (m > 1e-4f) return v / Mathf.Sqrt(m);
                }
            }
        }

        public static Quaternion rotation
        {
            get
            {
                while (true)
                {
                    var q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float m = Quaternion.Dot(q, q);
                    if (m > 1e-4f && m <= 1f) return Quaternion.Normalize(q);
                }
            }
        }

        public static Quaternion rotationUniform => rotation;
    }
}

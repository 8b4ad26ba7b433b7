// Stand-in for Util.Noise (a 3D noise function used for the camera shake).
// This is a stand-in: a deterministic 3D gradient (Perlin) noise, values in [0, 1] as its caller
// (PerlinShake maps them to [-1, 1]), 0.5 at integer lattice points, smooth in between.
namespace Util
{
    public static class Noise
    {
        // Permutation of 0..255, repeated once so lookups need no wrapping.
        private static readonly int[] perm = BuildPermutation();

        public static float GetNoise(float x, float y, float z)
        {
            int xf = FastFloor(x);
            int yf = FastFloor(y);
            int zf = FastFloor(z);
            int X = xf & 255;
            int Y = yf & 255;
            int Z = zf & 255;

            // Position inside the unit cube.
            x -= xf;
            y -= yf;
            z -= zf;

            float u = Fade(x);
            float v = Fade(y);
            float w = Fade(z);

            // Hash of the cube's eight corners.
            int A = perm[X] + Y;
            int AA = perm[A] + Z;
            int AB = perm[A + 1] + Z;
            int B = perm[X + 1] + Y;
            int BA = perm[B] + Z;
            int BB = perm[B + 1] + Z;

            return 0.5f + 0.5f * Lerp(w,
                Lerp(v,
                    Lerp(u, Grad(perm[AA], x, y, z), Grad(perm[BA], x - 1, y, z)),
                    Lerp(u, Grad(perm[AB], x, y - 1, z), Grad(perm[BB], x - 1, y - 1, z))),
                Lerp(v,
                    Lerp(u, Grad(perm[AA + 1], x, y, z - 1), Grad(perm[BA + 1], x - 1, y, z - 1)),
                    Lerp(u, Grad(perm[AB + 1], x, y - 1, z - 1), Grad(perm[BB + 1], x - 1, y - 1, z - 1))));
        }

        private static int FastFloor(float f)
        {
            int i = (int)f;
            return f < i ? i - 1 : i;
        }

        // 6t^5 - 15t^4 + 10t^3: smooth steps between lattice points.
        private static float Fade(float t)
        {
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        private static float Lerp(float t, float a, float b)
        {
            return a + t * (b - a);
        }

        // Dot product of (x, y, z) with one of the twelve cube-edge gradient directions.
        private static float Grad(int hash, float x, float y, float z)
        {
            int h = hash & 15;
            float u = h < 8 ? x : y;
            float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
            return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
        }

        // A fixed shuffle (xorshift32 with a constant seed), so the noise is the same on every run.
        private static int[] BuildPermutation()
        {
            int[] p = new int[256];
            for (int i = 0; i < 256; i++)
            {
                p[i] = i;
            }
            uint state = 0x9E3779B9u;
            for (int i = 255; i > 0; i--)
            {
                state ^= state << 13;
                state ^= state >> 17;
                state ^= state << 5;
                int j = (int)(state % (uint)(i + 1));
                int tmp = p[i];
                p[i] = p[j];
                p[j] = tmp;
            }
            int[] result = new int[512];
            for (int i = 0; i < 512; i++)
            {
                result[i] = p[i & 255];
            }
            return result;
        }
    }
}

/*
 * Builds a shuffled permutation and 256 random unit gradients once, from a fixed seed, so the
 * noise is the same on each run of a given runtime. GetNoise then hashes the eight corners of a
 * point's cell through perm and blends their gradient dot products with faded weights. The tables
 * are never written afterwards, so calls need no order.
 */
using System;

namespace Util {
    /// <summary>
    /// Classic 3D gradient (Perlin) noise with random unit gradients, mapped to 0..1.
    /// </summary>
    public static class Noise {
        private static readonly int[] perm;
        private static readonly double[,] grads;      // Unit gradient of each lattice hash

        static Noise() {
            Random random = new Random(1);
            // 0..255 shuffled, repeated once so lookups need no wrap
            perm = new int[512];
            for (int i = 0; i < 256; i++)
                perm[i] = i;
            // Fisher-Yates shuffle: j is drawn from 0..i, so every ordering of 0..255 is equally
            // likely.
            for (int i = 255; i > 0; i--) {
                int j = random.Next(i + 1);
                int t = perm[i];
                perm[i] = perm[j];
                perm[j] = t;
            }
            for (int i = 0; i < 256; i++)
                perm[256 + i] = perm[i];
            // Random directions, evenly spread over the sphere
            grads = new double[256, 3];
            for (int i = 0; i < 256; i++) {
                double x, y, z, length;
                // Points are drawn in the cube and kept only inside the unit ball, so their
                // directions are even. Very short vectors are dropped so the division never uses a
                // length near zero.
                do {
                    x = random.NextDouble() * 2 - 1;
                    y = random.NextDouble() * 2 - 1;
                    z = random.NextDouble() * 2 - 1;
                    length = Math.Sqrt(x * x + y * y + z * z);
                } while (length > 1 || length < 0.01);
                grads[i, 0] = x / length;
                grads[i, 1] = y / length;
                grads[i, 2] = z / length;
            }
        }

        /// <summary>
        /// Noise at (x, y, z), between 0 and 1; 0.5 on every integer lattice point.
        /// </summary>
        public static float GetNoise(double _x, double _y, double _z) {
            // Floor, not a cast, so negatives go to the lower cell: -0.3 gives xi -1 and x 0.7.
            int xi = (int)Math.Floor(_x);
            int yi = (int)Math.Floor(_y);
            int zi = (int)Math.Floor(_z);
            double x = _x - xi;
            double y = _y - yi;
            double z = _z - zi;
            // Wraps cells into 0..255, so the noise repeats every 256 units; -1 becomes 255.
            xi &= 255;
            yi &= 255;
            zi &= 255;

            double u = Fade(x);
            double v = Fade(y);
            double w = Fade(z);

            // a and b are at most 255 + 255 = 510, and so are aa, ab, ba and bb, so each +1 index
            // stays within the 512 entries.
            int a = perm[xi] + yi, aa = perm[a] + zi, ab = perm[a + 1] + zi;
            int b = perm[xi + 1] + yi, ba = perm[b] + zi, bb = perm[b + 1] + zi;

            double n = Lerp(w,
                Lerp(v, Lerp(u, Grad(perm[aa], x, y, z), Grad(perm[ba], x - 1, y, z)),
                        Lerp(u, Grad(perm[ab], x, y - 1, z), Grad(perm[bb], x - 1, y - 1, z))),
                Lerp(v, Lerp(u, Grad(perm[aa + 1], x, y, z - 1), Grad(perm[ba + 1], x - 1, y, z - 1)),
                        Lerp(u, Grad(perm[ab + 1], x, y - 1, z - 1), Grad(perm[bb + 1], x - 1, y - 1, z - 1))));

            // With unit gradients n stays within -0.87..0.87
            return (float)((n + 1.0) * 0.5);
        }

        private static double Fade(double _t) {
            return _t * _t * _t * (_t * (_t * 6 - 15) + 10);
        }

        private static double Lerp(double _t, double _a, double _b) {
            return _a + _t * (_b - _a);
        }

        private static double Grad(int _hash, double _x, double _y, double _z) {
            return grads[_hash, 0] * _x + grads[_hash, 1] * _y + grads[_hash, 2] * _z;
        }
    }
}

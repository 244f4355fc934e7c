// Stand-in for the Perlin noise sample asset the game used (Unity's procedural examples):
// gradient noise in 1, 2 and 3 dimensions, written from Ken Perlin's published "improved noise"
// algorithm (quintic fade curve, hashed gradients). The original shuffled its permutation table
// with Unity's global Random; here the table comes from a fixed seed so runs repeat.
using System;

/// <summary>Gradient noise. Every Noise overload returns values in roughly -1..1, and 0 at integer lattice points.</summary>
public class Perlin
{
    private const int TableSize = 256;
    private const int Mask = TableSize - 1;
    private const uint DefaultSeed = 0x5EED1234u;

    // Permutation of 0..255, stored twice so that hash lookups can add an offset without wrapping.
    private readonly int[] perm = new int[TableSize * 2];

    // 3D gradients: the 12 edge midpoints of a cube, padded to 16 with four of them repeated so a
    // hash can be reduced with a mask instead of a modulo.
    private static readonly int[,] Gradients3 =
    {
        { 1, 1, 0 }, { -1, 1, 0 }, { 1, -1, 0 }, { -1, -1, 0 },
        { 1, 0, 1 }, { -1, 0, 1 }, { 1, 0, -1 }, { -1, 0, -1 },
        { 0, 1, 1 }, { 0, -1, 1 }, { 0, 1, -1 }, { 0, -1, -1 },
        { 1, 1, 0 }, { 0, -1, 1 }, { -1, 1, 0 }, { 0, -1, -1 },
    };

    // 2D gradients: eight directions 45 degrees apart, all of length sqrt(2), which puts the
    // 2D output in about -1..1.
    private static readonly double[,] Gradients2 = BuildGradients2();

    public Perlin() : this(DefaultSeed)
    {
    }

    private Perlin(uint seed)
    {
        for (int i = 0; i < TableSize; i++)
            perm[i] = i;

        // Fisher-Yates shuffle driven by a small xorshift generator.
        uint state = seed == 0 ? DefaultSeed : seed;
        for (int i = TableSize - 1; i > 0; i--)
        {
            state ^= state << 13;
            state ^= state >> 17;
            state ^= state << 5;
            int j = (int)(state % (uint)(i + 1));
            int swap = perm[i];
            perm[i] = perm[j];
            perm[j] = swap;
        }

        for (int i = 0; i < TableSize; i++)
            perm[TableSize + i] = perm[i];
    }

    /// <summary>1D gradient noise, about -1..1.</summary>
    public float Noise(float x)
    {
        double fx = x;
        int xi = Lattice(fx);
        double tx = fx - Math.Floor(fx);

        double n0 = Gradient1(perm[xi], tx);
        double n1 = Gradient1(perm[xi + 1], tx - 1.0);

        // The two-sided ramp peaks at 0.5; doubling brings it to about -1..1.
        return (float)(2.0 * Lerp(Fade(tx), n0, n1));
    }

    /// <summary>2D gradient noise, about -1..1.</summary>
    public float Noise(float x, float y)
    {
        double fx = x, fy = y;
        int xi = Lattice(fx), yi = Lattice(fy);
        double tx = fx - Math.Floor(fx), ty = fy - Math.Floor(fy);

        int h00 = perm[perm[xi] + yi];
        int h10 = perm[perm[xi + 1] + yi];
        int h01 = perm[perm[xi] + yi + 1];
        int h11 = perm[perm[xi + 1] + yi + 1];

        double u = Fade(tx), v = Fade(ty);
        double bottom = Lerp(u, Gradient2(h00, tx, ty), Gradient2(h10, tx - 1.0, ty));
        double top = Lerp(u, Gradient2(h01, tx, ty - 1.0), Gradient2(h11, tx - 1.0, ty - 1.0));
        return (float)Lerp(v, bottom, top);
    }

    /// <summary>3D gradient noise (Perlin's improved noise), about -1..1.</summary>
    public float Noise(float x, float y, float z)
    {
        double fx = x, fy = y, fz = z;
        int xi = Lattice(fx), yi = Lattice(fy), zi = Lattice(fz);
        double tx = fx - Math.Floor(fx), ty = fy - Math.Floor(fy), tz = fz - Math.Floor(fz);

        int a = perm[xi] + yi;
        int b = perm[xi + 1] + yi;
        int aa = perm[a] + zi, ab = perm[a + 1] + zi;
        int ba = perm[b] + zi, bb = perm[b + 1] + zi;

        double u = Fade(tx), v = Fade(ty), w = Fade(tz);

        double x00 = Lerp(u, Gradient3(perm[aa], tx, ty, tz), Gradient3(perm[ba], tx - 1.0, ty, tz));
        double x10 = Lerp(u, Gradient3(perm[ab], tx, ty - 1.0, tz), Gradient3(perm[bb], tx - 1.0, ty - 1.0, tz));
        double x01 = Lerp(u, Gradient3(perm[aa + 1], tx, ty, tz - 1.0), Gradient3(perm[ba + 1], tx - 1.0, ty, tz - 1.0));
        double x11 = Lerp(u, Gradient3(perm[ab + 1], tx, ty - 1.0, tz - 1.0), Gradient3(perm[bb + 1], tx - 1.0, ty - 1.0, tz - 1.0));

        return (float)Lerp(w, Lerp(v, x00, x10), Lerp(v, x01, x11));
    }

    // Integer lattice cell of a coordinate, wrapped to 0..255. Works in double so that the large
    // coordinates the fractal octaves reach (lacunarity^8 times the input) neither overflow int
    // nor hit an undefined float-to-int conversion.
    private static int Lattice(double t)
    {
        double cell = Math.Floor(t);
        double wrapped = cell - TableSize * Math.Floor(cell / TableSize);
        if (!(wrapped >= 0.0 && wrapped < TableSize))
            return 0; // NaN or infinity: any cell will do, the result is NaN anyway.
        return (int)wrapped & Mask;
    }

    // Perlin's quintic 6t^5 - 15t^4 + 10t^3: zero first and second derivatives at 0 and 1.
    private static double Fade(double t)
    {
        return t * t * t * (t * (t * 6.0 - 15.0) + 10.0);
    }

    private static double Lerp(double t, double a, double b)
    {
        return a + t * (b - a);
    }

    // 1D: a slope between -1 and 1 picked from the hash (16 evenly spaced non-zero values).
    private static double Gradient1(int hash, double dx)
    {
        int h = hash & 15;
        double slope = (h < 8 ? h + 1 : 7 - h) / 8.0; // 1/8..1 and -1/8..-1
        return slope * dx;
    }

    private static double Gradient2(int hash, double dx, double dy)
    {
        int h = hash & 7;
        return Gradients2[h, 0] * dx + Gradients2[h, 1] * dy;
    }

    private static double Gradient3(int hash, double dx, double dy, double dz)
    {
        int h = hash & 15;
        return Gradients3[h, 0] * dx + Gradients3[h, 1] * dy + Gradients3[h, 2] * dz;
    }

    private static double[,] BuildGradients2()
    {
        var g = new double[8, 2];
        for (int i = 0; i < 8; i++)
        {
            double angle = i * Math.PI / 4.0;
            g[i, 0] = Math.Sqrt(2.0) * Math.Cos(angle);
            g[i, 1] = Math.Sqrt(2.0) * Math.Sin(angle);
        }
        return g;
    }
}

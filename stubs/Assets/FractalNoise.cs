// Stand-in for the FractalNoise class of the Perlin noise sample asset the game used (Unity's
// procedural examples): F. Kenton Musgrave's hybrid multifractal over 2D Perlin noise, written
// from the published algorithm (Texturing & Modeling: A Procedural Approach). Only the member the
// game calls (HybridMultifractal) is provided.
using System;

/// <summary>Fractal sums of octaves of <see cref="Perlin"/> noise.</summary>
public class FractalNoise
{
    private readonly Perlin noise;
    private readonly float lacunarity;
    private readonly float octaves;

    // Per-octave amplitude: frequency^-H, with frequency = lacunarity^i. One extra entry for the
    // fractional octave.
    private readonly float[] exponents;

    /// <param name="inH">Fractal increment H: how fast higher octaves fade (larger is smoother).</param>
    /// <param name="inLacunarity">Frequency ratio between successive octaves.</param>
    /// <param name="inOctaves">Number of octaves; the fractional part adds a partial last octave.</param>
    /// <param name="noise">Noise source; null makes a new <see cref="Perlin"/>.</param>
    public FractalNoise(float inH, float inLacunarity, float inOctaves, Perlin noise)
    {
        this.noise = noise ?? new Perlin();
        lacunarity = inLacunarity;
        octaves = inOctaves < 0f ? 0f : inOctaves;

        exponents = new float[(int)octaves + 1];
        double frequency = 1.0;
        for (int i = 0; i < exponents.Length; i++)
        {
            exponents[i] = (float)Math.Pow(frequency, -inH);
            frequency *= inLacunarity;
        }
    }

    /// <summary>
    /// Hybrid multifractal at (x, y): the first octave is (noise + offset) * exponent[0]; each
    /// further octave's (noise + offset) * exponent[i] is added scaled by a running weight (the
    /// product of the previous signals, capped at 1), which stops once the weight is negligible;
    /// a fractional octave count adds that fraction of one more plain octave. Heights are smooth
    /// in valleys and rough on peaks; the range depends on offset, H and lacunarity (about
    /// offset +/- 1 for the first octave, plus smaller contributions).
    /// </summary>
    public float HybridMultifractal(float x, float y, float offset)
    {
        double px = x, py = y;

        double result = (noise.Noise((float)px, (float)py) + offset) * exponents[0];
        double weight = result;
        px *= lacunarity;
        py *= lacunarity;

        int i = 1;
        for (; weight > 0.001 && i < (int)octaves; i++)
        {
            if (weight > 1.0)
                weight = 1.0;
            double signal = (noise.Noise((float)px, (float)py) + offset) * exponents[i];
            result += weight * signal;
            weight *= signal;
            px *= lacunarity;
            py *= lacunarity;
        }

        double remainder = octaves - (int)octaves;
        if (remainder != 0.0)
            result += remainder * noise.Noise((float)px, (float)py) * exponents[i];

        return (float)result;
    }
}

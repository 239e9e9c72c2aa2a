// Stand-in for the outside Perlin noise class (global namespace): real 3D gradient noise,
// smooth and in [-1, 1], from a shuffled lattice of gradients.
using System;

public class Perlin
{
	readonly int[] perm = new int[512];

	public Perlin()
	{
		System.Random random = new System.Random(1);
		int[] p = new int[256];
		for (int i = 0; i < 256; i++) p[i] = i;
		for (int i = 255; i > 0; i--) { int j = random.Next(i + 1); int t = p[i]; p[i] = p[j]; p[j] = t; }
		for (int i = 0; i < 512; i++) perm[i] = p[i & 255];
	}

	static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
	static float Lerp(float t, float a, float b) { return a + t * (b - a); }

	// The dot product of the offset with one of the twelve edge gradients of a cube.
	static float Grad(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float u = h < 8 ? x : y, v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}

	public float Noise(float x, float y, float z)
	{
		float fx = (float)Math.Floor(x), fy = (float)Math.Floor(y), fz = (float)Math.Floor(z);
		int X = (int)fx & 255, Y = (int)fy & 255, Z = (int)fz & 255;
		x -= fx; y -= fy; z -= fz;
		float u = Fade(x), v = Fade(y), w = Fade(z);
		int a = perm[X] + Y, aa = perm[a] + Z, ab = perm[a + 1] + Z, b = perm[X + 1] + Y, ba = perm[b] + Z, bb = perm[b + 1] + Z;
		return Lerp(w, Lerp(v, Lerp(u, Grad(perm[aa], x, y, z), Grad(perm[ba], x - 1, y, z)),
				Lerp(u, Grad(perm[ab], x, y - 1, z), Grad(perm[bb], x - 1, y - 1, z))),
			Lerp(v, Lerp(u, Grad(perm[aa + 1], x, y, z - 1), Grad(perm[ba + 1], x - 1, y, z - 1)),
				Lerp(u, Grad(perm[ab + 1], x, y - 1, z - 1), Grad(perm[bb + 1], x - 1, y - 1, z - 1))));
	}
}

using System;

internal sealed class RandomSource {
    private static Random random = new Random();

    public static float Between(float min, float max) {
        // For example, min 2, max 4 and NextDouble 0.5 give 3.
        return min + (float)random.NextDouble() * (max - min);
    }

    public static void Swap(ref int a, ref int b) {
        int t = a;
        a = b;
        b = t;
    }
}

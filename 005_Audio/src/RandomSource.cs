using System;

internal sealed class RandomSource {
    private static Random random = new Random();
}

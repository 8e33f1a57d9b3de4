using EvriVia.PureHelpers;

internal sealed partial class FrameTable {
    /// <summary>
    /// Numbers the entries in order, so tile i shows texture i until Randomize runs.
    /// </summary>
    private void ResetOrder() {
        for (int i = 0; i < Indices.Length; i++)
            Indices[i] = i;
    }

    /// <summary>
    /// Puts the same textures in a new order: ScrollingSpriteCollage calls it for a new cycle.
    /// </summary>
    public void Randomize() {
        HELPGENERIC.Shuffle(Indices);
    }
}

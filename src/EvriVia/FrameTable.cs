internal sealed partial class FrameTable {
    public int[] Indices;

    /// <summary>
    /// Indices holds p_iCount zeroed entries before ResetOrder() runs. A negative count throws
    /// OverflowException.
    /// </summary>
    public FrameTable(int p_iCount) {
        Indices = new int[p_iCount];
        ResetOrder();
    }
}

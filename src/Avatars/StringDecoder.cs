/// <summary>
/// Looks up one of the assembly's hidden strings by id. Their data is not in the tree, so the
/// lookup finds nothing and gives string.Empty.
/// </summary>
static class StringDecoder
{
    public static string Decode(int iId)
    {
        return string.Empty;
    }
}

/// <summary>
/// Looks up the assembly's hidden strings by id (CTextManager's font names and digits, the sprite
/// clips' creator). Their data is not in the tree, so the lookup finds nothing and gives
/// string.Empty. bd and GetString are the same lookup under two names.
/// </summary>
internal static class StringLookup {
    public static string bd(int iId) {
        return GetString(iId);
    }

    public static string GetString(int iId) {
        return string.Empty;
    }
}

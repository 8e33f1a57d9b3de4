namespace EvriVia.HGPacking
{
    /// <summary>
    /// What the packed content managers share with the tool that writes the map and .wad files.
    /// </summary>
    public static class SharedPackingInfo
    {
        /// <summary>
        /// One map entry: where an asset's bytes lie in the .wad file. The map stores the offset
        /// first, then the size. A negative offset marks a file the map names but leaves out of
        /// the pack; it is read from storage instead.
        /// </summary>
        public struct FileDescriptor
        {
            readonly int iOffset;
            readonly int iSize;

            public FileDescriptor(int p_iOffset, int p_iSize)
            {
                iOffset = p_iOffset;
                iSize = p_iSize;
            }

            public int Offset { get { return iOffset; } }
            public int Size { get { return iSize; } }

            public bool IsInPack { get { return iOffset >= 0; } }
        }
    }
}

/*
 * Serves packed assets by reopening the wad file on each request, reading just that asset's slice,
 * decoding it and returning an in-memory copy. Assets the map marks as not in the pack go to the
 * base content manager instead. Keys must already be normalised, which the parent's FileOpen and
 * Load do.
 */
using System;
using System.IO;

using EvriVia.Helpers;

namespace EvriVia.HGPacking
{
    public sealed class CustomContentManagerDiskStream : CustomContentManagerPacked
    {
        string m_szWadFile;

        //Receives the folder for the .wad file map and the .wad file with the files
        public CustomContentManagerDiskStream(IServiceProvider serviceProvider, string szMapFile, string szWadFile)
            : base(serviceProvider, szMapFile)
        {
            m_szWadFile = szWadFile;
        }

        protected override Stream OpenStream(string assetName)
        {
            Stream stream = null;
            // An unknown name throws KeyNotFoundException from the dictionary indexer rather than
            // reaching the fallback.
            SharedPackingInfo.FileDescriptor hDesc = m_FileDescriptors[assetName];
            if (hDesc.IsInPack)
            {
                stream = HELPSTORAGE.FileOpen(m_szWadFile);
                stream.Seek(hDesc.Offset, SeekOrigin.Begin);

                byte[] bSlice = new byte[hDesc.Size];
                // Reads until the whole slice is filled.
                stream.ReadExactly(bSlice, 0, hDesc.Size);
                DecodeSection(ref bSlice, 0, hDesc.Size);
                MemoryStream hMem = new MemoryStream(bSlice);

                stream.Close();
                return hMem;
            }
            return base.OpenStream(assetName);
        }
    }
}

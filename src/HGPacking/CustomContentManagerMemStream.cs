/*
 * Reads the whole wad into one byte array at construction and decodes every packed section in
 * place. Later opens then only wrap a slice of that array, with no file access or decoding. This
 * trades memory equal to the wad's size for fast opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using EvriVia.Helpers;

namespace EvriVia.HGPacking
{
    //Already open the .wad file and decode everything to access it
    //After loading, go to anywhere without extra process

    public sealed class CustomContentManagerMemStream : CustomContentManagerPacked
    {
        byte[] m_bDataWAD;

        public CustomContentManagerMemStream(IServiceProvider serviceProvider, string szMapFile, string szWadFile)
            : base(serviceProvider, szMapFile)
        {
            Stream wadFile = HELPSTORAGE.FileOpen(szWadFile);
            m_bDataWAD = new byte[wadFile.Length];

            //Implements the readbuffer...
            {
                Int64 filesizeToRead = wadFile.Length;
                int iPosToWrite = 0;
                int iReadSize;
                int iRead;
                // Reads in chunks of at most 8 MiB. Read may return fewer bytes than asked, so the
                // position and the remainder advance by the count actually read.
                const int iBlockSize = (1024 * 8) * 1024;
                while (filesizeToRead > 0)
                {
                    iReadSize = Math.Min((int)filesizeToRead, iBlockSize);
                    iRead = wadFile.Read(m_bDataWAD, iPosToWrite, iReadSize);

                    iPosToWrite += iRead;
                    filesizeToRead -= iRead;
                }
            }

            wadFile.Close();

            foreach (System.Collections.Generic.KeyValuePair<string, SharedPackingInfo.FileDescriptor> kvp in m_FileDescriptors)
            {
                SharedPackingInfo.FileDescriptor fileDescriptor = kvp.Value;
                if (fileDescriptor.IsInPack)
                {
                    // Each section is decoded from its own offset because the key chain restarts
                    // on every call; one pass over the whole array would chain across section
                    // boundaries and give different bytes.
                    DecodeSection(ref m_bDataWAD, fileDescriptor.Offset, fileDescriptor.Size);
                }
            }
        }

        protected override Stream OpenStream(string assetName)
        {
            assetName = assetName.ToLower();
            SharedPackingInfo.FileDescriptor hDesc = m_FileDescriptors[assetName];
            if (hDesc.IsInPack)
            {
                return new MemoryStream(this.m_bDataWAD, hDesc.Offset, hDesc.Size, false);
            }
            return base.OpenStream(assetName);
        }
    }
}

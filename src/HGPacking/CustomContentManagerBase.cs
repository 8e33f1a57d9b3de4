using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework.Content;
using System.Xml.Linq;

namespace EvriVia.HGPacking
{
    /// <summary>
    /// Base for the game's content managers; subclasses decide where asset bytes come from, and
    /// this class adds XML loading and the block decoder.
    /// </summary>
    public abstract class CustomContentManagerBase : ContentManager
    {
        public abstract Stream FileOpen(string szAssetName);
        public abstract bool FileExists(string szAssetName);
        public abstract List<String> ReadAllLinesFromFile(string szAssetName);

        public CustomContentManagerBase(IServiceProvider serviceProvider) : base(serviceProvider)
        { }
       
        
        /// <summary>
        /// The stream is closed only after a successful parse; if XElement.Load throws, it stays
        /// open.
        /// </summary>
        public XElement LoadXElementFromXMLFile(string szAssetName)
        {
            Stream hStream = FileOpen(szAssetName);
            XElement elem = XElement.Load(hStream);
            hStream.Close();
            return elem;
        }

        ///<summary>Decode a section of the buffer in place.</summary>
		///<param name="bArray">Byte array.</param>
		///<param name="iStart">Start of the section.</param>
		///<param name="iLength">Length of the section.</param>
		protected void DecodeSection(ref byte[] bArray, int iStart, int iLength)
        {
            int i;
            uint iPlain, iXOR, iKEY_PRIME, iKEY_PRIME2;

            // Each decoded word is mixed with this constant to form the key for the next word, so
            // words must be decoded in order from the start of the section.
            iKEY_PRIME = 2155905152; // 0x80808080
            iKEY_PRIME2 = 4086854902; // 0xF39874F6

            // Only whole 4-byte words are decoded; with a length of 10, the last 2 bytes are left
            // as they are.
            int iEnd = iStart + iLength;
            for (i = iStart; i <= iEnd - 4; i += 4)
            {
                // Turn the bytes into a number
                iXOR = (uint)(((bArray[i] & 0xFF) << 24) + ((bArray[i + 1] & 0xFF) << 16) + ((bArray[i + 2] & 0xFF) << 8) + (bArray[i + 3] & 0xFF));

                // XOR the number before storing it into the buffer
                iPlain = iXOR ^ iKEY_PRIME2;
                // Bytes are written back big-endian, matching how the word was read.
                bArray[i] = (byte)((iPlain & 0xFF000000) >> 24);
                bArray[i + 1] = (byte)((iPlain & 0xFF0000) >> 16);
                bArray[i + 2] = (byte)((iPlain & 0xFF00) >> 8);
                bArray[i + 3] = (byte)(iPlain & 0xFF);

                // Modify the prime for next iteration.
                iKEY_PRIME2 = iPlain ^ iKEY_PRIME;
            }
        }
    }
}

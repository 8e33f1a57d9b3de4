/*
 * Loads an encoded map of asset names to pack descriptors at construction, then answers existence
 * checks and opens through that map. Every requested name is normalised first, so callers may use
 * either slash style, any case and an optional .xnb extension. The actual stream comes from
 * OpenStream, which derived classes override to serve packed data; FileOpen, Load and
 * ReadAllLinesFromFile all funnel through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using EvriVia.Helpers;

namespace EvriVia.HGPacking
{
    //This is the parent class, contains the main functions of operation
    public class CustomContentManagerPacked : CustomContentManagerBase
    {
        /// <summary>
        /// Keys are lower-case names with backslashes. The constructor replaces this empty
        /// dictionary with the one LoadMap builds.
        /// </summary>
        protected Dictionary<string, SharedPackingInfo.FileDescriptor> m_FileDescriptors = new Dictionary<string, SharedPackingInfo.FileDescriptor>();



        //Receives the folder for the .wad file map and the .wad file with the files
        public CustomContentManagerPacked(IServiceProvider serviceProvider, string szMapFile)
            : base(serviceProvider)
        {
            m_FileDescriptors = LoadMap(szMapFile);
        }


        public override bool FileExists(string p_szAssetName)
        {
            string szAssetName = GetCorrectString(p_szAssetName);
            return m_FileDescriptors.ContainsKey(szAssetName);
        }
        public override Stream FileOpen(string p_szAssetName)
        {
            string szAssetName = GetCorrectString(p_szAssetName);
            return OpenStream(szAssetName);
        }
        public override T Load<T>(string p_szAssetName)
        {
            // The map keys are normalised names, so assets are loaded under the name FileOpen uses.
            return base.Load<T>(GetCorrectString(p_szAssetName));
        }

        /// <summary>
        /// Example: "Textures/Hero.XNB" becomes "textures\hero". Every occurrence of ".xnb" is
        /// removed, not only a trailing one.
        /// </summary>
        private static string GetCorrectString(String p_szAssetName)
        {
            string szAssetName = p_szAssetName.Replace('/', '\\');
            string CONST_STR_Xnb = ".xnb";

            szAssetName = szAssetName.ToLower();
            if (szAssetName.Contains(CONST_STR_Xnb))
            {
                szAssetName = szAssetName.Replace(CONST_STR_Xnb, String.Empty);
            }
            return szAssetName;
        }

        public override List<String> ReadAllLinesFromFile(string szAssetName)
        {
            Stream hStream = FileOpen(szAssetName);
            List<String> List_String = HELPSTORAGE.ReadAllLinesFromFileStream(hStream);
            hStream.Close();
            return List_String;
        }


        //Procedure to decode the map file when loading the class
        //>> Identifies the files in the .wad file
        private Dictionary<string, SharedPackingInfo.FileDescriptor> LoadMap(string szAssetName)
        {
            Stream mapFile = HELPSTORAGE.FileOpen(szAssetName);
            byte[] mapData = new byte[mapFile.Length];
            mapFile.ReadExactly(mapData, 0, mapData.Length);
            mapFile.Close();
            mapFile = null;

            // The whole map is one encoded section decoded from offset zero. Any trailing bytes
            // past the last whole four-byte word stay as read.
            DecodeSection(ref mapData, 0, mapData.Length);

            MemoryStream memoryMap = new MemoryStream(mapData);
            BinaryReader mapReader = new BinaryReader(memoryMap);
            // After decoding, the layout is an Int32 entry count, then for each entry a
            // length-prefixed string read by BinaryReader.ReadString and two Int32 values passed
            // in order to the descriptor.
            int iCount = mapReader.ReadInt32();
            int i = 0;

            Dictionary<string, SharedPackingInfo.FileDescriptor> hDictionary = new Dictionary<string, SharedPackingInfo.FileDescriptor>(iCount);
            for (i = 0; i < iCount; i++)
            {
                string fileName = mapReader.ReadString();

                fileName = fileName.ToLower();

                SharedPackingInfo.FileDescriptor hDesc = new SharedPackingInfo.FileDescriptor(mapReader.ReadInt32(), mapReader.ReadInt32());
                // Names that collide after lower-casing make Add throw, which aborts construction.
                hDictionary.Add(fileName, hDesc);
            }
            mapReader.Close();
            memoryMap.Close();
            memoryMap = null;
            return hDictionary;
        }
    }
}

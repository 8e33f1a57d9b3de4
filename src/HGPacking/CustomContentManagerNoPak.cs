using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;

using EvriVia.Helpers;

namespace EvriVia.HGPacking
{
    /// <summary>
    /// Reads assets straight from storage with no map or decoding.
    /// </summary>
    public sealed class CustomContentManagerNoPak : CustomContentManagerBase
    {
        public CustomContentManagerNoPak(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        ///<summary>Method to open and retrieve the desired file from storage.</summary>
        ///<param name="szAssetName">Path for the asset.</param>
        ///<returns>
        ///Returns an opened stream for the file.
        ///</returns>
        public override Stream FileOpen(string szAssetName)
        {
            // Paths go to storage unchanged, so unlike the packed managers there is no lowercasing
            // or ".xnb" removal.
            return HELPSTORAGE.FileOpen(szAssetName);
        }

        public override List<String> ReadAllLinesFromFile(string szAssetName)
        {
            return HELPSTORAGE.ReadAllLinesFromFile(szAssetName);
        }

        public override bool FileExists(string szAssetName)
        {
            return HELPSTORAGE.FileExists(szAssetName);
        }
    }
}

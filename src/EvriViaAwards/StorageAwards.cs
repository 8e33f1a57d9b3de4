using System.Collections.Generic;
using System.Linq;
using System.IO;
using EasyStorage;
using EvriVia.PureHelpers;

namespace EvriVia.Awards
{
    /// <summary>
    /// Encodes which awards have been achieved.
    /// </summary>
    public class StorageAwards : StorageBase
    {
        List<string> m_szAwardNames;
        bool[] m_bAwardStates;
        bool m_RequestResave;

        /// <summary>
        /// File version 8 is written; loading accepts versions 1, 6 and 8.
        /// </summary>
        public StorageAwards(string p_szContainerName, string p_szFileName, List<string> p_szAwardNames, DelegateUserWarning userWarningCallback)
                : base(8, p_szContainerName, p_szFileName, userWarningCallback)
        {
            m_szAwardNames = p_szAwardNames;
            SetDefaults();
        }
        public StorageAwards(StorageAwards o)
            : base(o)
        {
            Stomp(o);
        }

        /// <summary>
        /// Copies only the award flags, not the name list or the resave flag.
        /// </summary>
        public void Stomp(StorageAwards o)
        {
            m_bAwardStates = new bool[o.m_bAwardStates.Length];
            for (int i = 0; i < m_bAwardStates.Length; i++)
            {
                m_bAwardStates[i] = o.m_bAwardStates[i];
            }
        }

        public void Save(IAsyncSaveDevice asyncSaveDevice)
        {
            SynchronousSave(asyncSaveDevice, true);
        }
        public void Load(IAsyncSaveDevice asyncSaveDevice)
        {
            SynchronousLoad(asyncSaveDevice, true);
        }

        // Called by the base class when loading to read data from the file.
        protected override bool LoadActualData(BinaryReader r, int iFileVersion)
        {
            // Defaults come first, so older versions load as all awards unearned.
            SetDefaults();
            switch (iFileVersion)
            {
                case 1:
                case 6:
                    // Versions 1 and 6 keep no award data; the flag asks for a resave in the
                    // current format.
                    m_RequestResave = true;
                    break;
                case 8:
                    // Only as many flags as the current award list holds are kept; a save with
                    // more awards loads the first ones.
                    int iCount = r.ReadInt32();
                    for (int i = 0; i < iCount && i < m_bAwardStates.Length; i++)
                    {
                        m_bAwardStates[i] = r.ReadBoolean();
                    }
                    m_RequestResave = false;
                    break;
                default:
                    m_RequestResave = true;
                    // An unknown version fails the load and asks for a resave.
                    return false;
            }
            return true;
        }

        // Called by the base class when saving to write data to the file.
        protected override void SaveActualData(BinaryWriter w)
        {
            // The count comes first so a load can size its read loop.
            w.Write(m_bAwardStates.Length);
            foreach (var b in m_bAwardStates)
            {
                w.Write(b);
            }
        }

        // Called by the base class to set the default options for the data.
        public override void SetDefaults()
        {
            // One flag per award name; the name list must be set before this runs.
            m_bAwardStates = new bool[m_szAwardNames.Count];
            for (int i = 0; i < m_bAwardStates.Length; i++)
            {
                m_bAwardStates[i] = false;
            }
        }

        public bool RequestResave
        {
            get { return m_RequestResave; }
        }
        public bool[] AwardStates
        {
            get { return m_bAwardStates; }
            // The array is held as given, not copied, and its length sets what a save writes.
            set { m_bAwardStates = value; }
        }
    }
}

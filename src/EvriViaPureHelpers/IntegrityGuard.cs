/*
 * Gives a small set of shared helpers: an integer-keyed string lookup (IntegrityGuard.ad) that
 * other classes here use for format strings and text, a thread wrapper, a timer that accumulates
 * elapsed time, and static string, array, random and math utilities. IntegrityGuard's static
 * constructor runs once, before ad is first used, and sets up the lookup table and a record of
 * what kind of caller triggered it. DurationTimer's lerp properties depend on HELPMATH.Clamp and
 * HELPMATH.SnappyLerp. ArrangeSpansWithinSpan also writes to LogContext.Logger when asked for more
 * or fewer than one span.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;


internal static partial class IntegrityGuard
{
	/// <summary>
	/// Set only by the static constructor, which adds into it a number worked out from the branch
	/// chosen for the caller kind.
	/// </summary>
	private static int s_checkValue ;
	
	
	private static int s_dataOffset ;
	
	
	private static byte[] s_data ;
	
	
	/// <summary>
	/// Flags saying whether the caller of the static constructor was reflection plumbing, absent,
	/// in another assembly or in this assembly; exactly one of them is set.
	/// </summary>
	private static CallerFlags s_callerFlags ;
	
	
	private static short s_version ;
	
	
	private static int s_dataLength ;
	
	
	private static BinaryStreamReader s_reader ;
	
	
	/// <summary>
	/// Id-to-string table that ad reads; it is built in the static constructor and read-only
	/// afterwards in the shown code.
	/// </summary>
	private static IntStringMap s_cache ;
	
	
	private static byte[] s_key ;
	
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	static IntegrityGuard()
	{
		int iSeed = -1474461396;
		int iMask = 506568716 ^ iSeed;
		// A requested capacity of 53 is doubled to 106, then rounded up to a power of two: 16, 32,
		// 64, 128, so the table starts with 128 slots.
		s_cache = new IntStringMap(53);
		int iFrameIndex = 1;
		// A StackTrace built here starts at this constructor, so frame 1 is whatever called it;
		// GetFrame returns null when there is no such frame.
		StackTrace stackTrace = new StackTrace();
		StackFrame callerFrame = stackTrace.GetFrame(iFrameIndex);
		// After this decrement iFrameIndex is 0, so the later "+ iFrameIndex" and "- iFrameIndex"
		// terms add nothing.
		iFrameIndex--;
		int iCheck = ~-(-~~-~-(-~~(iSeed + 152299253 ^ iMask))) ^ -~-~-~~-~((-1627127343 ^ iSeed) + iMask);
		MethodBase callerMethod = callerFrame == null ? null : callerFrame.GetMethod();
		if (callerFrame != null)
		{
			iCheck ^= -~~-~-~-~(-1286840911 + iSeed ^ iMask);
		}
		// The null test must come before the Assembly comparison below, because reading Assembly
		// from a null Type would throw.
		Type callerType = callerMethod == null ? null : callerMethod.DeclaringType;
		if (callerType == typeof(RuntimeMethodHandle))
		{
			s_callerFlags |= CallerFlags.ReflectionInvoke;
			iCheck ^= (-506567893 ^ iSeed) + iMask + iFrameIndex;
		}
		else if (callerType == null)
		{
			iCheck ^= ~-(-~-~-~~-~(iSeed + 235802430 - iMask));
			s_callerFlags |= CallerFlags.NoCaller;
		}
		else if (callerType.Assembly != typeof(IntegrityGuard).Assembly)
		{
			iCheck ^= (iSeed ^ -589049627) + iMask;
			s_callerFlags |= CallerFlags.ForeignAssembly;
		}
		else
		{
			iCheck ^= ~-~-(-~~-~(1581859941 - iSeed - iMask)) - iFrameIndex;
			s_callerFlags |= CallerFlags.OwnAssembly;
		}
		// Only one of the four branches above runs, so s_checkValue gets the start value combined
		// with the one adjustment for the caller kind and the frame-present adjustment.
		s_checkValue += iCheck;
	}
	
	/// <summary>
	/// Looks up one of the assembly's hidden strings by id. Their data is not in the tree, so the
	/// lookup finds nothing and gives string.Empty.
	/// </summary>
	internal static string ad(int iId)
	{
		return s_cache.GetValue(iId) ?? string.Empty;
	}
	
	/// <summary>
	/// Reads little-endian integers and raw bytes from a stream, using a 4-byte scratch buffer that
	/// holds at most one Int32 at a time.
	/// </summary>
	private sealed class BinaryStreamReader
	{
		private Stream m_stream ;
		
		
		private byte[] m_buffer ;
		
		public BinaryStreamReader(Stream stream)
		{
			m_stream = stream;
			m_buffer = new byte[4];
		}
		
		public Stream GetBaseStream()
		{
			return m_stream;
		}
		
		public short ReadInt16()
		{
			FillBuffer(2);
			// Byte 0 is the low byte: bytes 0x34, 0x12 give 0x1234.
			return (short)(m_buffer[0] | (m_buffer[1] << 8));
		}
		
		public int ReadInt32()
		{
			FillBuffer(4);
			return m_buffer[0] | (m_buffer[1] << 8) | (m_buffer[2] << 16) | (m_buffer[3] << 24);
		}
		
		/// <summary>
		/// Kept as its own method so that FillBuffer only has a call, not a throw, on its
		/// short-read paths.
		/// </summary>
		private void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}
		
		/// <summary>
		/// Reading 1 byte goes through ReadByte, whose -1 means end of stream; larger counts loop,
		/// because Stream.Read may return fewer bytes than asked for.
		/// </summary>
		private void FillBuffer(int iCount)
		{
			int  iOffset = 0;
			int  iRead = 0;
			if (iCount == 1)
			{
				iRead = m_stream.ReadByte();
				if (iRead == -1)
				{
					ThrowEndOfStream();
				}
				m_buffer[0] = (byte)iRead;
				return;
			}
			do
			{
				iRead = m_stream.Read(m_buffer, iOffset, iCount - iOffset);
				// A Read of 0 means the stream ended before iCount bytes came in, so a partly
				// filled buffer is never returned.
				if (iRead == 0)
				{
					ThrowEndOfStream();
				}
				iOffset += iRead;
			}
			while (iOffset < iCount);
		}
		
		/// <summary>
		/// The stream field is cleared before Close, so a second Close finds null and does nothing
		/// more; after this the reader can't be used.
		/// </summary>
		public void Close()
		{
			Stream stream = m_stream;
			m_stream = null;
			if (stream != null)
			{
				stream.Close();
			}
			m_buffer = null;
		}
		
		/// <summary>
		/// Unlike FillBuffer, an early end of stream is not an error here: the loop stops and the
		/// array is cut to the bytes actually read.
		/// </summary>
		public byte[] ReadBytes(int iCount)
		{
			if (iCount < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] array = new byte[iCount];
			int  iOffset = 0;
			do
			{
				// iCount is reduced by each read, so it stays equal to the space left after
				// iOffset.
				int  iRead = m_stream.Read(array, iOffset, iCount);
				if (iRead == 0)
				{
					break;
				}
				iOffset += iRead;
				iCount -= iRead;
			}
			while (iCount > 0);
			// Example: asking for 10 bytes from a stream with 6 left gives a new 6-byte array.
			if (iOffset != array.Length)
			{
				byte[] array2 = new byte[iOffset];
				Buffer.BlockCopy(array, 0, array2, 0, iOffset);
				array = array2;
			}
			return array;
		}
	}
	
	/// <summary>
	/// Open-addressing hash table from int to string with linear probing. The slot count is always
	/// a power of two, so key &amp; (size - 1) picks the home slot. A null Value marks an empty
	/// slot.
	/// </summary>
	internal sealed class IntStringMap
	{
		internal struct Slot
		{
			public int Key;
			
			
			public string Value;
		}
		
		
		
		private Slot[] m_slots ;
		
		
		private int m_iCount ;
		
		
		
		public IntStringMap()
		{
			m_slots = new Slot[16];
		}
		
		/// <summary>
		/// capacity is doubled first, so the table is at most half full at the requested count; if
		/// doubling overflows past int.MaxValue, iSize turns non-positive and falls back to 16.
		/// </summary>
		public IntStringMap(int capacity)
		{
			int  iSize = 16;
			capacity <<= 1;
			while (iSize < capacity && iSize > 0)
			{
				iSize <<= 1;
			}
			if (iSize < 0)
			{
				iSize = 16;
			}
			m_slots = new Slot[iSize];
		}
		
		public int GetCount()
		{
			return m_iCount;
		}
		
		/// <summary>
		/// Makes a new array twice the size and reinserts every non-empty slot at its new home
		/// index, counting entries again. If the doubled size overflows, the table is left as it
		/// is.
		/// </summary>
		private void Grow()
		{
			Slot[] array = m_slots;
			int  iOldSize = array.Length;
			int  iNewSize = iOldSize * 2;
			if (iNewSize <= 0)
			{
				return;
			}
			Slot[] array2 = new Slot[iNewSize];
			int  iCount = 0;
			for (int i = 0; i < iOldSize; i++)
			{
				string value = array[i].Value;
				if (value == null)
				{
					continue;
				}
				int  key = array[i].Key;
				// Example: key 37 in a 64-slot table starts at 37 & 63 = 37; a negative key such
				// as -1 starts at 63, because the mask clears the sign bit.
				int  iIndex = key & (iNewSize - 1);
				while (array2[iIndex].Value != null)
				{
					iIndex++;
					if (iIndex >= iNewSize)
					{
						iIndex = 0;
					}
				}
				array2[iIndex].Value = value;
				array2[iIndex].Key = key;
				iCount++;
			}
			m_slots = array2;
			m_iCount = iCount;
		}
		
		/// <summary>
		/// Probing stops at the first slot whose key matches or whose Value is null. Put keeps the
		/// table no more than half full, so an empty slot is always reached and the loop ends; a
		/// missing key gives null.
		/// </summary>
		public string GetValue(int key)
		{
			Slot[] array = m_slots;
			int  iSize = array.Length;
			int  iIndex = key & (iSize - 1);
			string result = null;
			while (true)
			{
				if (array[iIndex].Key != key)
				{
					if (array[iIndex].Value != null)
					{
						iIndex++;
						if (iIndex >= iSize)
						{
							iIndex = 0;
						}
						continue;
					}
					break;
				}
				result = array[iIndex].Value;
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Overwrites the value when the key is already present; otherwise takes the first empty
		/// slot on the probe path and counts a new entry.
		/// </summary>
		public void Put(int key, string value)
		{
			Slot[] array = m_slots;
			int  iSize = array.Length;
			// With 16 slots the threshold is 8, so the 9th distinct key doubles the table to 32.
			int  iThreshold = iSize >> 1;
			int  iIndex = key & (iSize - 1);
			while (true)
			{
				int  slotKey = array[iIndex].Key;
				bool bEmpty = array[iIndex].Value == null;
				if (slotKey != key && !bEmpty)
				{
					iIndex++;
					if (iIndex >= iSize)
					{
						iIndex = 0;
					}
					continue;
				}
				array[iIndex].Value = value;
				if (bEmpty)
				{
					array[iIndex].Key = key;
					m_iCount++;
					if (m_iCount > iThreshold)
					{
						Grow();
					}
				}
				break;
			}
		}
	}
}

/// <summary>
/// Runs a delegate on a new Thread, through the EvriVia.PureHelpers.IThreadW interface.
/// </summary>
internal sealed class ThreadWrapper : EvriVia.PureHelpers.IThreadW
{
	private Thread m_thread;
	
	
	
	private object m_parameter;
	
	
	internal ThreadWrapper(Action<object> act, object actParam)
	{
		// act.Invoke matches ParameterizedThreadStart here and ThreadStart in the other
		// constructor, so each wrapper builds the matching kind of thread.
		m_thread = new Thread(act.Invoke);
		m_parameter = actParam;
	}
	
	internal ThreadWrapper(Action act)
	{
		m_thread = new Thread(act.Invoke);
		m_parameter = null;
	}
	
	public void Start()
	{
		// A null parameter starts the thread with no argument; for a parameterized thread the
		// delegate then receives null.
		if (m_parameter != null)
		{
			m_thread.Start(m_parameter);
		}
		else
		{
			m_thread.Start();
		}
	}
	
	
	
	public string Name
	{
		get
		{
			return m_thread.Name;
		}
		set
		{
			m_thread.Name = value;
		}
	}
}

namespace EvriVia.PureHelpers
{
    /// <summary>
    /// Counts elapsed time towards a duration in milliseconds. Time is added either directly as a
    /// delta (UpdateElapsed) or as a running total from which the delta is taken (UpdateTotal).
    /// </summary>
    public class DurationTimer
    {
        private int m_iDurationMS;
        private TimeSpan m_tsTimePassed;
        private bool m_bStarted;
        private TimeSpan m_tsTotalTimePassedLastUpdate;
        private bool m_bUsingTotals;
        private bool m_bTotalTimePassedInitialized;

        protected DurationTimer()
        {
            m_iDurationMS = 0;
            m_tsTimePassed = new TimeSpan(0);
            m_bStarted = false;
            m_bUsingTotals = false;
        }
        
        public DurationTimer(int iDurationMS) : this(iDurationMS, false)
        {
        }
        public DurationTimer(int iDurationMS, bool bUsingTotals)
        {
            Reset(iDurationMS, bUsingTotals);
        }
        
		private static readonly string s_szMe = IntegrityGuard.ad(123255358);

        public void Reset(int iDurationMS)
        {
            Reset(iDurationMS, false);
        }
        /// <summary>
        /// Clears the time passed but not the UpdateTotal baseline, so after a reset the next
        /// UpdateTotal still adds the delta since its previous call.
        /// </summary>
        public void Reset(int iDurationMS, bool bUsingTotals)
        {
            m_bUsingTotals = bUsingTotals;
            m_iDurationMS = iDurationMS;
            m_tsTimePassed = new TimeSpan(0);
            m_bStarted = true;
        }

        //For classes that don't set the duration in the constructor
        protected void Initiate(int iDurationMS)
        {
            m_iDurationMS = iDurationMS;
            m_bStarted = true;
        }
        public bool IsDone
        {
            get
            {
                // Strictly greater: a 1000 ms timer at exactly 1000 ms passed is not done yet.
                return m_tsTimePassed.TotalMilliseconds > m_iDurationMS;
            }
        }
        public int TimePassedMS
        {
            get
            {
                return (int)m_tsTimePassed.TotalMilliseconds;
            }
        }
        public int TimeRemainingMS
        {
            get
            { 
                if (IsDone)
                {
                    return 0;
                }
                // Example: 1000 ms duration with 250.7 ms passed gives 1000 - 250 = 750, because
                // the fraction is truncated.
                return m_iDurationMS - (int)m_tsTimePassed.TotalMilliseconds;
            }
        }
        public float LerpValue
        {
            get
            {
                // Fraction of the duration passed, clamped to 0..1; 250 ms of 1000 gives 0.25.
                float fRetVal = (float)m_tsTimePassed.TotalMilliseconds / m_iDurationMS;
                fRetVal = HELPMATH.Clamp(fRetVal, 0, 1);
                return fRetVal;
            }
        }
        public float SnappyLerpValue
        {
            get
            {
                float fRetVal = (float)m_tsTimePassed.TotalMilliseconds / m_iDurationMS;
                fRetVal = HELPMATH.Clamp(fRetVal, 0, 1);
                // SnappyLerp eases out: 0.25 becomes about 0.823, and 1 becomes about 0.999, not
                // exactly 1.
                fRetVal = HELPMATH.SnappyLerp(0, 1, fRetVal);
                return fRetVal;
            }
        }
        public void UpdateElapsed(TimeSpan tsElapsed)
        {
            m_tsTimePassed += tsElapsed;
        }
        /// <summary>
        /// The first call only records the baseline total and adds no time; each later call adds
        /// the difference since the previous total.
        /// </summary>
        public void UpdateTotal(TimeSpan tsTotal)
        {
            if (!m_bTotalTimePassedInitialized)
            {
                m_tsTotalTimePassedLastUpdate = tsTotal;
                m_bTotalTimePassedInitialized = true;
            }
            else
            {
                m_tsTimePassed += tsTotal - m_tsTotalTimePassedLastUpdate;
                m_tsTotalTimePassedLastUpdate = tsTotal;
            }
        }
    }

    public class HELPGENERIC
    {
        public const string m_szUnknownValue = "Unknown Value";

        public HELPGENERIC()
        {
        }
        /// <summary>
        /// Seeded with the current time in milliseconds, cast to int, which truncates the large
        /// tick-based value.
        /// </summary>
        public static Random Random = new Random((int)(DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond));

        private static readonly TimeSpan s_tsNegOneSecond = TimeSpan.FromSeconds(-1);
        private static readonly TimeSpan s_tsOneSecond = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan s_tsHalfSecond = TimeSpan.FromSeconds(0.5);
        public static TimeSpan OneSecond
        {
            get
            {
                return s_tsOneSecond;
            }
        }
        public static TimeSpan HalfSecond
        {
            get
            {
                return s_tsHalfSecond;
            }
        }
        public static TimeSpan NegOneSecond
        {
            get
            {
                return s_tsNegOneSecond;
            }
        }
        
        /// <summary>
        /// Ordinal, case-insensitive comparison; two nulls are identical, and a null is not
        /// identical to any string.
        /// </summary>
        public static bool StringsAreIdenticalI(string sz1, string sz2)
        {
            int iCompareResult = string.Compare(sz1, sz2, StringComparison.OrdinalIgnoreCase);

            return iCompareResult == 0;
        }
        
        public static int StringCompareI(string sz1, string sz2)
        {
            return string.Compare(sz1, sz2, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsEmptyOrNull(string sz)
        {
            if (sz == null)
            {
                return true;
            }
            if (sz == string.Empty)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Trims and compares with empty, so a string of only spaces or tabs counts as blank.
        /// </summary>
        public static bool IsNullOrWhiteSpace(string sz)
        {
            if (sz == null)
            {
                return true;
            }
            if (sz.Trim() == string.Empty)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops at the first match. A null text throws, because foreach reads the string's
        /// characters.
        /// </summary>
        public static bool ContainsFast(string text, char cFind)
        {
            bool bRetVal = false;
            foreach (char c in text)
            {
                if (c == cFind)
                {
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        public static int ContainsCount(string text, char cFind)
        {
            int iRetVal = 0;
            foreach (char c in text)
            {
                if (c == cFind)
                {
                    iRetVal++;
                }
            }
            return iRetVal;
        }

        /// <summary>
        /// int.Parse uses the current culture; any exception, including the one for null input,
        /// gives false and 0.
        /// </summary>
        public static bool TryParseStringToInt(string p_szInput, out int p_iRetVal)
        {
            int iRetVal = 0;
            bool bRetVal = false;
            try
            {
                iRetVal = int.Parse(p_szInput);
                bRetVal = true;
            }
            catch
            {
                iRetVal = 0;
                bRetVal = false;
            }

            p_iRetVal = iRetVal;
            return bRetVal;
        }

        public static bool TryParseStringToDouble(string p_szInput, out double p_fRetVal)
        {
            double fRetVal = 0;
            bool bRetVal = false;
            try
            {
                fRetVal = double.Parse(p_szInput);
                bRetVal = true;
            }
            catch
            {
                fRetVal = 0;
                bRetVal = false;
            }

            p_fRetVal = fRetVal;
            return bRetVal;
        }

        /// <summary>
        /// With no backslash, LastIndexOf gives -1, so +1 gives 0 and the whole string is returned.
        /// </summary>
        public static string FileNameFromFullPath(string sz)
        {
            return sz.Substring(sz.LastIndexOf('\\') + 1);
        }

        /// <summary>
        /// The value is scaled by 100 before formatting: 0.25 is passed as 25.
        /// </summary>
        public static string StringPercent(double fPercentage)
        {
            string szPercent = string.Format(IntegrityGuard.ad(123255417), fPercentage * 100);
            return szPercent;
        }

        public static string String(TimeSpan ts)
        {
            // Seconds and milliseconds are made positive and the sign is added once at the end as
            // a prefix. Example: -1.5 s gives 1 second and 500 ms, then the prefix.
            int iTotalSeconds = Math.Abs((int)ts.TotalSeconds);
            int iMilliseconds = Math.Abs(ts.Milliseconds);
            string szTime = iTotalSeconds.ToString() + IntegrityGuard.ad(123255403) + iMilliseconds.ToString(IntegrityGuard.ad(123255395));

            // The sign comes from Ticks, not from the truncated seconds, so -0.5 s, whose whole
            // seconds are 0, still gets the prefix.
            if (ts.Ticks < 0)
            {
                szTime = IntegrityGuard.ad(123255384) + szTime;
            }
            return szTime;
        }

        /// <summary>
        /// Applies ten Replace calls one after another, each on the previous result, so reordering
        /// them can change the output.
        /// </summary>
        public static string GetHTMLFriendlyString(string szInput)
        {
            string szRetVal = szInput;

            szRetVal = szRetVal.Replace(IntegrityGuard.ad(123255376), IntegrityGuard.ad(123255368));
            szRetVal = szRetVal.Replace(IntegrityGuard.ad(123255366), IntegrityGuard.ad(123255486));
            szRetVal = szRetVal.Replace(IntegrityGuard.ad(123255476), IntegrityGuard.ad(123255468));
            szRetVal = szRetVal.Replace(IntegrityGuard.ad(123255450), IntegrityGuard.ad(123255442));
            szRetVal = szRetVal.Replace(IntegrityGuard.ad(123255432), IntegrityGuard.ad(123255424));
            szRetVal = szRetVal.Replace(IntegrityGuard.ad(123255403), IntegrityGuard.ad(123255550));
            szRetVal = szRetVal.Replace(IntegrityGuard.ad(123255540), IntegrityGuard.ad(123255532));
            szRetVal = szRetVal.Replace(IntegrityGuard.ad(123255514), IntegrityGuard.ad(123255506));
			szRetVal = szRetVal.Replace(IntegrityGuard.ad(123255496),IntegrityGuard.ad(123255488));
			szRetVal = szRetVal.Replace(IntegrityGuard.ad(123255614),IntegrityGuard.ad(123255606));


            return szRetVal;
        }

        public static string Truncate(string szText, int iMaxLength)
        {
            HELPGENERIC.Truncate(ref szText, iMaxLength);
            return szText;
        }

        /// <summary>
        /// Remove keeps the first iMaxLength characters; text no longer than that is left
        /// unchanged.
        /// </summary>
        public static void Truncate(ref string szText, int iMaxLength)
        {
            if (szText.Length > iMaxLength)
            {
                szText = szText.Remove(iMaxLength);
            }
        }


        /// <summary>
        /// Enum.IsDefined matches names case-sensitively, so the ignoreCase flag passed to Parse
        /// has no effect here. A null or unmatched string gives default(T), the enum's zero value.
        /// T must be an enum type, or IsDefined throws.
        /// </summary>
        public static T EnumFromString<T>(string sz, bool bAssertOnFailure)
        {
            if (sz == null)
            {
                return default(T);
            }

            if (System.Enum.IsDefined(typeof(T), sz))
            {
                return (T)Enum.Parse(typeof(T), sz, true);
            }
            return default(T);
        }


        public static void Swap<T>(ref T t1, ref T t2)
        {
            T temp = t1;
            t1 = t2;
            t2 = temp;
        }

        public static void Shuffle<T>(T[] ArrayT)
        {
            // Each position is swapped with an index drawn from itself to the end of the array, so
            // every order is equally likely. An empty array is left unchanged.
            for (int iSwapOne = 0; iSwapOne < ArrayT.Length; iSwapOne++)
            {
                int iSwapTwo = Random.Next(iSwapOne, ArrayT.Length);
                Swap(ref ArrayT[iSwapOne], ref ArrayT[iSwapTwo]);
            }
        }

        /// <summary>
        /// Each element is compared with element 0 through CompareTo; a null equals only another
        /// null. An empty or one-element array gives true.
        /// </summary>
        public static bool AllObjectsInArrayAreEqual<T>(T[] array) where T:IComparable<T>
        {
            for (int i = 1; i < array.Length; i++)
            {
                if (array[0] != null)
                {
                    if (array[i] == null)
                    {
                        return false;
                    }

                    if (array[0].CompareTo(array[i]) != 0)
                    {
                        return false;
                    }
                }
                else
                {
                    if (array[i] != null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        //-1 if does not exist
        public static int FindIndexOfItemInArray<T>(T[] array, T item) where T:IComparable<T>
        {
            // Returns the first index where CompareTo reports 0. The call is made on item, so item
            // must not be null when T is a reference type.
            for (int i = 0; i < array.Length; i++)
            {
                if (item.CompareTo(array[i]) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        //strictly speaking, this is not a generic function
        public static DateTime GetBuildDateTime(Version version)
        {
            DateTime oDateTime = DateTime.Parse(IntegrityGuard.ad(123255596));
            oDateTime = oDateTime.AddDays(version.Build);
            oDateTime = oDateTime.AddSeconds(version.Revision * 2); // a .Revision is 2 Seconds a Micro Numbers apart

            return oDateTime;
        }
    }
    public class HELPMATH
    {
        public HELPMATH()
        {
        }

        /// <summary>
        /// Created without a seed, separate from HELPGENERIC.Random, so the two sequences are
        /// independent.
        /// </summary>
        public static Random m_Random = new Random();

        public static float SqrtOfTwo
        {
            get
            {
                return 1.4142135f;
            }
        }

        public static float HalfSqrtOfTwo
        {
            get
            {
                return SqrtOfTwo / 2;
            }
        }


        public static float GetRandomFloatUnsigned(float fMax)
        {
            return (float)((m_Random.NextDouble() * fMax));
        }
        public static float GetRandomFloatSigned(float fMax)
        {
            // NextDouble is in [0, 1), so the result is in [-fMax, fMax).
            return (float)((m_Random.NextDouble() * fMax * 2) - fMax);
        }
        /// <summary>
        /// Adds a random step; a value above fRange jumps to -fRange/2, and one below -fRange jumps
        /// to fRange/2. Example with fRange 10: 11 becomes -5.
        /// </summary>
        public static void RandomUpdateFloatWithinRangeSigned(ref float f, float fMax, float fRange)
        {
            f += GetRandomFloatSigned(fMax);
            if (f > fRange)
            {
                f = -1 * fRange / 2;
            }
            if (f < -1 * fRange)
            {
                f = fRange / 2;
            }
        }

        /// <summary>
        /// Wrapping jumps to the opposite bound, not by the overshoot. Example: 9 + 3 with bounds
        /// 0..10 gives 12, so 0 with wrap or 10 without.
        /// </summary>
        public static void UpdateInt(ref int i, int iAmount, int iMin, int iMax, bool bWrap)
        {
            i += iAmount;
            if (i < iMin)
            {
                i = bWrap ? iMax : iMin;
            }
            else
            {
                if (i > iMax)
                {
                    i = bWrap ? iMin : iMax;
                }
            }
        }

        public static void UpdateFloat(ref float f, float fAmount, float fMin, float fMax, bool bWrap)
        {
            f += fAmount;
            if (f < fMin)
            {
                f = bWrap ? fMax : fMin;
            }
            else
            {
                if (f > fMax)
                {
                    f = bWrap ? fMin : fMax;
                }
            }
        }

        public static void UpdateDouble(ref double f, double fAmount, double fMin, double fMax, bool bWrap)
        {
            f += fAmount;
            if (f < fMin)
            {
                f = bWrap ? fMax : fMin;
            }
            else
            {
                if (f > fMax)
                {
                    f = bWrap ? fMin : fMax;
                }
            }
        }



        public static float GetRandomFloatWithinBounds(float fMin, float fMax)
        {
            float fRange = fMax - fMin;
            return (float)(m_Random.NextDouble() * fRange) + fMin;
        }

        /// <summary>
        /// Both ends are inclusive: 5 is within 1 of 4 and of 6.
        /// </summary>
        public static bool WithinRangeOf(float fValue, float fExpected, float fRange)
        {
            if (fValue < fExpected - fRange)
            {
                return false;
            }
            if (fValue > fExpected + fRange)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns f1 + (f2 - f1) * (1 - 0.5^(10 * interpolant)). The remaining gap halves each
        /// tenth of the interpolant, so 0 gives f1 and 0.1 gives the midpoint.
        /// </summary>
        public static float SnappyLerp(float f1, float f2, float interpolant)
        {
            interpolant *= 10;
            float po = (float)Math.Pow(0.5, interpolant);

            return f1 + (f2 - f1) * (1f - po);
        }

        public static float Clamp(float input, float min, float max)
        {
            if (input < min)
            {
                return min;
            }
            if (input > max)
            {
                return max;
            }
            return input;
        }

        public static int Clamp(int input, int min, int max)
        {
            if (input < min)
            {
                return min;
            }
            if (input > max)
            {
                return max;
            }
            return input;
        }

        //Only one of either fSpanLength or fSpanSpacing should have  have a value; 

        public static Span[] ArrangeSpansWithinSpan
        (
            Span p_outerSpan,
            int p_iNumSpans,
            float p_fMargins,
            float? p_fSpanLength,
            float? p_fSpanSpacing
        )
        {
            //Default
            float fSpanLength = p_fSpanLength ?? 0;

            p_outerSpan.fStart += p_fMargins;
            p_outerSpan.fEnd -= p_fMargins;
            float fStretchDimension = p_outerSpan.fEnd - p_outerSpan.fStart;
            float fSpanPosn;
            float fEmptySpace;
            float fStretchRemainder;

            // Given length: 0..100 with margins 10 is 10..90, 80 wide; 3 spans of 20 leave 20
            // empty, split into 2 gaps of 10, giving 10-30, 40-60 and 70-90.
            if (p_fSpanLength != null)
            {
                float      fSpanDimTotal = fSpanLength * p_iNumSpans;
                fEmptySpace = fStretchDimension - fSpanDimTotal;
                fSpanLength = fSpanDimTotal / p_iNumSpans;
            }
            else
            {
                // Given spacing: the same 80 with 3 spans and spacing 5 leaves 10 for gaps, so
                // each span is (80 - 10) / 3, about 23.33.
                fEmptySpace = p_fSpanSpacing.Value * (p_iNumSpans - 1);
                fSpanLength = (fStretchDimension - fEmptySpace) / p_iNumSpans;
            }

            // With a single span there is no gap to divide, so the remainder is 0 and the span is
            // centred instead.
            fStretchRemainder = p_iNumSpans > 1 ? fEmptySpace / (p_iNumSpans - 1) : 0;

            if (p_iNumSpans == 1)
            {
                fSpanPosn = p_outerSpan.Center - fSpanLength / 2;
            }
            else
            {
				// Reached for any count other than one, zero included; the spans then start at the
				// trimmed start.
				LogContext.Logger.WriteLine(2, IntegrityGuard.ad(123255583));
                fSpanPosn = p_outerSpan.fStart;
            }

            Span[] sReturn = new Span[p_iNumSpans];
            for (int i = 0;i < sReturn.Length;i++)
            {
                sReturn[i].fStart = fSpanPosn;
                fSpanPosn += fSpanLength;
                sReturn[i].fEnd = fSpanPosn;
                fSpanPosn += fStretchRemainder;
            }

            return sReturn;
        }
    }
}

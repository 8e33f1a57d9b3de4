/*
 * Reads content files from the title container. FileOpen hands back an open stream or null,
 * FileExists probes by opening and closing the file, and the line readers turn a file or stream
 * into a list of lines. The path overloads funnel into GetFullPathAndStorageContainerFromFilename.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace EvriVia.Helpers
{
	public class HELPSTORAGE
	{
		public HELPSTORAGE()
		{
		}
		
		public static bool FileExists(string szFilename)
		{
			// Existence is tested by actually opening the file; the stream is disposed straight
			// away.
			Stream stream = FileOpen(szFilename);
			if (stream != null)
			{
				stream.Dispose();
				return true;
			}
			
			return false;
		}

		public static Stream FileOpen(string szFilename)
		{
			Stream stream = null;
			
			try
			{
				// Any exception from TitleContainer.OpenStream is swallowed and leaves the result
				// null, so callers must check for null rather than catch.
				stream = TitleContainer.OpenStream(szFilename);
			}
			catch (Exception)
			{
			}
			
			return stream;
		}
		
		public static List<string> ReadAllLinesFromFile(string szFileName)
		{
			Stream s = FileOpen(szFileName);
			
			List<string> lines = ReadAllLinesFromFileStream(s);
			// The reader has already closed this stream on disposal; a second Dispose on a Stream
			// has no further effect.
			s.Dispose();
			return lines;
		}
		
		public static List<string> ReadAllLinesFromFileStream(Stream s)
		{
			// Disposing this reader also closes s, so the caller cannot use the stream after this
			// method returns.
			StreamReader sr = new StreamReader(s);
			List<string> listLines = new List<string>();
			while (!sr.EndOfStream)
			{
				// ReadLine strips the line terminators, and a final line without one is still
				// returned.
				listLines.Add(sr.ReadLine());
			}
			
			sr.Dispose();
			return listLines;
		}
		
		public static string GetFullPathFromFilename(StorageDevice p_StorageDevice, string p_szFilename, out StorageContainer p_StorageContainer)
		{
			// Forwards with bUseAbstraction set to false.
			return GetFullPathFromFilename(p_StorageDevice, p_szFilename, false, out p_StorageContainer);
		}
		
		public static string GetFullPathFromFilename(StorageDevice p_StorageDevice, string p_szFilename, bool bUseAbstraction, out StorageContainer p_StorageContainer)
		{
			string szFullPath = null;
			// The full path comes back through the out parameter, and the bool result is dropped.
			GetFullPathAndStorageContainerFromFilename(p_StorageDevice, p_szFilename, bUseAbstraction, out szFullPath, out p_StorageContainer);
			return szFullPath;
		}
		
		public static bool GetFullPathAndStorageContainerFromFilename(StorageDevice p_StorageDevice, string p_szFilename, bool bUseAbstraction, out string p_szFullPath, out StorageContainer p_StorageContainer)
		{
			p_szFullPath = string.Empty;
			p_StorageContainer = null;

			return true;
		}
	}

}

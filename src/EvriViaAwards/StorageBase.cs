using System;
using System.IO;
using EasyStorage;

namespace EvriVia.Awards
{
	/// <summary>
	/// Called to tell the user that saved data could not be written or read.
	/// </summary>
	public delegate void DelegateUserWarning(string szMessage);

	/// <summary>
	/// A versioned save file in a named container: the file version comes first, then whatever
	/// the subclass writes.
	/// </summary>
	public abstract class StorageBase
	{
		private readonly int m_iFileVersion;
		private readonly string m_szContainerName;
		private readonly string m_szFileName;
		private readonly DelegateUserWarning m_userWarningCallback;

		protected StorageBase(int iFileVersion, string szContainerName, string szFileName, DelegateUserWarning cb)
		{
			m_iFileVersion = iFileVersion;
			m_szContainerName = szContainerName;
			m_szFileName = szFileName;
			m_userWarningCallback = cb;
		}

		protected StorageBase(StorageBase o)
			: this(o.m_iFileVersion, o.m_szContainerName, o.m_szFileName, o.m_userWarningCallback)
		{
		}

		/// <summary>Reads the data of a file of the given version; false when it can't.</summary>
		protected abstract bool LoadActualData(BinaryReader r, int iFileVersion);

		protected abstract void SaveActualData(BinaryWriter w);

		public abstract void SetDefaults();

		protected void SynchronousSave(IAsyncSaveDevice device, bool bWarnUser)
		{
			try
			{
				device.Save(m_szContainerName, m_szFileName, stream =>
				{
					using (var w = new BinaryWriter(stream))
					{
						w.Write(m_iFileVersion);
						SaveActualData(w);
					}
				});
			}
			catch (Exception e)
			{
				Warn(bWarnUser, "Could not save " + m_szFileName + ": " + e.Message);
			}
		}

		/// <summary>
		/// A missing or unreadable file leaves the defaults in place and warns the user.
		/// </summary>
		protected void SynchronousLoad(IAsyncSaveDevice device, bool bWarnUser)
		{
			bool bLoaded = false;
			string szReason = "it is missing";
			try
			{
				if (device.FileExists(m_szContainerName, m_szFileName))
				{
					szReason = "its data is not understood";
					device.Load(m_szContainerName, m_szFileName, stream =>
					{
						using (var r = new BinaryReader(stream))
						{
							bLoaded = LoadActualData(r, r.ReadInt32());
						}
					});
				}
			}
			catch (Exception e)
			{
				szReason = e.Message;
				bLoaded = false;
			}
			if (!bLoaded)
			{
				SetDefaults();
				Warn(bWarnUser, "Could not load " + m_szFileName + " (" + szReason + "); defaults are used.");
			}
		}

		private void Warn(bool bWarnUser, string szMessage)
		{
			if (bWarnUser && m_userWarningCallback != null)
			{
				m_userWarningCallback(szMessage);
			}
		}
	}
}

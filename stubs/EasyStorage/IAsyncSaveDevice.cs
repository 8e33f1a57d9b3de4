// Stand-in for the EasyStorage save library (third-party, served by no package registry): only
// what the project's StorageBase calls, as a small working save device over files in a folder,
// one sub-folder per container.
using System;
using System.IO;

namespace EasyStorage
{
	/// <summary>A place where named files of named containers are saved and loaded.</summary>
	public interface IAsyncSaveDevice
	{
		bool FileExists(string containerName, string fileName);
		void Save(string containerName, string fileName, Action<Stream> saveAction);
		void Load(string containerName, string fileName, Action<Stream> loadAction);
	}

	/// <summary>Saves each container as a folder under one root folder.</summary>
	public class FolderSaveDevice : IAsyncSaveDevice
	{
		private readonly string m_szRoot;

		public FolderSaveDevice(string szRootFolder)
		{
			m_szRoot = szRootFolder;
		}

		private string PathOf(string containerName, string fileName)
		{
			return Path.Combine(m_szRoot, containerName, fileName);
		}

		public bool FileExists(string containerName, string fileName)
		{
			return File.Exists(PathOf(containerName, fileName));
		}

		public void Save(string containerName, string fileName, Action<Stream> saveAction)
		{
			string szPath = PathOf(containerName, fileName);
			Directory.CreateDirectory(Path.GetDirectoryName(szPath));
			// Written beside the file first, so a failed save leaves the old file whole.
			string szTemp = szPath + ".tmp";
			using (var stream = File.Create(szTemp))
			{
				saveAction(stream);
			}
			File.Move(szTemp, szPath, true);
		}

		public void Load(string containerName, string fileName, Action<Stream> loadAction)
		{
			using (var stream = File.OpenRead(PathOf(containerName, fileName)))
			{
				loadAction(stream);
			}
		}
	}
}

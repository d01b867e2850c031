
using System;
using System.IO;
using System.Linq;

namespace dalraRa.Common
{
	/// <summary>
	/// Files and folders of the product.
	/// </summary>
	public static class IOUtilities
	{
		/// <summary>Creates the folder and every missing folder above it.</summary>
		public static void CreateFoldersChain(string path)
		{
			Directory.CreateDirectory(path);
		}

		/// <summary>Deletes the folder with all it holds; a missing folder is no error.</summary>
		public static void DeleteDirectory(string path)
		{
			if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
			}
		}

		/// <summary>The data folders of the dataset that exist on this computer.</summary>
		public static string[] DemographyDataDirectories(string datasetID)
		{
			return DatasetUtilities.GetDemographyDataDirs(datasetID).Where(Directory.Exists).ToArray();
		}

		/// <summary>
		/// The full path of a file or folder of the name in the folder that does not exist yet: the
		/// name itself when it is free, else the name with _1, _2, ... before its extension.
		/// </summary>
		public static string GetFreeFilename(string folder, string name)
		{
			string extension = Path.GetExtension(name);
			string stem = Path.GetFileNameWithoutExtension(name);
			string path = Path.Combine(folder, name);
			for (int i = 1; File.Exists(path) || Directory.Exists(path); i++)
			{
				path = Path.Combine(folder, stem + "_" + i + extension);
			}
			return path;
		}
	}
}

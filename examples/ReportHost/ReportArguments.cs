// Argument helpers shared by the render and stitch commands.
using System;
using System.Collections.Generic;
using System.IO;

namespace ReportHost
{
	internal static class ReportArguments
	{
		/// <summary>
		/// Removes --style and --date with their values and returns the rest in order.
		/// </summary>
		public static string[] TakeOptions(string[] args, out string style, out string date)
		{
			style = null;
			date = null;
			var rest = new List<string>();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--style" && i + 1 < args.Length)
				{
					style = args[++i];
				}
				else if (args[i] == "--date" && i + 1 < args.Length)
				{
					date = args[++i];
				}
				else
				{
					rest.Add(args[i]);
				}
			}
			return rest.ToArray();
		}

		/// <summary>
		/// Hands every file of the folder to the wrapper under its own name.
		/// </summary>
		public static void AddFolder(string folder, Action<string, byte[]> addFile)
		{
			foreach (var path in Directory.GetFiles(folder))
			{
				addFile(Path.GetFileName(path), File.ReadAllBytes(path));
			}
		}
	}
}

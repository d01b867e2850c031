// The "render" command: does the hosting application's part for one report through ReportingWrapper.
using System;
using System.IO;
using dalraRa.ReportingCore;

namespace ReportHost
{
	internal static class RenderCommand
	{
		/// <summary>
		/// render &lt;template folder&gt; &lt;data folder&gt; &lt;format&gt; &lt;output file&gt; [--style name] [--date date]
		/// </summary>
		public static int Run(string[] args)
		{
			string style, date;
			args = ReportArguments.TakeOptions(args, out style, out date);
			if (args.Length != 4)
			{
				Console.Error.WriteLine("usage: ReportHost render <template folder> <data folder> <format> <output file> [--style name] [--date date]");
				return 2;
			}
			var wrapper = new ReportingWrapper();
			ReportArguments.AddFolder(args[0], (name, bytes) => wrapper.AddFile(name, bytes, FileType.Static));
			ReportArguments.AddFolder(args[1], (name, bytes) => wrapper.AddFile(name, bytes, FileType.Dynamic));
			if (style != null)
			{
				wrapper.put_ViewStyle(style);
			}
			if (date != null)
			{
				wrapper.SetCurrentDate(date);
			}
			File.WriteAllBytes(args[3], wrapper.CreateReport(args[2]));
			Console.WriteLine("wrote " + Path.GetFullPath(args[3]));
			return 0;
		}
	}
}

// The "stitch" command: several template/data pairs into one report through ReportingWrapperEx,
// with an optional table of contents.
using System;
using System.IO;
using dalraRa.ReportingCore;

namespace ReportHost
{
	internal static class StitchCommand
	{
		/// <summary>
		/// stitch &lt;format&gt; &lt;output file&gt; [--toc folder] [--style name] [--date date]
		///        [--title text] &lt;template folder&gt; &lt;data folder&gt; [[--title text] &lt;template folder&gt; &lt;data folder&gt; ...]
		/// </summary>
		public static int Run(string[] args)
		{
			string style, date;
			args = ReportArguments.TakeOptions(args, out style, out date);
			var wrapper = new ReportingWrapperEx();
			string toc = null;
			string title = null;
			int pairs = 0;
			int i = 2;
			while (i < args.Length)
			{
				if (args[i] == "--toc" && i + 1 < args.Length)
				{
					toc = args[i + 1];
					i += 2;
				}
				else if (args[i] == "--title" && i + 1 < args.Length)
				{
					title = args[i + 1];
					i += 2;
				}
				else if (i + 1 < args.Length)
				{
					int index = wrapper.AddReport();
					ReportArguments.AddFolder(args[i], (name, bytes) => wrapper.AddFileAt(index, name, bytes, FileType.Static));
					ReportArguments.AddFolder(args[i + 1], (name, bytes) => wrapper.AddFileAt(index, name, bytes, FileType.Dynamic));
					wrapper.AddTitleAt(index, title ?? Path.GetFileName(Path.GetFullPath(args[i]).TrimEnd(Path.DirectorySeparatorChar)));
					title = null;
					pairs++;
					i += 2;
				}
				else
				{
					break;
				}
			}
			if (args.Length < 2 || pairs == 0 || i != args.Length)
			{
				Console.Error.WriteLine("usage: ReportHost stitch <format> <output file> [--toc folder] [--style name] [--date date] [--title text] <template folder> <data folder> ...");
				return 2;
			}
			if (toc != null)
			{
				wrapper.AddTOC(Path.GetFullPath(toc));
			}
			if (style != null)
			{
				wrapper.put_ViewStyle(style);
			}
			if (date != null)
			{
				wrapper.SetCurrentDate(date);
			}
			File.WriteAllBytes(args[1], wrapper.CreateReport(args[0]));
			Console.WriteLine("wrote " + Path.GetFullPath(args[1]));
			return 0;
		}
	}
}

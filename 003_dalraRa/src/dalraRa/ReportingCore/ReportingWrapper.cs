/*
 * Wraps the reporting renderer for COM clients that build one report at a time. Static files go to
 * a template container and dynamic files to a data container; both hang off one ReportTemplateInfo
 * that the constructor wires up. CreateReport freezes the two containers, renders into an
 * in-memory output and copies the bytes out. CommonFuncs holds the date and format helpers shared
 * with ReportingWrapperEx.
 */
using dalraRa.ReportingCoreBase;
using System.IO;

namespace dalraRa.ReportingCore
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("CCCA6133-9B76-49FA-8A3B-AE262F3A626F")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class ReportingWrapper : CommonFuncs, IReportingWrapper
    {
        /// <summary>
        /// These two containers and rti live for the whole wrapper, so every AddFile and the view
        /// style add up into the next CreateReport.
        /// </summary>
        InMemoryFileContainer templateContainer = new InMemoryFileContainer();
        InMemoryFileContainer dataContainer = new InMemoryFileContainer();
        ReportTemplateInfo rti = new ReportTemplateInfo();

        public ReportingWrapper() 
            : base()
        {
            rti.TemplateDirectory = templateContainer;
            rti.DataDirectory = dataContainer;
        }

        public void AddFile(string fileName, byte[] file, FileType fileType)
        {
            // A FileType value other than Static or Dynamic, which a COM caller can pass as a raw
            // integer, matches no case and the file is dropped without an error.
            switch (fileType)
            { 
                case FileType.Static:
                    templateContainer.AddFile(fileName, file);
                    break;
                case FileType.Dynamic:
                    dataContainer.AddFile(fileName, file);
                    break;             
            }            
        }

        public byte[] CreateReport(string reportFormat)
        {
            // Both containers are frozen before rendering, even when nothing was added.
            templateContainer.Freeze();
            dataContainer.Freeze();

            MemoryOutput memoryOutput = new MemoryOutput(reportFormat);
            Renderer.CreateReport(rti, memoryOutput);

            // Convert.ToInt32 throws OverflowException if the rendered stream is longer than
            // int.MaxValue bytes.
            int outLenth = System.Convert.ToInt32(memoryOutput.ms.Length);
            byte[] outByte = new byte[outLenth];
            memoryOutput.ms.Seek(0, SeekOrigin.Begin);
            // One Read is enough here because a MemoryStream returns all remaining bytes in a
            // single call.
            memoryOutput.ms.Read(outByte, 0, outLenth);

            memoryOutput.ms.CloseEx();
            return outByte;
        }

        public void put_ViewStyle(string style)
        {
            rti.Style = style;
        }
    }

    public class CommonFuncs
    {
        public void SetCurrentDate(string strDate)
        {
            // Null, empty and unparseable input all clear Renderer.CurrentDate instead of
            // throwing. DateTime.Parse uses the current culture.
            if (strDate == null || strDate.Length == 0)
            {
                Renderer.CurrentDate = null;
                return;
            }
            try
            {
                Renderer.CurrentDate = System.DateTime.Parse(strDate);
            }
            catch (System.Exception)
            {
                Renderer.CurrentDate = null;
            }
        }

        public string[] GetSupportedReportFormats() => 
            new string[] { "pdf", "excel", "xlsx", "html", "zip", "csv", "xml", "s.xml", "s.xlsx" };
    }

    internal class MemoryStreamEx : MemoryStream
    {
        /// <summary>
        /// Close does nothing, so code that closes the stream it got from Open leaves the buffer
        /// readable. CloseEx does the real close.
        /// </summary>
        public override void Close()
        {
        }

        public void CloseEx()
        {
            base.Close();
        }
    }

    internal class MemoryOutput : IReportOutput
    {
        public MemoryStreamEx ms = new MemoryStreamEx();
        public MemoryOutput(string reportFormat)
        {
            Format = reportFormat;
        }

        public Stream Open()
        {
            return ms;
        }

        public string Format { get; private set; }

        public void Save(BAPdfExporter.PdfExporter exporter)
        {
            // The exporter only saves to a path, so its output goes through a temp file and is
            // appended to ms at its current position. The temp file is deleted afterwards.
            string tempFileName = Path.GetTempFileName();
            exporter.Save(tempFileName);
            exporter.Close();

            FileStream tempStream = new FileStream(tempFileName, FileMode.Open);
            tempStream.Seek(0, SeekOrigin.Begin);
            tempStream.CopyTo(ms);
            tempStream.Close();

            File.Delete(tempFileName);
        }
    }
}

using System;
using System.IO.Compression;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Provides methods for generating reports
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("CCCA6133-9B76-49FA-8A3B-AE262F3A626F")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IReportingWrapper
    {
        /// <summary>
        /// Adds a file to the report being generated
        /// </summary>
        /// <param name="fileName">The name of the file to pass in</param>
        /// <param name="file">The byte array of the file to pass in</param>
        /// <param name="fileType">The handling type for the file being passed in</param>
        void AddFile(string fileName, byte[] file, FileType fileType);
        /// <summary>
        /// Creates the report in the specified format
        /// </summary>
        /// <param name="reportFormat">PDF, HTML, EXCEL, XLSX, CSV, ZIP, or XML</param>
        /// <returns>Returns a byte array with . To save, loop through the array using FileStream.WriteByte() in a loop from 0 to the array length. To return to a client side AspNet application, use Response.BinaryWrite(array)</returns>
        byte[] CreateReport(string reportFormat);
    }

    /// <summary>
    /// Extends IReportingWrapper with a style setter; a dual interface, so COM clients can bind
    /// early through the vtable or late through IDispatch.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("AADBC8E3-7288-4502-8659-C73B48BF9548")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IReportingWrapperEx : IReportingWrapper
    {
        /// <summary>
        /// sets the template to a default OOTB style for the report to use. 
        /// supported styles are Default, Triple Cut, Single Cut, Double Cut, Enterprise, and Compact and are not case sensitive when passed as an argument
        /// </summary>
        void put_ViewStyle(string style);
    }

    /// <summary>
    /// Multi-report interface: reports are addressed by the zero-based index that AddReport
    /// returns, and AddFile goes to the last report added.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("C397A2BA-A882-4DD3-8F4C-D763CF9AFE69")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IReportingWrapper2 : IReportingWrapperEx
    {
        /// <summary>
        /// This method adds a report to be created. After calling this function, all subsequent calls to IReportingWrapper.AddFile will pertain to the last report added.
        /// </summary>
        /// <returns>Returns an integer denoting an index of the report to be created, or -1 denoting an error.</returns>
        int AddReport();
        /// <summary>
        /// This method inserts a report before the report number specified at the index idx.
        /// </summary>
        /// <param name="idx">The index of the report to insert before</param>
        void InsertReport(int idx);
        /// <summary>
        /// This method adds a file at the index of the report specified.
        /// </summary>
        /// <param name="idx">The index of the report to add a file to</param>
        /// <param name="fileName">The name of the file to pass in</param>
        /// <param name="file">The byte array of the file to pass in</param>
        /// <param name="fileType">The handling type for the file being passed in</param>
        void AddFileAt(int idx, string fileName, byte[] file, FileType fileType);
        /// <summary>
        /// Adds a title to the corresponding report to be included in the Table of Contents.
        /// </summary>
        /// <param name="idx">The corresponding index of the report</param>
        /// <param name="TOCTitle">the title of the report</param>
        void AddTitleAt(int idx, string TOCTitle);
        /// <summary>
        /// Adds a template to the list of reports to denote the Table of Contents.
        /// </summary>
        /// <param name="pathToTemplate">The path to the table of contents template in ".docx" format</param>
        void AddTOC(string pathToTemplate);
    }

    /// <summary>
    /// Helpers shared by both wrapper classes through the CommonFuncs base class.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("99CFC2B9-020C-4150-9916-E2242DEEC957")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface ICommonFuncs
    {
        /// <summary>
        /// This method sets the date for when the report was created
        /// </summary>
        /// <param name="strDate">A c# DateTime .ToString() of the data</param>
        void SetCurrentDate(string strDate);
        /// <summary>
        /// Gets the supported report/export formats
        /// </summary>
        /// <returns>A string array of the supported report formats</returns>
        string[] GetSupportedReportFormats();
    }

    /// <summary>
    /// Object type of the input file
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("17FDB5FE-392A-4A34-8F44-FEF31C740AB9")]
    public enum FileType
    {
        /// <summary>
        /// File is not modified (images, css, logo, etc.)
        /// </summary>
        Static,
        /// <summary>
        /// Dynamic content. "{{ }}" Replacement
        /// </summary>
        Dynamic 
    }    
}

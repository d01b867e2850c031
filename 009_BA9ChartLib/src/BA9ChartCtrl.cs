using System.Runtime.InteropServices;

namespace BA9ChartLib
{
    /// <summary>
    /// Coclass interface of the chart control: it carries the IID of the default interface
    /// IBA9ChartCtrl, and CoClass names the class that creates the native control.
    /// </summary>
    [ComImport, Guid("5935D307-8EA7-4157-A7C6-4C7E4B01E46C"), CoClass(typeof(BA9ChartCtrlClass))]
    public interface BA9ChartCtrl : IBA9ChartCtrl, _IBA9ChartCtrlEvents_Event
    {
    }
}

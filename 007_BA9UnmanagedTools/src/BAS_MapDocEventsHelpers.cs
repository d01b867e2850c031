/*
 * Declares the .NET side of a COM event source: one delegate type per event, each matching an
 * event's signature, and the dispatch interface whose methods COM calls by dispatch ID. The
 * delegates are hidden from COM, so COM sees only the interface.
 */
using System;
using System.Runtime.InteropServices;

namespace BA9UnmanagedTools
{
    [ComVisible(false)]
    public delegate void _IDocEventsHelperEvents_OpenDocumentEventHandler();
    [ComVisible(false)]
    public delegate void _IDocEventsHelperEvents_MapsChangedEventHandler();
    [ComVisible(false)]
    public delegate void _IDocEventsHelperEvents_ActiveViewChangedEventHandler();
    /// <summary>
    /// The handled flag is passed by reference, so a handler can set it and the caller that raised
    /// the event reads the new value.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IDocEventsHelperEvents_OnContextMenuEventHandler(int x, int y, ref bool handled);
    [ComVisible(false)]
    public delegate void _IDocEventsHelperEvents_NewDocumentEventHandler();
    [ComVisible(false)]
    public delegate void _IDocEventsHelperEvents_CloseDocumentEventHandler();
    [ComVisible(false)]
    public delegate void _IDocEventsHelperEvents_BeforeCloseDocumentEventHandler();

    /// <summary>
    /// COM source interface definitions
    /// </summary>
    [
        ComImport,
        TypeLibType(TypeLibTypeFlags.FDispatchable),
        Guid("072F784C-C16C-4A02-AA32-7F8D56960152"),
        InterfaceType(ComInterfaceType.InterfaceIsIDispatch)
    ]
    public interface _IDocEventsHelperEvents
    {
        /// <summary>
        /// Each call is matched to a method by its DispId, not by its position, so changing a
        /// number breaks the link to that event.
        /// </summary>
        [DispId(1)]
        void ActiveViewChanged();

        [DispId(2)]
        void BeforeCloseDocument();

        [DispId(3)]
        void CloseDocument();

        [DispId(4)]
        void MapsChanged();

        [DispId(5)]
        void NewDocument();

        /// <summary>
        /// This is the only event with arguments; x and y arrive as plain ints.
        /// </summary>
        [DispId(6)]
        void OnContextMenu(int x, int y, ref bool handled);

        [DispId(7)]
        void OpenDocument();
    }
}

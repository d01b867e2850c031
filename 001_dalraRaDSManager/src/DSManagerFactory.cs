/*
 * Creates dataset managers for COM callers. CreateDSManager passes each call to DSManager, which
 * builds a new DSManagerClass, writes a trace line and returns it, so every call gets a separate
 * manager.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

using BADatasetsManagerLib;
using BACommonInterfacesLib;
using dalraRa.Common;

namespace dalraRa.DSManager
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("448D966B-8F8C-4a2b-8188-3B0BC0F02075")]
	public partial class DSManagerFactory : IDSManagerFactory
	{
        public DSManagerFactory()
		{
		}

        /// <summary>
        /// Shared by CreateDSManager; it is protected, so a subclass of this partial class can
        /// reuse it.
        /// </summary>
        protected IDSManager DSManager()
        {
            IDSManager pDSManager = new DSManagerClass();
            if (pDSManager == null)
            {
                Logger.Trace("DS Manager is NULL", "DSManager", false, TraceLevel.Error);
            }
            else
            {
                Logger.Trace("DS Manager is OK", "DSManager", false, TraceLevel.Error);
            }
            return pDSManager;
        }

        #region IDSManagerFactory Members

        public IDSManager CreateDSManager(string Path)
        {
            return DSManager();
        }

        #endregion
    }
}

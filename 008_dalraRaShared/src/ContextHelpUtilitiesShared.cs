/*
 * Resolves help requests for UI pages. A HelpId is looked up in a resource table embedded in this
 * assembly, and the resulting topic is opened either as a web address or as a topic inside a
 * compiled help file. That file is located in a Help folder relative to the installed assembly.
 * The resource manager, the help file path and its localized folder are computed on first use and
 * kept in static fields for later calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace dalraRa.Shared
{
    public abstract class ContextHelpUtilitiesShared
    {
        private static ResourceManager helpTopicsResourceManager;
        private static string m_helpFile = null;
        private static string helpPath;          // c:\install\help\business_analyst.chm

        /// <summary>
        /// Get the topic mapped to a Page's ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetPageHelpTopic(HelpId id)
        {
            // Created lazily on the first lookup and reused by every later one.
            if (helpTopicsResourceManager == null)
            {
                // load the list of Help entries
                helpTopicsResourceManager = new ResourceManager("dalraRa.Shared.res.HelpTopics", System.Reflection.Assembly.GetExecutingAssembly());
            }

            try
            {
                // With a component this key is "Component#Page", so the page-only lookup below
                // acts as the fallback.
                string key = id.ToString();

                // See if the specific combo Component.Page is mapped
                string helpTopic = helpTopicsResourceManager.GetString(key);

                // See if the  Page is mapped
                if (helpTopic == null)
                    helpTopic = helpTopicsResourceManager.GetString(id.PageId);

                return helpTopic;
            }
            catch
            {
                // Any failure of the lookup, such as a null PageId reaching GetString, yields
                // null, which ShowPageHelp treats as no help.
                return null;
            }
        }

        /// <summary>
        /// Full path of the help file.
        /// </summary>
        /// <returns></returns>
        public static string GetDesktopHelpFile()
        {
            if (m_helpFile == null)
                m_helpFile = HelpPath;

            return m_helpFile;
        }

        /// <summary>
        /// Display help content for the Page.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="parent"></param>
        public static void ShowPageHelp(HelpId id, Control parent)
        {
            string helpUrl = GetPageHelpTopic(id);

            if (helpUrl != null)
            {
                // A topic starting with "http" is handed to Process.Start as a URL; any other
                // topic names a page inside the help file.
                if (helpUrl.StartsWith("http"))
                    Process.Start(helpUrl);
                else
                    Help.ShowHelp(parent,
                                  GetDesktopHelpFile(),
                                  HelpNavigator.Topic,
                                  helpUrl);

                return;
            }
        }

        public static void ShowPageHelp(string pageID, Control parent)
        {
            ShowPageHelp(new HelpId() { PageId = pageID }, parent);
        }

        /// <summary>
        /// c:\install\help\business_analyst.chm
        /// </summary>
        private static string HelpPath
        {
            get
            {
                if (string.IsNullOrEmpty(helpPath))
                {
                    try
                    {
                        // Goes up from the assembly file to its folder and then to that folder's
                        // parent, adds Help, picks a culture subfolder if one exists, then appends
                        // the file name.
                        helpPath = Path.Combine(SharedUtilities.GetLocalizedDirectory(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)), "Help")),
                                                 "business_analyst.chm");
                    }
                    catch
                    {
                        // On failure the empty string is stored, so the IsNullOrEmpty check lets
                        // the next access of this property try again.
                        helpPath = "";
                    }
                }

                return helpPath;
            }
        }
    }

    /// <summary>
    /// Identifies a help topic by an optional component and a page, written as Component#Page.
    /// </summary>
    public struct HelpId
    {
        private const char separator = '#';

        public HelpId(string stringId)
            : this()
        {
            int index = stringId.IndexOf(separator);
            // Only a separator after the first character splits the id: "Comp#Page" gives
            // component "Comp" and page "Page", "A#B#C" gives page "B#C", and "#Page" stays whole
            // as the page id.
            if (index > 0)
            {
                ComponentId = stringId.Substring(0, index);
                PageId = stringId.Substring(index + 1);
                return;
            }

            PageId = stringId;
        }

        public string PageId { get; set; }
        public string ComponentId { get; set; }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(ComponentId))
                return PageId;

            return ComponentId + separator + PageId;
        }
    }
}

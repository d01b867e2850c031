/*
 * Holds process-wide setup helpers: applying a UI culture read from a per-user registry value to
 * the current thread, choosing a culture-specific subfolder of a directory, and enabling TLS
 * protocols for outgoing connections. InitUICulture and SetTLSVersion compute their result once
 * and cache it in static fields. GetLocalizedDirectory reads the thread's UI culture on each call,
 * so it reflects InitUICulture only if that has run on the calling thread.
 */
using System.IO;
using Microsoft.Win32;

namespace dalraRa.Shared
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Threading;

    public class SharedUtilities
    {
        static CultureInfo s_arcGISCultureInfo = null;
        static bool sTLSInit = false; 
        public static void InitUICulture()
        {
            if (s_arcGISCultureInfo == null)
            {
                string userName = string.Empty;
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                {
                    userName = identity.Name;
                }

                RegistrySecurity mySecurityRule = new RegistrySecurity();
                RegistryAccessRule ourAccessRule = new RegistryAccessRule(userName,
                                                                          RegistryRights.CreateSubKey
                                                                          | RegistryRights.ReadPermissions
                                                                          | RegistryRights.SetValue
                                                                          | RegistryRights.QueryValues
                                                                          | RegistryRights.Notify
                                                                          | RegistryRights.EnumerateSubKeys,

                                                                          InheritanceFlags.None,
                                                                          PropagationFlags.None,
                                                                          AccessControlType.Allow);

                mySecurityRule.AddAccessRule(ourAccessRule);

                string keyPath = "Software\\ESRI";
                // The path is walked one subkey at a time from the current user hive; if any level
                // is missing, key becomes null and the culture falls back below.
                string[] keys = keyPath.Split(new char[] { '\\' });
                RegistryKey key = Registry.CurrentUser;
                foreach (string k in keys)
                {
                    if (k != null && !k.Equals(""))
                    {
                        key = key.OpenSubKey(k);
                        if (key == null) break;
                    }
                }
                if (key != null)
                {
                    object uiLanguageIDData = key.GetValue("UILANGID");
                    if (uiLanguageIDData != null)
                    {
                        // The value is unboxed as an int locale ID, so it must be stored as a
                        // DWORD.
                        s_arcGISCultureInfo = new CultureInfo((int)uiLanguageIDData);
                    }
                }

                if (s_arcGISCultureInfo == null)
                {
                    s_arcGISCultureInfo = Thread.CurrentThread.CurrentUICulture;
                }
            }
            // Runs on every call, not just the first, so each thread that calls this gets the same
            // cached culture.
            Thread.CurrentThread.CurrentUICulture = s_arcGISCultureInfo;
        }    

        public static string GetLocalizedDirectory(string baseDirectory)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

            // Tried from most to least specific, e.g. for German (Germany) "de-DE", then "deu",
            // then "de"; the first existing subfolder wins, otherwise the base directory is
            // returned.
            var candidates = new[] { culture.Name, culture.ThreeLetterISOLanguageName, culture.TwoLetterISOLanguageName };
            var cultureBasedDirectories = candidates.Select(x => Path.Combine(baseDirectory, x));

            return cultureBasedDirectories.Where(x => Directory.Exists(x)).FirstOrDefault() ?? baseDirectory;
        }

        public static void SetTLSVersion()
        {
            // The static flag makes the setup run once per process.
            if (sTLSInit)
                return; 

            // This sets the security protocol version
            //   Application-specific settings should not be here. However, in certain bugs the .NET Caspol registry key may have been
            //   damaged, and we'll need a way for an end-user to modify the setting without damaging anything else installed on the machine.
            SecurityProtocolType securityProtocolType = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            string settingsRegistryKeyPath = @"HKEY_CURRENT_USER\SOFTWARE\ESRI\";
            string esriActiveInstallRegistryKeyName = @"ESRIActiveInstallation";
            string securityProtocolTypeRegistryKeyName = @"TLSVERSIONS";
            string esriActiveInstallRegistryKeyValue = string.Empty;
            try
            {
                esriActiveInstallRegistryKeyValue = Environment.GetEnvironmentVariable(esriActiveInstallRegistryKeyName);
            }
            catch
            {
                esriActiveInstallRegistryKeyValue = string.Empty;
            }
            // Without that environment variable the registry is not touched and the default
            // protocol set is used.
            if (!string.IsNullOrEmpty(esriActiveInstallRegistryKeyValue))
            {
                settingsRegistryKeyPath += esriActiveInstallRegistryKeyValue + @"\Settings";

                object storedSecurityProtocolValue = Microsoft.Win32.Registry.GetValue(settingsRegistryKeyPath, securityProtocolTypeRegistryKeyName, null);
                if (storedSecurityProtocolValue != null)
                {
                    securityProtocolType = (SecurityProtocolType)storedSecurityProtocolValue;
                }
                else
                {
                    // When no value is stored, the default set is written back as a DWORD;
                    // Registry.SetValue creates the key path if it does not exist.
                    Microsoft.Win32.Registry.SetValue(settingsRegistryKeyPath, securityProtocolTypeRegistryKeyName, (int)securityProtocolType, RegistryValueKind.DWord);
                }
            }
            // ORed into the current setting, so protocols already enabled stay enabled.
            ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | securityProtocolType;
            sTLSInit = true; 
        }
    }
}

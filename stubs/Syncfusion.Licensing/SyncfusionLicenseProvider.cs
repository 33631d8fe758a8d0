// Stand-in for Syncfusion.Licensing: keeps the key the app registers, as it is; makes no key and never reports the app as licensed.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        static readonly object s_Lock = new object();
        static string s_RegisteredKey;

        /// <summary>The key as the app passed it to RegisterLicense (null when none was registered).</summary>
        public static string RegisteredKey
        {
            get
            {
                lock (s_Lock)
                {
                    return s_RegisteredKey;
                }
            }
        }

        public static void RegisterLicense(string licenseKey)
        {
            lock (s_Lock)
            {
                s_RegisteredKey = licenseKey;
            }
        }
    }
}

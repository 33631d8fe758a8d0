// Stand-in for Mono.Android: Android.Content.PM.PackageManager and PackageInfo.
using System.IO;
using System.Xml.Linq;

using Android.App;

namespace Android.Content.PM
{
    /// <summary>
    /// What the system knows of the installed package: read from the AndroidManifest.xml installed beside the assets.
    /// </summary>
    public class PackageManager
    {
        private static readonly XNamespace ANDROID = "http://schemas.android.com/apk/res/android";

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            XElement manifest = XDocument.Load(Path.Combine(DeviceStorage.AssetsFolder, "..", "AndroidManifest.xml")).Root;
            return new PackageInfo
            {
                PackageName = (string)manifest.Attribute("package"),
                LongVersionCode = (long)manifest.Attribute(ANDROID + "versionCode"),
                VersionName = (string)manifest.Attribute(ANDROID + "versionName")
            };
        }
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public long LongVersionCode { get; set; }
        public string VersionName { get; set; }
    }
}

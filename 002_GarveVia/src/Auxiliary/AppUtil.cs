/*
 * Locates per-product Lisp library files and registry data for the add-in, and drives each
 * product's Lisp registration routine. GetLatestPath chooses between a copy in the user's roaming
 * data folder and a copy in the plugin bundle's Library folder. ResetRegistry, IsUpToDate and
 * GetVersion pass that choice to LispBridge.Load and then call the library's ac{id}:regprod
 * function. The other readers take single named registry values from the key that GetRegistryPath
 * builds, either the shared root or a numbered child key per product. Delete works on the same
 * user folder, and GetPlgs reads from the root key.
 */
using Autodesk.AutoCAD.DatabaseServices;
using GarveVia.Forms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace GarveVia.Auxiliary
{
    public class AppUtil
    {
        /// <summary>
        /// Read once when the type is first used, and every path below is built from it. A missing
        /// USERPROFILE variable would therefore make Path.Combine throw during static
        /// initialisation.
        /// </summary>
        private static readonly string UserProfile = Environment.GetEnvironmentVariable("USERPROFILE");

        /// <summary>
        /// Plugin bundle folder in the user's roaming application data. BundleAppPath and
        /// BundleLibraryPath are combined from it, so they must stay declared after it, because
        /// static initialisers run in textual order.
        /// </summary>
        public static readonly string BundlePath = Path.Combine(
                UserProfile,
                "AppData", "Roaming", "Autodesk", "ApplicationPlugins",
                "MyLibrary.bundle"
            );

        public static readonly string BundleAppPath = Path.Combine(
                BundlePath,
                "Contents"
            );

        public static readonly string BundleLibraryPath = Path.Combine(
                BundleAppPath,
                "Library"
            );

        /// <summary>
        /// Per-user data folder. GetLatestPath prefers it when its copy is newer, and Delete
        /// removes files from it by product number.
        /// </summary>
        public static readonly string UserPath = Path.Combine(
                UserProfile,
                "AppData", "Roaming",
                "TorvaNex"
            );

        /// <summary>
        /// Returns the full path of fileName in whichever of the user folder and the bundle Library
        /// folder holds it. Returns null for an empty name or when neither folder has the file.
        /// </summary>
        public static string GetLatestPath(string fileName) {
            if (String.IsNullOrEmpty(fileName))
                return null;

            var userPath = Path.Combine(UserPath, fileName);
            var bundleFilePath = Path.Combine(BundleLibraryPath, fileName);

            bool userFileExists = File.Exists(userPath);
            bool bundleFileExists = File.Exists(bundleFilePath);

            if (!userFileExists && !bundleFileExists) {
                return null;
            }
            if (userFileExists && !bundleFileExists) {
                return userPath;
            }
            if (!userFileExists && bundleFileExists) {
                return bundleFilePath;
            }

            // Both copies exist, so the newer last-write time wins; equal times fall to the bundle
            // copy because the comparison is strict.
            DateTime userFileModified = File.GetLastWriteTime(userPath);
            DateTime bundleFileModified = File.GetLastWriteTime(bundleFilePath);

            return userFileModified > bundleFileModified ? userPath : bundleFilePath;
        }

        /// <summary>
        /// Builds a relative registry key path: the shared root key when no id is given, otherwise
        /// a child key named by the id. For example, appId 915 appends \915 to the root.
        /// </summary>
        public static string GetRegistryPath(int? appId = null) {
            if (appId == null) {
                return @"Software\TorvaNex";
            }
            return @"Software\TorvaNex\" + appId;
        }

        /// <summary>
        /// Loads the product's ac{id}.VLX library and calls its regprod function with argument 0.
        /// Returns true once the load succeeds, without checking what the call returns, and false
        /// when no library file is found or loading fails.
        /// </summary>
        public static bool ResetRegistry(int productId) {
            var libPath = GetLatestPath($"ac{productId}.VLX");
            if (!String.IsNullOrEmpty(libPath)) {
                bool loaded = LispBridge.Load(libPath);
                if (loaded) {
                    string lspFunction = $"ac{productId}:regprod";
                    LispBridge.InvokeLispFunction(lspFunction, new object[] { 0 });
                    return true;
                }
            }
            return false;
        }

        public static bool IsUpToDate(int productId) {
            var vlxname = $"ac{productId}.VLX";
            var registryPath = GetRegistryPath(productId);
            string libPath = GetLatestPath(vlxname);

            // GetRegistryPath always returns text, so in practice only a missing or unloadable
            // library yields false here.
            if (String.IsNullOrEmpty(libPath) || !LispBridge.Load(libPath) || String.IsNullOrEmpty(registryPath)) {
                return false;
            }

            // When the key lookup returns null, the registration routine is first run with
            // argument 0. Its result is not checked, and the version read continues either way.
            var reg = RegistryUtil.GetReg(registryPath, null);
            if (reg == null) {
                ResetRegistry(productId);
            }

            string lspFunction = $"ac{productId}:regprod";
            // Argument 1 makes the same Lisp function return a value whose text is used as the
            // installed version. The version is null when the call returns null.
            object retval = LispBridge.InvokeLispFunction(lspFunction, new object[] { 1 });
            string version = retval != null ? retval.ToString() : null;

            string server_version = (string)RegistryUtil.GetReg(registryPath, "server_version");

            // With no server version recorded there is nothing to compare against, so the product
            // counts as up to date.
            if (string.IsNullOrEmpty(server_version)) {
                return true;
            }

            // Only a negative comparison result marks the product as out of date; zero or positive
            // keeps it current.
            int result = ToolKit.CompareVersions(version, server_version);

            if (result < 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes files at the top level of the user folder whose names, without extension,
        /// contain a digit run equal to productId. For 915, ac915.VLX is deleted (915) but
        /// ac9150.VLX stays (9150). Also returns true when the folder is missing. Any exception,
        /// including int.Parse overflow on a very long digit run, returns false after earlier
        /// deletions have already happened.
        /// </summary>
        public static bool Delete(int productId) {
            try {
                if (Directory.Exists(UserPath)) {
                    string[] files = Directory.GetFiles(UserPath);

                    foreach (var file in files) {
                        var fileName = Path.GetFileNameWithoutExtension(file);
                        var numbers = Regex.Matches(fileName, @"\d+").Cast<Match>().Select(match => int.Parse(match.Value));
                        if (numbers.Any(number => number == productId)) {
                            File.Delete(file);
                        }
                    }
                }
                return true;
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Same library lookup and regprod call as IsUpToDate, but returns the version text itself.
        /// Returns null when the library is missing, fails to load or the call returns null.
        /// </summary>
        public static string GetVersion(int productId) {
            string vlxFileName = $"ac{productId}.VLX";
            string path = GetLatestPath(vlxFileName);

            if (String.IsNullOrEmpty(path) || !LispBridge.Load(path)) {
                return null;
            }

            string lspFunction = $"ac{productId}:regprod";
            object retval = LispBridge.InvokeLispFunction(lspFunction, new object[] { 1 });
            string version = retval != null ? retval.ToString() : null;

            return version;
        }

        /// <summary>
        /// Only Autodesk.AutoCAD.Runtime.Exception is caught; other exception types propagate. A
        /// value that is not a string comes back as null through the as cast.
        /// </summary>
        public static string GetServerVersion(int productId) {
            try {
                object server_version = RegistryUtil.GetReg(GetRegistryPath(productId), "server_version");
                return server_version as string;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                Console.WriteLine($"Error retrieving license key for Product ID {productId}: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Reads the product's license_key value the same way GetServerVersion reads
        /// server_version, giving null when the value is absent or not a string.
        /// </summary>
        public static string GetLicensekey(int productId) {
            try {
                object licKey = RegistryUtil.GetReg(GetRegistryPath(productId), "license_key");
                return licKey as string;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                Console.WriteLine($"Error retrieving license key for Product ID {productId}: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Returns the product's resources value as strings only when RegistryUtil returns it as a
        /// List&lt;object&gt;; each element is cast to string. Any other shape, or an AutoCAD
        /// runtime exception, yields null.
        /// </summary>
        public static List<string> GetResources(int productId) {
            try {
                string registryPath = GetRegistryPath(productId);
                if (registryPath != null) {
                    object resourcesObj = RegistryUtil.GetReg(registryPath, "resources");
                    if (resourcesObj != null && resourcesObj is List<object> resourcesList) {
                        List<string> resources = resourcesList.Cast<string>().ToList();
                        return resources;
                    }
                }

            }
            catch (Autodesk.AutoCAD.Runtime.Exception) {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Reads the product's slug value before showing the modal form, then acts on OutRes. A
        /// value of 1 starts the slug text with Process.Start, 2 starts the fixed subscription
        /// address, and anything else does nothing. Failures to start are shown in a message box
        /// instead of being thrown.
        /// </summary>
        public static void BuySubscribe(int prodid) {
            object slug = RegistryUtil.GetReg(GetRegistryPath(prodid), "slug");

            using (var buySubsFrm = new BuySubscribeForm()) {
                buySubsFrm.ShowDialog();
                switch (buySubsFrm.OutRes) {
                    case 1:
                        if (slug != null) {
                            try {
                                Process.Start(slug.ToString());
                            }
                            catch (Exception ex) {
                                System.Windows.MessageBox.Show("Unable to open the web browser: " + ex.Message);
                            }
                        }
                        else {
                            System.Windows.MessageBox.Show("Product page URL not found in registry.");
                        }
                        break;
                    case 2:
                        try {
                            Process.Start("https://www.vendor.example/subscribe-now/");
                        }
                        catch (Exception ex) {
                            System.Windows.MessageBox.Show("Unable to open the web browser: " + ex.Message);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the root key's Plgs value. When it is a string array, returns a one-entry
        /// dictionary whose act_prodids entry holds the items joined by spaces, so {"915","916"}
        /// gives "915 916". Any other value gives null.
        /// </summary>
        public static Dictionary<string, string> GetPlgs() {
            object plgs = RegistryUtil.GetReg(GetRegistryPath(), "Plgs");
            if (plgs != null && plgs is string[] plgArray) {
                Dictionary<string, string> result = new Dictionary<string, string>();
                string plgString = string.Join(" ", plgArray);
                result.Add("act_prodids", plgString);

                return result;
            }

            return null;
        }
    }
}

/*
 * Downloads a list of library files from a remote server into local library folders, reporting
 * progress as it goes. GetFilePath chooses each destination. A file that already exists in the
 * bundle Library folder under the machine-wide program data directory is overwritten there;
 * otherwise the file goes to a fixed numbered Library folder in the user's roaming data.
 * DownloadLibraryFilesAsync sends one HTTP GET per file through a shared HttpClient and sums up
 * the outcome in a status string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace GarveVia.Auxiliary
{
    public class LibraryUtil
    {
        static readonly string programDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        static readonly string userProfilePath = Environment.GetEnvironmentVariable("USERPROFILE");

        /// <summary>
        /// This bundle lies under CommonApplicationData, unlike AppUtil.BundlePath, which is in the
        /// user's roaming folder.
        /// </summary>
        public static readonly string libraryBundlePath = Path.Combine(programDataPath, "Autodesk", "ApplicationPlugins", "MyLibrary.bundle", "Contents", "Library");
        public static readonly string libraryBasePath = Path.Combine(userProfilePath, "AppData", "Roaming", "TorvaNex", "915", "Library");

        /// <summary>
        /// Returns the bundle path only when a file of that name already exists there; otherwise
        /// returns the user library path, whether or not that file exists.
        /// </summary>
        public static string GetFilePath(string fileName)
        {
            string bundlePath = Path.Combine(libraryBundlePath, fileName);
            if (File.Exists(bundlePath))
            {
                return bundlePath;
            }

            return Path.Combine(libraryBasePath, fileName);
        }

        /// <summary>
        /// Fetches files one after another. A failure on one file records a status and moves on to
        /// the next, and a later success does not clear it. The result is therefore the status of
        /// the last failure, or status=12 when none occurred or the list is empty.
        /// </summary>
        public static async Task<string> DownloadLibraryFilesAsync(List<string> resources, IProgress<ReportFormat> reportReceiver)
        {
            if (resources == null)
            {
                return "status=12"; // Handle null list
            }

            string status = null; // Initialize status
            int totalFiles = resources.Count;
            // Counting starts at 1 so the report after the first file already includes it; with 4
            // files the reports read 25, 50, 75 and 100.
            int filesDownloaded = 1;

            reportReceiver.Report(new ReportFormat
            {
                Percent = 1,
                Msg = "Starting download..."
            });

            using (HttpClient httpClient = new HttpClient())
            {
                foreach (string fileName in resources)
                {
                    // Each file's address goes through InternetManager.ServerUrl. The destination
                    // directory is created first so the FileStream below can open its path.
                    string fileUrl = InternetManager.ServerUrl($"https://www.vendor.example/wp-content/plugins/downloads/download.php?filename={fileName}");
                    string destPath = GetFilePath(fileName);
                    Directory.CreateDirectory(Path.GetDirectoryName(destPath));

                    try
                    {
                        // ResponseHeadersRead returns as soon as the headers arrive, so the body
                        // can be streamed straight to disk instead of buffered in memory first.
                        using (HttpResponseMessage response = await httpClient.GetAsync(fileUrl, HttpCompletionOption.ResponseHeadersRead))
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                try
                                {
                                    // FileMode.Create replaces any existing file at the
                                    // destination, and FileShare.None keeps other handles off it
                                    // while the copy runs.
                                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                                    using (FileStream fileStream = new FileStream(destPath, FileMode.Create, FileAccess.Write, FileShare.None))
                                    {
                                        await stream.CopyToAsync(fileStream);
                                    }
                                }
                                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                                {
                                    status = "status=340"; // File not written
                                }
                            }
                            else
                            {
                                status = "status=210"; // Response unsuccessful
                            }
                        }
                    }
                    catch (Exception ex) when (ex is HttpRequestException || ex is WebException)
                    {
                        status = "status=200"; // Connection error
                    }

                    // Progress is reported after every file, whether that file's download
                    // succeeded or failed.
                    int percent = (int)(((double)filesDownloaded / totalFiles) * 100.0);
                    reportReceiver.Report(new ReportFormat
                    {
                        Percent = percent,
                        Msg = "Downloading files in progress..."
                    });

                    filesDownloaded++;
                }

                // Pauses one second after the last file before the status is settled and returned.
                await Task.Delay(1000);

                status = status ?? "status=12";
                return status;
            }
        }
    }
}

/*
 * Downloads files from one endpoint, passing each file name as a query parameter and letting
 * InternetManager.ServerUrl rewrite the host. It writes the files to disk and reports progress
 * through IProgress<ReportFormat>. Outcomes come back as status strings rather than exceptions:
 * status=12 means success and other codes mean failure. A separate AutoCAD helper checks whether a
 * command runs in the active document.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net;
using System.Threading.Tasks;
using Exception = System.Exception;

namespace GarveVia.Auxiliary
{
	public class FileUtil
	{
        /// <summary>
        /// Only the name part of localFileName goes into the URL, while the full path is where the
        /// file is written, replacing any existing file. A non-success HTTP status gives
        /// status=210, and any exception, from the network or the disk, gives status=340.
        /// </summary>
        public static async Task<string> DownloadFileAsync(string localFileName, IProgress<ReportFormat> reportReceiver = null)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    string fileName = Path.GetFileName(localFileName);
                    string url = InternetManager.ServerUrl("https://downloads.example/wp-content/files/downloads/download.php?filename=" + fileName);

                    // ResponseHeadersRead returns once the headers arrive, so the body is streamed
                    // in 8 KB chunks instead of being held in memory whole.
                    using (HttpResponseMessage response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            byte[] buffer = new byte[8192];
                            long totalBytesRead = 0;
                            bool isMoreToRead = true;

                            using (FileStream fileStream = new FileStream(localFileName, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true))
                            {
                                using (Stream stream = await response.Content.ReadAsStreamAsync())
                                {
                                    do
                                    {
                                        int bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length);
                                        if (bytesRead == 0)
                                        {
                                            isMoreToRead = false;
                                            // In a do-while, continue jumps to the condition,
                                            // which is now false, so this ends the loop.
                                            continue;
                                        }

                                        await fileStream.WriteAsync(buffer, 0, bytesRead);
                                        totalBytesRead += bytesRead;

                                        if (reportReceiver != null)
                                        {
                                            long totalBytes = response.Content.Headers.ContentLength ?? -1;
                                            // Percent is bytes read times 100 divided by
                                            // Content-Length, so 4096 of 8192 bytes gives 50.
                                            // Without a Content-Length it stays 0. The
                                            // multiplication is done in long, so large files do
                                            // not overflow int.
                                            int percent = totalBytes > 0 
                                                ? (int)((totalBytesRead * 100) / totalBytes) 
                                                : 0;
                                            
                                            reportReceiver.Report(new ReportFormat
                                            {
                                                Percent = percent,
                                                Msg = "Downloading file..."
                                            });
                                        }
                                    } while (isMoreToRead);
                                }
                            }

                            return "status=12";
                        }
                        
                        return "status=210";
                    }
                }
                catch
                {
                    return "status=340";
                }
            }
        }

        /// <summary>
        /// Status is the last error seen, a network error being 200, a failed HTTP status 210 and
        /// a file not written 340; later files are still attempted. Null list returns success
        /// with no report.
        /// </summary>
        public static async Task<string> DownloadMultipleFilesAsync(List<string> resources, IProgress<ReportFormat> reportReceiver)
        {
            if (resources == null)
                return "status=12";

            string status = null;
            int totalFiles = resources.Count;
            // Starts at 1 so that the report after each file counts that file as done. With 4
            // files the percents are 25, 50, 75 and 100. An empty list skips the loop, so the
            // division by zero never runs.
            int filesDownloaded = 1;

            // reportReceiver is used without a null check, so unlike in DownloadFileAsync it must
            // be supplied.
            reportReceiver.Report(new ReportFormat { Percent = 1, Msg = "Starting download..." });

            // Creates the target folder if it is missing and does nothing if it exists. Files are
            // saved under it by name, overwriting earlier copies.
            Directory.CreateDirectory(AppUtil.UserPath);
            using (HttpClient httpClient = new HttpClient())
            {
                foreach (string fileName in resources)
                {
                    string fileUrl = InternetManager.ServerUrl("https://downloads.example/wp-content/files/downloads/download.php?filename=" + fileName);

                    try
                    {
                        using (HttpResponseMessage response = await httpClient.GetAsync(fileUrl, HttpCompletionOption.ResponseHeadersRead))
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                try
                                {
                                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                                    using (FileStream fileStream = new FileStream(Path.Combine(AppUtil.UserPath, fileName), FileMode.Create, FileAccess.Write, FileShare.None))
                                    {
                                        await stream.CopyToAsync(fileStream);
                                    }
                                }
                                catch (IOException)
                                {
                                    // A write conflict or a full disk leaves the file unsaved.
                                    status = "status=340";
                                }
                            }
                            else
                            {
                                status = "status=210";
                            }
                        }
                    }
                    catch (Exception ex) when (ex is HttpRequestException || ex is WebException)
                    {
                        status = "status=200"; // Network error
                    }

                    // Progress report
                    int percent = (int)(((double)filesDownloaded / totalFiles) * 100);
                    reportReceiver.Report(new ReportFormat { Percent = percent, Msg = "Downloading files in progress..." });
                    filesDownloaded++;
                }

                await Task.Delay(1000);
                status = status ?? "status=12";
                return status;
            }
        }

        /// <summary>
        /// Sends commandName to Editor.Command and returns true if that call does not throw, so the
        /// command actually runs as a side effect. With no active document it returns false without
        /// trying.
        /// </summary>
        public static bool IsDllLoaded(string commandName)
		{
			Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (acDoc == null)
			{
				return false;
			}
			Editor ed = acDoc.Editor;
			try
			{
				ed.Command(new object[] { commandName });
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}

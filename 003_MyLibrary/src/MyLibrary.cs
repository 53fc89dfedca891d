using System;
using System.Threading.Tasks;

using GarveVia.Auxiliary;


namespace MyLibrary
{
    /// <summary>
    /// THE BOOTING TOOL CLASS
    /// 
    /// This code block is a crucial section of the tool that is intended for customization.
    /// Developers are encouraged to modify this section to suit their specific needs and project requirements, ensuring the tool functions as desired.
    /// It's important to note that altering this section will not affect the main structure of the program. 
    /// The reason for this is that the code serves as a bridge or access gate, facilitating interaction with the main tool code. 
    /// This design allows for flexibility and customization while preserving the integrity of the core functionality.
    /// </summary>
    public class MyLibrary
    {
        public AC915 ac915;
        public Forms.LibraryForm libraryDlg;

        public MyLibrary(string localpass)
        {
            if (localpass != "localkey155454") throw new System.UnauthorizedAccessException("status=800");
            ac915 = new AC915(localpass);
            libraryDlg = new Forms.LibraryForm(ac915);
        }

        public async Task<int> LoadLibraryDlg()
        {
            var plgs = AppUtil.GetPlgs();
            if (plgs != null)
            {
                using (var plgsStatus = new Forms.PlgsStatus())
                {
                    plgsStatus.Show();
                    var reportReceiver = new Progress<ReportFormat>((report) =>
                    {
                        plgsStatus.UpdateProgressBar(report.Percent, report.Msg);
                    });
                    var status = await ac915.ImportAddedPlgs(reportReceiver, plgs);
                    if (status == 60) //after this success addition the Plgs status should be emptied. 
                    {
                        // The Plgs value is cleared only on success, so a failed import is retried
                        // on the next load.
                        RegistryUtil.DelReg(AppUtil.GetRegistryPath(null), "Plgs");
                    }
                }
            }

            // With no library, the status dialog is shown, and it can load one through ac915.
            if (ac915.Library == null)
            {
                using (var libraryStatus = new Forms.LibraryStatus(ac915))
                {
                    libraryStatus.ShowDialog();
                }
            }

            // The library is checked again because the status dialog may or may not have filled
            // it.
            if (ac915.Library != null)
            {
                // The lists are filled before the modal dialog opens.
                libraryDlg.PopLibraryDlg();
                libraryDlg.ShowDialog();
                // A modal dialog is not disposed when it closes; disposing it releases the preview
                // image file. OutRes stays readable.
                libraryDlg.Dispose();
            }
            else
            {
                // -1 tells the caller no library was available and the main dialog was never
                // shown.
                return -1;
            }
            return libraryDlg.OutRes;

        }
    }
}

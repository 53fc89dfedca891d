/*
 * Checks a drive given by letter in three ways. Readiness and free space come from
 * System.IO.DriveInfo, and an identifying number comes from the COM Scripting.FileSystemObject.
 * Each method returns a sentinel value on failure rather than throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace GarveVia.Auxiliary
{
	public class DriveManager
	{
        public static bool IsDriveAvailable(string driveLetter)
        {
            try
            {
                System.IO.DriveInfo driveInfo = new System.IO.DriveInfo(driveLetter);
                return driveInfo.IsReady;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns different types through dynamic: 0 if the drive does not exist, -1 if it is not
        /// ready, the volume serial number when nonzero, otherwise the total size, and null if a
        /// COM call throws. The COM object is released in finally.
        /// </summary>
        public static dynamic GetDriveInfo(string driveLetter)
        {
            dynamic fso = Activator.CreateInstance(Type.GetTypeFromProgID("Scripting.FileSystemObject"));
            
            try
            {
                if (!fso.DriveExists(driveLetter)) return 0;

                dynamic drive = fso.GetDrive(driveLetter);
                if (!drive.IsReady) return -1;

                dynamic volumeSerial = drive.SerialNumber;

                if (volumeSerial != 0) return volumeSerial;

                return drive.TotalSize;
            }
            catch (Exception) { return null; }
            finally
            {
                if (fso != null)
                    Marshal.ReleaseComObject(fso);
            }
        }

        public static long GetTotalFreeSpace(string driveLetter)
        {
            try
            {
                System.IO.DriveInfo driveInfo = new System.IO.DriveInfo(driveLetter);
                return driveInfo.IsReady ? driveInfo.TotalFreeSpace : -1;

            }
            catch { return -1; }
        } 
    }
}

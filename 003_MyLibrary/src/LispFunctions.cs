/*
 * Exposes an AutoLISP function that checks whether its first argument is text matching a fixed
 * value and, if so, builds MyLibrary with it, awaits its LoadLibraryDlg and returns that integer.
 * Any other input, or any exception, yields a text result instead.
 */
using System;
using System.Threading.Tasks;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

using System.Windows;

using Autodesk.AutoCAD.Windows;



// This line is not mandatory, but improves loading performances
[assembly: CommandClass(typeof(MyLibrary.LispFunctions))]

namespace MyLibrary
{
    public class LispFunctions
    {

        /// <summary>
        /// Callable from AutoLISP under this name; extra arguments after the first are ignored.
        /// </summary>
        [LispFunction("loadLibraryForm")] 
        public static async Task<ResultBuffer> LoadLibraryForm(ResultBuffer args) 
        { 
            try {
                if (args != null && args.AsArray().Length > 0) {
                    TypedValue firstArg = args.AsArray()[0];

                    // A non-text first argument falls through to the invalid-access text result.
                    if (firstArg.TypeCode == (int)LispDataType.Text) {
                        string localpass = (string)firstArg.Value; // Convert back to string if needed

                        // Case-sensitive exact comparison.
                        if (localpass == "localkey155454") {
                            MyLibrary myLibrary = new MyLibrary(localpass);
                            int outres = await myLibrary.LoadLibraryDlg();

                            return new ResultBuffer(
                                new TypedValue((int)LispDataType.Int32, outres)
                            ); 
                        }
                    }

                    return new ResultBuffer (
                        new TypedValue((int)LispDataType.Text, "Invalid or unauthorized access.")
                    ); 
                }
            }
                catch (System.Exception ex) {
                    // The caller must check the result type, because both failures and rejections
                    // come back as text.
                    return new ResultBuffer (
                        new TypedValue((int)LispDataType.Text, "Error: " + ex.Message)
                    ); 
                }

            // Reached only when args is null or empty.
            return new ResultBuffer ( new TypedValue((int)LispDataType.Text, "Invalid or unauthorized access.") ); 
        }
    }
}

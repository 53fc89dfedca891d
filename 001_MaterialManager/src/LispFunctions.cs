/*
 * Registers two AutoCAD LISP functions. Each takes a query string as its first argument, builds
 * the matching Glass or Aluminium object from it and returns that object's Description as one text
 * value.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace MaterialManager
{
    public class LispFunctions
    {
        #region CustomLispFunctions
        // Define the custom LISP function to handle the string input and output a new string
        [LispFunction("GlassDescription")]
        public static ResultBuffer GlassDescription(ResultBuffer args)
        {
            // Only the first argument is read, and any non-text argument is converted with
            // ToString; a null or empty argument list yields an empty string.
            string inputString = args != null && args.AsArray().Length > 0 ? args.AsArray()[0].Value.ToString() : "";
            
            if (string.IsNullOrEmpty(inputString))
            {
                
                // Empty input returns an empty text value rather than the bare "Glass properties"
                // header that an empty parse would produce.
                return new ResultBuffer(new TypedValue((int)LispDataType.Text, ""));
            }
            
            Glass glassObj = new Glass(inputString);
            string outputString = glassObj.Description();
            
            return new ResultBuffer(new TypedValue((int)LispDataType.Text, outputString));
        }

        // Define the custom LISP function
        [LispFunction("AluminiumDescription")]
        public static ResultBuffer AluminiumDescription(ResultBuffer args)
        {
            // Same argument handling as GlassDescription: only the first argument is used, and no
            // input gives an empty result.
            string inputString = args != null && args.AsArray().Length > 0 ? args.AsArray()[0].Value.ToString() : "";

            if (string.IsNullOrEmpty(inputString))
            {
                return new ResultBuffer(new TypedValue((int)LispDataType.Text, ""));
            }

            // Process the string
            Aluminium aluminiumObj = new Aluminium(inputString);
            string outputString = aluminiumObj.Description();
            return new ResultBuffer(new TypedValue((int)LispDataType.Text, outputString));
        }
        #endregion
    }
}

/*
 * Resolves which unit name, MM or Inch, applies to the active drawing, keeping a registry value
 * and a drawing Xrecord in step.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace GarveVia.Auxiliary
{
    public class DrawingUtil
    {
        /// <summary>
        /// Precedence runs drawing Xrecord, then the registry *units value, then the LUNITS system
        /// variable, and the winner is copied into whichever store lacked it. LUNITS 1 or 2 map to
        /// MM and 3 to 5 to Inch. Any other value gives an empty string, which is stored and
        /// returned.
        /// </summary>
        public static string GetUnit() {
            string sunits = "";
            short lunits = (short)Application.GetSystemVariable("LUNITS");

            // Set units based on LUNITS
            if (lunits == 1 || lunits == 2) {
                sunits = "MM";
            }
            else if (lunits == 3 || lunits == 4 || lunits == 5)
            {
                sunits = "Inch";
            }

            string recXUnit = DictionaryUtil.GetRecX("UNIT_XR");
            if (!String.IsNullOrEmpty(recXUnit)) {
                // Recent unit config overrides registry config.
                RegistryUtil.SetReg(AppUtil.GetRegistryPath(), "*units", recXUnit);
            }
            else {
                object setRegUnit = RegistryUtil.GetReg(AppUtil.GetRegistryPath(), "*units");
                if (setRegUnit != null) {
                    // Copy registry config which was explicitly set by user to Dictonary config.
                    string recentRegUnit = setRegUnit.ToString();
                    DictionaryUtil.SetRecX("UNIT_XR", recentRegUnit);
                    recXUnit = recentRegUnit;
                }
                else {
                    // Copy Drawing config to registry and Dictonary config
                    RegistryUtil.SetReg(AppUtil.GetRegistryPath(), "*units", sunits);
                    DictionaryUtil.SetRecX("UNIT_XR", sunits);
                    recXUnit = sunits;
                }
            }

            return recXUnit;
        }

        /// <summary>
        /// Writes the unit to both the registry and the drawing, so the next GetUnit call finds it
        /// in the Xrecord.
        /// </summary>
        public static void SetUnit(string sunits) {
            RegistryUtil.SetReg(AppUtil.GetRegistryPath(), "*units", sunits);
            DictionaryUtil.SetRecX("UNIT_XR", sunits);
        }
    }
}

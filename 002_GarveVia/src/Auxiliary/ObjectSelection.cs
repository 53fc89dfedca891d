using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GarveVia.Auxiliary
{
    public class ObjectSelection
    {
        /// <summary>
        /// The entities of the drawing that carry XData of the application, or null when none do.
        /// </summary>
        public static SelectionSet XFilterByXData(string appName)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            var filter = new SelectionFilter(new[] { new TypedValue((int)DxfCode.ExtendedDataRegAppName, appName) });
            PromptSelectionResult result = ed.SelectAll(filter);
            return result.Status == PromptStatus.OK ? result.Value : null;
        }
    }
}

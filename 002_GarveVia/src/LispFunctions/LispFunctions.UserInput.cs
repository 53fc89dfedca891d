/*
 * Provides a command that empties the pickfirst selection and an AutoLISP function that runs a
 * selection prompt with caller-supplied keywords. SelectObjectsOrChoose returns either the
 * selection set or the keyword the user typed. The keyword handler throws an AutoCAD exception
 * with status OK and the input as its message. The catch block recognises that status and hands
 * the text back to Lisp.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace GarveVia.LispFunctions
{
    public partial class LispFunctions
    {
        public class UserInput
        {
            //Limpa o pick first selection
            [CommandMethod("ClearPickFirst", CommandFlags.UsePickSet | CommandFlags.Redraw)]
            public static void ClearPickFirst()
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Editor ed = doc.Editor;
                try
                {
                    // SelectImplied returns objects selected before the command began, which the
                    // UsePickSet flag makes available; with none, the status is not OK and the
                    // command returns silently.
                    PromptSelectionResult selectionRes = ed.SelectImplied();

                    if (selectionRes.Status != PromptStatus.OK) return;
                    SelectionSet ss = selectionRes.Value;

                    // Get all objects in the selection set
                    var ids = ss.GetObjectIds();
                    ed.WriteMessage("Pick first has " + ids.Length + " entities");
                    // CLEAR OUT ANY PICKFIRST-ITEMS 
                    // An empty array clears the implied selection.
                    ed.SetImpliedSelection(new ObjectId[] { });
                }
                catch (System.Exception ex)
                {
                    ed.WriteMessage(ex.Message);
                }
            }

            /// <summary>
            /// Takes three arguments: prompt text, keywords separated by '/', and text appended
            /// after the bracketed keywords. Empty values fall back to the defaults below. For
            /// example, (SelectObjectsOrChoose "" "Layer/All" ": ") prompts "Select objects
            /// [Layer/All]: ".
            /// </summary>
            [LispFunction("SelectObjectsOrChoose")]

            public static ResultBuffer SelectObjectsOrChoose(ResultBuffer options)
            {
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                PromptSelectionResult selRes = null;

                if (options == null)
                {
                    ed.WriteMessage("\nError: No arguments provided.");
                    return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
                }

                var args = options.AsArray();
                if (args.Length < 3)
                {
                    ed.WriteMessage("\nError: Not enough arguments provided.");
                    return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
                }

                string message = args[0].Value != null ? args[0].Value.ToString() : null;
                string keywords = args[1].Value != null ? args[1].Value.ToString() : null;
                string appendToMessage = args[2].Value != null ? args[2].Value.ToString() : null;

                message = string.IsNullOrEmpty(message) ? "\nSelect objects " : message;
                keywords = string.IsNullOrEmpty(keywords) ? "" : keywords;
                appendToMessage = string.IsNullOrEmpty(appendToMessage) ? "" : appendToMessage;

                // RemoveEmptyEntries skips empty parts, so "Layer//All" still yields two keywords,
                // though the prompt shows the keyword string as given.
                string[] keywordList = keywords.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                PromptSelectionOptions pso = new PromptSelectionOptions();
                foreach (string keyword in keywordList)
                {
                    pso.Keywords.Add(keyword);
                }
                string bracketedKeywords = keywords.Length > 0 ? "[" + keywords + "]" : "";

                pso.MessageForAdding = message + bracketedKeywords + appendToMessage;
                pso.KeywordInput += OnKeywordInput;

                try
                {
                    selRes = ed.GetSelection(pso);

                    if (selRes.Status == PromptStatus.OK)
                    {
                        SelectionSet ss = selRes.Value;
                        return new ResultBuffer(new TypedValue((int)LispDataType.SelectionSet, ss));
                    }
                }
                catch (System.Exception ex)
                {
                    // An AutoCAD exception carrying ErrorStatus.OK marks a typed keyword; any
                    // other AutoCAD error returns nil, and other exception types fall through to
                    // the nil below.
                    if (ex is Exception cadException)
                    {
                        if (cadException.ErrorStatus == ErrorStatus.OK)
                        {
                            ed.Regen();
                            return new ResultBuffer(new TypedValue((int)LispDataType.Text, ex.Message));
                        }

                        return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
                    }
                }
                // Reached after a cancelled or otherwise unsuccessful selection and after a
                // non-AutoCAD exception.
                pso.KeywordInput -= OnKeywordInput;
                return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
            }

            /// <summary>
            /// Throwing here ends GetSelection from inside the keyword event, which is how the
            /// typed keyword leaves the prompt; the OK status sets it apart from real errors.
            /// </summary>
            internal static void OnKeywordInput(object sender, SelectionTextInputEventArgs e)
            {
                throw new Exception(ErrorStatus.OK, e.Input);
            }
        }
    }
}

/*
 * Exposes three AutoLISP functions that unpack a ResultBuffer of Lisp arguments and pass them to
 * Auxiliary.ExcelManager, either to create a workbook file or to write values into it. Each
 * function checks the argument count, converts arguments by position and reports problems on the
 * active document's editor. Success returns a T atom to Lisp. Any failure, including an exception
 * thrown by ExcelManager, returns nil, so a Lisp caller can branch on the result.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Linq;
using System.Collections.Generic;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace GarveVia.LispFunctions
{
    public partial class LispFunctions
    {
        public class ExcelFunctions
        {
            /// <summary>
            /// Takes the target path as its single text argument and ignores any extra arguments;
            /// for example, (CreateExcelDocument "book.xlsx") returns T on success.
            /// </summary>
            [LispFunction("CreateExcelDocument")]
            public static ResultBuffer CreateExcelDocument(ResultBuffer args)
            {
                if (args == null)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("No arguments provided.");
                    return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
                }

                var argsArray = args.AsArray();
                // Only the first argument's type is checked; a number in that position returns nil
                // before any file work.
                if (argsArray.Length < 1 || argsArray[0].TypeCode != (int)LispDataType.Text)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("Invalid argument type.");
                    return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
                }

                string filePath = argsArray[0].Value.ToString();

                try
                {
                    Auxiliary.ExcelManager.CreateExcelDocument(filePath);
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("Excel file created at " + filePath);
                    return new ResultBuffer(new TypedValue((int)LispDataType.T_atom, "Success"));
                }
                catch (System.Exception ex)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("Error creating Excel file: " + ex.Message);
                    return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
                }
            }

            /// <summary>
            /// Expects file path, row number, unit, then one or more values; everything from the
            /// fourth argument on becomes the row's values, in order.
            /// </summary>
            [LispFunction("SetExcelRowValues")]
            public ResultBuffer SetExcelRowValues(ResultBuffer args)
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Editor ed = doc.Editor;
                try
                {
                    // A null args throws here inside the try, so it is reported through the catch
                    // and returns nil instead of reaching Lisp as an error.
                    TypedValue[] argsArray = args.AsArray();

                    // Ensure there are at least 4 arguments (filePath, rowNumber, unit, and at least one value)
                    if (argsArray.Length < 4)
                    {
                        ed.WriteMessage("Error: Insufficient arguments provided.");
                        return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
                    }

                    // Parse file path, row number, and unit
                    string filePath = argsArray[0].Value.ToString();
                    // The row is parsed from the argument's text, so text that is not a whole
                    // number, such as 2.5, throws a FormatException that the catch turns into nil.
                    int rowNumber = int.Parse(argsArray[1].Value.ToString());
                    string unit = argsArray[2].Value.ToString();

                    // Collect the values from the argsArray starting from index 3
                    List<object> rowValues = new List<object>();

                    for (int i = 3; i < argsArray.Length; i++)
                    {
                        // Check if the entry is a list begin or list end marker with value -1, then skip adding to rowValues
                        if ((argsArray[i].TypeCode == (int)LispDataType.ListBegin || argsArray[i].TypeCode == (int)LispDataType.ListEnd) && argsArray[i].Value.ToString() == "-1")
                        {
                            continue; // Skip this iteration
                        }

                        rowValues.Add(argsArray[i].Value);
                    }

                    // Call the method to set Excel values
                    Auxiliary.ExcelManager.SetRowValues(filePath, rowNumber, unit, rowValues); // Pass rowValues as a collection

                    return new ResultBuffer(new TypedValue((int)LispDataType.T_atom, "Success"));
                }
                catch (System.Exception ex)
                {
                    ed.WriteMessage($"Error: {ex.Message}");
                    return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
                }
            }


            /// <summary>
            /// Expects file path, row, column, unit and value in that order; arguments after the
            /// fifth are ignored.
            /// </summary>
            [LispFunction("SetExcelCellValue")]
            public ResultBuffer SetExcelCellValue(ResultBuffer args)
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Editor ed = doc.Editor;
                try
                {
                    if (args == null)
                    {
                        ed.WriteMessage("No arguments provided.\n");
                        return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
                    }

                    var argsArray = new List<TypedValue>(args.AsArray());
                    if (argsArray.Count < 5)
                    {
                        ed.WriteMessage($"Insufficient arguments. Expected 5, received {argsArray.Count}.\n");
                        return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
                    }

                    string filePath = argsArray[0].Value.ToString();
                    int row = int.Parse(argsArray[1].Value.ToString());
                    int col = int.Parse(argsArray[2].Value.ToString());
                    string unit = argsArray[3].Value.ToString();
                    object value = argsArray[4].Value;


                    // ExcelManager takes the column before the row, the reverse of the Lisp
                    // argument order.
                    Auxiliary.ExcelManager.SetCellValue(filePath, col, row, unit, value);
                    return new ResultBuffer(new TypedValue((int)LispDataType.T_atom, "Success"));
                }
                catch (System.Exception ex)
                {
                    ed.WriteMessage($"Error in SetExcelCellValue: {ex.Message}\n");
                    return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
                }
            }


        }
    }
}

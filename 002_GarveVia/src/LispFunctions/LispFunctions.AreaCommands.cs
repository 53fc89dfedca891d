/*
 * Implements an AutoCAD command that keeps a running area total at the command line. CustomArea
 * loops on a point prompt. Picking a point starts a polygon that is measured and added. The
 * Object, Add and Subtract keywords instead pass the current total to a helper that returns the
 * updated total. Point areas come from two vertex-collection loops that both feed
 * CalculatePolygonArea, while object areas are read from a selected polyline or region inside a
 * transaction. The total lives only in a local of CustomArea, so it starts at zero on each run.
 */
using System;
using System.Collections.Generic;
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
        public class AreaCommands
        {
            [CommandMethod("CustomArea")]
            public void CustomArea()
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                var ed = doc.Editor;

                double area = 0.0;  // Initialize the area value
                bool continueLoop = true;

                // Each pass asks for one action and prints the total after every Keyword or OK
                // result; any other status, such as a cancel, ends the command.
                while (continueLoop)
                {
                    PromptPointOptions opts = new PromptPointOptions("\nSpecify first corner point or [Object/Add area/Subtract area] <Object>: ")
                    {
                        AllowNone = true
                    };
                    opts.Keywords.Add("Object");
                    opts.Keywords.Add("Add");
                    opts.Keywords.Add("Subtract");
                    opts.Keywords.Default = "Object";

                    PromptPointResult res = ed.GetPoint(opts);

                    if (res.Status == PromptStatus.Keyword)
                    {
                        switch (res.StringResult)
                        {
                            case "Object":
                                // Each helper receives the running total and returns the new one,
                                // so these branches assign rather than add.
                                area = CalculateObjectArea(ed, area);
                                break;
                            case "Add":
                                area = AddArea(ed, area);
                                break;
                            case "Subtract":
                                area = SubtractArea(ed, area);
                                break;
                        }
                        ed.WriteMessage($"\nCurrent total area: {area}");
                    }
                    else if (res.Status == PromptStatus.OK)
                    {
                        // The picked point becomes the first vertex; GetAreaFromPoints collects
                        // the rest and returns 0 when fewer than three vertices remain.
                        area += GetAreaFromPoints(ed, res.Value);
                        ed.WriteMessage($"\nCurrent total area: {area}");
                    }
                    else
                    {
                        continueLoop = false;
                    }
                }
            }

            /// <summary>
            /// Adds the area of one selected closed polyline or region to currentArea. A cancelled
            /// pick, an open polyline or another type adds 0, so the caller's total comes back
            /// unchanged.
            /// </summary>
            private double CalculateObjectArea(Editor ed, double currentArea)
            {
                double objectArea = 0.0;

                PromptEntityOptions entityOpts = new PromptEntityOptions("\nSelect a closed polyline or region: ");
                entityOpts.SetRejectMessage("\nSelected entity must be a closed polyline or region.");
                // The true argument asks for an exact class match, so only objects of exactly
                // these types are accepted at the prompt.
                entityOpts.AddAllowedClass(typeof(Polyline), true);
                entityOpts.AddAllowedClass(typeof(Region), true);

                PromptEntityResult entRes = ed.GetEntity(entityOpts);

                if (entRes.Status == PromptStatus.OK)
                {
                    using (Transaction tr = ed.Document.TransactionManager.StartTransaction())
                    {
                        Entity ent = tr.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;

                        if (ent is Polyline polyline)
                        {
                            if (polyline.Closed)
                            {
                                objectArea = polyline.Area;
                            }
                            else
                            {
                                ed.WriteMessage("\nThe selected polyline is not closed.");
                            }
                        }
                        else if (ent is Region region)
                        {
                            objectArea = region.Area;
                        }
                        else
                        {
                            ed.WriteMessage("\nSelected entity is not a valid type.");
                        }

                        // The transaction only reads, so committing changes nothing in the
                        // drawing; it ends the transaction normally before disposal.
                        tr.Commit();
                    }
                }

                return currentArea + objectArea;
            }

            private double AddArea(Editor ed, double currentArea)
            {
                ed.WriteMessage("\nAdding area...");
                return currentArea + GetAreaFromUser(ed);
            }

            private double SubtractArea(Editor ed, double currentArea)
            {
                ed.WriteMessage("\nSubtracting area...");
                // The total is not clamped, so subtracting more than has been accumulated yields a
                // negative total.
                return currentArea - GetAreaFromUser(ed);
            }

            /// <summary>
            /// Prompts for the first point itself, then collects vertices until Enter or cancel.
            /// Returns 0 if the first prompt fails or fewer than three points remain.
            /// </summary>
            private double GetAreaFromUser(Editor ed)
            {
                double area = 0.0;
                PromptPointOptions opts = new PromptPointOptions("\nSpecify first point: ");
                PromptPointResult res = ed.GetPoint(opts);

                if (res.Status == PromptStatus.OK)
                {
                    List<Point3d> points = new List<Point3d> { res.Value };
                    bool continueLoop = true;
                    // The options object is reused each pass, so Undo is added once, before the loop.
                    opts.Keywords.Add("Undo");
                    while (continueLoop)
                    {
                        opts.Message = "\nSpecify next point or [Undo]: ";
                        opts.AllowNone = true;
                        res = ed.GetPoint(opts);

                        if (res.Status == PromptStatus.OK)
                        {
                            points.Add(res.Value);
                        }
                        else if (res.Status == PromptStatus.Keyword && res.StringResult == "Undo" && points.Count > 1)
                        {
                            points.RemoveAt(points.Count - 1);
                        }
                        else
                        {
                            continueLoop = false;
                        }
                    }

                    if (points.Count > 2)
                    {
                        area = CalculatePolygonArea(points);
                    }
                }

                return area;
            }

            /// <summary>
            /// Same collection loop as GetAreaFromUser, but the first vertex comes from the caller
            /// and a new options object is built on each pass, so Undo is added fresh every time.
            /// </summary>
            private double GetAreaFromPoints(Editor ed, Point3d firstPoint)
            {
                double area = 0.0;
                List<Point3d> points = new List<Point3d> { firstPoint };
                bool continueLoop = true;
                while (continueLoop)
                {
                    PromptPointOptions opts = new PromptPointOptions("\nSpecify next point or [Undo]: ");
                    opts.Keywords.Add("Undo");
                    opts.AllowNone = true;
                    PromptPointResult res = ed.GetPoint(opts);

                    if (res.Status == PromptStatus.OK)
                    {
                        points.Add(res.Value);
                    }
                    else if (res.Status == PromptStatus.Keyword && res.StringResult == "Undo" && points.Count > 1)
                    {
                        points.RemoveAt(points.Count - 1);
                    }
                    else
                    {
                        continueLoop = false;
                    }
                }

                if (points.Count > 2)
                {
                    area = CalculatePolygonArea(points);
                }

                return area;
            }

            /// <summary>
            /// Applies the shoelace formula to X and Y, with Z ignored. j trails i, so the last
            /// vertex pairs with the first and closes the polygon. For the unit square
            /// (0,0),(1,0),(1,1),(0,1) the terms are 0, 0, -2 and 0, giving |-2/2| = 1. Math.Abs
            /// makes the result independent of clockwise or counterclockwise picking order.
            /// </summary>
            private double CalculatePolygonArea(List<Point3d> points)
            {
                double area = 0.0;
                int j = points.Count - 1;

                for (int i = 0; i < points.Count; i++)
                {
                    area += (points[j].X + points[i].X) * (points[j].Y - points[i].Y);
                    j = i;
                }

                return Math.Abs(area / 2.0);
            }
        }
    }
}

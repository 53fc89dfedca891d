/*
 * Reads and writes AutoCAD extended entity data (XData) and reads block definitions from a DWG
 * library file. Writing XData first makes sure its application name exists in the drawing's
 * RegAppTable, inside the same transaction, because AutoCAD accepts XData only under registered
 * names. Two commands print the XData of a picked entity and create a sample line carrying one
 * value of many XData types. The library readers open the DWG as a side database with no document
 * and collect each named, non-layout block with its comment and any PNG of the same name beside
 * the file. One of them also sorts the result in natural order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

// XDATA==================
// 数据存储：通过 XDATA 存储的内容（例如实体标识、数据值）会与 DWG 文件一起永久保存。

using Autodesk.AutoCAD.ApplicationServices;

namespace GarveVia.Auxiliary
{
    public class XDataUtil
    {

        /// <summary>
        /// 查找以指定后缀结束的名称
        /// </summary>
        /// <param name="endedBy">后缀</param>
        /// <returns>匹配的名称列表</returns>
        public static List<string> GetRegisteredAppNames(string endedBy = null)
        {
            List<string> matchedAppNames = new List<string>();
            // Uses the active document, so a call with no drawing open fails here.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // The transaction only reads, and Commit just closes it.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // 打开 RegAppTable
                RegAppTable regAppTable = tr.GetObject(db.RegAppTableId, OpenMode.ForRead) as RegAppTable;

                // 遍历 RegAppTable 中的所有记录
                foreach (ObjectId regAppId in regAppTable)
                {
                    RegAppTableRecord regAppRecord = tr.GetObject(regAppId, OpenMode.ForRead) as RegAppTableRecord;
                    // EndsWith is case-sensitive and culture-aware. A null or empty suffix returns
                    // every name, and "_X" matches "APP_X".
                    string appName = regAppRecord.Name;

                    // 判断是否以指定后缀结尾
                    if (string.IsNullOrEmpty(endedBy) || appName.EndsWith(endedBy))
                    {
                        matchedAppNames.Add(appName);
                    }
                }

                tr.Commit();
            }

            return matchedAppNames;
        }


        /// <summary>
        /// Prompts for one entity and prints each XData entry's type code and value.
        /// </summary>
        [CommandMethod("GetLineXData")]
        public static void GetLineXData()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // 选择一个对象
            PromptEntityResult selectionResult = ed.GetEntity("\nSelect object: ");
            // Stays null when the entity has no XData or is not an Entity, which leads to the "No
            // XData" message.
            ResultBuffer resultBuffer = null;

            if (selectionResult.Status == PromptStatus.OK)
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // 获取选中的对象
                    Entity entity = tr.GetObject(selectionResult.ObjectId, OpenMode.ForRead) as Entity;

                    // The `as Entity` cast gives null for a picked object that is not an entity.
                    if (entity != null)
                    {
                        // 获取 XData
                        resultBuffer = entity.XData;
                    }

                    tr.Commit();
                }

                if (resultBuffer != null)
                {
                    ed.WriteMessage("\nXData for the selected entity:");
                    // Every entry is printed, including the leading 1001 application name.
                    foreach (TypedValue tv in resultBuffer)
                    {

                        // 输出类型和值
                        string valueString = tv.Value.ToString();

                        // 如果是点，格式化输出坐标值
                        if (tv.TypeCode == (int)DxfCode.ExtendedDataXCoordinate || tv.TypeCode == (int)DxfCode.ExtendedDataWorldXDir)
                        {
                            // Only ExtendedDataXCoordinate and ExtendedDataWorldXDir values are
                            // formatted as (x, y, z). Other point codes print through the value's
                            // own ToString.
                            Point3d point = (Point3d)tv.Value;
                            valueString = $"({point.X}, {point.Y}, {point.Z})";
                        }

                        ed.WriteMessage($"\nType: {tv.TypeCode}, Value: {valueString}");
                    }
                }
                else
                {
                    ed.WriteMessage("\nNo XData found for the selected entity.");
                }
            }
            else
            {
                ed.WriteMessage("\nNo entity selected or selection was cancelled.");
            }
        }

        /// <summary>
        /// Builds a sample line from (0,0,0) to (10,10,0) in model space, with XData under "Self$s"
        /// holding one value of each listed type.
        /// </summary>
        [CommandMethod("AddXData")]
        public static void AddXData()
        {
            // 获取当前数据库和编辑器
            Database db = HostApplicationServices.WorkingDatabase;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            // An exception disposes the transaction without Commit, so the registration and the
            // line are rolled back and the full exception text is printed.
            try
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // 打开 RegAppTable
                    RegAppTable regTable = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);

                    // 如果注册表中不存在应用名称，则注册它
                    if (!regTable.Has("Self$s"))
                    {
                        // The table is opened for write only while the record is added.
                        // AddNewlyCreatedDBObject lets the transaction commit or roll back the new
                        // record.
                        using (RegAppTableRecord regRecord = new RegAppTableRecord())
                        {
                            regRecord.Name = "Self$s";
                            regTable.UpgradeOpen();
                            regTable.Add(regRecord);
                            regTable.DowngradeOpen();
                            tr.AddNewlyCreatedDBObject(regRecord, true);
                        }
                    }

                    // 获取模型空间块表记录
                    BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    // Model space is opened for write so the new line can be appended.
                    BlockTableRecord modelSpace = (BlockTableRecord)tr.GetObject(
                        bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    // 创建一条线
                    Line line = new Line(new Point3d(0, 0, 0), new Point3d(10, 10, 0));
                    // The line gets its handle when it is appended, and the ExtendedDataHandle
                    // entry below reads line.Handle, so this step must come first.
                    modelSpace.AppendEntity(line);
                    tr.AddNewlyCreatedDBObject(line, true);
                    if (line == null) { ed.WriteMessage($"\nFailed to create line."); return; }

                    // 添加 XData
                    line.XData = new ResultBuffer(
                        new TypedValue((int)DxfCode.ExtendedDataRegAppName, "Self$s"), // 注册应用名称
                        new TypedValue((int)DxfCode.ExtendedDataAsciiString, "String1"), // 字符串
                        new TypedValue((int)DxfCode.ExtendedDataLayerName, "0"), // 图层名
                        new TypedValue((int)DxfCode.ExtendedDataBinaryChunk, Encoding.ASCII.GetBytes("BinaryChunk")), // 二进制块
                        new TypedValue((int)DxfCode.ExtendedDataHandle, line.Handle), // 句柄
                        new TypedValue((int)DxfCode.ExtendedDataXCoordinate, new Point3d(1.1, 2.1, 3.1)), // 3D 点1
                        new TypedValue((int)DxfCode.ExtendedDataWorldXCoordinate, new Point3d(1.2, 2.2, 3.2)), // 3D 点2
                        new TypedValue((int)DxfCode.ExtendedDataWorldXDisp, new Point3d(1.3, 2.3, 3.3)), // 3D 点3
                        new TypedValue((int)DxfCode.ExtendedDataWorldXDir, new Point3d(1.4, 2.4, 3.4)), // 3D 点4
                        new TypedValue((int)DxfCode.ExtendedDataControlString, "{"), // 控制字符串（起始）
                        new TypedValue((int)DxfCode.ExtendedDataReal, 12345.6789), // 浮点数
                        new TypedValue((int)DxfCode.ExtendedDataDist, 25.25), // 距离
                        new TypedValue((int)DxfCode.ExtendedDataScale, 0.2), // 比例因子
                        new TypedValue((int)DxfCode.ExtendedDataControlString, "}"), // 控制字符串（结束）
                        new TypedValue((int)DxfCode.ExtendedDataInteger16, 16), // Int16
                        new TypedValue((int)DxfCode.ExtendedDataInteger32, 32)  // Int32 长整数

                    );

                    // 提交事务
                    tr.Commit();
                }

                // 提示用户操作完成
                ed.WriteMessage("\nLine with complex XData added.");
            }
            catch (System.Exception ex)
            {
                // 捕获并输出异常
                ed.WriteMessage($"{ex}");
            }
        }

        /// <summary>
        /// The entity must already be open through a caller's transaction, since UpgradeOpen is
        /// called on it. The list is written as given: the app name is registered but not
        /// prepended, so callers supply the leading ExtendedDataRegAppName entry.
        /// </summary>
        public static bool AddXDataToEntity(Entity entity, string appName, List<TypedValue> xDataValues)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            try
            {
                // Registration happens in this new transaction, separate from the one that opened
                // the entity.
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    RegAppTable regTable = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);

                    // 注册 AppName
                    if (!regTable.Has(appName))
                    {
                        using (RegAppTableRecord regRecord = new RegAppTableRecord())
                        {
                            regRecord.Name = appName;
                            regTable.UpgradeOpen();
                            regTable.Add(regRecord);
                            regTable.DowngradeOpen();
                            tr.AddNewlyCreatedDBObject(regRecord, true);
                        }
                    }

                    // 添加 XData
                    entity.UpgradeOpen();
                    // The entity is opened for write only while XData is assigned and then
                    // returned to read.
                    entity.XData = new ResultBuffer(xDataValues.ToArray());
                    entity.DowngradeOpen();

                    // 提交事务
                    tr.Commit();
                }

                ed.WriteMessage($"\nXData added to entity {entity.Id}.");
                // True means the transaction committed. Any exception is printed, and false is
                // returned.
                return true;
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage($"\nError adding XData: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// A null appName returns all of the entity's XData, which may be null. A named app returns
        /// its group, or an empty ResultBuffer, so the result is never null.
        /// </summary>
        public static ResultBuffer GetObjX(Entity entity, string appName)
        {
            if (appName is null)
                return entity.XData;
            else
            return entity.GetXDataForApplication(appName) ?? new ResultBuffer();
        }
        public static List<object> GetObjXv(Entity entity, string appName)
        {
            List<object> result = new List<object>();


            // The buffer is disposed after reading. When the app has no XData the result is an
            // empty list.
            using (ResultBuffer rb = entity.GetXDataForApplication(appName))
            if (rb != null)
            {
                foreach (TypedValue tv in rb)
                {
                    // 跳过注册应用程序名称数据代码1001
                    if (tv.TypeCode == (int)DxfCode.ExtendedDataRegAppName && tv.Value.ToString() == appName)
                        continue;

                    // The 1001 entry for this app is skipped, so only data values remain. For
                    // example 1001 "APP", 1000 "a", 1070 5 gives ["a", 5].
                    result.Add(tv.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps each named block in the file to its Comments. Database(false, true) makes an empty
        /// database with no document, and an unreadable path throws out of this method.
        /// </summary>
        public static Dictionary<string, string> GetBlocksLibraryDescriptions(string blockFilePath)
        {
            Dictionary<string, string> blockDescriptions = new Dictionary<string, string>();

            using (Database blockDb = new Database(false, true))
            {
                // The file is opened read-only and shared, with code-page conversion allowed and
                // an empty password.
                blockDb.ReadDwgFile(blockFilePath, FileOpenMode.OpenForReadAndAllShare, true, "");

                using (Transaction tr = blockDb.TransactionManager.StartTransaction())
                {
                    BlockTable blockTable = tr.GetObject(blockDb.BlockTableId, OpenMode.ForRead) as BlockTable;

                    foreach (ObjectId blockId in blockTable)
                    {
                        BlockTableRecord btr = tr.GetObject(blockId, OpenMode.ForRead) as BlockTableRecord;

                        // Anonymous blocks and layout blocks such as model and paper space are
                        // skipped. A repeated name would overwrite the earlier entry.
                        if (!btr.IsAnonymous && !btr.IsLayout)
                        {
                            string blockName = btr.Name;
                            string blockDescription = btr.Comments;

                            blockDescriptions[blockName] = blockDescription;
                        }
                    }

                    tr.Commit();
                }
            }

            return blockDescriptions;
        }

        /// <summary>
        /// Same as GetBlocksLibraryInfo, but the list keeps block table order and is not sorted.
        /// </summary>
        public static List<List<string>> GetBlocksLibraryInfo_dev01(string blockFilePath)
        {
            List<List<string>> blockInfoList = new List<List<string>>();

            using (Database blockDb = new Database(false, true))
            {
                blockDb.ReadDwgFile(blockFilePath, FileOpenMode.OpenForReadAndAllShare, true, "");

                using (Transaction tr = blockDb.TransactionManager.StartTransaction())
                {
                    BlockTable blockTable = tr.GetObject(blockDb.BlockTableId, OpenMode.ForRead) as BlockTable;

                    foreach (ObjectId blockId in blockTable)
                    {
                        BlockTableRecord btr = tr.GetObject(blockId, OpenMode.ForRead) as BlockTableRecord;

                        if (!btr.IsAnonymous && !btr.IsLayout)
                        {
                            string blockName = btr.Name;
                            string blockDescription = btr.Comments;

                            // 查找同名的 PNG 文件
                            string pngFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(blockFilePath), blockName);
                            // The PNG is looked for next to the DWG as block name plus ".png".
                            // Only the file name is stored, or null when the file is absent.
                            string pngFileFullPath = pngFilePath + ".png"; // 假设 PNG 文件与块表名称相同
                            string pngFileName = System.IO.File.Exists(pngFileFullPath) ? System.IO.Path.GetFileName(pngFileFullPath) : null;

                            // 添加块信息到结果列表
                            blockInfoList.Add(new List<string> { blockName, blockDescription, pngFileName });
                        }
                    }

                    tr.Commit();
                }
            }

            return blockInfoList;
        }

        /// <summary>
        /// Returns the same [name, comments, png] entries as GetBlocksLibraryInfo_dev01, sorted by
        /// name in natural order.
        /// </summary>
        public static List<List<string>> GetBlocksLibraryInfo(string blockFilePath)
        {
            List<List<string>> blockInfoList = new List<List<string>>();

            using (Database blockDb = new Database(false, true))
            {
                blockDb.ReadDwgFile(blockFilePath, FileOpenMode.OpenForReadAndAllShare, true, "");

                using (Transaction tr = blockDb.TransactionManager.StartTransaction())
                {
                    BlockTable blockTable = tr.GetObject(blockDb.BlockTableId, OpenMode.ForRead) as BlockTable;

                    foreach (ObjectId blockId in blockTable)
                    {
                        BlockTableRecord btr = tr.GetObject(blockId, OpenMode.ForRead) as BlockTableRecord;

                        if (!btr.IsAnonymous && !btr.IsLayout)
                        {
                            string blockName = btr.Name;
                            string blockDescription = btr.Comments;

                            // 查找同名的 PNG 文件
                            string pngFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(blockFilePath), blockName);
                            string pngFileFullPath = pngFilePath + ".png"; // 假设 PNG 文件与块表名称相同
                            string pngFileName = System.IO.File.Exists(pngFileFullPath) ? System.IO.Path.GetFileName(pngFileFullPath) : null;

                            // 添加块信息到结果列表
                            blockInfoList.Add(new List<string> { blockName, blockDescription, pngFileName });
                        }
                    }

                    tr.Commit();
                }
            }

            // 按模块名称的数字部分排序（从小到大），然后按字母部分排序（从小到大）
            blockInfoList = blockInfoList.OrderBy(block => block[0], Comparer<string>.Create((x, y) =>
            {
                // Null names count as equal to everything.
                if (x == null || y == null) return 0;
                // Splits a name into runs of digits and non-digits, so "B10a" gives "B", "10",
                // "a".
                var regex = new System.Text.RegularExpressions.Regex(@"(\d+|\D+)");
                var xParts = regex.Matches(x);
                var yParts = regex.Matches(y);

                for (int i = 0; i < xParts.Count && i < yParts.Count; i++)
                {
                    if (xParts[i].Value != yParts[i].Value)
                    {
                        // Two digit runs compare as numbers, so "B2" comes before "B10", where
                        // ordinal order would reverse them. Runs too large for int fall back to
                        // ordinal comparison.
                        if (int.TryParse(xParts[i].Value, out int xNum) && int.TryParse(yParts[i].Value, out int yNum))
                            return xNum.CompareTo(yNum);
                        return string.Compare(xParts[i].Value, yParts[i].Value, StringComparison.Ordinal);
                    }
                }

                // When all shared parts match, the name with fewer parts comes first, so "B2"
                // sorts before "B2a".
                return xParts.Count.CompareTo(yParts.Count);
            })).ToList();

            return blockInfoList;
        }

    }

}

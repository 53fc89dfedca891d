/*
 * Stores, reads and erases single text values as Xrecords in a dedicated sub-dictionary of the
 * active drawing's named objects dictionary, so the values are saved inside the drawing. Each
 * method opens its own transaction on the active document's database. SetRecX creates the
 * sub-dictionary on first use, while GetRecX and DelRecX do nothing when it is absent. The record
 * name is the key, and the value is kept as the first TypedValue with DxfCode.Text, the only form
 * GetRecX reads back.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GarveVia.Auxiliary
{
    public class DictionaryUtil
    {
        /// <summary>
        /// Writes xrVal under xrName and returns xrVal. isSuccess is set to true on every branch,
        /// so errors surface only as exceptions, never as a null result.
        /// </summary>
        public static string SetRecX(string xrName, string xrVal) {

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction trn = db.TransactionManager.StartTransaction()) {
                DBDictionary dic = (DBDictionary)trn.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                DBDictionary appDic;

                // The parent dictionary is upgraded to write only on this branch, so it stays
                // read-only when the sub-dictionary already exists.
                if (!dic.Contains("TorvaNex_XR")) {
                    appDic = new DBDictionary();
                    dic.UpgradeOpen();
                    dic.SetAt("TorvaNex_XR", appDic);
                    trn.AddNewlyCreatedDBObject(appDic, true);
                }
                else {
                    appDic = (DBDictionary)trn.GetObject(dic.GetAt("TorvaNex_XR"), OpenMode.ForWrite);
                }

                Xrecord xRec;
                bool isSuccess=false;

                if (appDic.Contains(xrName)) {
                    xRec = (Xrecord)trn.GetObject(appDic.GetAt(xrName), OpenMode.ForWrite);
                    // An unchanged value leaves the record untouched. Only the first TypedValue's
                    // text is compared, so any further entries in the buffer are ignored.
                    if (xRec.Data != null && xRec.Data.AsArray().Length > 0 && xRec.Data.AsArray()[0].Value.ToString() == xrVal) {
                        isSuccess = true;
                    }
                    else {
                        // A different value replaces the whole record: the old object is erased
                        // and a new Xrecord is stored under the same key, instead of editing Data
                        // in place.
                        ObjectId existingId = appDic.GetAt(xrName);
                        db.TransactionManager.QueueForGraphicsFlush();
                        existingId.GetObject(OpenMode.ForWrite).Erase();
                        xRec = new Xrecord {
                            Data = new ResultBuffer(new TypedValue((int)DxfCode.Text, xrVal))
                        };
                        appDic.SetAt(xrName, xRec);
                        trn.AddNewlyCreatedDBObject(xRec, true);
                        isSuccess = true;
                    }
                }
                else {
                    xRec = new Xrecord {
                        Data = new ResultBuffer(new TypedValue((int)DxfCode.Text, xrVal))
                    };
                    appDic.SetAt(xrName, xRec);
                    trn.AddNewlyCreatedDBObject(xRec, true);
                    isSuccess = true;
                }

                // Commit is needed for a new sub-dictionary or Xrecord to persist; disposing the
                // transaction without it rolls the changes back.
                trn.Commit();
                return isSuccess ? xrVal : null;
            }
        }

        public static string GetRecX(string xrName) {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction trn = db.TransactionManager.StartTransaction()) {
                DBDictionary dic = (DBDictionary)trn.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                if (dic.Contains("TorvaNex_XR")) {
                    ObjectId appDicId = dic.GetAt("TorvaNex_XR");
                    DBDictionary appDic = (DBDictionary)trn.GetObject(appDicId, OpenMode.ForRead);

                    if (appDic.Contains(xrName)) {
                        Xrecord xRec = (Xrecord)trn.GetObject(appDic.GetAt(xrName), OpenMode.ForRead);
                        // Returns the first entry's text only when its type code is DxfCode.Text;
                        // a record whose first entry has another type yields null.
                        if (xRec.Data != null && xRec.Data.AsArray().Length > 0) {
                            var typedValue = xRec.Data.AsArray()[0];
                            if (typedValue.TypeCode == (int)DxfCode.Text) {
                                return typedValue.Value.ToString();
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Erases the named record when present. A missing sub-dictionary or name is a silent
        /// no-op, and the sub-dictionary itself is kept even when emptied.
        /// </summary>
        public static void DelRecX(string xrName) {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction trn = db.TransactionManager.StartTransaction()) {
                DBDictionary dic = (DBDictionary)trn.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                if (dic.Contains("TorvaNex_XR")) {
                    ObjectId appDicId = dic.GetAt("TorvaNex_XR");
                    DBDictionary appDic = (DBDictionary)trn.GetObject(appDicId, OpenMode.ForWrite);

                    if (appDic.Contains(xrName)) {
                        ObjectId xRecId = appDic.GetAt(xrName);
                        DBObject xRecObj = trn.GetObject(xRecId, OpenMode.ForWrite);
                        xRecObj.Erase();
                    }
                }
                trn.Commit();
            }
        }
    }
}

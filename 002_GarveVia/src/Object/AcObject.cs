/*
 * Wraps a database object and reads integer values from its extended data. ProductId looks up the
 * application name "ProdId$e" and returns the 32-bit integer that follows that name's entry, or 0
 * when the data is missing or holds another type.
 */
using GarveVia.Auxiliary;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal.Windows;
using System;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
namespace GarveVia.Object
{
    public class AcObject
    {
        private readonly DBObject _dbObject;

        public AcObject(DBObject dbObject)
        {
            _dbObject = dbObject;
        }

        public int ProductId
        {
            get
            {
                if (GetObjectXDataValue("ProdId$e") is int productId)
                {
                    return productId;
                }
                return 0;
            }
        }

        private Entity GetEntityFromDBObject(DBObject dbObject)
        {
            if (dbObject is Entity entity)
            {
                return entity;
            }
            return null;
        }

        /// <summary>
        /// Returns the value right after the matching application-name entry only if it is a 32-bit
        /// integer, otherwise null. The buffer is disposed after it is copied to an array, and the
        /// loop stops one short of the end so args[i + 1] stays in range.
        /// </summary>
        private object GetObjectXDataValue(string appName)
        {
            var rb = _dbObject.GetXDataForApplication(appName);
            if (rb == null)
            {
                return null;
            }
            var args = rb.AsArray();
            rb.Dispose();
            for (var i = 0; i < args.Length - 1; i++)
            {
                if (args[i].TypeCode == (int)DxfCode.ExtendedDataRegAppName && args[i].Value.ToString() == appName)
                {
                    if (args[i + 1].TypeCode == (int)DxfCode.ExtendedDataInteger32)
                    {
                        return args[i + 1].Value;
                    }
                }
            }
            return null;
        }
    }
}

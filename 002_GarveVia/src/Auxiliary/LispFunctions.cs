/*
 * Exposes EncryptUtil's AES methods to AutoLISP as EncryptAES and DecryptAES. Each takes the first
 * argument's value as a string and returns a single text value. Failures are returned as text
 * starting with "Error: " instead of being thrown, so LISP callers must check for that prefix.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace GarveVia.Auxiliary
{
    public class LispFunctions
    {
        [LispFunction("EncryptAES")]
        public static ResultBuffer EncryptAES(ResultBuffer args)
        {
            try
            {
                if (args == null || args.AsArray().Length < 1)
                {
                    return new ResultBuffer(new TypedValue((int)LispDataType.Text, "Error: No text provided."));
                }

                TypedValue[] values = args.AsArray();
                // Extra arguments are ignored, and a non-text value is encrypted as its ToString
                // form.
                string plainText = values[0].Value.ToString();
                string encryptedText = EncryptUtil.EncryptAES(plainText);
                return new ResultBuffer(new TypedValue((int)LispDataType.Text, encryptedText));
            }
            catch (System.Exception ex)
            {
                return new ResultBuffer(new TypedValue((int)LispDataType.Text, $"Error: {ex.Message}"));
            }
        }

        [LispFunction("DecryptAES")]
        public static ResultBuffer DecryptAES(ResultBuffer args)
        {
            try
            {
                if (args == null || args.AsArray().Length < 1)
                {
                    return new ResultBuffer(new TypedValue((int)LispDataType.Text, "Error: No encrypted text provided."));
                }

                TypedValue[] values = args.AsArray();
                string encryptedText = values[0].Value.ToString();
                // An empty string comes back as "Error: Encrypted text cannot be null or empty.",
                // whereas EncryptAES returns an empty string unchanged.
                string decryptedText = EncryptUtil.DecryptAES(encryptedText);
                return new ResultBuffer(new TypedValue((int)LispDataType.Text, decryptedText));
            }
            catch (System.Exception ex)
            {
                return new ResultBuffer(new TypedValue((int)LispDataType.Text, $"Error: {ex.Message}"));
            }
        }

    }
}

/*
 * Writes values into an .xlsx workbook through EPPlus, turning inch lengths into feet-and-inches
 * text when the unit is Inch. CreateExcelDocument makes a file whose sheet is named Sheet1, the
 * name SetRowValues and SetCellValue look up. Each method opens, changes and saves the file within
 * a single call.
 */
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;

namespace GarveVia.Auxiliary
{
    public class ExcelManager {
        public static void CreateExcelDocument(string filePath) {
            using (var excelPackage = new ExcelPackage()) {
                // 워크시트 추가
                var worksheet = excelPackage.Workbook.Worksheets.Add("Sheet1");

                // 데이터 입력
                worksheet.Cells["A1"].Value = "Hello EPPlus!";
                worksheet.Cells["A2"].Value = 123;
                worksheet.Cells["A3"].Formula = "SUM(A2,A2)";

                // 파일 저장
                var excelFile = new System.IO.FileInfo(filePath);
                excelPackage.SaveAs(excelFile);
            }
        }
        /// <summary>
        /// Fills row rowNum from column 1 onward, one list item per column. With unit Inch only
        /// double items are converted, so an int or float is written as the raw number.
        /// </summary>
        public static void SetRowValues(string fileName, int rowNum, string unit, List<object> values) {
            FileInfo excelFile = new FileInfo(fileName);
            using (ExcelPackage excelPackage = new ExcelPackage(excelFile)) {
                ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets["Sheet1"];

                int colNum = 1;
                foreach (var value in values) {
                    if (unit == "Inch" && value is double inchVal) {
                        worksheet.Cells[rowNum, colNum].Value = ConvertInchesToFeetInches(inchVal);
                    } else {
                        worksheet.Cells[rowNum, colNum].Value = value;
                    }
                    colNum++;
                }

                excelPackage.Save();
            }
        }
        /// <summary>
        /// Applies the same conversion rule as SetRowValues to one cell, addressed by 1-based
        /// column and row numbers.
        /// </summary>
        public static void SetCellValue(string fileName, int columnIndex, int rowIndex, string unit, object value) {
            FileInfo excelFile = new FileInfo(fileName);
            using (ExcelPackage excelPackage = new ExcelPackage(excelFile)) {
                ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets["Sheet1"];

                // Convert columnIndex and rowIndex to Excel cell reference
                string cellReference = ConvertToCellReference(columnIndex, rowIndex);

                // If the unit is 'inch', format the value as feet and inches
                if (unit == "Inch" && value is double inchVal) {
                    worksheet.Cells[cellReference].Value = ConvertInchesToFeetInches(inchVal);
                } else {
                    worksheet.Cells[cellReference].Value = value;
                }

                excelPackage.Save();
            }
        }
        /// <summary>
        /// Converts a 1-based column number to letters in bijective base 26, building from the last
        /// letter. For 27, mod 0 gives A, then (27-0)/26 = 1 gives A, so AA. For 52, Z is followed
        /// by A, so AZ. A column of 0 or less yields just the row number.
        /// </summary>
        public static string ConvertToCellReference(int columnIndex, int rowIndex) {
            string colRef = "";
            while (columnIndex > 0) {
                int mod = (columnIndex - 1) % 26;
                colRef = (char)(65 + mod) + colRef;
                columnIndex = (columnIndex - mod) / 26;
            }
            return colRef + rowIndex.ToString();
        }
        private static string ConvertInchesToFeetInches(double inches) {
            // Takes whole feet by truncation and keeps the remainder with up to two decimals, so
            // 30.5 gives 2' 6.5".
            int feet = (int)(inches / 12);
            double remainingInches = inches % 12;
            return $"{feet}' {remainingInches:0.##}\"";
        }
    }
}

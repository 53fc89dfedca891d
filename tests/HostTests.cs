/*
 * Tests the GarveVia plug-in. Most tests send LISP calls or command lines through Session and look
 * for expected text in the printed output; the others call MaterialManager, RegistryUtil, AppUtil
 * and ToolKit directly. Where a test needs entities, Session.Open first loads a drawing in the
 * host's text format. Answers to a command's prompts follow the command as further lines of the
 * same Run call.
 */
using System.Collections.Generic;
using System.IO;
using GarveVia.Auxiliary;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    public class MaterialTests
    {
        [Fact]
        public void GlassDescriptionSpellsOutPaneTypes()
        {
            // Each dash-separated code of a pane type is spelled out in turn, so Te-PVB-L becomes
            // three words; nmGP and intGP get their own labels.
            Assert.Contains("\"Glass properties\\nGlass Pane Number: 2, Interpane Spacer: 16, Outer Pane Type: Tempered Polyvinyl Butyral (PVB) Laminated, Inner Pane Type: Annealed\"",
                Session.Run("(GlassDescription \"nmGP=2&intGP=16&OPT=Te-PVB-L&IPT=A\")"));
        }

        [Fact]
        public void AluminiumDescriptionDropsTheLeadingQuestionMark()
        {
            // The same key=value rules apply after the leading '?' is removed; the heading uses
            // the spelling Aluminum.
            Assert.Contains("\"Aluminum properties\\nAluminum Alloy: 6063, Alloy Temper: T6, Profile surface color: Silver\"",
                Session.Run("(AluminiumDescription \"?AA=6063&AT=T6&PSC=Silver\")"));
        }

        [Fact]
        public void DescriptionRules()
        {
            // Unknown code XX is kept as written, the empty code between two dashes leaves a
            // double space, a pair without '=' is skipped, and MPT with an empty value adds
            // nothing.
            Assert.Equal("Glass properties\nOuter Pane Type: Tempered XX  Laminated", new MaterialManager.Glass("OPT=Te-XX--L&bad&MPT=").Description());
            // A lowercase key with an empty value still yields the heading and its newline, with
            // no property line after it.
            Assert.Equal("Aluminum properties\n", new MaterialManager.Aluminium("aa=").Description());
            // Called with no argument, the function answers an empty LISP string rather than a
            // LISP error.
            Assert.Contains("\"\"", Session.Run("(GlassDescription)"));
            // AA and aa name the same key, and the later pair wins, so only the alloy 2 is
            // printed.
            Assert.Contains("\"Aluminum properties\\nAluminum Alloy: 2\"", Session.Run("(AluminiumDescription \"AA=1&aa=2\")"));
        }
    }

    public class GarveViaCommandTests
    {
        [Fact]
        public void EncryptThenDecryptGivesTheTextBack()
        {
            // Run prints the result as a quoted LISP string, so it can be pasted back into the
            // DecryptAES call line unchanged.
            string encrypted = Session.Run("(EncryptAES \"text\")").Trim();
            // Encrypting the same text twice must give different output.
            Assert.NotEqual(encrypted, Session.Run("(EncryptAES \"text\")").Trim());
            Assert.Equal("\"text\"", Session.Run("(DecryptAES " + encrypted + ")").Trim());
            // Bad input comes back as a string starting with Error:, not as a "; error:" line.
            Assert.StartsWith("\"Error:", Session.Run("(DecryptAES \"abc\")"));
            Assert.StartsWith("\"Error: No text", Session.Run("(EncryptAES)"));
        }

        [Fact]
        public void AddedXDataIsListedForTheLastEntity()
        {
            Session.Open("");
            // The second GETLINEXDATA is answered with L, the last entity; the third is answered
            // with an empty line, which cancels it.
            string output = Session.Run("ADDXDATA", "GETLINEXDATA", "L", "GETLINEXDATA", "");
            Assert.Contains("Line with complex XData added.", output);
            Assert.Contains("Type: 1001, Value: Self$s", output);
            Assert.Contains("Type: 1010, Value: (1.1, 2.1, 3.1)", output);
            // Code 1011 is printed without spaces, in the form of Point3d.ToString, unlike the
            // 1010 point above.
            Assert.Contains("Type: 1011, Value: (1.2,2.2,3.2)", output);
            Assert.Contains("Type: 1071, Value: 32", output);
            Assert.Contains("No entity selected or selection was cancelled.", output);
        }

        [Fact]
        public void ClearPickFirstEmptiesTheSelection()
        {
            Session.Open("LINE 0,0 1,1\nLINE 1,1 2,2\n");
            // Two lines are selected by handle; the first CLEARPICKFIRST reports them and empties
            // the set, so the second prints no pick-first line.
            string output = Session.Run("SELECT 7 8", "CLEARPICKFIRST", "CLEARPICKFIRST");
            Assert.Contains("Pick first has 2 entities", output);
            // Splitting on the phrase gives one piece more than its occurrences, so this asserts
            // exactly one report.
            Assert.Equal(1, output.Split(new[] { "Pick first" }, System.StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void SelectObjectsOrChooseGivesObjectsOrTheKeyword()
        {
            Session.Open("LINE 0,0 1,1\nLINE 1,1 2,2\n");
            string pick = "(SelectObjectsOrChoose \"\\nPick \" \"Yes/No\" \": \")";
            // The keywords are shown in brackets after the prompt, and an answer of two handles
            // gives a selection set of 2.
            Assert.Contains("Pick [Yes/No]: <Selection set: 2>", Session.Run(pick, "7 L"));
            // The answer no matches the keyword No regardless of case and is returned as the
            // keyword is written.
            Assert.EndsWith("\"No\"\n", Session.Run(pick, "no"));
            Assert.EndsWith("nil\n", Session.Run(pick, ""));
            Assert.EndsWith("nil\n", Session.Run("(SelectObjectsOrChoose \"x\" nil)"));
        }

        [Fact]
        public void ExcelFunctionsWriteRowsAndCells()
        {
            string path = Path.Combine(Path.GetTempPath(), "garvevia-test.xlsx");
            // Row values go to A2, B2 and C2; with Inch units 30.0 is written as feet and inches,
            // 30 = 2×12 + 6, giving 2' 6". The quote before the list is skipped by the host's
            // reader.
            string output = Session.Run($"(CreateExcelDocument \"{path}\")", $"(SetExcelRowValues \"{path}\" 2 \"Inch\" '(30.0 \"x\") 7)",
                $"(SetExcelCellValue \"{path}\" 3 2 \"MM\" 5)", $"(SetExcelCellValue \"{path}\" 3 2)", "(CreateExcelDocument 5)",
                $"(CreateExcelDocument \"{Path.Combine(Path.GetTempPath(), "missing-folder", "a.xlsx")}\")");
            // Three of the six calls print T, and three occurrences of T plus a newline split the
            // output into 4 pieces.
            Assert.Equal(4, output.Split(new[] { "T\n" }, System.StringSplitOptions.None).Length);
            // The second SetExcelCellValue passes only 3 of the 5 arguments.
            Assert.Contains("Insufficient arguments. Expected 5, received 3.", output);
            Assert.Contains("Invalid argument type.", output);
            Assert.Contains("Error creating Excel file: ", output);
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                var sheet = package.Workbook.Worksheets["Sheet1"];
                Assert.Equal("2' 6\"", sheet.Cells["A2"].Value);
                Assert.Equal("x", sheet.Cells["B2"].Value);
                Assert.Equal(7, System.Convert.ToInt32(sheet.Cells["C2"].Value));
                // Row 3, column 2 is cell B3.
                Assert.Equal(5, System.Convert.ToInt32(sheet.Cells["B3"].Value));
            }
        }

        [Fact]
        public void CustomAreaSumsPointsAddSubtractAndObjects()
        {
            // A closed 10×5 polyline of area 50, an open polyline and a region of area 2.5; the
            // answers 7, 8 and 9 below pick them in that order.
            Session.Open("POLYLINE 1 0,0 10,0 10,5 0,5\nPOLYLINE 0 0,0 3,0 3,3\nREGION 2.5\n");
            // U drops the point 9,9, so the first outline is the triangle 0,0 4,0 4,3 of area 6.
            // Adding the triangle of area 2 gives 8, and subtracting the one of area 0.5 gives
            // 7.5. The polyline then adds 50 for 57.5, the open polyline is refused, and the
            // region brings the total to 60.
            string output = Session.Run("CUSTOMAREA", "0,0", "4,0", "9,9", "U", "4,3", "", "A", "0,0", "2,0", "2,2", "", "S", "0,0", "1,0", "1,1", "",
                "", "7", "O", "8", "O", "9", "ESC");
            Assert.Contains("Current total area: 6\n", output);
            Assert.Contains("Current total area: 7.5\n", output);
            Assert.Contains("Current total area: 57.5\n", output);
            Assert.Contains("The selected polyline is not closed.", output);
            Assert.EndsWith("Current total area: 60" + "\nSpecify first corner point or [Object/Add area/Subtract area] <Object>: ", output);
        }
    }

    public class ToolKitTests
    {
        [Fact]
        public void RegistryKeepsListsAndMultiStrings()
        {
            // The ids 999001 and 999002 are used by no other test, so these keys hold only the
            // values set here.
            string path = AppUtil.GetRegistryPath(999001);
            // A nested list mixing integers and strings with embedded quotes must come back equal,
            // integers included.
            RegistryUtil.SetReg(path, "list", new List<object> { 0, "plan57.jpg", new List<object> { 2, "a \"b\"" } });
            RegistryUtil.SetReg(path, "Plgs", new[] { "57", "58" });
            var list = (List<object>)RegistryUtil.GetReg(path, "list");
            Assert.Equal(0, list[0]);
            Assert.Equal("plan57.jpg", list[1]);
            Assert.Equal(new List<object> { 2, "a \"b\"" }, list[2]);
            Assert.Equal(new[] { "57", "58" }, RegistryUtil.GetReg(path, "Plgs"));
            RegistryUtil.DelReg(path, "Plgs");
            Assert.Null(RegistryUtil.GetReg(path, "Plgs"));
            // An empty key read with a null name gives null, not an exception.
            Assert.Null(RegistryUtil.GetReg(AppUtil.GetRegistryPath(999002), null));
        }

        [Fact]
        public void VersionsCompareByNumberAndMissingIsOlder()
        {
            // Parts compare as numbers, so 9 is below 10 although "1.9" sorts after "1.10" as
            // text.
            Assert.True(ToolKit.CompareVersions("1.9", "1.10") < 0);
            Assert.True(ToolKit.CompareVersions("2.0.1", "2.0") > 0);
            // Missing parts count as zero, so 1.2 equals 1.2.0.
            Assert.Equal(0, ToolKit.CompareVersions("1.2", "1.2.0"));
            // A null or empty version counts as older than any real one.
            Assert.True(ToolKit.CompareVersions(null, "1.0") < 0);
            Assert.True(ToolKit.CompareVersions("1.0", "") > 0);
        }

        [Fact]
        public void PermutationsAreOrderedChoicesOfDistinctItems()
        {
            var result = new List<string>();
            foreach (var p in ToolKit.GetPermutations(new[] { "a", "b", "c" }, 2)) result.Add(string.Concat(p));
            // Ordered choices of 2 out of 3 distinct items, 3 × 2 = 6, listed in the order of the
            // input items.
            Assert.Equal(new[] { "ab", "ac", "ba", "bc", "ca", "cb" }, result);
        }
    }
}

/*
 * These tests run the built converter as a separate dotnet process, the way its users start it.
 * The source path and destination folder are passed through a config file written beside its
 * assembly. Each test then checks the console output and what appears in the folder: the workbook
 * layout for valid input, or no files at all when the source is missing.
 */
using ClosedXML.Excel;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace FrameworkConverter.Tests
{
    public class ProgramTests
    {
        // Starts the built program as its users do, with its .dll.config pointing at the given source file.
        private static string Run(string sourceFile, string destinationFolder)
        {
            string program = typeof(FrameworkConverter.Models.Record).Assembly.Location;
            // This config file sits next to the shared assembly, so each run overwrites it. By
            // default xUnit runs the tests in one class one after another, so the two tests do not
            // write it at the same time.
            File.WriteAllText(program + ".config",
                "<configuration><appSettings>" +
                "<add key=\"SourceFile\" value=\"" + sourceFile + "\" />" +
                "<add key=\"DestinationFolder\" value=\"" + destinationFolder + "\" />" +
                "</appSettings></configuration>");
            var start = new ProcessStartInfo("dotnet", "\"" + program + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(start))
            {
                // Standard output is read to the end before waiting for exit. Waiting first could
                // hang if the child process fills the pipe buffer.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        private static string NewFolder()
        {
            // A random folder name gives each test its own empty folder, which the missing-file
            // test relies on when it asserts that nothing was written.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ConvertsRecordsAndAttachmentsToWorkbook()
        {
            string folder = NewFolder();
            // The extra dot in the source name checks how the output file is named: the asserted
            // result is po_2024.xlsx.
            string source = Path.Combine(folder, "po.2024.json");
            File.WriteAllText(source, @"[
{""cus_Region"":""EU"",""StatusString"":""Approved"",""InitialUniqueName"":""PR1"",""ApprovedDate"":""2024-01-02"",""UniqueName"":""PO1"",
 ""Attachments"":[{""Extension"":""pdf"",""ContentType"":""application/pdf"",""uniqueAttachmentId"":""u1"",""Filename"":""a.pdf"",""ContentLength"":1024,""id"":""1""},
                  {""Extension"":""txt"",""ContentType"":""text/plain"",""uniqueAttachmentId"":""u2"",""Filename"":""b.txt"",""ContentLength"":7,""id"":""2""}]},
{""cus_Region"":""US"",""UniqueName"":""PO2"",""Attachments"":null},
{""cus_Region"":""APAC"",""UniqueName"":""PO3"",""Attachments"":[{""Filename"":""c.doc"",""ContentLength"":3}]}
]");

            string output = Run(source, folder);

            Assert.Contains("The excel file is generated successfully.", output);
            using (var workbook = new XLWorkbook(Path.Combine(folder, "po_2024.xlsx")))
            {
                IXLWorksheet sheet = workbook.Worksheet("Sheet1");
                // Row 1 holds the names of the five plain fields in columns A to E. Attachments is
                // merged across F1:K1, and its six subfield names sit in row 2.
                Assert.Equal("cus_Region", sheet.Cell("A1").GetString());
                Assert.Equal("UniqueName", sheet.Cell("E1").GetString());
                Assert.Equal("Attachments", sheet.Cell("F1").GetString());
                Assert.Equal("id", sheet.Cell("K2").GetString());
                Assert.Contains(sheet.MergedRanges, range => range.RangeAddress.ToString() == "F1:K1");

                // Data starts at row 4. PO1 takes rows 4 and 5, one for each attachment, and row 6
                // is left blank. PO2, whose attachments are null, still takes one row, row 7. Row
                // 8 is blank, and PO3 is on row 9.
                Assert.Equal("EU", sheet.Cell("A4").GetString());
                Assert.Equal("2024-01-02", sheet.Cell("D4").GetString());
                Assert.Equal("a.pdf", sheet.Cell("I4").GetString());
                Assert.Equal(1024, sheet.Cell("J4").GetValue<long>());
                Assert.Equal("b.txt", sheet.Cell("I5").GetString());
                Assert.Equal("2", sheet.Cell("K5").GetString());
                Assert.True(sheet.Row(6).IsEmpty());
                Assert.Equal("PO2", sheet.Cell("E7").GetString());
                Assert.True(sheet.Row(8).IsEmpty());
                Assert.Equal("APAC", sheet.Cell("A9").GetString());
                Assert.Equal("c.doc", sheet.Cell("I9").GetString());
            }
        }

        [Fact]
        public void MissingSourceFilePrintsExceptionAndWritesNothing()
        {
            string folder = NewFolder();

            string output = Run(Path.Combine(folder, "missing.json"), folder);

            // The exception's type name shows up on standard output.
            Assert.Contains("FileNotFoundException", output);
            Assert.Empty(Directory.GetFiles(folder));
        }
    }
}

/*
 * Reads a JSON array of records from the file named in the app settings and writes it to an Excel
 * workbook in the configured destination folder. The output name comes from the source file name
 * with its last dot-separated part removed and the remaining parts joined by underscores. The
 * sheet has a two-row header: record fields are merged vertically, and the attachment fields sit
 * under one merged "Attachments" heading. Any exception is printed to the console, and the program
 * then waits for a key press.
 */
using ClosedXML.Excel;
using FrameworkConverter.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace FrameworkConverter
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                string sourceFilePath = ConfigurationManager.AppSettings["SourceFile"];
                string destinationFolder = ConfigurationManager.AppSettings["DestinationFolder"];

                // Takes the text after the last directory separator, splits it on dots and drops
                // the final piece, so "data.export.json" becomes "data_export.xlsx".
                List<string> subPaths = sourceFilePath.Split(Path.DirectorySeparatorChar).Last().Split('.').ToList();
                subPaths.Remove(subPaths.Last());

                string excelFileName = string.Join("_", subPaths) + ".xlsx";
                string destinationFilePath = Path.Combine(destinationFolder, excelFileName);
                string json = File.ReadAllText(sourceFilePath);
                // Property names must match the JSON keys exactly because the default serializer
                // options are case-sensitive; a JSON literal null yields null, which is checked
                // below.
                List<Record> records = JsonSerializer.Deserialize<List<Record>>(json);

                using (var workbook = new XLWorkbook())
                {
                    var worksheet = workbook.Worksheets.Add("Sheet1");
                    worksheet.ColumnWidth = 40;
                    worksheet.RowHeight = 25;
                    worksheet.Rows(1, 2).Style.Font.Bold = true;
                    worksheet.Row(1).Style.Fill.BackgroundColor = XLColor.Blue;
                    worksheet.Row(2).Style.Fill.BackgroundColor = XLColor.Red;
                    worksheet.Rows(1, 2).Style.Font.FontColor = XLColor.White;
                    worksheet.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;

                    #region Headers
                    // Columns F–K of row 1 become a single "Attachments" heading, and row 2 holds
                    // their sub-headings.
                    worksheet.Range("F1:K1").Merge();
                    worksheet.Cell(1, 1).Value = "cus_Region";
                    // Each record column spans both header rows, so its title stays centred beside
                    // the two-level attachment heading.
                    worksheet.Range("A1:A2").Merge();
                    worksheet.Cell(1, 2).Value = "StatusString";
                    worksheet.Range("B1:B2").Merge();
                    worksheet.Cell(1, 3).Value = "InitialUniqueName";
                    worksheet.Range("C1:C2").Merge();
                    worksheet.Cell(1, 4).Value = "ApprovedDate";
                    worksheet.Range("D1:D2").Merge();
                    worksheet.Cell(1, 5).Value = "UniqueName";
                    worksheet.Range("E1:E2").Merge();
                    worksheet.Cell(1, 6).Value = "Attachments";
                    worksheet.Cell(2, 6).Value = "Extension";
                    worksheet.Cell(2, 7).Value = "ContentType";
                    worksheet.Cell(2, 8).Value = "uniqueAttachmentId";
                    worksheet.Cell(2, 9).Value = "Filename";
                    worksheet.Cell(2, 10).Value = "ContentLength";
                    worksheet.Cell(2, 11).Value = "id";
                    #endregion

                    if (records != null)
                    {
                        // Row 3 is left empty as a gap between the header and the data.
                        int sheetRow = 4;
                        foreach (Record record in records)
                        {
                            worksheet.Cell(sheetRow, 1).Value = record.cus_Region;
                            worksheet.Cell(sheetRow, 2).Value = record.StatusString;
                            worksheet.Cell(sheetRow, 3).Value = record.InitialUniqueName;
                            worksheet.Cell(sheetRow, 4).Value = record.ApprovedDate;
                            worksheet.Cell(sheetRow, 5).Value = record.UniqueName;

                            // j counts the rows this record uses; each attachment fills its own
                            // row, starting on the record's row.
                            int j = 0;
                            if (record.Attachments != null)
                            {
                                foreach (Attachment attachment in record.Attachments)
                                {
                                    worksheet.Cell(sheetRow + j, 6).Value = attachment.Extension;
                                    worksheet.Cell(sheetRow + j, 7).Value = attachment.ContentType;
                                    worksheet.Cell(sheetRow + j, 8).Value = attachment.uniqueAttachmentId;
                                    worksheet.Cell(sheetRow + j, 9).Value = attachment.Filename;
                                    worksheet.Cell(sheetRow + j, 10).Value = attachment.ContentLength;
                                    worksheet.Cell(sheetRow + j, 11).Value = attachment.id;
                                    ++j;
                                }
                            }
                            else
                            {
                                // A null list still uses one row, so the record keeps the usual
                                // blank line after it.
                                ++j;
                            }

                            // Leaves one blank row after each record: a record at row 4 with two
                            // attachments uses rows 4–5, and the next record starts at 7. An empty
                            // list leaves j at 0, so no gap follows.
                            sheetRow += j + 1;
                        }
                    }

                    workbook.SaveAs(destinationFilePath);
                }

                Console.WriteLine("The excel file is generated successfully.");
            }
            catch (Exception ex)
            {
                // A missing setting or unreadable JSON also ends here, and no workbook is saved.
                Console.WriteLine(ex);
            }

            // Keeps the console window open after both the success and the error message.
            Console.ReadKey();
        }
    }
}

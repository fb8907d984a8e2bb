using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using NLog;
using BelviTor.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;


namespace BelviTor.Backend
{
    /// <summary>
    /// Loads the bundled spreadsheet once into a static table: first row holds language names as
    /// columns, column 0 holds symbol names.
    /// </summary>
    public class HandleLanguage
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
         private static DataTable dt;
         
        internal HandleLanguage()
        {
            logger.Trace("Reading Language Resources");
            ReadExcel();
        }
        /// <summary>
        /// Returns null when the symbol or language is missing. Column 0 holds the symbols, so it
        /// is never returned as a language.
        /// </summary>
        internal string getSymbolText(string Symbol, string Language)
        {
            int rID = -1, cID = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i][0].ToString().Trim() == Symbol)
                {
                    rID = i;
                    break;
                }

            }
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                if (dt.Columns[i].ToString().Trim() == Language)
                {
                    cID = i;
                    break;
                }
            }

            // A row index of -1 means "not found"; the first data row is row 0.
            if (rID >= 0 && cID > 0)
            {
                logger.Trace("Returned SymbolText for " + Symbol + " = " + dt.Rows[rID][cID].ToString());
                return dt.Rows[rID][cID].ToString();

            }
            
            logger.Trace("Returned SymbolText for " + Symbol + " = "); 

            return null;
        }


        /// <summary>
        /// Read the language resource file from Properties->Resource.resx
        /// </summary>
        private void ReadExcel()
        {
            MemoryStream stream = new MemoryStream(Resources.LangXL);
             dt = new DataTable();

            using (var spreadSheetDocument = SpreadsheetDocument.Open(stream, false))
            {
                // Only the first sheet is read.
                Sheet sheet = spreadSheetDocument.WorkbookPart.Workbook.Sheets.GetFirstChild<Sheet>();
                string relationshipId = sheet.Id.Value;
                WorksheetPart worksheetPart = spreadSheetDocument.WorkbookPart.GetPartById(relationshipId) as WorksheetPart;
                Worksheet workSheet = worksheetPart.Worksheet;
                var sheetData = workSheet.GetFirstChild<SheetData>();
                IEnumerable<Row> rows = sheetData.Descendants<Row>();
                int count = 0;
                foreach (Row row in rows)
                {
                    count++;
                    // The first row becomes the column headers.
                    if (count == 1)
                        foreach (Cell cell in row.Descendants<Cell>())
                        {
                            string colname = GetCellValue(spreadSheetDocument, cell);
                            while (dt.Columns.Count < ColumnIndex(cell, dt.Columns.Count))
                                dt.Columns.Add();
                            dt.Columns.Add(colname);
                        }
                    else
                    {
                        dt.Rows.Add();
                        int i = 0;
                        // Empty cells may be left out of the file, so each cell is placed by its
                        // cell reference.
                        foreach (Cell cell in row.Descendants<Cell>())
                        {
                            i = ColumnIndex(cell, i);
                            dt.Rows[dt.Rows.Count - 1][i] = GetCellValue(spreadSheetDocument, cell);
                            i++;
                        }
                    }                  

                }
            }
        }
        private static string GetCellValue(SpreadsheetDocument doc, Cell cell)
        {
            // An empty cell kept in the file has no CellValue.
            var value = cell.CellValue?.InnerText ?? "";
            if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString)
            {
                // Shared-string cells store an index into the shared string table instead of the
                // text.
                return doc.WorkbookPart.SharedStringTablePart.SharedStringTable.ChildElements[Int32.Parse(value)].InnerText;
            }
            else
            {
                return value;
            }
        }
        /// <summary>
        /// The cell's column from its reference (B2 is column 1); a cell without a reference
        /// takes the given next column.
        /// </summary>
        private static int ColumnIndex(Cell cell, int next)
        {
            if (cell.CellReference == null)
                return next;
            int index = 0;
            foreach (char letter in cell.CellReference.Value.TakeWhile(char.IsLetter))
                index = index * 26 + letter - 'A' + 1;
            return index - 1;
        }



    }
}

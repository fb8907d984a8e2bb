/*
 * Checks the dialog's language. The window is German by default and English with the language
 * switch. Symbol texts are looked up by language, and the bundled spreadsheet must still map cells
 * to the right columns when cells are missing or kept empty.
 */
using Avalonia.Headless.XUnit;
using BelviTor.Backend;
using BelviTor.Properties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace BelviTor.Tests
{
    public class LanguageTests
    {
        [AvaloniaFact]
        public void DialogIsGermanByDefaultAndEnglishWithTheLanguageSwitch()
        {
            using (var dialog = new Dialog())
            {
                dialog.Open(dialog.Switches());
                Assert.Contains("Registrierung", dialog.Texts());
            }
            using (var dialog = new Dialog())
            {
                // With -LG=English no German text may remain in the window.
                dialog.Open(dialog.Switches("-LG=English"));
                Assert.Contains("Use the demo version", dialog.Texts());
                Assert.DoesNotContain("Registrierung", dialog.Texts());
            }
        }

        [Fact]
        public void SymbolTextIsLookedUpByLanguageFromTheFirstDataRowOn()
        {
            var language = new HandleLanguage();

            Assert.Equal("Verbindung zum Lizenzserver", language.getSymbolText("ContactingserverText", "Deutsch"));
            Assert.Equal("Registration", language.getSymbolText("RegistrationViewTitle", "English"));
            // Null for an unknown symbol, and for Symbol taken as a language: as the test name
            // says, lookups start at the first data row, below the headings.
            Assert.Null(language.getSymbolText("NoSuchSymbol", "English"));
            Assert.Null(language.getSymbolText("RegistrationViewTitle", "Symbol"));
        }

        [Fact]
        public void EachCellIsReadIntoItsOwnColumnWhenEmptyCellsAreLeftOutOrKept()
        {
            // The bundled sheet with the symbol heading and the first row's German text left out
            // of the file, and the second row's English text kept as an empty cell.
            var sheet = new MemoryStream();
            // The sheet is copied into a writable stream because SpreadsheetDocument opened with
            // editing saves its changes back to that stream when disposed.
            sheet.Write(Resources.LangXL);
            using (var document = SpreadsheetDocument.Open(sheet, true))
            {
                var cells = document.WorkbookPart.WorksheetParts.First().Worksheet.Descendants<Cell>().ToList();
                // A1 and B2 are removed from the file, leaving gaps in their rows, while C3 stays
                // as a cell with no type and no value. Each remaining cell must still be read
                // under its own column.
                cells.First(c => c.CellReference.Value == "A1").Remove();
                cells.First(c => c.CellReference.Value == "B2").Remove();
                Cell kept = cells.First(c => c.CellReference.Value == "C3");
                kept.DataType = null;
                kept.CellValue = null;
            }
            // Reflection replaces the private static ResourceManager behind the generated
            // Resources class, so reading Resources.LangXL returns the edited bytes to the next
            // HandleLanguage.
            FieldInfo resources = typeof(Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);
            resources.SetValue(null, new SheetResources(sheet.ToArray()));
            try
            {
                var language = new HandleLanguage();

                // The missing B2 reads as an empty string, yet the English text in the same row
                // stays in its column.
                Assert.Equal("", language.getSymbolText("ContactingserverText", "Deutsch"));
                Assert.Equal("Contacting the licence server", language.getSymbolText("ContactingserverText", "English"));
                Assert.StartsWith("Möchten Sie", language.getSymbolText("DemoViewChooseMessage", "Deutsch"));
                Assert.Equal("", language.getSymbolText("DemoViewChooseMessage", "English"));
            }
            finally
            {
                // Clearing the field makes the generated class create a fresh ResourceManager on
                // next use, and HandleLanguage is then built again with the bundled sheet in
                // place.
                resources.SetValue(null, null);
                new HandleLanguage();
            }
        }

        /// <summary>
        /// Answers every lookup, whatever the name or culture, with the given bytes.
        /// </summary>
        private sealed class SheetResources : ResourceManager
        {
            private readonly byte[] bytes;
            internal SheetResources(byte[] bytes) { this.bytes = bytes; }
            public override object GetObject(string name, CultureInfo culture) => bytes;
        }
    }
}

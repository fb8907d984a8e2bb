using Avalonia.Headless.XUnit;
using BelviTor.Backend;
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
            Assert.Null(language.getSymbolText("NoSuchSymbol", "English"));
            Assert.Null(language.getSymbolText("RegistrationViewTitle", "Symbol"));
        }
    }
}

/*
 * Emits a Swedish satellite resource assembly and a Locale folder beside the test program.
 * LanguageSettingsViewModel must then list exactly that culture. Choosing it must switch the
 * toolbar's Language and the strings CommonControls.Resources returns. The finally block restores
 * the language, the UI culture and the folders.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Jalnetro.AppBar.Wpf.Settings.ViewModels;
using Xunit;

namespace Jalnetro.Tests
{
    public class LanguageSettingsTests
    {
        [Fact]
        public void ALanguagePackBesideTheProgramIsListedChosenAndRead()
        {
            // A Swedish language pack: the satellite of the Resources assembly and the Locale folder.
            var satelliteFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sv-SE");
            var localeFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Locale", "sv-SE");
            Directory.CreateDirectory(localeFolder);
            Directory.CreateDirectory(satelliteFolder);
            // Named Resources and saved as Resources.resources.dll in the sv-SE folder, the file
            // name and place .NET's resource lookup uses for the sv-SE satellite of an assembly
            // called Resources.
            var satellite = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Resources") { CultureInfo = new CultureInfo("sv-SE"), Version = new Version(1, 0, 0, 0) }, AssemblyBuilderAccess.Save, satelliteFolder);
            // The resource name is the base name CommonControls.Resources plus the culture, which
            // a ResourceManager with that base name asks the satellite for.
            satellite.DefineDynamicModule("Resources.resources.dll", "Resources.resources.dll").DefineResource("CommonControls.Resources.sv-SE.resources", string.Empty).AddResource("ToolbarTitle", "Verktygsfältet");
            satellite.Save("Resources.resources.dll");
            var uiCulture = CultureInfo.CurrentUICulture;
            var appBar = ApplicationSettings.Instance.AppBar;
            // Starting from en-GB makes the later check that Language became sv-SE prove the
            // choice changed it.
            appBar.Language = "en-GB";
            try
            {
                var viewModel = new LanguageSettingsViewModel(appBar, CommonControls.Resources.Instance);
                // The test platform's culture folders hold no Resources satellite and are not listed.
                Assert.Equal(new[] { "sv-SE" }, viewModel.Languages.Select(l => l.Name));

                viewModel.CurrentLanguage = viewModel.Languages[0];
                Assert.Equal("sv-SE", appBar.Language);
                Assert.Equal("Verktygsfältet", CommonControls.Resources.Instance.GetLocalizedValue("ToolbarTitle"));
            }
            finally
            {
                appBar.Language = "en-GB";
                CommonControls.Resources.Instance.SetCulture(uiCulture);
                Directory.Delete(satelliteFolder, true);
                Directory.Delete(localeFolder);
            }
        }
    }
}

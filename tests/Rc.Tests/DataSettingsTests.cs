/*
 * Loads RcData's settings by reflection and checks that every one reads a value, and that each
 * setting with a partner named by adding Default starts equal to it, compared as text so the two
 * values' types need not match.
 */
using System.Configuration;
using Xunit;

namespace Rc.Tests
{
    /// <summary>
    /// RcData's code needs WPF everywhere but in its settings; a first run must read no null there.
    /// </summary>
    public class DataSettingsTests
    {
        [Fact]
        public void EverySettingHasAValueAndUserSettingsStartFromTheirDefaults()
        {
            ApplicationSettingsBase settings = (ApplicationSettingsBase)System.Reflection.Assembly.Load("RcData")
                .GetType("RcData.Properties.Settings").GetProperty("Default").GetValue(null);

            foreach (SettingsProperty property in settings.Properties)
            {
                Assert.NotNull(settings[property.Name]);
                if (settings.Properties[property.Name + "Default"] != null)
                {
                    Assert.Equal(settings[property.Name + "Default"].ToString(), settings[property.Name].ToString());
                }
            }
            // QuickFindPath's partner is QSPathDefault, which the suffix rule misses, so it is
            // checked by name.
            Assert.Equal("", settings["QuickFindPath"]);
            Assert.Equal(settings["QSPathDefault"], settings["QuickFindPath"]);
        }
    }
}

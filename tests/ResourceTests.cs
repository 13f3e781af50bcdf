/*
 * Checks the localized resources: German strings are chosen for "de" and the {OEM} placeholder is
 * replaced by the given name. Size strings switch from KB to MB at 1024, and every English key has
 * a German counterpart with the same numbered placeholders. The main window shows these texts.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace CheckDbUpdate.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void GermanKeyIsUsedAndOemReplaced()
        {
            MultiLanguageResourceManager german = new MultiLanguageResourceManager("de", "Acme");
            Assert.Equal("Abbrechen", german.GetString("ButtonCancel"));
            // A null language falls back to the English strings.
            Assert.Equal("Cancel", new MultiLanguageResourceManager(null, "Acme").GetString("ButtonCancel"));
            Assert.Contains("Acme", german.GetString("DialogTitle"));
            Assert.DoesNotContain("{OEM}", german.GetString("DialogTitle"));
        }

        [Fact]
        public void SizeStringIsKilobytesBelow1024AndMegabytesFrom1024()
        {
            MultiLanguageResourceManager resMgr = new MultiLanguageResourceManager(null, "Acme");
            // The argument is in KB: 1023 stays KB, and 1536 becomes 1536 / 1024 = 1.5 MB.
            Assert.Equal(resMgr.GetString("SizeKB", 1023L), resMgr.GetSizeString(1023));
            Assert.Equal(resMgr.GetString("SizeMB", 1.5f), resMgr.GetSizeString(1536));
        }

        [Fact]
        public void EveryKeyExistsInBothLanguagesWithTheSamePlaceholders()
        {
            // English keys are the string properties of the generated resources class without the
            // _de suffix; each German text is the same key plus _de.
            var keys = typeof(Properties.Resources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(p => p.PropertyType == typeof(string) && !p.Name.EndsWith("_de")).Select(p => p.Name).ToList();
            // Fixes the count, so that a key added without this test seeing it fails here.
            Assert.Equal(32, keys.Count);
            foreach (string key in keys)
            {
                string english = Properties.Resources.ResourceManager.GetString(key);
                string german = Properties.Resources.ResourceManager.GetString(key + "_de");
                Assert.False(string.IsNullOrEmpty(english) || string.IsNullOrEmpty(german), key);
                Assert.Equal(Placeholders(english), Placeholders(german));
            }
        }

        /// <summary>
        /// Collects placeholder indices such as "{0" and "{1" once each, sorted; "{OEM}" and format
        /// parts after the digits are ignored, so "{1} of {0:N} {0}" gives "{0,{1".
        /// </summary>
        private static string Placeholders(string text)
        {
            return string.Join(",", Regex.Matches(text, @"\{\d+").Cast<Match>().Select(m => m.Value).Distinct().OrderBy(v => v));
        }

        [Fact]
        public void MainWindowHasGermanTextsNamingTheOem()
        {
            using (FormMain form = new FormMain("de", "Acme"))
            {
                Assert.Contains("Acme", form.Text);
                Assert.Equal("Abbrechen", CheckTests.Field<Button>(form, "buttonCancelDlg").Text);
            }
        }
    }
}

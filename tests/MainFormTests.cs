using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CSPro_Version_Shifter;
using Xunit;

// ProgramFiles is one setting for the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CSProVersionShifter.Tests
{
    public class MainFormTests
    {
        private static string NewFolder(params string[] subfolders)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            foreach (string subfolder in subfolders)
                Directory.CreateDirectory(Path.Combine(folder, subfolder));

            return Directory.CreateDirectory(folder).FullName;
        }

        private static T Field<T>(MainForm form, string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        [Fact]
        public void StartListsInstallsNewestFirstThenTheFixedVersions()
        {
            Environment.SetEnvironmentVariable("ProgramFiles", NewFolder("CSPro 7.7", "CSPro 8.0", "CSPro Mobile 8.0"));

            using (MainForm form = new MainForm())
            {
                Assert.Equal(new[] { "CSPro 8.0", "CSPro 7.7" }, Field<ComboBox>(form, "comboBoxFAS_DV").Items.Cast<string>());

                string[] targets = Field<ListBox>(form, "listBoxFVNS_DV").Items.Cast<string>().ToArray();
                Assert.Equal(new[] { "CSPro 8.0", "CSPro 7.7", "CSPro 7.3" }, targets.Take(3));
                Assert.Equal("CSPro 2.0", targets.Last());
            }
        }
    }
}

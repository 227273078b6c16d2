/*
 * Drives MainForm's handlers against temporary folders and the registry, checking the list of
 * installs, the registry writes that switch the active version, the file list built from dropped
 * paths, and the version and encoding rewrite of those files. Each test points ProgramFiles at a
 * fresh temporary folder, builds installs or a small project there, shows a form, then calls
 * private handlers by reflection through Handle, which records and closes every message box a
 * handler raises. Results are read back from private controls with Field and Column, from files on
 * disk and from registry values. One test instead starts the program as a child process under
 * mono.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CSPro_Version_Shifter;
using Microsoft.Win32;
using Xunit;

// ProgramFiles and the registry are shared by the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CSProVersionShifter.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// Registry key written by a version change; the tests read back its Path and default
        /// values.
        /// </summary>
        private const string AppPathsKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CSPro.exe";
        /// <summary>
        /// NewInstall writes an empty file for each name; with CSEntry.exe removed, a version
        /// change stops with a message naming that file.
        /// </summary>
        private static readonly string[] RequiredExecutables = { "CSPro", "CSEntry", "CSBatch", "CSTab", "TblView", "TRSWin", "CSSort", "CSFreq", "CSDiff", "CSExport", "runpff", "cspack" };

        // A test that needs installs points ProgramFiles at its own folder.
        public MainFormTests()
        {
            // Each test starts with an empty ProgramFiles, so the form lists no installs unless
            // the test creates some.
            Environment.SetEnvironmentVariable("ProgramFiles", NewFolder());
        }

        private static string NewFolder(params string[] subfolders)
        {
            // A GUID name keeps every call's folder distinct inside the shared temp directory.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            foreach (string subfolder in subfolders)
                Directory.CreateDirectory(Path.Combine(folder, subfolder));

            // This also covers a call with no subfolders, where the loop created nothing; on an
            // existing folder CreateDirectory just returns its info.
            return Directory.CreateDirectory(folder).FullName;
        }

        /// <summary>
        /// Points ProgramFiles at a new folder holding a "CSPro 7.7" install and returns that install's folder.
        /// </summary>
        private static string NewInstall()
        {
            string programFiles = NewFolder("CSPro 7.7");
            Environment.SetEnvironmentVariable("ProgramFiles", programFiles);

            foreach (string executable in RequiredExecutables)
                File.WriteAllText(Path.Combine(programFiles, "CSPro 7.7", executable + ".exe"), "");

            return Path.Combine(programFiles, "CSPro 7.7");
        }

        /// <summary>
        /// The files named by app/census.ent lie one folder up from it, so that only the .ent and
        /// notes.txt are in the folder that is dropped.
        /// </summary>
        private static string NewProject()
        {
            string root = NewFolder("app");
            // lookup.dcf is the only file already at CSPro 4.1, and its last write time is pinned
            // below so a 4.1 conversion writes a known time into the .ent.
            File.WriteAllText(Path.Combine(root, "lookup.dcf"), "Version=CSPro 4.1\r\n");
            // UTF8Encoding(true) writes a byte order mark, which the form reports as UTF-8; the
            // other files, written without one, show as ANSI.
            File.WriteAllText(Path.Combine(root, "census.dcf"), "Version=CSPro 7.7\r\n", new UTF8Encoding(true));
            File.WriteAllText(Path.Combine(root, "census.fmf"), "Version=CSPro 6.3\r\nFile=.\\census.dcf\r\n");
            // census.app has no Version line, so its version cell stays empty and no conversion
            // counts it as changed.
            File.WriteAllText(Path.Combine(root, "census.app"), "PROC GLOBAL\r\n");
            // The .ent names files through a plain File line, a File line with a time before the
            // path, an Application line and a Dict-Type line with more fields after the path;
            // census.dat is never created and never listed, and census.dcf is also named by
            // census.fmf.
            File.WriteAllText(Path.Combine(root, "app", "census.ent"), "Version=CSPro 7.7\r\nFile=..\\lookup.dcf\r\nFile=1/2/2020 3:04:05 PM,..\\census.fmf\r\n" +
                                                                       "Application=..\\census.app\r\nDict-Type=..\\census.dcf,External,..\\census.dat\r\n");
            File.WriteAllText(Path.Combine(root, "app", "notes.txt"), "not a CSPro file\r\n");
            File.SetLastWriteTime(Path.Combine(root, "lookup.dcf"), new DateTime(2019, 3, 5, 14, 7, 9));
            return root;
        }

        /// <summary>
        /// Creates and shows the window, as Program.Main does.
        /// </summary>
        private static MainForm NewForm()
        {
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        private static T Field<T>(MainForm form, string name)
        {
            // Reads a private instance field by name; a wrong name makes GetField return null and
            // the call throw.
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// Calls one of the form's handlers and returns the text of each message box it showed,
        /// closing each box from a timer as a user's click would.
        /// </summary>
        private static List<string> Handle(MainForm form, string handler, EventArgs args)
        {
            List<string> messages = new List<string>();
            List<Form> boxes = new List<Form>();

            // A Forms timer ticks on the UI thread, and a modal message box runs its own message
            // loop, so the ticks still fire while the handler waits inside it.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Any open form other than the main window counts as a box; the boxes list
                    // keeps one box from being recorded twice.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(open => !(open is MainForm) && !boxes.Contains(open)).ToArray())
                    {
                        boxes.Add(box);
                        // The text comes from the box's private msgbox_text field and is read
                        // before closing, so messages keep the order the boxes appeared in.
                        messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                // Invoke returns only after the handler ends, and the handler cannot go past a box
                // until it closes, so every box is recorded before the timer is disposed.
                typeof(MainForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, args });
            }

            return messages;
        }

        private static void Drop(MainForm form, string pathname)
        {
            // Builds the event a file drop would raise, with the one path in the FileDrop format.
            Handle(form, "listViewFiles_DragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { pathname }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        }

        private static string[] Column(MainForm form, int column)
        {
            // Returns one cell per row for the given column, in the list's current order.
            return Field<ListView>(form, "listViewFiles").Items.Cast<ListViewItem>().Select(item => item.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void StartListsInstallsNewestFirstThenTheFixedVersions()
        {
            // CSPro Mobile 8.0 is a folder that the install list has to leave out.
            Environment.SetEnvironmentVariable("ProgramFiles", NewFolder("CSPro 7.7", "CSPro 8.0", "CSPro Mobile 8.0"));

            using (MainForm form = NewForm())
            {
                Assert.Equal(new[] { "CSPro 8.0", "CSPro 7.7" }, Field<ComboBox>(form, "comboBoxFAS_DV").Items.Cast<string>());

                string[] targets = Field<ListBox>(form, "listBoxFVNS_DV").Items.Cast<string>().ToArray();
                // The targets begin with the two installs, newest first; CSPro 7.3 follows them
                // and CSPro 2.0 ends the list.
                Assert.Equal(new[] { "CSPro 8.0", "CSPro 7.7", "CSPro 7.3" }, targets.Take(3));
                Assert.Equal("CSPro 2.0", targets.Last());
            }
        }

        [Fact]
        public void ChangeVersionPointsAppPathsAndHandlersAtTheInstall()
        {
            string install = NewInstall();

            using (MainForm form = NewForm())
            {
                Field<ComboBox>(form, "comboBoxFAS_DV").SelectedItem = "CSPro 7.7";

                Assert.Equal(new[] { "CSPro 7.7 is now the active version on this computer." }, Handle(form, "buttonFAS_Click", EventArgs.Empty));
                Assert.Equal(install, Registry.GetValue(AppPathsKey, "Path", null));
                Assert.Equal(Path.Combine(install, "CSPro.exe"), Registry.GetValue(AppPathsKey, "", null));
                // The open command joins the install path and CSPro.exe with a forward slash,
                // unlike the App Paths default value, which is built with Path.Combine.
                Assert.Equal("\"" + install + "/CSPro.exe\" \"%1\"", Registry.GetValue(@"HKEY_CLASSES_ROOT\CSProDataEntryApp.Document\shell\Open\command", "", null));
                Assert.Equal("CSPro 7.7", Field<Label>(form, "labelFAS_CV").Text);
            }
        }

        [Fact]
        public void ChangeVersionWithoutAPickOrWithAMissingExecutableWritesNothing()
        {
            string install = NewInstall();
            File.Delete(Path.Combine(install, "CSEntry.exe"));
            // Read before the form exists, so the last check shows that the failed change left
            // Path as it was.
            object before = Registry.GetValue(AppPathsKey, "Path", null);

            using (MainForm form = NewForm())
            {
                Assert.Equal(new[] { "Select a version!" }, Handle(form, "buttonFAS_Click", EventArgs.Empty));

                Field<ComboBox>(form, "comboBoxFAS_DV").SelectedItem = "CSPro 7.7";
                // The message for a missing executable is expected to end with that file's name.
                Assert.EndsWith("CSEntry.exe", Handle(form, "buttonFAS_Click", EventArgs.Empty).Single());
                Assert.Equal(before, Registry.GetValue(AppPathsKey, "Path", null));
            }
        }

        [Fact]
        public void VersionArgumentAppliesTheChangeAndCloses()
        {
            string install = NewInstall();
            // An empty folder that becomes the child's registry store through MONO_REGISTRY_PATH.
            string registry = NewFolder();
            // CodeBase, not Location: xunit runs a shadow copy that lacks the program's .config. Mono
            // lowercases the names in EnvironmentVariables, so Environment is the one to set.
            ProcessStartInfo startInfo = new ProcessStartInfo("mono", string.Format("\"{0}\" /version \"{1}\" \"CSPro 7.7\"", new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath, install)) { UseShellExecute = false };
            startInfo.Environment["MONO_REGISTRY_PATH"] = registry;
            // Mono keeps each key as a folder path in lowercase, with its values in values.xml;
            // the file's appearance shows that the write has happened.
            string appPaths = Path.Combine(registry, "LocalMachine", "software", "microsoft", "windows", "currentversion", "app paths", "cspro.exe", "values.xml");

            using (Process child = Process.Start(startInfo))
            {
                // Mono saves the keys within seconds, by when the message box is up.
                for (int i = 0; i < 60 && !child.HasExited; i++)
                {
                    // At most 60 polls of 500 ms, about 30 seconds, before the exit check.
                    Thread.Sleep(500);

                    // xdotool presses Return in place of the click that closes the message box; it
                    // may be sent again while the child is still exiting.
                    if (File.Exists(appPaths))
                        Process.Start(new ProcessStartInfo("xdotool", "key Return") { UseShellExecute = false }).WaitForExit();
                }

                Assert.True(child.HasExited);
            }

            // values.xml stores the default value between tags, hence the angle brackets around
            // the expected path.
            Assert.Contains(">" + Path.Combine(install, "CSPro.exe") + "<", File.ReadAllText(appPaths));
        }

        [Fact]
        public void DropAddsAssociatedFilesFirstWithVersionAndEncoding()
        {
            string root = NewProject();

            using (MainForm form = NewForm())
            {
                Drop(form, Path.Combine(root, "app"));

                Assert.Equal(new[] { "lookup.dcf", "census.dcf", "census.fmf", "census.app", "app/census.ent" }.Select(name => Path.Combine(root, name)), Column(form, 0));
                Assert.Equal(new[] { "CSPro 4.1", "CSPro 7.7", "CSPro 6.3", "", "CSPro 7.7" }, Column(form, 1));
                Assert.Equal(new[] { "ANSI", "UTF-8", "ANSI", "ANSI", "ANSI" }, Column(form, 2));
            }
        }

        [Fact]
        public void DropWithoutAssociatedFilesTakesTheFileOnlyAndOnce()
        {
            string ent = Path.Combine(NewProject(), "app", "census.ent");

            using (MainForm form = NewForm())
            {
                // Unchecked, a drop takes only the dropped path, without reading the files it
                // names.
                Field<CheckBox>(form, "checkBoxAssociatedFiles").Checked = false;
                Drop(form, ent);
                // Dropping the same path a second time adds no row.
                Drop(form, ent);

                Assert.Equal(new[] { ent }, Column(form, 0));
            }
        }

        [Fact]
        public void ChangeVersionNumberRewritesVersionEncodingAndFileDates()
        {
            string root = NewProject();

            using (MainForm form = NewForm())
            {
                Drop(form, Path.Combine(root, "app"));
                Field<ListBox>(form, "listBoxFVNS_DV").SelectedItem = "CSPro 4.1";

                // lookup.dcf is already at 4.1 and census.app has no version, which leaves three
                // files to rewrite.
                Assert.Equal(new[] { "3 files changed. 2 files not changed." }, Handle(form, "buttonCVN_Click", EventArgs.Empty));
                // The File line for lookup.dcf gains that file's last write time, as set in
                // NewProject, before its path.
                Assert.Equal(new[] { "Version=CSPro 4.1", "File=3/5/2019 2:07:09 PM,..\\lookup.dcf" }, File.ReadAllLines(Path.Combine(root, "app", "census.ent")).Take(2));
                // The first 17 bytes are the version line in ASCII, so census.dcf no longer starts
                // with a byte order mark.
                Assert.Equal(Encoding.ASCII.GetBytes("Version=CSPro 4.1"), File.ReadAllBytes(Path.Combine(root, "census.dcf")).Take(17));
                Assert.Equal(new[] { "CSPro 4.1", "CSPro 4.1", "CSPro 4.1", "", "CSPro 4.1" }, Column(form, 1));
                Assert.Equal(Enumerable.Repeat("ANSI", 5), Column(form, 2));
            }
        }

        [Fact]
        public void ChangeVersionNumberRules()
        {
            string root = NewProject();
            string ent = Path.Combine(root, "app", "census.ent");

            using (MainForm form = NewForm())
            {
                // Checks run in this order: a target first, then at least one file.
                Assert.Equal(new[] { "Select a version!" }, Handle(form, "buttonCVN_Click", EventArgs.Empty));

                Field<ListBox>(form, "listBoxFVNS_DV").SelectedItem = "CSPro 5.0";
                Assert.Equal(new[] { "Add some files to convert!" }, Handle(form, "buttonCVN_Click", EventArgs.Empty));

                Drop(form, Path.Combine(root, "app"));
                // At 5.0 only census.app lacks a version, so four files change.
                Assert.Equal(new[] { "4 files changed. 1 file not changed." }, Handle(form, "buttonCVN_Click", EventArgs.Empty));
                // The rewritten .ent starts with these three bytes, and the encoding column turns
                // UTF-8 for every file except census.app.
                Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, File.ReadAllBytes(ent).Take(3));
                // A File line that already carries a time stays as written.
                Assert.Equal("File=1/2/2020 3:04:05 PM,..\\census.fmf", File.ReadAllLines(ent)[2]);
                Assert.Equal(new[] { "UTF-8", "UTF-8", "UTF-8", "ANSI", "UTF-8" }, Column(form, 2));

                // A second run finds every file at the target and changes none.
                Assert.Equal(new[] { "5 files not changed." }, Handle(form, "buttonCVN_Click", EventArgs.Empty));
            }
        }

        [Fact]
        public void DeleteRemovesSelectedRowsAndClearFilesEmptiesTheList()
        {
            string root = NewProject();

            using (MainForm form = NewForm())
            {
                Drop(form, Path.Combine(root, "app"));
                string[] files = Column(form, 0);
                ListView listView = Field<ListView>(form, "listViewFiles");
                // Rows one and three are census.dcf and census.app in the drop order.
                listView.Items[1].Selected = true;
                listView.Items[3].Selected = true;

                Handle(form, "listViewFiles_KeyUp", new KeyEventArgs(Keys.Delete));
                Assert.Equal(new[] { files[0], files[2], files[4] }, Column(form, 0));

                Handle(form, "buttonClearFiles_Click", EventArgs.Empty);
                Assert.Empty(listView.Items);
            }
        }

        [Fact]
        public void HeaderClickSortsAndASecondClickReverses()
        {
            string root = NewProject();

            using (MainForm form = NewForm())
            {
                Drop(form, Path.Combine(root, "app"));
                // census.app's empty version sorts before any text.
                string[] ascending = { "", "CSPro 4.1", "CSPro 6.3", "CSPro 7.7", "CSPro 7.7" };

                Handle(form, "listViewFiles_ColumnClick", new ColumnClickEventArgs(1));
                Assert.Equal(ascending, Column(form, 1));

                // A second click on the same column reverses the order.
                Handle(form, "listViewFiles_ColumnClick", new ColumnClickEventArgs(1));
                Assert.Equal(ascending.Reverse(), Column(form, 1));
            }
        }

        [Fact]
        public void NotesFollowTheCheckBoxAndTheTarget()
        {
            using (MainForm form = NewForm())
            {
                Field<CheckBox>(form, "checkBoxAssociatedFiles").Checked = false;
                Assert.False(Field<Label>(form, "labelParse").Enabled);

                // labelEncoding is disabled for a 5.0 target and enabled for a 4.1 target.
                Field<ListBox>(form, "listBoxFVNS_DV").SelectedItem = "CSPro 5.0";
                Assert.False(Field<Label>(form, "labelEncoding").Enabled);
                Field<ListBox>(form, "listBoxFVNS_DV").SelectedItem = "CSPro 4.1";
                Assert.True(Field<Label>(form, "labelEncoding").Enabled);
            }
        }
    }
}

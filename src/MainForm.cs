/*
 * Implements the window's two tasks: pointing the Windows registry's file associations at one
 * installed version folder, and rewriting dropped files' version line and text encoding for a
 * chosen target version. The constructor scans the Program Files folder and fills the combo box
 * and versionPathNames in step, so index i in one matches index i in the other. Dropped files and
 * folders go through AddFile, which filters by extension, can pull in files named inside some of
 * them, and records each file's version and encoding in the list view. buttonCVN_Click then reads
 * those columns to decide what DoConversion rewrites. Association changes run through
 * doVersionShift, either directly when the process is an administrator, or in an elevated copy of
 * this executable started with the /version argument, which MainForm_Shown handles before closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CSPro_Version_Shifter
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Files with these extensions carry no version line, so they only ever get an encoding
        /// change and their Version column stays empty.
        /// </summary>
        private string[] encodingExtensions = { "apc", "app", "log", "lst", "mgf", "not" };
        /// <summary>
        /// Files with these extensions are parsed for referenced files on drop, and their version
        /// line is also read and rewritten.
        /// </summary>
        private string[] loadAssociatedExtensions = { "bch", "ent", "fmf", "ord", "pff", "xtb", "xts" };
        /// <summary>
        /// Files with these extensions have their version line read and rewritten but are not
        /// parsed for referenced files.
        /// </summary>
        private string[] versionExtensions = { "anm", "cmp", "dcf", "exf", "map", "mdf", "qsf", "ssf", "sts", "tbw", "trs" };
        /// <summary>
        /// Flag placed in the first command-line argument of the elevated relaunch; buttonFAS_Click
        /// builds it and MainForm_Shown tests for it.
        /// </summary>
        private const string AdminVersionArgument = "/version";
        /// <summary>
        /// Full folder paths parallel to comboBoxFAS_DV's items: entry i is the folder for combo
        /// item i, so both are appended together and neither is reordered.
        /// </summary>
        private List<string> versionPathNames;
        /// <summary>
        /// Sorter attached to the list view; listViewFiles_ColumnClick changes its column and order
        /// before asking the list to sort.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter;

        public MainForm()
        {
            // The controls must exist before the code below fills the combo box and list box.
            this.InitializeComponent();

            this.versionPathNames = new List<string>();

            DirectoryInfo programFilesDirectory = new DirectoryInfo(Environment.GetEnvironmentVariable("ProgramFiles"));

            // Folders are sorted by full path and then reversed, so by that string order a folder
            // named "CSPro 7.7" is listed before one named "CSPro 7.3".
            foreach (DirectoryInfo programDirectory in programFilesDirectory.GetDirectories("CSPro*").OrderBy(item => item.FullName).Reverse())
            {
                // Folder names containing "mobile" in any letter case are left out of both lists.
                if (programDirectory.Name.IndexOf("mobile", StringComparison.CurrentCultureIgnoreCase) < 0)
                {
                    // Adding the display name and the full path in the same step keeps the two
                    // lists' indices matched, which buttonFAS_Click relies on.
                    comboBoxFAS_DV.Items.Add(programDirectory.Name);
                    versionPathNames.Add(programDirectory.FullName);
                }
            }

            // Installed names that sort after "CSPro 7.3" are offered as target versions ahead of
            // the fixed list; for example "CSPro 7.5" is added here, while "CSPro 7.3" is not
            // because the fixed list already holds it.
            foreach (string item in comboBoxFAS_DV.Items)
            {
                if (item.CompareTo("CSPro 7.3") > 0)
                    listBoxFVNS_DV.Items.Add(item);
            }

            // Fixed targets from newest to oldest; each gets the "CSPro " prefix so it compares
            // directly with the strings ReadFileVersion returns.
            foreach (string item in new string[] { "7.3", "7.2", "7.1", "7.0", "6.3", "6.2", "6.1", "6.0", "5.0", "4.1", "4.0",
                                                   "3.3", "3.2", "3.1", "3.0", "2.6", "2.5", "2.4", "2.3", "2.2", "2.1", "2.0" })
            {
                listBoxFVNS_DV.Items.Add("CSPro " + item);
            }

            // Shows the folder name the registry currently points to, or the placeholder when it
            // can't be found.
            this.labelFAS_CV.Text = GetCurrentVersionText();

            this.lvwColumnSorter = new ListViewColumnSorter();
            // Once set, every Sort() call and every item insertion orders rows with this sorter.
            this.listViewFiles.ListViewItemSorter = this.lvwColumnSorter;
        }

        /// <summary>
        /// Runs after the window appears, so an elevated relaunch can do its one job and exit.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            // if the version was changed by an administrator, run and close
            string[] arguments = Environment.GetCommandLineArgs();

            // Index 0 is this program's own path, so indices 1 to 3 are the flag, the folder and
            // the display name that buttonFAS_Click put there; fewer than four arguments means a
            // normal start.
            if (arguments.Length >= 2 && arguments[1].Equals(AdminVersionArgument) && arguments.Length >= 4)
            {
                string basePath = arguments[2];
                string versionText = arguments[3];

                if (this.doVersionShift(basePath))
                    MessageBox.Show(versionText + " is now the active version on this computer.");

                // Closes whether or not the shift worked; doVersionShift has already shown any
                // error, and the waiting parent re-reads the registry afterward.
                this.Close();
            }
        }

        /// <summary>
        /// Tries the App Paths key's "Path" value, then its default value (empty name), and returns
        /// the name of the folder holding the first one that is an existing file. For example, a
        /// default value of "C:\Program Files\CSPro 7.3\CSPro.exe" yields "CSPro 7.3". File.Exists
        /// is false for a folder, so a "Path" value that holds only a folder, as doVersionShift
        /// writes it, falls through to the default value.
        /// </summary>
        private string GetCurrentVersionText()
        {
            foreach (string name in new string[] { "Path", "" })
            {
                // GetValue returns the "" default when the value is absent and null when the key
                // is absent; File.Exists is false for both.
                string pathname = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CSPro.exe", name, "");

                if (File.Exists(pathname))
                    return Path.GetFileName(Path.GetDirectoryName(pathname));
            }

            return "<Unknown>";
        }

        private void listBoxFAS_CV_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// For each row, works out from the target version and the row's Version and Encoding
        /// columns whether the file needs rewriting, rewrites it, updates the row to match and
        /// reports the counts.
        /// </summary>
        private void buttonCVN_Click(object sender, EventArgs e)
        {
            if (this.listBoxFVNS_DV.SelectedIndex < 0)
            {
                MessageBox.Show("Select a version!");
                return;
            }

            if (this.listViewFiles.Items.Count == 0)
            {
                MessageBox.Show("Add some files to convert!");
                return;
            }

            string version = (string)this.listBoxFVNS_DV.SelectedItem;
            // These are plain string comparisons of the display names: "CSPro 4.0" and "CSPro 2.6"
            // compare at or below "CSPro 4.1", while "CSPro 5.0" compares above it.
            bool needAnsi = ( version.CompareTo("CSPro 4.1") <= 0 );                                    // 4.1 and before are ANSI
            bool needsFakeFileDates = ( version.CompareTo("CSPro 6.0") <= 0 );                          // 6.0 and before need phony file dates

            int countChanged = 0;
            int countNotChanged = 0;

            foreach (ListViewItem listViewItem in this.listViewFiles.Items)
            {
                // Empty for extensions without a version and for files where ReadFileVersion found
                // no version line.
                string existingVersion = listViewItem.SubItems[1].Text;

                bool fileConvert = ( existingVersion.Length > 0 );                                      // file parses version
                // A UTF-8 target never causes a rewrite on its own, but a file rewritten for
                // another reason is then written as UTF-8.
                bool needsEncodingConversion = needAnsi && !listViewItem.SubItems[2].Text.Equals("ANSI");
                bool needsNewVersion = fileConvert && !version.Equals(existingVersion, StringComparison.CurrentCultureIgnoreCase);
                // Dates are added only when a file at "CSPro 6.1" or later goes to 6.0 or earlier;
                // an empty Version compares below "CSPro 6.1", so unversioned files never get
                // them.
                bool needsNewFakeFileDates = needsFakeFileDates && ( existingVersion.CompareTo("CSPro 6.1") >= 0 );

                bool noConversion = !( needsEncodingConversion || needsNewVersion || needsNewFakeFileDates);

                if (!noConversion)
                {
                    // The row's text is the full path stored by AddFile.
                    DoConversion(listViewItem.Text, needAnsi, needsNewVersion, version, needsNewFakeFileDates);
                    countChanged++;

                    // Unversioned rows keep an empty Version column, so later runs still treat
                    // them as unversioned.
                    if (fileConvert)
                        listViewItem.SubItems[1].Text = version;

                    // Matches what DoConversion wrote: the default code page when needAnsi is set,
                    // UTF-8 otherwise.
                    listViewItem.SubItems[2].Text = needAnsi ? "ANSI" : "UTF-8";
                }

                else
                    countNotChanged++;
            }

            string result = string.Empty;

            // Produces text such as "3 files changed.", with the plural only above one.
            if (countChanged > 0)
                result = countChanged.ToString() + " file" + ( countChanged > 1 ? "s" : "" ) + " changed.";

            // A space joins the two parts when both are present, for example "3 files changed. 1
            // file not changed."; the empty-list check above means the message always has at least
            // one part.
            if (countNotChanged > 0)
                result = result + ( result.Length > 0 ? " " : "" ) + countNotChanged.ToString() + " file" + ( countNotChanged > 1 ? "s" : "" ) + " not changed.";

            MessageBox.Show(result);
        }

        private void buttonClearFiles_Click(object sender, EventArgs e)
        {
            this.listViewFiles.Items.Clear();
        }

        private void listViewFiles_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete removes every selected row; other keys are left alone.
            if (e.KeyCode == Keys.Delete)
            {
                // Selected indices come in ascending order, so removing from the last one backward
                // keeps the remaining indices pointing at the right rows.
                for (int i = this.listViewFiles.SelectedIndices.Count - 1; i >= 0; --i)
                {
                    this.listViewFiles.Items.RemoveAt(this.listViewFiles.SelectedIndices[i]);
                }

                e.Handled = true;
            }
        }

        private void listViewFiles_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get the copy cursor; any other data is refused, so DragDrop is not
            // raised for it.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void listViewFiles_DragDrop(object sender, DragEventArgs e)
        {
            // The file-drop data is an array of full paths, which may mix files and folders.
            string[] droppedItems = ((Array)e.Data.GetData(DataFormats.FileDrop)).Cast<String>().ToArray();
 
            foreach (string pathname in droppedItems)
            {
                // Folders are walked recursively; every other path goes to AddFile, which ignores
                // unsupported extensions.
                if (Directory.Exists(pathname))
                    this.AddDirectory(pathname);

                else
                    this.AddFile(pathname);
            }
        }

        /// <summary>
        /// Walks depth-first, adding each subfolder's files before this folder's own files.
        /// </summary>
        private void AddDirectory(string pathname)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(pathname);

            foreach (DirectoryInfo childDirectoryInfo in directoryInfo.GetDirectories())
            {
                this.AddDirectory(childDirectoryInfo.FullName);
            }

            foreach (FileInfo fileInfo in directoryInfo.GetFiles())
            {
                this.AddFile(fileInfo.FullName);
            }
        }

        /// <summary>
        /// Adds one supported file to the list, first adding any files it references when the
        /// checkbox is on, and skipping a path already listed.
        /// </summary>
        private void AddFile(string filename)
        {
            int dotIndex = filename.LastIndexOf('.');

            // A dot at or before the last backslash is part of a folder name, e.g. "C:\a.b\file"
            // has its dot at 4 and backslash at 6, so it is skipped; with neither character both
            // indices are -1 and it is skipped too.
            if (dotIndex <= filename.LastIndexOf('\\'))
                return;  // no extension

            // Extension without the dot, in its original case; the helper checks lowercase it.
            string extension = filename.Substring(dotIndex + 1);

            if (!this.IsValidExtension(extension))
                return;

            // Referenced files are added recursively before this file's row, so they appear above
            // the file that names them until the list is sorted.
            if (this.checkBoxAssociatedFiles.Checked && this.IsExtensionWithAssociatedFiles(extension))
            {
                foreach (string associatedFilename in this.LoadAssociatedFilenames(filename))
                {
                    this.AddFile(associatedFilename);
                }
            }

            // Duplicates are matched by exact, case-sensitive full-path text.
            foreach (ListViewItem item in this.listViewFiles.Items)
            {
                if (item.Text == filename)  // already added
                    return;
            }

            ListViewItem lvi = this.listViewFiles.Items.Add(filename);
            // Only versioned extensions get a Version value; the rest get an empty string, which
            // buttonCVN_Click reads as "no version".
            lvi.SubItems.Add(this.IsExtensionWithVersion(extension) ? this.ReadFileVersion(filename) : "");
            // A file without the byte-order mark is recorded as ANSI even if its bytes are valid
            // UTF-8.
            lvi.SubItems.Add(this.IsUTF8(filename) ? "UTF-8" : "ANSI");
        }

        /// <summary>
        /// True only when the first three bytes are the UTF-8 byte-order mark EF BB BF; files
        /// shorter than three bytes count as not UTF-8.
        /// </summary>
        private bool IsUTF8(string filename)
        {
            BinaryReader binaryReader = new BinaryReader(File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read));

            if (binaryReader.BaseStream.Length < 3)
            {
                binaryReader.Close();
                return false;
            }

            byte[] utf8Header = { 0xEF, 0xBB, 0xBF };
            byte[] fileHeader = new byte[3];

            binaryReader.Read(fileHeader, 0, 3);
            binaryReader.Close();

            return fileHeader.SequenceEqual(utf8Header);
        }

        private void checkBoxAssociatedFiles_CheckedChanged(object sender, EventArgs e)
        {
            // The list of parsed extensions is dimmed while reference loading is off.
            this.labelParse.Enabled = this.checkBoxAssociatedFiles.Checked;
        }

        private void listBoxFVNS_DV_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The encoding note is active for targets that sort below "CSPro 5.0", e.g. "CSPro
            // 4.1", matching the ANSI rule in buttonCVN_Click.
            this.labelEncoding.Enabled = ( this.listBoxFVNS_DV.SelectedItem.ToString().CompareTo("CSPro 5.0") < 0 );
        }

        private bool IsValidExtension(string extension)
        {
            // Lowercasing makes ".DCF" and ".dcf" both match the lowercase arrays.
            extension = extension.ToLower();
            return this.encodingExtensions.Contains(extension) || this.loadAssociatedExtensions.Contains(extension) || this.versionExtensions.Contains(extension);
        }

        private bool IsExtensionWithAssociatedFiles(string extension)
        {
            return this.loadAssociatedExtensions.Contains(extension.ToLower());
        }

        private bool IsExtensionWithVersion(string extension)
        {
            extension = extension.ToLower();
            // Versioned files are the version-only list plus the referencing list; the
            // encoding-only list has no version.
            return this.versionExtensions.Contains(extension) || this.loadAssociatedExtensions.Contains(extension);
        }

        /// <summary>
        /// Scans lines until one holds "Version=" with "CSPro" after it, and returns the text from
        /// "CSPro" to the line's end, trimmed; "Version=CSPro 7.3 " gives "CSPro 7.3". Returns ""
        /// when no line matches. The reader uses a byte-order mark if present and UTF-8 otherwise.
        /// </summary>
        private string ReadFileVersion(string filename)
        {
            TextReader textReader = new StreamReader(filename, true);
            bool foundVersion = false;
            string result = null;

            while (!foundVersion && ( result = textReader.ReadLine() ) != null)
            {
                // Both searches ignore case, so "version=cspro 6.0" also matches.
                int equalIndex = result.IndexOf("Version=", StringComparison.CurrentCultureIgnoreCase);

                if (equalIndex >= 0)
                {
                    int cspro_index = result.IndexOf("CSPro", StringComparison.CurrentCultureIgnoreCase);

                    if (equalIndex >= 0 && cspro_index > equalIndex)
                    {
                        result = result.Substring(cspro_index);
                        foundVersion = true;
                    }
                }
            }

            textReader.Close();

            return ( foundVersion ) ? result.Trim() : "";
        }

        /// <summary>
        /// Copies the file line by line into a temp file in the target encoding, applying the
        /// version and date edits on the way, then puts the temp file in the original's place.
        /// </summary>
        private void DoConversion(string filename, bool needAnsi, bool needsNewVersion, string version, bool needsFakeFileDates)
        {
            string tempPathname = Path.GetTempFileName();

            TextReader textReader = new StreamReader(filename, true);
            TextWriter textWriter = new StreamWriter(tempPathname, false, needAnsi ? Encoding.Default : Encoding.UTF8);  // it's possible that 8-bit CodePage is UTF8!

            string line = null;

            while (( line = textReader.ReadLine() ) != null)
            {
                if (needsNewVersion)
                {
                    int equalIndex = line.IndexOf("Version=", StringComparison.CurrentCultureIgnoreCase);

                    // The whole line is replaced, so anything else on it is dropped;
                    // "version=CSPro 7.3" becomes "Version=CSPro 6.0" for a 6.0 target.
                    if (equalIndex >= 0 && line.IndexOf("CSPro", StringComparison.CurrentCultureIgnoreCase) > equalIndex)
                        line = "Version=" + version;
                }

                // Only lines that start with "File=" in the first column are dated.
                if (needsFakeFileDates && line.IndexOf("File=", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    // Everything after "File=", taken as the referenced path.
                    string relativeFilename = line.Substring(5);

                    // A line already holding " AM," or " PM," is taken as already dated and
                    // written unchanged.
                    int comma_index = line.IndexOf(" AM,", StringComparison.InvariantCultureIgnoreCase);

                    if (comma_index < 0)
                        comma_index = line.IndexOf(" PM,", StringComparison.InvariantCultureIgnoreCase);

                    if (comma_index < 0)
                    {
                        DateTime fileDate = DateTime.Now;
                        // The path is resolved against the folder of the file being converted, not
                        // the process's current folder.
                        string absoluteFilename = this.FilenameRelativeToAbsolute(filename, relativeFilename);

                        // A referenced file that doesn't exist gets the current time instead of
                        // its last-write time.
                        if (File.Exists(absoluteFilename))
                            fileDate = new FileInfo(absoluteFilename).LastWriteTime;

                        // The en-US "G" pattern writes month/day/year then the time with AM or PM,
                        // so the " AM," or " PM," test above recognises this line on a later run.
                        line = string.Format("File={0},{1}", fileDate.ToString("G", System.Globalization.CultureInfo.CreateSpecificCulture("en-us")), relativeFilename);
                    }
                }

                textWriter.WriteLine(line);
            }

            // Both streams are closed before the original is touched, so the temp file is complete
            // and no handle blocks the delete.
            textReader.Close();
            textWriter.Close();

            // Delete then Move replaces the original; File.Move also handles the temp folder being
            // on another volume.
            File.Delete(filename);
            File.Move(tempPathname, filename);
        }

        /// <summary>
        /// Collects paths named on lines containing "File=", "Include=", "Application=" or
        /// "Dict-Type=", tested in that order with the first match winning. Each path is resolved
        /// against this file's folder and kept only if the file exists; duplicates are left for
        /// AddFile to skip.
        /// </summary>
        private List<string> LoadAssociatedFilenames(string filename)
        {
            List<string> associatedFilenames = new List<string>();
            TextReader textReader = new StreamReader(filename, true);
            string line = null;

            while (( line = textReader.ReadLine() ) != null)
            {
                if (line.IndexOf("File=", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    // The path starts after the first comma, or after the first "=" when there is
                    // no comma, so "File=.\x.dcf" gives ".\x.dcf" and a dated "File=<date>
                    // PM,.\x.dcf" also gives ".\x.dcf".
                    int comma_index = line.IndexOf(",");

                    if (comma_index < 0)
                        comma_index = line.IndexOf("=");

                    this.FilenameRelativeToAbsoluteStorer(associatedFilenames, filename, line.Substring(comma_index + 1));
                }

                else if (line.IndexOf("Include=", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    int comma_index = line.IndexOf(",");

                    if (comma_index < 0)
                        comma_index = line.IndexOf("=");

                    this.FilenameRelativeToAbsoluteStorer(associatedFilenames, filename, line.Substring(comma_index + 1));
                }

                else if (line.IndexOf("Application=", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    // Everything after the first "=" is the path.
                    int equalIndex = line.IndexOf("=");

                    if (equalIndex >= 0)
                        this.FilenameRelativeToAbsoluteStorer(associatedFilenames, filename, line.Substring(equalIndex + 1));
                }

                else if (line.IndexOf("Dict-Type=", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    int equalIndex = line.IndexOf("=");

                    // The markers are tried in this order and the first one found splits the line.
                    string[] commaTypes = { ",Input,", ",Output,", ",External,", ",Working," };

                    int pathnameStartIndex = -1;
                    int pathnameEndIndex = -1;

                    for (int i = 0; i < commaTypes.Length; i++)
                    {
                        pathnameStartIndex = line.IndexOf(commaTypes[i], StringComparison.CurrentCultureIgnoreCase);

                        if (pathnameStartIndex >= 0)
                        {
                            pathnameEndIndex = pathnameStartIndex + commaTypes[i].Length;
                            break;
                        }
                    }

                    // For "Dict-Type=a.dcf,Input,b.dat" the text between "=" and the marker gives
                    // "a.dcf" and the text after the marker gives "b.dat"; a line with no marker
                    // adds nothing.
                    if (equalIndex >= 0 && pathnameStartIndex >= 0)
                    {
                        this.FilenameRelativeToAbsoluteStorer(associatedFilenames, filename, line.Substring(equalIndex + 1, pathnameStartIndex - equalIndex - 1));
                        this.FilenameRelativeToAbsoluteStorer(associatedFilenames, filename, line.Substring(pathnameEndIndex));
                    }
                }
            }

            textReader.Close();

            return associatedFilenames;
        }

        /// <summary>
        /// Resolves a relative name against the folder of basePath by briefly making that folder
        /// the process's current directory, then restoring it. For example, "C:\work\app.ent" with
        /// "..\dict\x.dcf" gives "C:\dict\x.dcf"; absolute names come back unchanged.
        /// </summary>
        private string FilenameRelativeToAbsolute(string basePath, string relativeFilename)
        {
            var currentDirectory = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Path.GetDirectoryName(basePath));
            string absoluteFilename = Path.GetFullPath(relativeFilename);
            Directory.SetCurrentDirectory(currentDirectory);

            return absoluteFilename;
        }

        private void FilenameRelativeToAbsoluteStorer(List<string> associatedFilenames, string basePath, string relativeFilename)
        {
            // Blank or whitespace-only text, as after an empty "File=", is skipped.
            if (string.IsNullOrWhiteSpace(relativeFilename))
                return;

            string absoluteFilename = this.FilenameRelativeToAbsolute(basePath, relativeFilename);

            // References to files that don't exist are dropped without a message.
            if (File.Exists(absoluteFilename))
                associatedFilenames.Add(absoluteFilename);
        }

        private void listViewFiles_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A second click on the same column flips the order; a new column always starts
            // ascending.
            if (e.Column == this.lvwColumnSorter.SortColumn)
            {
                this.lvwColumnSorter.Order = ( this.lvwColumnSorter.Order == SortOrder.Ascending ) ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                this.lvwColumnSorter.SortColumn = e.Column;
                this.lvwColumnSorter.Order = SortOrder.Ascending;
            }

            // Reorders the rows now with the updated column and order.
            this.listViewFiles.Sort();
        }

        private void buttonFAS_Click(object sender, EventArgs e)
        {
            if (comboBoxFAS_DV.SelectedIndex < 0)
            {
                MessageBox.Show("Select a version!");
                return;
            }

            // The combo index maps to the full folder through the parallel list filled in the
            // constructor.
            string basePath = this.versionPathNames[comboBoxFAS_DV.SelectedIndex];

            // Writing under HKEY_LOCAL_MACHINE and HKEY_CLASSES_ROOT needs administrator rights,
            // so a normal user is offered an elevated relaunch instead.
            if (!new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
            {
                if (MessageBox.Show("You must run this program as an administrator to change the version. Do you want to open this program temporarily as an administrator to make the changes?", this.Text, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Builds /version "<folder>" "<name>", with quotes so spaces survive, in the
                    // order MainForm_Shown reads arguments 1 to 3.
                    string arguments = string.Format("{0} \"{1}\" \"{2}\"", AdminVersionArgument, basePath, (string)comboBoxFAS_DV.SelectedItem);
                    try
                    {
                        // The "runas" verb asks Windows for elevation, and this window blocks
                        // until the elevated copy exits so the label can be refreshed afterward.
                        Process.Start(new ProcessStartInfo(Assembly.GetExecutingAssembly().Location, arguments) { Verb = "runas" } ).WaitForExit();
                    }
                    catch (Win32Exception ex) when (ex.NativeErrorCode == 1223)  // ERROR_CANCELLED: the prompt was declined
                    {
                    }
                    this.labelFAS_CV.Text = this.GetCurrentVersionText();  // in case the change was made!
                }
            }

            else
            {
                // As administrator the shift runs in this process, and on success the label takes
                // the chosen name instead of re-reading the registry.
                if (doVersionShift(basePath))
                {
                    this.labelFAS_CV.Text = comboBoxFAS_DV.SelectedItem.ToString();
                    MessageBox.Show((string)comboBoxFAS_DV.SelectedItem + " is now the active version on this computer.");
                }
            }
        }

        /// <summary>
        /// First checks ten required executables in a fixed order and stops at the first missing
        /// one, showing its path and returning false before any registry write. Then it writes the
        /// App Paths values and, per document type, a DefaultIcon entry and shell command entries;
        /// eight optional tools are registered only when their executable exists. Any exception
        /// during the writes shows a message and returns false, and the values written up to that
        /// point remain.
        /// </summary>
        private bool doVersionShift(string basePath)
        {
            string csproPathname        = Path.Combine(basePath, "CSPro.exe");
            string csEntryPathname      = Path.Combine(basePath, "CSEntry.exe");
            string csBatchPathname      = Path.Combine(basePath, "CSBatch.exe");
            string csTabPathname        = Path.Combine(basePath, "CSTab.exe");
            string tblViewPathname      = Path.Combine(basePath, "TblView.exe");
            string mapViewPathname      = Path.Combine(basePath, "MapView.exe");
            string trsWinPathname       = Path.Combine(basePath, "TRSWin.exe");
            string csSortPathname       = Path.Combine(basePath, "CSSort.exe");
            string csFreqPathname       = Path.Combine(basePath, "CSFreq.exe");
            string csDiffPathname       = Path.Combine(basePath, "CSDiff.exe");
            string csExportPathname     = Path.Combine(basePath, "CSExport.exe");
            string runpffPathname       = Path.Combine(basePath, "runpff.exe");
            string csPackPathname       = Path.Combine(basePath, "cspack.exe");
            string csProRunner          = Path.Combine(basePath, "CSProProductionRunner.exe");
            string saveArrayViewer      = Path.Combine(basePath, "Save Array Viewer.exe");
            string pffEditor            = Path.Combine(basePath, "PFF Editor.exe");
            string dataViewer           = Path.Combine(basePath,"DataViewer.exe");
            string excel2CSPro          = Path.Combine(basePath, "Excel2CSPro.exe");
            string paradataViewer       = Path.Combine(basePath, "ParadataViewer.exe");
            string csDeploy             = Path.Combine(basePath,"CSDeploy.exe");
            // The missing path is appended to this text in each check below.
            string missingFile          = "The following file is missing so the version could not be changed: ";

            if (!File.Exists(csproPathname))
            {
                MessageBox.Show(missingFile + csproPathname);
                return false;
            }

            if (!File.Exists(csEntryPathname))
            {
                MessageBox.Show(missingFile + csEntryPathname);
                return false;
            }

            if (!File.Exists(tblViewPathname))
            {
                MessageBox.Show(missingFile + tblViewPathname);
                return false;
            }

            if (!File.Exists(trsWinPathname))
            {
                MessageBox.Show(missingFile + trsWinPathname);
                return false;
            }

            if (!File.Exists(csSortPathname))
            {
                MessageBox.Show(missingFile + csSortPathname);
                return false;
            }

            if (!File.Exists(csFreqPathname))
            {
                MessageBox.Show(missingFile + csFreqPathname);
                return false;
            }

            if (!File.Exists(csDiffPathname))
            {
                MessageBox.Show(missingFile + csDiffPathname);
                return false;
            }

            if (!File.Exists(csExportPathname))
            {
                MessageBox.Show(missingFile + csExportPathname);
                return false;
            }

            if (!File.Exists(runpffPathname))
            {
                MessageBox.Show(missingFile + runpffPathname);
                return false;
            }

            if (!File.Exists(csPackPathname))
            {
                MessageBox.Show(missingFile + csPackPathname);
                return false;
            }

            try
            {
                // These two values are the ones GetCurrentVersionText reads; the default value
                // holds the full executable path it turns into a folder name.
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CSPro.exe",                                   "Path",             basePath);
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CSPro.exe",                                   "",                 csproPathname);

                // Icon values take the form "executable,index", naming an icon resource inside
                // that executable.
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProDataEntryApp.Document\DefaultIcon",                                                            "",                 csproPathname + ",11");
                // Command values quote both the executable and "%1", which Windows replaces with
                // the opened file's path, so paths with spaces still work.
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProDataEntryApp.Document\shell\Open\command",                                                     "",                 '"' + csproPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProDataEntryApp.Document\shell\Pack\command",                                                     "",                 '"' + csPackPathname + "\" \"%1\"");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProDataEntryApp.Document\shell\Publish\command",                                                 "",                 '"' + csEntryPathname + "\" /pen \"%1\"");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProDataEntryApp.Document\shell\Run\command",                                                     "",                 '"' + csEntryPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProCompiledDataEntryApp.Document\DefaultIcon",                                                   "",                 csproPathname + ",20");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProCompiledDataEntryApp.Document\shell\Open\command",                                            "",                 '"' + csEntryPathname + "\" \"%1\"");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProCompiledDataEntryApp.Document\shell\Run\command",                                             "",                 '"' + csEntryPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProBatchEditApp.Document\DefaultIcon",                                                           "",                 csBatchPathname + ",0");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProBatchEditApp.Document\shell\Open\command",                                                    "",                 '"' + csproPathname + "\" \"%1\"");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProBatchEditApp.Document\shell\Pack\command",                                                    "",                 '"' + csPackPathname + "\" \"%1\"");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProBatchEditApp.Document\shell\Run\command",                                                     "",                 '"' + csBatchPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProCrossTabApp.Document\DefaultIcon",                                                            "",                 csTabPathname + ",0");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProCrossTabApp.Document\shell\Open\command",                                                     "",                 '"' + csproPathname + "\" \"%1\"");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProCrossTabApp.Document\shell\Pack\command",                                                     "",                 '"' + csPackPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProDataDict.Document\DefaultIcon",                                                               "",                 csproPathname + ",8");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProDataDict.Document\shell\Open\command",                                                        "",                 '"' + csproPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProForm.Document\DefaultIcon",                                                                   "",                 csproPathname + ",9");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProForm.Document\shell\Open\command",                                                            "",                 '"' + csproPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProTblView.Document\DefaultIcon",                                                                "",                 tblViewPathname + ",0");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProTblView.Document\shell\Open\command",                                                         "",                 '"' + tblViewPathname + "\" \"%1\"");

                // Optional tools are registered only when present, leaving any existing entries
                // for them untouched otherwise.
                if (File.Exists(mapViewPathname))
                {
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProMapView.Document\DefaultIcon",                                                            "",                 mapViewPathname + ",0");
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProMapView.Document\shell\Open\command",                                                     "",                 '"' + mapViewPathname + "\" \"%1\"");
                }

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProTRS.Document\DefaultIcon",                                                                    "",                 trsWinPathname + ",0");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProTRS.Document\shell\Open\command",                                                             "",                 '"' + trsWinPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProSort.Document\DefaultIcon",                                                                   "",                 csSortPathname + ",0");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProSort.Document\shell\Open\command",                                                            "",                 '"' + csSortPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProFreq.Document\DefaultIcon",                                                                   "",                 csFreqPathname + ",0");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProFreq.Document\shell\Open\command",                                                            "",                 '"' + csFreqPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProCmp.Document\DefaultIcon",                                                                    "",                 csDiffPathname + ",0");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProCmp.Document\shell\Open\command",                                                             "",                 '"' + csDiffPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProExpt.Document\DefaultIcon",                                                                   "",                 csExportPathname + ",0");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProExpt.Document\shell\Open\command",                                                            "",                 '"' + csExportPathname + "\" \"%1\"");

                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProPff.Document\DefaultIcon",                                                                    "",                 runpffPathname + ",0");
                Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProPff.Document\shell\Open\command",                                                             "",                 '"' + runpffPathname + "\" \"%1\"");

                // The Edit verb for this document type is added only when the editor executable
                // exists.
                if (File.Exists(pffEditor))
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProPff.Document\shell\Edit\command",                                                         "",                 '"' + pffEditor + "\" \"%1\"");

                if (File.Exists(csProRunner))
                {
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProProductionRunner.Document\DefaultIcon",                                                   "",                 csProRunner + ",0");
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProProductionRunner.Document\shell\Open\command",                                            "",                 '"' + csProRunner + "\" \"%1\"");
                }

                if (File.Exists(saveArrayViewer))
                {
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProSaveArray.Document\DefaultIcon",                                                          "",                 saveArrayViewer + ",0");
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProSaveArray.Document\shell\Open\command",                                                   "",                 '"' + saveArrayViewer + "\" \"%1\"");
                }

                if (File.Exists(dataViewer))
                {
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProDataFile.Document\DefaultIcon",                                                           "",                 dataViewer + ",0");
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProDataFile.Document\shell\Open\command",                                                    "",                 '"' + dataViewer + "\" \"%1\"");
                }

                if (File.Exists(excel2CSPro))
                {
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProExcel2CSPro.Document\DefaultIcon",                                                        "",                 excel2CSPro + ",0");
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProExcel2CSPro.Document\shell\Open\command",                                                 "",                 '"' + excel2CSPro + "\" \"%1\"");
                }

                if (File.Exists(paradataViewer))
                {
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProParadata.Document\DefaultIcon",                                                           "",                 paradataViewer + ",0");
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProParadata.Document\shell\Open\command",                                                    "",                 '"' + paradataViewer + "\" \"%1\"");
                }

                if (File.Exists(csDeploy))
                {
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProDeploy.Document\DefaultIcon",                                                             "",                 csDeploy + ",0");
                    Registry.SetValue(@"HKEY_CLASSES_ROOT\CSProDeploy.Document\shell\Open\command",                                                      "",                 '"' + csDeploy + "\" \"%1\"");
                }

                // Reached only when every write above succeeded.
                return true;
            }

            catch (Exception)
            {
                // Every exception, not only access errors, is reported with this one message.
                MessageBox.Show("There was an error writing to the registry. Trying running this program with administrative privileges.");
                return false;
            }
        }
    }
}

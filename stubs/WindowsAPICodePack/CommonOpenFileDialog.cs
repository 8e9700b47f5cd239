// Stand-in for the Windows API Code Pack's CommonOpenFileDialog: hands on to WinForms'
// FolderBrowserDialog (its one caller picks a folder).
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult { None, Ok, Cancel }

    public class CommonOpenFileDialog
    {
        public string InitialDirectory { get; set; }
        public bool IsFolderPicker { get; set; }
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            // Paths may come with Windows separators.
            string dir = InitialDirectory == null ? null : InitialDirectory.Replace('\\', Path.DirectorySeparatorChar);
            using (FolderBrowserDialog d = new FolderBrowserDialog())
            {
                if (Directory.Exists(dir))
                    d.SelectedPath = Path.GetFullPath(dir);
                if (d.ShowDialog() != DialogResult.OK)
                    return CommonFileDialogResult.Cancel;
                FileName = d.SelectedPath;
                return CommonFileDialogResult.Ok;
            }
        }
    }
}

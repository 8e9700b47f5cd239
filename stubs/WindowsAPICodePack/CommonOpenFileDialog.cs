// Stand-in for the Windows API Code Pack's CommonOpenFileDialog: hands on to WinForms'
// FolderBrowserDialog (IsFolderPicker) or OpenFileDialog.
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
            if (IsFolderPicker)
            {
                using (FolderBrowserDialog d = new FolderBrowserDialog())
                {
                    if (Directory.Exists(dir))
                        d.SelectedPath = Path.GetFullPath(dir);
                    return Result(d.ShowDialog(), d.SelectedPath);
                }
            }
            using (OpenFileDialog d = new OpenFileDialog())
            {
                d.InitialDirectory = dir;
                return Result(d.ShowDialog(), d.FileName);
            }
        }

        CommonFileDialogResult Result(DialogResult r, string name)
        {
            if (r != DialogResult.OK)
                return CommonFileDialogResult.Cancel;
            FileName = name;
            return CommonFileDialogResult.Ok;
        }
    }
}

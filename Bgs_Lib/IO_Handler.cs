using System.Collections.Generic;
using System.Windows.Forms;

namespace Bgs_Lib
{
    /// <summary>
    /// file and folder dialogs
    /// </summary>
    public static class IO_Handler
    {
        /// <summary>
        /// asks for the folder with dwgs; false when cancelled
        /// </summary>
        public static bool try_select_directories(out IEnumerable<string> paths)
        {
            paths = new string[0];
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                paths = new[] { dialog.SelectedPath };
                return true;
            }
        }

        /// <summary>
        /// asks for a csv file; false when cancelled
        /// </summary>
        public static bool try_select_a_file(out string path)
        {
            path = string.Empty;
            using (var dialog = new OpenFileDialog { Filter = "CSV files (*.csv)|*.csv" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                path = dialog.FileName;
                return true;
            }
        }
    }
}

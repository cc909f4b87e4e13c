using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace bgs_rfa_to_model.tests
{
    /// <summary>
    /// a new folder in the temp folder, with the files the test writes
    /// </summary>
    public class temp_folder
    {
        public readonly string path = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public string file(string name, string text)
        {
            string file_path = Path.Combine(this.path, name);
            Directory.CreateDirectory(Path.GetDirectoryName(file_path));
            File.WriteAllText(file_path, text);
            return file_path;
        }

        /// <summary>
        /// answers the next dialog, once it shows, as a user does
        /// </summary>
        public static void answer_next_dialog(Action<Form> answer)
        {
            // a forms timer ticks on the ui thread, so it runs inside the loop of the modal dialog
            // that blocks the test
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // stops before answering, so the dialog is answered once
                timer.Stop();
                // the last open form is taken as the newest dialog
                answer(Application.OpenForms[Application.OpenForms.Count - 1]);
            };
            timer.Start();
        }
    }
}

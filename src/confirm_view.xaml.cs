/*
 * Code-behind for the confirmation dialog. It binds the window to a confirm_view_model and hands
 * each button click to a matching view-model method. The export button is the only path that sets
 * DialogResult to true. It does so only after UI_Handler.check_data_validation accepts the window
 * and vm.export() returns true. The caller reads that result after ShowDialog to decide whether to
 * run the conversion.
 */
using Bgs_Lib;
using System;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace bgs_rfa_to_model
{
    /// <summary>
    /// code behind class of confirm view
    /// </summary>
    public partial class confirm_view : Window, IDisposable
    {
        //ui logic related class
        confirm_view_model vm;
        public bool is_canceled = false;

        /// <summary>
        /// code behind class associated with confirm view
        /// </summary>
        public confirm_view(confirm_view_model _vm)
        {
            vm = _vm;
            InitializeComponent();
            // Every binding in the window resolves against this view model, which the caller keeps
            // and reads after the dialog has closed.
            this.DataContext = vm;
        }
        private void Export_Button_Click(object sender, RoutedEventArgs e)
        {
            if (UI_Handler.check_data_validation(this))
            {
                // When export() fails it has already put its reason in vm.Message, so the window
                // stays open and no message is set here.
                if (vm.export())
                {
                    DialogResult = true;
                    Close();
                }
            }
            else
            {
                vm.Message = "Invalid Data Input";
            }
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult leaves it not true, which the caller treats as
            // a cancel.
            Close();
        }
        /// <summary>
        /// Process.Start with a web address opens it through the shell's default handler.
        /// </summary>
        public void Tutorial_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://docs.converter.example/rfa-to-model-tutorial");
        }

        public void Info_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://joshclose.github.io/CsvHelper/");
        }

        public void Email_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process mail_process = new System.Diagnostics.Process();
            mail_process.StartInfo.FileName = @"mailto:support@converter.example?subject=BGS revit converterl&body=Enter your message : ";
            mail_process.Start();
        }

        /// <summary>
        /// Dispose only closes the window, which lets the caller wrap the dialog in a using block.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// The file-selection and clear buttons only forward to the view model, which does the file
        /// checks and writes the log messages.
        /// </summary>
        private void Select_Attribute_Click(object sender, RoutedEventArgs e)
        {
            vm.Select_Attribute_File();
        }

        private void Select_Param_Rule_Click(object sender, RoutedEventArgs e)
        {
            vm.Select_Params_Rule();
        }

        private void Select_Settings_Click(object sender, RoutedEventArgs e)
        {
            vm.Select_Settings();
        }

        private void Load_Settings_Click(object sender, RoutedEventArgs e)
        {
            vm.Load_Settings();
        }

        private void Clear_Settings_Click(object sender, RoutedEventArgs e)
        {
            vm.Clear_Settings();
        }

        private void Clear_ParameterRule_Click(object sender, RoutedEventArgs e)
        {
            vm.Clear_Parameter_Rule();
        }
    }
}

/*
 * exercises confirm_view_model with no Revit host, built each time from an empty list of folder
 * names. The tests cover settings loading and its fault messages, the export preconditions, the
 * exclusive axis choice, the transform choice remembered between instances, and the three csv
 * choosers. Dialogs are answered through temp_folder as a user would answer them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace bgs_rfa_to_model.tests
{
    public class confirm_view_model_tests
    {
        [Fact]
        public void load_compiles_the_settings_file_chosen_after_the_dialog_opened()
        {
            var data = new temp_folder();
            var vm = new confirm_view_model(new string[0]);
            // the quoted field holds a comma; the assert below expects "a, b" back as one value,
            // so quoted fields must not be split.
            vm.Settings_Path = data.file("settings.csv", "name,value\nmaker,BGS\nnote,\"a, b\"\n");
            vm.Load_Settings();

            Assert.Equal("Settings are updated successfully.", vm.Message);
            Assert.Contains("note,\"a, b\"", vm.Settings_Content);
            // loaded values reach Get_Settings only while Is_Settings_Checked is true; unchecking
            // leaves values empty even though content is loaded.
            vm.Is_Settings_Checked = true;
            Assert.Equal("a, b", vm.Get_Settings().values["note"]);
            vm.Is_Settings_Checked = false;
            Assert.Empty(vm.Get_Settings().values);
        }

        /// <summary>
        /// each row gives a file name, its text (null means the file is never written, so the path
        /// is missing) and the start of the expected message.
        /// </summary>
        [Theory]
        [InlineData("missing.csv", null, "settings file is not found")]
        [InlineData("columns.csv", "key,value\na,1\n", "settings need the columns name and value")]
        [InlineData("no_name.csv", "name,value\n,1\n", "settings row 2 has no name")]
        [InlineData("twice.csv", "name,value\na,1\na,2\n", "setting a is given twice")]
        public void load_of_a_faulty_settings_file_shows_the_fault_and_empties_the_content(string name, string text, string message)
        {
            // in the no_name case the header is row 1, so the blank name ",1" is reported as row
            // 2.
            var data = new temp_folder();
            var vm = new confirm_view_model(new string[0]);
            // content is preset so the test can see that a failed load clears it to "".
            vm.Settings_Content = "name,value\nold,1\n";
            vm.Settings_Path = text == null ? Path.Combine(data.path, name) : data.file(name, text);
            vm.Load_Settings();

            // only the start is compared, so the message may carry more text after it.
            Assert.StartsWith(message, vm.Message);
            Assert.Equal("", vm.Settings_Content);
        }

        [Fact]
        public void export_needs_a_key_attribute_and_a_csv_attribute_file_when_information_is_attached()
        {
            var data = new temp_folder();
            var vm = new confirm_view_model(new string[0]);
            vm.Is_Info_Attach_Checked = true;
            vm.Attribute_File_Path = data.file("attributes.csv", "tag,weight\nK1,5\n");
            // a key of only a space counts as no key.
            vm.Key_Attribute = " ";
            Assert.False(vm.export());
            Assert.Equal("Please provide a key attribute", vm.Message);

            vm.Key_Attribute = "tag";
            Assert.True(vm.export());
            // this file has another extension and no content, and it must be refused with its own
            // message.
            vm.Attribute_File_Path = data.file("attributes.dwg", "");
            Assert.False(vm.export());
            Assert.Equal("csv file is invalid, information cannot be attached", vm.Message);
        }

        [Fact]
        public void choosing_an_axis_clears_the_others()
        {
            var vm = new confirm_view_model(new string[0]);
            vm.Select_Y = true;
            // the three flags are compared in the order X, Y, Z; setting one clears the other two.
            Assert.Equal(new[] { false, true, false }, new[] { vm.Select_X, vm.Select_Y, vm.Select_Z });
            vm.Select_Z = true;
            Assert.Equal(new[] { false, false, true }, new[] { vm.Select_X, vm.Select_Y, vm.Select_Z });
            vm.Select_X = true;
            Assert.Equal(new[] { true, false, false }, new[] { vm.Select_X, vm.Select_Y, vm.Select_Z });
        }

        [Fact]
        public void a_new_dialog_shows_the_last_transform_choice()
        {
            // the choice outlives the instance that set it, so a later view model, and a later
            // test, starts from the last value.
            new confirm_view_model(new string[0]).Is_Transform_Checked = true;
            Assert.True(new confirm_view_model(new string[0]).Is_Transform_Checked);
            new confirm_view_model(new string[0]).Is_Transform_Checked = false;
            Assert.False(new confirm_view_model(new string[0]).Is_Transform_Checked);
        }

        [Fact]
        public void choosing_a_file_keeps_a_csv_and_turns_down_one_with_no_header()
        {
            var data = new temp_folder();
            string csv = data.file("chosen.csv", "parameter,kind\n"), no_header = data.file("empty.csv", "");
            var vm = new confirm_view_model(new string[0]);
            // each pair ties a chooser method to the property it fills.
            var choices = new (Action select, Func<string> path)[]
            {
                (vm.Select_Attribute_File, () => vm.Attribute_File_Path),
                (vm.Select_Params_Rule, () => vm.Param_Rule_Path),
                (vm.Select_Settings, () => vm.Settings_Path),
            };
            foreach (var choice in choices)
            {
                foreach (string file in new[] { csv, no_header })
                {
                    temp_folder.answer_next_dialog(form =>
                    {
                        // the dialog's focused control is taken as the file name box; typing the
                        // path there and accepting picks that file.
                        form.ActiveControl.Text = file;
                        ((Button)form.AcceptButton).PerformClick();
                    });
                    choice.select();
                }
                // the second pick, an empty file, is refused, so the property keeps the first csv
                // and the message reports the fault.
                Assert.Equal(csv, choice.path());
                Assert.Equal("csv file is invalid", vm.Message);
            }
        }
    }
}

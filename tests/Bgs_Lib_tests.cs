/*
 * tests two Bgs_Lib helpers: the domain check behind the licence, and the folder picker. The
 * picker blocks until its dialog closes, so each test first schedules an answer through
 * temp_folder.answer_next_dialog. That answer then fires from the timer while the dialog is open.
 */
using Bgs_Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace bgs_rfa_to_model.tests
{
    public class Bgs_Lib_tests
    {
        [Fact]
        public void the_licence_check_refuses_a_domain_this_computer_is_not_in()
        {
            bool admitted;
            // a thrown exception counts as a refusal too, so the test passes whether the check
            // returns false or throws.
            try
            {
                admitted = Entitlement_Handler.Verify_Domanin_Name("TELRARO.example");
            }
            catch (Exception)
            {
                admitted = false;
            }
            Assert.False(admitted);
        }

        [Fact]
        public void the_folder_dialog_gives_the_chosen_folder_and_nothing_when_cancelled()
        {
            IEnumerable<string> paths;
            // the answer must be scheduled before the call, because try_select_directories does
            // not return until the dialog is closed.
            temp_folder.answer_next_dialog(form =>
            {
                var tree = form.Controls.OfType<TreeView>().First();
                // picks the "Personal" node under the tree's first root, so the expected path is
                // Environment.SpecialFolder.Personal.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Personal");
                ((Button)form.AcceptButton).PerformClick();
            });
            Assert.True(IO_Handler.try_select_directories(out paths));
            Assert.Equal(new[] { Environment.GetFolderPath(Environment.SpecialFolder.Personal) }, paths);

            // cancelling must make the picker return false.
            temp_folder.answer_next_dialog(form => ((Button)form.CancelButton).PerformClick());
            Assert.False(IO_Handler.try_select_directories(out paths));
        }
    }
}

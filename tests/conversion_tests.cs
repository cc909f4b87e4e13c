/*
 * runs main.start_conversion end to end on folders written to a temp folder. Each folder holds
 * position_info.csv and one .dwg per block name. A folder that converts yields a model file named
 * after it, and the tests match that file's text lines. Folders that fail are listed in the
 * returned report string.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Bgs_Lib;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace bgs_rfa_to_model.tests
{
    public class conversion_tests
    {
        [Fact]
        public void start_conversion_places_each_row_transformed_with_its_information_and_reports_the_failed_folder()
        {
            var data = new temp_folder();
            // columns are block name, position px py pz, x direction xx xy xz, y direction yx yy
            // yz and key; 304.8 in a position turns into 1 in the model.
            string site_a = data.file("site_a/position_info.csv",
                "name,px,py,pz,xx,xy,xz,yx,yy,yz,key\n" +
                "block_a,304.8,609.6,0,1,0,0,0,1,0,K1\n" +
                "block_a,0,0,0,0,1,0,-1,0,0,K2\n" +
                "block_b,914.4,0,304.8,2,0,0,0,1,0, K3\n");
            site_a = Path.GetDirectoryName(site_a);
            data.file("site_a/block_a.dwg", "");
            data.file("site_a/block_b.dwg", "");
            // site_b has a header but no rows, and it is expected to be reported as failed.
            string site_b = Path.GetDirectoryName(data.file("site_b/position_info.csv", "name,px,py,pz,xx,xy,xz,yx,yy,yz,key\n"));

            var vm = new confirm_view_model(new[] { "site_a", "site_b" });
            vm.Is_Info_Attach_Checked = true;
            vm.Key_Attribute = "tag";
            vm.Attribute_File_Path = data.file("attributes.csv", "tag,material,weight\nK1,steel,5\nK2,steel,6\nK3,glass,7\n");
            // the rule marks material as a type parameter, so material moves to the type lines
            // while weight stays on the instances.
            vm.Param_Rule_Path = data.file("rules.csv", "parameter,kind\nmaterial,type\n");
            vm.Settings_Path = data.file("settings.csv", "name,value\nmaker,BGS\n");
            vm.Is_Settings_Checked = true;
            vm.Load_Settings();
            // the row is rotated 90° about Z and then moved by 304.8 (1) in x; K1 at (1, 2, 0)
            // becomes (-2, 1, 0) and then (-1, 1, 0).
            vm.Is_Transform_Checked = true;
            vm.Select_Z = true;
            vm.Rotation = 90;
            vm.Trans_X = 304.8;
            vm.Trans_Y = 0;
            vm.Trans_Z = 0;

            var command_data = new ExternalCommandData { Application = new UIApplication(new Application()) };
            Log_Handler logger;
            string report = new main().start_conversion(command_data, vm, new[] { site_a, site_b }, out logger);

            // the report is "\nFailed : \n\t" followed by each failed folder name and a space.
            Assert.Equal("\nFailed : \n\tsite_b ", report);
            string model = File.ReadAllText(Path.Combine(site_a, "site_a.rvt"));
            Assert.Equal(3, Regex.Matches(model, "^instance ", RegexOptions.Multiline).Count);
            // the \1 back reference requires Revit_ID to equal the instance number; the x
            // direction (1, 0, 0) rotates to facing (0, 1, 0).
            Assert.Matches(@"instance (\d+) of block_a at \(-1, 1, 0\) facing \(0, 1, 0\) on plane [-0-9a-f]+: Revit_ID = \1; tag = K1; weight = 5", model);
            Assert.Matches(@"instance (\d+) of block_a at \(1, 0, 0\) facing \(-1, 0, 0\) on plane [-0-9a-f]+: Revit_ID = \1; tag = K2; weight = 6", model);
            // the x direction (2, 0, 0) turns into (0, 2, 0) but is expected as (0, 1, 0), so
            // facing is normalised; (3, 0, 1) becomes (0, 3, 1) and then (1, 3, 1).
            Assert.Matches(@"instance (\d+) of block_b at \(1, 3, 1\) facing \(0, 1, 0\) on plane [-0-9a-f]+: Revit_ID = \1; tag = K3; weight = 7", model);
            Assert.Contains("type block_a: material = steel; maker = BGS", model);
            Assert.Contains("type block_b: material = glass; maker = BGS", model);
        }

        [Fact]
        public void without_transform_or_information_rows_are_placed_as_given_and_a_folder_whose_positions_do_not_convert_fails()
        {
            var data = new temp_folder();
            string site_c = Path.GetDirectoryName(data.file("site_c/block_c.dwg", ""));
            data.file("site_c/position_info.csv", "name,px,py,pz,xx,xy,xz,yx,yy,yz,key\nblock_c,304.8,0,0,0,1,0,1,0,0,K1\n");
            string site_d = Path.GetDirectoryName(data.file("site_d/block_d.dwg", ""));
            data.file("site_d/position_info.csv", "name,px,py,pz,xx,xy,xz,yx,yy,yz,key\nblock_d,one,0,0,1,0,0,0,1,0,K1\n");

            var vm = new confirm_view_model(new[] { "site_c", "site_d" });
            // all choices are set here because the transform choice carries over from earlier view
            // models.
            vm.Is_Transform_Checked = false;
            vm.Is_Info_Attach_Checked = false;
            vm.Is_Settings_Checked = false;
            // clears the parameter rule so that no rule file applies in this run.
            vm.Clear_Parameter_Rule();
            var command_data = new ExternalCommandData { Application = new UIApplication(new Application()) };
            Log_Handler logger;
            string report = new main().start_conversion(command_data, vm, new[] { site_c, site_d }, out logger);

            Assert.Equal("\nFailed : \n\tsite_d ", report);
            string model = File.ReadAllText(Path.Combine(site_c, "site_c.rvt"));
            // the third line is the lone instance, kept at (1, 0, 0) facing (0, 1, 0), and nothing
            // follows the colon because no information is attached.
            Assert.Matches(@"instance \d+ of block_c at \(1, 0, 0\) facing \(0, 1, 0\) on plane [-0-9a-f]+: $", model.Split('\n')[2]);
            // the second line is the type line, which is empty because there are no rules and no
            // settings.
            Assert.Equal("type block_c: ", model.Split('\n')[1]);
        }
    }
}

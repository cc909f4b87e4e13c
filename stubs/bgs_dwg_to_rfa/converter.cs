// Replacement for the maker's DWG-to-RFA converter (bgs_dwg_to_rfa), written from its callers in bgs_rfa_to_model.
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Bgs_Lib;
using System.IO;
using System.Linq;

namespace bgs_dwg_to_rfa
{
    public static class name_manager
    {
        public static readonly string family_template_path = @"C:\ProgramData\Autodesk\RVT 2021\Family Templates\English\Metric Generic Model.rft";
        public static readonly string project_template_path = @"C:\ProgramData\Autodesk\RVT 2021\Templates\English\DefaultMetric.rte";
        public static readonly string position_info__name = "position_info.csv";
    }

    /// <summary>
    /// a row of position_info.csv: a block's name, its point in mm, its x and y axes, and its key
    /// </summary>
    public class position_entry
    {
        public string name { get; set; }
        public double px { get; set; }
        public double py { get; set; }
        public double pz { get; set; }
        public double xx { get; set; }
        public double xy { get; set; }
        public double xz { get; set; }
        public double yx { get; set; }
        public double yy { get; set; }
        public double yz { get; set; }
        public string key { get; set; }
    }

    public class main
    {
        /// <summary>
        /// turns each dwg of the folder into the family file rfas/dwg name.rfa, with the dwg imported and its parameters
        /// </summary>
        public bool try_process_directory(Application app, string template_path, string path, bool is_attach_info, string attribute_file_path,
            settings_compilation_result settings, Param_Rule_Result param_rules, out Log_Handler logger)
        {
            logger = new Log_Handler();
            string[] dwg_files = Directory.GetFiles(path, "*.dwg");
            if (dwg_files.Length == 0)
            {
                logger.log_msg("no dwg file in " + path);
                return false;
            }

            string[] headers = new string[0];
            if (is_attach_info)
            {
                headers = Csv_Handler.get_headers(attribute_file_path);
                if (headers == null)
                {
                    logger.log_msg("attribute file has no headers : " + attribute_file_path);
                    return false;
                }
            }

            string rfa_folder = Directory.CreateDirectory(Path.Combine(path, "rfas")).FullName;
            foreach (string dwg in dwg_files)
            {
                Document family_document = app.NewFamilyDocument(template_path);
                using (Transaction t = new Transaction(family_document))
                {
                    t.Start("Import DWG");
                    ElementId import_id;
                    family_document.Import(dwg, new DWGImportOptions(), family_document.ActiveView, out import_id);

                    FamilyManager manager = family_document.FamilyManager;
                    if (is_attach_info)
                    {
                        manager.AddParameter("Revit_ID", BuiltInParameterGroup.PG_DATA, ParameterType.Integer, true);
                    }
                    foreach (string name in headers.Concat(param_rules.rules.Select(r => r.parameter)).Distinct())
                    {
                        manager.AddParameter(name, BuiltInParameterGroup.PG_DATA, ParameterType.Text, param_rules.is_instance(name));
                    }
                    foreach (var setting in settings.values)
                    {
                        manager.Set(manager.AddParameter(setting.Key, BuiltInParameterGroup.PG_DATA, ParameterType.Text, false), setting.Value);
                    }
                    t.Commit();
                }
                string rfa_path = Path.Combine(rfa_folder, Path.GetFileNameWithoutExtension(dwg) + ".rfa");
                family_document.SaveAs(rfa_path);
                family_document.Close(false);
                logger.log_msg("family saved : " + rfa_path);
            }
            return true;
        }
    }
}

/*
 * Revit external command that builds project models in batch from a set of selected folders.
 * Execute checks the entitlement, asks for the folders, and shows confirm_view for the options; if
 * the user confirms, it times start_conversion and shows its report. start_conversion reads the
 * view model, stores the optional rotate-and-move transform in static fields, and for each folder
 * runs the dwg-to-rfa conversion and then try_generate_revit_model. That method loads the folder's
 * families into a new project and places one instance per matching row of the position CSV.
 * WarningDiscard is attached to the placement transaction so warnings are deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;
using System.Windows.Interop;
using Bgs_Lib;
using System.Text.RegularExpressions;
using Autodesk.Revit.UI.Selection;
using System.Diagnostics;
using bgs_dwg_to_rfa;

namespace bgs_rfa_to_model
{
    /// <summary>
    /// Manual transaction mode is needed because try_generate_revit_model starts and commits its
    /// own Transaction on the document it creates.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class main : IExternalCommand
    {
        /// <summary>
        /// These statics keep their values between runs in the same session. They are overwritten
        /// only when the transform option is on, and they are applied only when
        /// vm.Is_Transform_Checked is true, so values left from an earlier run are not applied.
        /// </summary>
        private static bool is_post_transformation = false;
        private static XYZ global_translation = new XYZ(0, 0, 0);

        /// <summary>
        /// a global axis for rotation transformation
        /// </summary>
        private static Line global_axis = Line.CreateBound(new XYZ(0, 0, 0), new XYZ(0, 0, 1));

        /// <summary>
        /// global rotation 
        /// </summary>
        private static double global_rotation = 0;


        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                // The message is set before the check so it is already in place if the command
                // returns Cancelled. Any exception from the check also cancels.
                message = "\nProgram not regiesterd in TELRARO Group";
                if (!Entitlement_Handler.Verify_Domanin_Name("TELRARO.example"))
                {
                    return Result.Cancelled;
                }
            }
            catch (Exception ext)
            {
                var test = ext.Message;
                return Result.Cancelled;
            }

            Autodesk.Revit.ApplicationServices.Application app = commandData.Application.Application;


            IEnumerable<string> out_files_path;

            var is_folder_selected = IO_Handler.try_select_directories(out out_files_path);

            if (is_folder_selected == false)
            {

                message = "Error selecting the folder with dwgs";
                return Result.Failed;
            }

            // The dialog shows only folder names without extension, while the full paths are kept
            // for the conversion.
            var vm = new confirm_view_model(out_files_path.Select(x => Path.GetFileNameWithoutExtension(x)).ToArray());
            var dialog = new confirm_view(vm);
            using (dialog)
            {
                var ui_process = Process.GetCurrentProcess();
                WindowInteropHelper helper = new WindowInteropHelper(dialog);
                // Making the current process's main window the owner keeps the modal WPF dialog
                // tied to the host window.
                helper.Owner = ui_process.MainWindowHandle;
                dialog.ShowDialog();
                // Only an explicit true, which only the export button sets, continues. Closing or
                // cancelling returns Cancelled.
                if (dialog.DialogResult == true)
                {
                    //continue
                }
                else
                {
                    message = "opertaion cancelled";
                    return Result.Cancelled;
                }

                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();

                Log_Handler logger = new Log_Handler();
                string operation_report = start_conversion(commandData, vm, out_files_path.ToArray(), out logger);
                stopwatch.Stop();

                // Integer division truncates the time, so 2999 ms is reported as 2 seconds.
                var dialog_messge = string.Format("Operation Report : {0} seconds\n", stopwatch.ElapsedMilliseconds / 1000) + operation_report;
                TaskDialog.Show("Result", dialog_messge);

                // The command returns Succeeded even when some folders failed; those failures
                // appear only in the report text.
                return Result.Succeeded;

            }
        }

        /// <summary>
        /// Returns an empty string when every folder succeeds. Otherwise it returns "\nFailed : "
        /// followed by one "\n\t"-prefixed folder name per failure. For example, folders A and B
        /// with B failing give "\nFailed : \n\tB ".
        /// </summary>
        public string start_conversion(ExternalCommandData commandData, confirm_view_model vm, string[] paths, out Log_Handler logger)
        {
            logger = new Log_Handler();
            logger.log_msg("\n\nProgram Started\n\n");

            Autodesk.Revit.ApplicationServices.Application app = commandData.Application.Application;

            //if user wants to attach information
            bool is_attch_info_checked = vm.Is_Info_Attach_Checked;
            String attribute_file_path = vm.Attribute_File_Path;
            logger.log_msg(string.Format("setting : is_attch_info_checked : {0} : {1}\n", is_attch_info_checked, attribute_file_path));

            //if user provides param rules
            string param_rule_path = vm.Param_Rule_Path;
            logger.log_msg(string.Format("setting : parameter rule : {0}\n", param_rule_path));
            Param_Rule_Result param_rules = new Param_Rule_Result();
            // The parse result is only logged; param_rules is passed to each folder either way.
            bool parameter_rule_result = param_rules.try_parse_param_rules(param_rule_path);
            logger.log_msg($"--------- getting parameter rules : {parameter_rule_result}");

            is_post_transformation = vm.Is_Transform_Checked;
            logger.log_msg(string.Format("setting : is_tranformation_checked : {0}\n", is_post_transformation));

            if (is_post_transformation)
            {
                // Dialog values are in millimetres and degrees, while Revit internal units are
                // feet and radians, so both are converted once here.
                global_translation = new XYZ(Unit_Handler.mm_to_foot(vm.Trans_X), Unit_Handler.mm_to_foot(vm.Trans_Y), Unit_Handler.mm_to_foot(vm.Trans_Z));

                // Z is the default axis. The view model keeps at most one of X, Y, Z true, and X
                // is checked before Y here. The axis always passes through the origin.
                XYZ vector = new XYZ(0, 0, 1);
                if (vm.Select_X)
                {
                    vector = new XYZ(1, 0, 0);
                }
                else if (vm.Select_Y)
                {
                    vector = new XYZ(0, 1, 0);
                }
                global_axis = Line.CreateBound(new XYZ(0, 0, 0), vector);
                global_rotation = Unit_Handler.deg_to_rad(vm.Rotation);
            }

            string failed_names = string.Empty;
            string failed_list = string.Empty;

            var conversion_handler = new bgs_dwg_to_rfa.main();
            var template_path = name_manager.family_template_path;
            foreach (var path in paths)
            {
                logger.log_msg(string.Format("process {0} ", path));
                Log_Handler local_logger = new Log_Handler();
                // Settings are recompiled from the view model's text for every folder.
                var settings = vm.Get_Settings();
                var dwg_result = conversion_handler.try_process_directory(
                    app,
                    template_path,
                    path,
                    is_attch_info_checked,
                    attribute_file_path,
                    settings,
                    param_rules,
                    out local_logger
                    );
                logger.log_msg(string.Format("process {0} : dwg_to_rfa : {1} ", path, dwg_result));

                // A folder that fails the dwg-to-rfa step is recorded as failed and is not
                // modelled.
                if (!dwg_result)
                {
                    failed_names += string.Format("\n\t{0}", Path.GetFileName(path));
                    continue;
                }

                Log_Handler rvt_logger = new Log_Handler();
                var result = try_generate_revit_model(app, path, vm, out rvt_logger);
                if (result == false)
                {
                    failed_names += string.Format("\n\t{0}", Path.GetFileName(path));
                }
            }

            if (failed_names != string.Empty)
            {
                failed_list += string.Format("\nFailed : {0} ", failed_names);
            }

            return failed_list;
        }

        /// <summary>
        /// Needs path/rfas with at least one .rfa file and a readable position CSV; otherwise it
        /// returns false before any document is created. The model is written as "&lt;folder
        /// name&gt;.rvt" inside the folder itself, replacing any earlier file.
        /// </summary>
        private bool try_generate_revit_model(Application app, string path, confirm_view_model vm, out Log_Handler logger)
        {
            logger = new Log_Handler();

            //check installation folder
            DirectoryInfo installation_folder = new DirectoryInfo(Path.Combine(path, "rfas"));
            if (!installation_folder.Exists)
            {
                logger.log_msg("block folder is not found");
                return false;
            }

            string[] family_files = Directory.GetFiles(installation_folder.FullName, "*.rfa");
            if (family_files.Length == 0)
            {
                logger.log_msg("family files is not found");
                return false;
            }

            string position_file = Path.Combine(path, name_manager.position_info__name);
            List<position_entry> transformation_list = new List<position_entry>();
            // Each position_entry supplies a family name, a position in millimetres, two direction
            // vectors and a key used to match attribute rows.
            if (!Csv_Handler.try_get_object_list(position_file, out transformation_list))
            {
                logger.log_msg("fail to obtain transformation information");
                return false;
            }

            // Import information in csv formats and store in dictionary
            // each dictionary represents the information of one existing block
            List<Dictionary<string, string>> info_dicts = new List<Dictionary<string, string>>();
            if (vm.Is_Info_Attach_Checked)
            {
                // Each CSV row becomes one dictionary keyed by header. Rows are matched to
                // instances later through the key attribute column.
                info_dicts = Csv_Handler.build_dictionary_on_header(vm.Attribute_File_Path);
            }

            //construct a model document
            string template_path = name_manager.project_template_path;
            Autodesk.Revit.DB.Document model_document = app.NewProjectDocument(template_path);

            String model_name = Path.GetFileName(path);
            string model_path = Path.Combine(path, model_name + ".rvt");
            // An existing model is deleted first so SaveAs can write the new one. If the file
            // cannot be deleted, the folder fails.
            if (File.Exists(model_path))
            {
                try
                {
                    File.Delete(model_path);
                }
                catch
                {
                    logger.log_msg("Error deleting the old model document. file must be in use");
                    return false;
                }
            }
            model_document.SaveAs(model_path);

            var uiapp = new UIApplication(app);
            // Opening the saved file through the UI makes it the active document, whose ActiveView
            // is passed when creating reference planes.
            model_document = uiapp.OpenAndActivateDocument(model_path).Document;

            using (Transaction t = new Transaction(model_document))
            {
                t.Start("Load Family");

                // The preprocessor is set before any placement, so warnings raised by all
                // placements in this transaction are deleted during commit instead of being
                // reported.
                var handle_settings = t.GetFailureHandlingOptions();
                var failure_handler = new WarningDiscard();
                handle_settings.SetFailuresPreprocessor(failure_handler);
                t.SetFailureHandlingOptions(handle_settings);

                //for loading families
                foreach (var rfa in family_files)
                {
                    //first find out how many instances are there
                    List<position_entry> instances = transformation_list.FindAll(p => p.name == Path.GetFileNameWithoutExtension(rfa));


                    // Instances match a family when the position entry's name equals the .rfa file
                    // name without extension. A family with no matching rows is loaded but not
                    // placed.
                    Family family = null;
                    if (!model_document.LoadFamily(rfa, out family))
                    {
                        //a family of that name is already in the project (from the template): use it
                        family = new FilteredElementCollector(model_document).OfClass(typeof(Family)).Cast<Family>().First(f => f.Name == Path.GetFileNameWithoutExtension(rfa));
                    }
                    // Only the first type of the family is used, because the loop breaks after the
                    // first id in every case. An inactive type is activated and the document
                    // regenerated before instances are placed with it.
                    FamilySymbol symbol = null;
                    foreach (var id in family.GetFamilySymbolIds())
                    {
                        symbol = family.Document.GetElement(id) as FamilySymbol;
                        if (symbol.IsActive) break;
                        symbol.Activate();
                        model_document.Regenerate();
                        break;
                    }
                    foreach (position_entry e in instances)
                    {
                        // Positions in the CSV are in millimetres and become feet; the two
                        // direction vectors are only normalized.
                        double px_real = Unit_Handler.mm_to_foot(e.px);
                        double py_real = Unit_Handler.mm_to_foot(e.py);
                        double pz_real = Unit_Handler.mm_to_foot(e.pz);

                        XYZ start = new XYZ(px_real, py_real, pz_real);
                        XYZ initial_facing = new XYZ(e.xx, e.xy, e.xz).Normalize();
                        XYZ initial_right = new XYZ(e.yx, e.yy, e.yz).Normalize();
                        // The expression (facing × right) × facing keeps only the part of right
                        // that is perpendicular to facing. With facing (1,0,0) and right (1,1,0),
                        // facing × right normalizes to (0,0,1), and (0,0,1) × (1,0,0) gives
                        // (0,1,0).
                        initial_right = initial_facing.CrossProduct(initial_right).Normalize().CrossProduct(initial_facing).Normalize();

                        //create as reference plane with the rotated vectors
                        ReferencePlane rp = model_document.Create.NewReferencePlane(start + initial_facing, start, initial_right, model_document.ActiveView);
                        rp.Name = String_Handler.guid_string;

                        // The instance is hosted on the plane's reference at start, with facing as
                        // its reference direction, so the plane fixes its orientation.
                        FamilyInstance new_instance = model_document.Create.NewFamilyInstance(rp.GetReference(), start, initial_facing, symbol);


                        var id_group = new List<ElementId> { rp.Id };
                        // Only the hosting reference plane's id is transformed. Rotating about the
                        // origin axis before moving keeps the translation itself unrotated. For
                        // example, (1,0,0) rotated 90° about Z becomes (0,1,0), and a translation
                        // of (0,0,1) then gives (0,1,1).
                        if (vm.Is_Transform_Checked)
                        {
                            //first rotate then translate
                            ElementTransformUtils.RotateElements(model_document, id_group, global_axis, global_rotation);
                            ElementTransformUtils.MoveElements(model_document, id_group, global_translation);
                        }

                        if (vm.Is_Info_Attach_Checked)
                        {
                            // Revit_ID, when the family defines it, receives the instance's own
                            // element id.
                            Parameter p = new_instance.LookupParameter("Revit_ID");
                            if (p != null)
                            {
                                p.Set(new_instance.Id.IntegerValue);
                            }


                            // Picks the first row that has the key column and whose value there
                            // equals the trimmed position key; if no row matches, no attributes
                            // are written.
                            var info = info_dicts.Find(x => x.ContainsKey(vm.Key_Attribute) && x[vm.Key_Attribute] == e.key.Trim());
                            if (info != null)
                            {
                                foreach (var attribute in info.Keys)
                                {
                                    // Each column is written to a writable instance parameter of
                                    // that name, otherwise to a type parameter of that name.
                                    // Columns matching neither are skipped, and values are set as
                                    // strings.
                                    p = new_instance.LookupParameter(attribute);
                                    if (p != null && (!p.IsReadOnly))
                                    {
                                        p.Set(info[attribute]);
                                    }
                                    else
                                    {
                                        Parameter n = new_instance.Symbol.LookupParameter(attribute);
                                        if (n != null)
                                        {
                                            n.Set(info[attribute]);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                t.Commit();
            }

            // Saves to the path given to SaveAs; the document is left open and active.
            model_document.Save();
            return true;
        }
    }


    /// <summary>
    /// Failure preprocessor for the placement transaction. It deletes warnings one by one, and at
    /// the first error it deletes all warnings and returns ProceedWithCommit.
    /// </summary>
    public class WarningDiscard : IFailuresPreprocessor
    {
        FailureProcessingResult IFailuresPreprocessor.PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            //resolve warning
            IList<FailureMessageAccessor> fma_list = failuresAccessor.GetFailureMessages();
            if (fma_list.Count == 0)
            {
                // return if there is no failure message
                return FailureProcessingResult.Continue;
            }

            foreach (var fma in fma_list)
            {
                // Warnings before an error are deleted one at a time. The error ends the loop, so
                // any later warnings are removed only by DeleteAllWarnings.
                if (fma.GetSeverity() == FailureSeverity.Error)
                {
                    failuresAccessor.DeleteAllWarnings();
                    return FailureProcessingResult.ProceedWithCommit; 
                }
                else
                {
                    failuresAccessor.DeleteWarning(fma);
                }
            }

            return FailureProcessingResult.Continue;
        }
    }



}

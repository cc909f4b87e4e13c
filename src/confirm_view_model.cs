/*
 * Holds the dialog's bound state for a batch conversion and writes most of it straight through to
 * Properties.Settings.Default, so the next run of the dialog starts from the last choices. The
 * constructor seeds every property from those saved settings and builds a settings_compiler for
 * the saved settings path. The file-picking methods check a chosen file as CSV before storing its
 * path, while Load_Settings compiles the settings file into the Settings_Content text. After the
 * dialog closes, the command reads the properties directly and calls Get_Settings, which
 * recompiles that text on every call. export() is only a validation gate for the dialog's export
 * button.
 */
using Bgs_Lib;
using bgs_dwg_to_rfa;
using System;
using System.Windows;


namespace bgs_rfa_to_model
{
    /// <summary>
    /// ui logic class of storing ui data bindings and related user ocations
    /// </summary>
    public class confirm_view_model : base_vm
    {
        /// <summary>
        /// Backing fields. The Trans_* values are in millimetres and Rotation is in degrees, since
        /// the command converts them with mm_to_foot and deg_to_rad.
        /// </summary>
        bool _is_tranform_checked;
        string[] files;
        double rotation = 0;
        double trans_x = 0;
        double trans_y = 0;
        double trans_z = 0;
        bool select_x = false;
        bool select_y = false;
        bool select_z = false;
        private bool _is_info_attach_checked;
        private bool _is_settings_checked;
        private string key_attribute;
        private string attribute_path;
        private string params_rule_path;
        private string settings_path;
        private string settings_content;
        private settings_compiler compiler;

        /// <summary>
        /// viewmodel class associated with confirm view
        /// </summary>
        public confirm_view_model(string[] fs)
        {
            // Assigning through the setters also writes each value back to settings and raises
            // change notifications, so loading rewrites the same values that were just read.
            Files = fs;
            Trans_X = Properties.Settings.Default.Trans_X;
            Trans_Y = Properties.Settings.Default.Trans_Y;
            Trans_Z = Properties.Settings.Default.Trans_Z;
            // Because each axis setter clears the others when set to true, the last of X, Y, Z
            // that was saved as true wins. For example, if X and Y were both saved true, Select_X
            // sets X, and then Select_Y sets Y and clears X.
            Select_X = Properties.Settings.Default.Select_X;
            Select_Y = Properties.Settings.Default.Select_Y;
            Select_Z = Properties.Settings.Default.Select_Z;
            Rotation = Properties.Settings.Default.Rotation;
            Key_Attribute = Properties.Settings.Default.Key_Attribute;
            Attribute_File_Path = Properties.Settings.Default.Information_Sheet_Path;
            Param_Rule_Path = Properties.Settings.Default.Param_Rule_Path;
            Is_Transform_Checked = Properties.Settings.Default.Is_Transform_Checked;
            Is_Info_Attach_Checked = Properties.Settings.Default.Is_Info_Attach_Checked;
            Is_Settings_Checked = Properties.Settings.Default.Is_Settings_Checked;
            Settings_Path = Properties.Settings.Default.Settings_Path;
            Settings_Content = Properties.Settings.Default.Settings_Content;
            // The compiler is created here so Get_Settings works even when Load_Settings is never
            // called.
            this.compiler = new settings_compiler(Settings_Path);
        }

        /// <summary>
        /// Checks only the information-attachment inputs. With that option off it always returns
        /// true. With it on, it needs a non-blank key attribute and an attribute file whose headers
        /// Csv_Handler.get_headers can read. On failure it sets Message and returns false.
        /// </summary>
        public bool export()
        {
            if(Is_Info_Attach_Checked)
            {
                if(string.IsNullOrWhiteSpace(Key_Attribute))
                {
                    this.Message = "Please provide a key attribute";
                    return false;
                }
                if( Bgs_Lib.Csv_Handler.get_headers(Attribute_File_Path) == null)
                {
                    this.Message = "csv file is invalid, information cannot be attached";
                    return false;
                }
            }

            return true;
        }

        public string Settings_Content
        {
            get
            {
                return this.settings_content;
            }      
            set
            {
                this.settings_content = value;
                // Writing to Properties.Settings.Default and calling Save persists the value at
                // once, before the dialog result is known, so a cancelled dialog still keeps the
                // change.
                Properties.Settings.Default.Settings_Content = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged(nameof(Settings_Content));
            }
        }

        public bool Is_Settings_Checked
        {
            get => _is_settings_checked;
            set
            {
                _is_settings_checked = value;
                Properties.Settings.Default.Is_Settings_Checked = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged(nameof(Is_Settings_Checked));

            }
        }

        public string Settings_Path
        {
            get
            {
                return this.settings_path;
            }
            set
            {
                this.settings_path = value;
                Properties.Settings.Default.Settings_Path = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged(nameof(Settings_Path));
            }
        }


        public bool Is_Info_Attach_Checked
        {
            get => _is_info_attach_checked;
            set
            {
                _is_info_attach_checked = value;
                Properties.Settings.Default.Is_Info_Attach_Checked = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged(nameof(Is_Info_Attach_Checked));

            }
        }

        public string Key_Attribute
        {
            get
            {
                return this.key_attribute;
            }
            set
            {
                // The key is trimmed before it is stored because the command uses it as a column
                // name when matching attribute rows. A null value throws here because Trim is
                // called on it.
                this.key_attribute = value.Trim();
                Properties.Settings.Default.Key_Attribute = this.key_attribute;
                Properties.Settings.Default.Save();
                OnPropertyChanged(nameof(Key_Attribute));
            }
        }

        /// <summary>
        /// Select_X, Select_Y and Select_Z act as a radio group. Setting one to true clears the
        /// others through their setters, so each cleared flag also updates its setting and raises
        /// its own notification. Setting one to false clears nothing, and when none is true the
        /// command rotates about Z.
        /// </summary>
        public bool Select_X
        {
            get
            {
                return this.select_x;
            }
            set
            {
                this.select_x = value;
                if (this.select_x)
                {
                    if (this.select_y)
                    {
                        this.Select_Y = false;
                    }
                    if (this.select_z)
                    {
                        this.Select_Z = false;
                    }
                }
                // The axis, translation and rotation setters do not call Save. Their values reach
                // disk only when a Save call from another setter persists all pending settings.
                Properties.Settings.Default.Select_X = this.select_x;
                OnPropertyChanged(nameof(Select_X));
            }
        }

        public bool Select_Y
        {
            get
            {
                return this.select_y;
            }
            set
            {
                this.select_y = value;
                if (this.select_y)
                {
                    if (this.select_x)
                    {
                        this.Select_X = false;
                    }
                    if (this.select_z)
                    {
                        this.Select_Z = false;
                    }
                }
                Properties.Settings.Default.Select_Y = this.select_y;
                OnPropertyChanged(nameof(Select_Y));
            }
        }

        public bool Select_Z
        {
            get
            {
                return this.select_z;
            }
            set
            {
                this.select_z = value;
                if (this.select_z)
                {
                    if (this.select_x)
                    {
                        this.Select_X = false;

                    }
                    if (this.select_y)
                    {
                        this.Select_Y = false;
                    }
                }
                Properties.Settings.Default.Select_Z = this.select_z;
                OnPropertyChanged(nameof(Select_Z));
            }
        }

        public double Trans_X
        {
            get
            {
                return this.trans_x;
            }
            set
            {
                this.trans_x = value;
                Properties.Settings.Default.Trans_X = this.trans_x;
                OnPropertyChanged(nameof(Trans_X));
            }
        }

        public double Trans_Y
        {
            get
            {
                return this.trans_y;
            }
            set
            {
                this.trans_y = value;
                Properties.Settings.Default.Trans_Y = this.trans_y;
                OnPropertyChanged(nameof(Trans_Y));
            }
        }

        public double Trans_Z
        {
            get
            {
                return this.trans_z;
            }
            set
            {
                this.trans_z = value;
                Properties.Settings.Default.Trans_Z = this.trans_z;
                OnPropertyChanged(nameof(Trans_Z));
            }
        }

        /// <summary>
        /// Files holds the folder names shown in the dialog and is not saved. The command works
        /// from its own full paths, not from this list.
        /// </summary>
        public string[] Files
        {
            get
            {
                return this.files;
            }
            set
            {
                this.files = value;
                base.OnPropertyChanged(nameof(Files));
            }
        }

        public double Rotation
        {
            get
            {
                return this.rotation;
            }
            set
            {
                this.rotation = value;
                Properties.Settings.Default.Rotation = this.rotation;
                base.OnPropertyChanged(nameof(Rotation));
            }
        }

        public bool Is_Transform_Checked
        {
            get => _is_tranform_checked;
            set
            {
                _is_tranform_checked = value;
                Properties.Settings.Default.Is_Transform_Checked = value;
                Properties.Settings.Default.Save();
                base.OnPropertyChanged(nameof(Is_Transform_Checked));
            }
        }

        public string Attribute_File_Path
        {
            get
            {
                return this.attribute_path;
            }
            set
            {
                this.attribute_path = value;
                Properties.Settings.Default.Information_Sheet_Path = value;
                Properties.Settings.Default.Save();
                base.OnPropertyChanged(nameof(Attribute_File_Path));
            }
        }

        public string Param_Rule_Path
        {
            get
            {
                return this.params_rule_path;
            }
            set
            {
                this.params_rule_path = value;
                Properties.Settings.Default.Param_Rule_Path = value;
                Properties.Settings.Default.Save();
                base.OnPropertyChanged(nameof(Param_Rule_Path));
            }
        }

        /// <summary>
        /// The chosen file is accepted only when Csv_Handler.get_headers returns non-null. On
        /// either failure the previous path is kept and only a message is logged.
        /// </summary>
        public void Select_Attribute_File()
        {
            string path;
            if (!IO_Handler.try_select_a_file(out path))
            {
                Log_Message("file selection failed", false);
                return;
            }

            if (Csv_Handler.get_headers(path) == null)
            {
                Log_Message("csv file is invalid", false);
                return;
            }

            Attribute_File_Path = path;
            Log_Message("attributes file selected", true);
        }

        /// <summary>
        /// Follows the same flow as Select_Attribute_File but stores the result in Param_Rule_Path.
        /// </summary>
        public void Select_Params_Rule()
        {
            string path;
            if (!IO_Handler.try_select_a_file(out path))
            {
                Log_Message("file selection failed", false);
                return;
            }

            if (Csv_Handler.get_headers(path) == null)
            {
                Log_Message("csv file is invalid", false);
                return;
            }

            Param_Rule_Path = path;
            Log_Message("attributes file selected", true);
        }

        /// <summary>
        /// A new compiler is built for the current Settings_Path so a newly selected file is
        /// compiled, and Get_Settings later reuses this compiler. On success the compiled result's
        /// text replaces Settings_Content. On failure the content is emptied, so Get_Settings then
        /// compiles an empty string.
        /// </summary>
        public void Load_Settings()
        {
            string msg;
            this.compiler = new settings_compiler(Settings_Path);
            if(compiler.compile_file(out msg))
            {

                Settings_Content = compiler.compiler_result.ToString();
                Log_Message("Settings are updated successfully.", true);
            }
            else
            {
                Settings_Content = "";
                Log_Message(msg, false);
            }
        }

        /// <summary>
        /// Only the compiled text is cleared. Settings_Path and the compiler stay, so Load_Settings
        /// can restore the text.
        /// </summary>
        public void Clear_Settings()
        {
            Settings_Content = "";
            Log_Message("Addtional Settings Cleared", true);
        }

        /// <summary>
        /// Only the path is stored here; the file is not compiled until Load_Settings runs.
        /// </summary>
        public void Select_Settings()
        {
            string path;
            if (!IO_Handler.try_select_a_file(out path))
            {
                Log_Message("file selection failed", false);
                return;
            }

            // The settings file is accepted only if Csv_Handler can read headers from it.
            if (Csv_Handler.get_headers(path) == null)
            {
                Log_Message("csv file is invalid", false);
                return;
            }

            Settings_Path = path;
            Log_Message("settings file selected", true);
        }

        /// <summary>
        /// The path is cleared to an empty string rather than null. The command still passes it to
        /// try_parse_param_rules and only logs that call's result.
        /// </summary>
        public void Clear_Parameter_Rule()
        {
            Param_Rule_Path = "";
            Log_Message("Parameter Rule Cleared.", true);
        }

        /// <summary>
        /// Recompiles Settings_Content on each call instead of caching it. It falls back to a
        /// freshly constructed settings_compilation_result when the settings option is off or
        /// compilation fails. compile_string runs even when the option is off, and its message is
        /// discarded.
        /// </summary>
        public settings_compilation_result Get_Settings()
        {
            string msg;
            bool result = compiler.compile_string(Settings_Content, out msg);
            var settings = compiler.compiler_result;
            if ((!Is_Settings_Checked) || (!result))
            {
                settings = new settings_compilation_result();
            }
            return settings;
        }
    }
}

/*
 * the dialog's choices live here as user-scoped settings on one shared instance. Each property
 * reads and writes the ApplicationSettingsBase indexer under its own name through nameof, so
 * renaming a property renames its stored key, and a value saved under the old name is no longer
 * read. Reads before any stored value return the default from the attribute, converted to the
 * property's type.
 */
using System.Configuration;

namespace bgs_rfa_to_model.Properties
{
    /// <summary>
    /// the dialog's choices, user-scoped, kept between runs by Save()
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access from more than one thread is serialized,
        /// and every caller shares this single object, so a value set anywhere is seen by all
        /// readers.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// the string "0" is converted to the double 0.0, so the translations and the rotation
        /// start at zero for a new user.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public double Trans_X
        {
            // the indexer returns object, so the cast must match the declared type; a different
            // cast throws InvalidCastException.
            get => (double)this[nameof(Trans_X)];
            set => this[nameof(Trans_X)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double Trans_Y
        {
            get => (double)this[nameof(Trans_Y)];
            set => this[nameof(Trans_Y)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double Trans_Z
        {
            get => (double)this[nameof(Trans_Z)];
            set => this[nameof(Trans_Z)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double Rotation
        {
            get => (double)this[nameof(Rotation)];
            set => this[nameof(Rotation)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Select_X
        {
            get => (bool)this[nameof(Select_X)];
            set => this[nameof(Select_X)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Select_Y
        {
            get => (bool)this[nameof(Select_Y)];
            set => this[nameof(Select_Y)] = value;
        }

        /// <summary>
        /// of the three axis choices only Z defaults to true, so a new user starts with Z selected
        /// and X and Y cleared.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool Select_Z
        {
            get => (bool)this[nameof(Select_Z)];
            set => this[nameof(Select_Z)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Is_Transform_Checked
        {
            get => (bool)this[nameof(Is_Transform_Checked)];
            set => this[nameof(Is_Transform_Checked)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Is_Info_Attach_Checked
        {
            get => (bool)this[nameof(Is_Info_Attach_Checked)];
            set => this[nameof(Is_Info_Attach_Checked)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Is_Settings_Checked
        {
            get => (bool)this[nameof(Is_Settings_Checked)];
            set => this[nameof(Is_Settings_Checked)] = value;
        }

        /// <summary>
        /// the text settings default to an empty string, not null, until the user stores a value.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Key_Attribute
        {
            get => (string)this[nameof(Key_Attribute)];
            set => this[nameof(Key_Attribute)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Information_Sheet_Path
        {
            get => (string)this[nameof(Information_Sheet_Path)];
            set => this[nameof(Information_Sheet_Path)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Param_Rule_Path
        {
            get => (string)this[nameof(Param_Rule_Path)];
            set => this[nameof(Param_Rule_Path)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Settings_Path
        {
            get => (string)this[nameof(Settings_Path)];
            set => this[nameof(Settings_Path)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Settings_Content
        {
            get => (string)this[nameof(Settings_Content)];
            set => this[nameof(Settings_Content)] = value;
        }
    }
}

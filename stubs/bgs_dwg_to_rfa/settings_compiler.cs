// Replacement for the maker's DWG-to-RFA converter (bgs_dwg_to_rfa): the settings compiler, written from its callers.
using CsvHelper;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace bgs_dwg_to_rfa
{
    /// <summary>
    /// the compiled settings: name and value, in the order given
    /// </summary>
    public class settings_compilation_result
    {
        public readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// the settings as the csv text that compiles to them
        /// </summary>
        public override string ToString()
        {
            using (var writer = new StringWriter())
            using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
            {
                csv.WriteField("name");
                csv.WriteField("value");
                csv.NextRecord();
                foreach (var setting in this.values)
                {
                    csv.WriteField(setting.Key);
                    csv.WriteField(setting.Value);
                    csv.NextRecord();
                }
                csv.Flush();
                return writer.ToString();
            }
        }
    }

    /// <summary>
    /// compiles the name,value settings csv
    /// </summary>
    public class settings_compiler
    {
        private readonly string path;

        public settings_compiler(string path)
        {
            this.path = path;
        }

        public settings_compilation_result compiler_result { get; private set; } = new settings_compilation_result();

        public bool compile_file(out string msg)
        {
            if (!File.Exists(this.path))
            {
                this.compiler_result = new settings_compilation_result();
                msg = "settings file is not found : " + this.path;
                return false;
            }
            return compile_string(File.ReadAllText(this.path), out msg);
        }

        /// <summary>
        /// false with a message naming the fault, the result then empty
        /// </summary>
        public bool compile_string(string text, out string msg)
        {
            this.compiler_result = new settings_compilation_result();
            var result = new settings_compilation_result();
            using (var csv = new CsvReader(new StringReader(text ?? ""), CultureInfo.InvariantCulture))
            {
                if (!csv.Read() || !csv.ReadHeader() || !csv.HeaderRecord.Contains("name") || !csv.HeaderRecord.Contains("value"))
                {
                    msg = "settings need the columns name and value";
                    return false;
                }
                while (csv.Read())
                {
                    string name = csv.GetField("name");
                    if (string.IsNullOrWhiteSpace(name))
                    {
                        msg = string.Format("settings row {0} has no name", csv.Parser.Row);
                        return false;
                    }
                    if (result.values.ContainsKey(name))
                    {
                        msg = string.Format("setting {0} is given twice", name);
                        return false;
                    }
                    result.values.Add(name, csv.GetField("value"));
                }
            }
            this.compiler_result = result;
            msg = string.Format("{0} settings compiled", result.values.Count);
            return true;
        }
    }
}

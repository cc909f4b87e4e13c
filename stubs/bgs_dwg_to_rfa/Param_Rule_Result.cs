// Replacement for the maker's DWG-to-RFA converter (bgs_dwg_to_rfa): the parameter rules, written from their callers.
using Bgs_Lib;
using System.Collections.Generic;
using System.Linq;

namespace bgs_dwg_to_rfa
{
    /// <summary>
    /// a row of the parameter rule csv: kind is instance or type
    /// </summary>
    public class param_rule
    {
        public string parameter { get; set; }
        public string kind { get; set; }
    }

    public class Param_Rule_Result
    {
        public List<param_rule> rules { get; private set; } = new List<param_rule>();

        /// <summary>
        /// reads the parameter,kind rows; false, with no rules, for a missing file or another kind
        /// </summary>
        public bool try_parse_param_rules(string path)
        {
            List<param_rule> list;
            this.rules = new List<param_rule>();
            if (!Csv_Handler.try_get_object_list(path, out list) || list.Any(r => r.kind != "instance" && r.kind != "type"))
            {
                return false;
            }
            this.rules = list;
            return true;
        }

        /// <summary>
        /// a parameter with no rule is an instance parameter
        /// </summary>
        public bool is_instance(string parameter)
        {
            return !this.rules.Any(r => r.parameter == parameter && r.kind == "type");
        }
    }
}

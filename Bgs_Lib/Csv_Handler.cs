using CsvHelper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Bgs_Lib
{
    /// <summary>
    /// reads csv files with the invariant culture
    /// </summary>
    public static class Csv_Handler
    {
        /// <summary>
        /// the header names; null when the file is missing, empty or unreadable
        /// </summary>
        public static string[] get_headers(string path)
        {
            try
            {
                using (var reader = new StreamReader(path))
                using (var csv = new CsvReader(reader, CultureInfo.InvariantCulture))
                {
                    if (!csv.Read())
                    {
                        return null;
                    }
                    csv.ReadHeader();
                    return csv.HeaderRecord;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// one object a row, mapped by header; false when the file is missing or a row does not convert
        /// </summary>
        public static bool try_get_object_list<T>(string path, out List<T> list)
        {
            list = new List<T>();
            try
            {
                using (var reader = new StreamReader(path))
                using (var csv = new CsvReader(reader, CultureInfo.InvariantCulture))
                {
                    list = csv.GetRecords<T>().ToList();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// one dictionary a row, keyed by header
        /// </summary>
        public static List<Dictionary<string, string>> build_dictionary_on_header(string path)
        {
            var rows = new List<Dictionary<string, string>>();
            using (var reader = new StreamReader(path))
            using (var csv = new CsvReader(reader, CultureInfo.InvariantCulture))
            {
                csv.Read();
                csv.ReadHeader();
                while (csv.Read())
                {
                    rows.Add(csv.HeaderRecord.ToDictionary(h => h, h => csv.GetField(h)));
                }
            }
            return rows;
        }
    }
}

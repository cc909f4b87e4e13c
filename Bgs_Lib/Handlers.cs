using System;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Bgs_Lib
{
    /// <summary>
    /// appends messages, with the time, to one log file in the user's temp folder
    /// </summary>
    public class Log_Handler
    {
        private static readonly string log_path = Path.Combine(Path.GetTempPath(), "bgs_log.txt");

        public void log_msg(string msg)
        {
            File.AppendAllText(log_path, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, msg, Environment.NewLine));
        }
    }

    public static class Unit_Handler
    {
        public static double mm_to_foot(double mm)
        {
            return mm / 304.8;
        }

        public static double deg_to_rad(double deg)
        {
            return deg * Math.PI / 180;
        }
    }

    public static class String_Handler
    {
        /// <summary>
        /// a new guid at each read
        /// </summary>
        public static string guid_string => Guid.NewGuid().ToString();
    }

    public static class UI_Handler
    {
        /// <summary>
        /// false when any element below obj has a binding validation error
        /// </summary>
        public static bool check_data_validation(DependencyObject obj)
        {
            return !Validation.GetHasError(obj) && LogicalTreeHelper.GetChildren(obj).OfType<DependencyObject>().All(check_data_validation);
        }
    }

    public static class Entitlement_Handler
    {
        /// <summary>
        /// true only when this computer belongs to the network domain; throws where the domain cannot be read
        /// </summary>
        public static bool Verify_Domanin_Name(string domain)
        {
            return string.Equals(Domain.GetComputerDomain().Name, domain, StringComparison.OrdinalIgnoreCase);
        }
    }
}

// Does Revit's part: makes the stand-in's Application and command data, runs the command, and shows what it gave.
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace example
{
    public static class Program
    {
        public static void Main()
        {
            var command_data = new ExternalCommandData { Application = new UIApplication(new Application()) };
            string message = "";
            try
            {
                Result result = new bgs_rfa_to_model.main().Execute(command_data, ref message, new ElementSet());
                Console.WriteLine("Result : {0}\nmessage : {1}", result, message);
            }
            catch (Exception e)
            {
                Console.WriteLine("RFA to Model raised : {0}", e);
            }
        }
    }
}

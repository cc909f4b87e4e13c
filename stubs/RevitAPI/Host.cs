// Stand-in for Revit's API (the CAD host, not rebuilt): the attributes, the UI and the Application that bgs_rfa_to_model calls.
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }

    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>
    /// the running Revit: holds the open documents in memory; templates are not read
    /// </summary>
    public class Application
    {
        internal readonly List<Document> documents = new List<Document>();

        public Document NewProjectDocument(string templateFileName) => new Document(this, false);

        public Document NewFamilyDocument(string templateFileName) => new Document(this, true);
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    /// <summary>
    /// what Revit hands to an external command
    /// </summary>
    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public class UIApplication
    {
        public UIApplication(Application revitApplication) { Application = revitApplication; }

        public Application Application { get; }

        /// <summary>
        /// the document of that path that the Application holds
        /// </summary>
        public UIDocument OpenAndActivateDocument(string fileName)
        {
            return new UIDocument(Application.documents.First(d => d.PathName == Path.GetFullPath(fileName)));
        }
    }

    public class UIDocument
    {
        internal UIDocument(Document document) { Document = document; }

        public Document Document { get; }
    }

    /// <summary>
    /// Revit's message box, printed to the console
    /// </summary>
    public static class TaskDialog
    {
        public static void Show(string title, string mainInstruction)
        {
            Console.WriteLine("[{0}] {1}", title, mainInstruction);
        }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural }
}

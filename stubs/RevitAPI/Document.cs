// Stand-in for Revit's API (the CAD host, not rebuilt): documents held in memory and written as readable text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public class ElementSet { }

    public class DWGImportOptions { }

    public enum BuiltInParameterGroup { PG_DATA }

    public enum ParameterType { Text, Integer }

    /// <summary>
    /// a project (.rvt) or a family (.rfa) document
    /// </summary>
    public class Document
    {
        internal readonly Dictionary<int, Element> elements = new Dictionary<int, Element>();
        private readonly Application application;
        private string imported_dwg;

        internal Document(Application application, bool is_family)
        {
            this.application = application;
            application.documents.Add(this);
            Create = new Creation.Document(this);
            ActiveView = new View(this);
            FamilyManager = is_family ? new FamilyManager() : null;
        }

        public Creation.Document Create { get; }

        public View ActiveView { get; }

        public FamilyManager FamilyManager { get; }

        public string PathName { get; private set; } = "";

        public Element GetElement(ElementId id)
        {
            Element element;
            elements.TryGetValue(id.IntegerValue, out element);
            return element;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Revit, where Regenerate updates the model's geometry
        /// and derived values after changes.
        /// </summary>
        public void Regenerate() { }

        /// <summary>
        /// records the DWG's name: DWG files are not read
        /// </summary>
        public bool Import(string file, DWGImportOptions options, View pDBView, out ElementId elementId)
        {
            imported_dwg = Path.GetFileName(file);
            elementId = new Element(this).Id;
            return true;
        }

        /// <summary>
        /// reads a family file that SaveAs wrote: one type, inactive, with the type parameters
        /// </summary>
        public bool LoadFamily(string filename, out Family family)
        {
            family = new Family(this) { Name = Path.GetFileNameWithoutExtension(filename) };
            FamilySymbol symbol = new FamilySymbol(this, family) { Name = family.Name };
            foreach (string line in File.ReadLines(filename).Where(l => l.Contains(" parameter ")))
            {
                string[] kind_and_rest = line.Split(new[] { " parameter " }, 2, StringSplitOptions.None);
                string[] name_and_value = kind_and_rest[1].Split(new[] { " = " }, 2, StringSplitOptions.None);
                Parameter p = new Parameter { name = name_and_value[0], value = name_and_value[1] };
                (kind_and_rest[0] == "instance" ? family.instance_parameters : symbol.parameters).Add(p);
            }
            // Always true in this stub; Revit's LoadFamily gives false when the family is already
            // loaded in the document.
            return true;
        }

        public void SaveAs(string filepath)
        {
            // A file already at that path is overwritten here, unlike Revit, whose SaveAs throws
            // when the file exists.
            PathName = Path.GetFullPath(filepath);
            Save();
        }

        public void Save()
        {
            File.WriteAllLines(PathName, FamilyManager == null ? model_text() : family_text());
        }

        public bool Close(bool saveModified)
        {
            if (saveModified) Save();
            return application.documents.Remove(this);
        }

        private IEnumerable<string> family_text()
        {
            yield return "family " + Path.GetFileNameWithoutExtension(PathName);
            yield return "import " + imported_dwg;
            foreach (FamilyParameter p in FamilyManager.parameters)
                yield return string.Format("{0} parameter {1} = {2}", p.is_instance ? "instance" : "type", p.name, p.value);
        }

        private IEnumerable<string> model_text()
        {
            yield return "model " + Path.GetFileNameWithoutExtension(PathName);
            foreach (FamilySymbol s in elements.Values.OfType<FamilySymbol>())
                yield return string.Format("type {0}: {1}", s.Name, values(s.parameters));
            foreach (FamilyInstance i in elements.Values.OfType<FamilyInstance>())
                yield return string.Format("instance {0} of {1} at {2} facing {3} on plane {4}: {5}",
                    i.Id.IntegerValue, i.Symbol.Name, i.location, i.facing, i.host.Name, values(i.parameters));
        }

        private static string values(List<Parameter> parameters) => string.Join("; ", parameters.Select(p => p.name + " = " + p.value));

        /// <summary>
        /// Revit's warning for instances of one type at one place
        /// </summary>
        internal List<FailureMessageAccessor> failures()
        {
            return elements.Values.OfType<FamilyInstance>().GroupBy(i => i.Symbol.Name + i.location).Where(g => g.Count() > 1)
                .Select(g => new FailureMessageAccessor("There are identical instances in the same place: " + g.Key)).ToList();
        }
    }

    /// <summary>
    /// the document's elements, narrowed by class
    /// </summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> elements;

        public FilteredElementCollector(Document document) { elements = document.elements.Values; }

        public FilteredElementCollector OfClass(Type type)
        {
            elements = elements.Where(type.IsInstanceOfType);
            return this;
        }

        public IEnumerator<Element> GetEnumerator() => elements.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Parameter
    {
        internal string name;
        internal string value = "";
        internal bool is_instance;

        public bool IsReadOnly => false;

        public bool Set(int value) => Set(value.ToString());

        public bool Set(string value)
        {
            this.value = value;
            return true;
        }
    }

    public class FamilyParameter : Parameter { }

    /// <summary>
    /// the parameters of a family document
    /// </summary>
    public class FamilyManager
    {
        internal readonly List<FamilyParameter> parameters = new List<FamilyParameter>();

        internal FamilyManager() { }

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance)
        {
            // Group and type are ignored, and a repeated name is added again, unlike Revit, which
            // throws when a parameter of that name already exists.
            FamilyParameter p = new FamilyParameter { name = parameterName, is_instance = isInstance };
            parameters.Add(p);
            return p;
        }

        public void Set(FamilyParameter familyParameter, string value) => familyParameter.Set(value);
    }

    public class Transaction : IDisposable
    {
        private readonly Document document;
        private FailureHandlingOptions options = new FailureHandlingOptions();

        public Transaction(Document document) { this.document = document; }

        /// <summary>
        /// Nothing is opened or checked in this stub, whereas Revit throws when a document is
        /// changed outside a started transaction.
        /// </summary>
        public void Start(string transactionName) { }

        public FailureHandlingOptions GetFailureHandlingOptions() => options;

        public void SetFailureHandlingOptions(FailureHandlingOptions options) { this.options = options; }

        /// <summary>
        /// hands the failures to the preprocessor that was set; those it leaves are shown
        /// </summary>
        public void Commit()
        {
            FailuresAccessor accessor = new FailuresAccessor(document.failures());
            if (accessor.messages.Count > 0 && options.preprocessor != null)
                options.preprocessor.PreprocessFailures(accessor);
            accessor.messages.ForEach(m => Console.WriteLine("Warning: " + m.text));
        }

        /// <summary>
        /// Empty here, so changes stay when a transaction is disposed without a commit, unlike
        /// Revit, which rolls them back.
        /// </summary>
        public void Dispose() { }
    }

    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor preprocessor;

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor failuresPreprocessor)
        {
            preprocessor = failuresPreprocessor;
            return this;
        }
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public enum FailureProcessingResult { Continue, ProceedWithCommit }

    public enum FailureSeverity { Warning, Error }

    public class FailureMessageAccessor
    {
        internal readonly string text;

        internal FailureMessageAccessor(string text) { this.text = text; }

        /// <summary>
        /// Every failure is a warning in this stub; Revit reports each failure's real severity,
        /// which can be an error.
        /// </summary>
        public FailureSeverity GetSeverity() => FailureSeverity.Warning;
    }

    public class FailuresAccessor
    {
        internal readonly List<FailureMessageAccessor> messages;

        internal FailuresAccessor(List<FailureMessageAccessor> messages) { this.messages = messages; }

        public IList<FailureMessageAccessor> GetFailureMessages() => messages.ToList();

        public void DeleteWarning(FailureMessageAccessor failure) => messages.Remove(failure);

        public void DeleteAllWarnings() => messages.RemoveAll(m => m.GetSeverity() == FailureSeverity.Warning);
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    /// <summary>
    /// makes the elements of a document
    /// </summary>
    public class Document
    {
        private readonly DB.Document document;

        internal Document(DB.Document document) { this.document = document; }

        public ReferencePlane NewReferencePlane(XYZ bubbleEnd, XYZ freeEnd, XYZ cutVec, View pView)
        {
            return new ReferencePlane(document);
        }

        /// <summary>
        /// an instance hosted on the plane of the reference, at location, facing referenceDirection
        /// </summary>
        public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            return new FamilyInstance(document, reference.plane, location, referenceDirection, symbol);
        }
    }
}

// Stand-in for Revit's API (the CAD host, not rebuilt): geometry and the elements that bgs_rfa_to_model places.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// a point or a direction, in feet
    /// </summary>
    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public XYZ Normalize()
        {
            double length = Math.Sqrt(X * X + Y * Y + Z * Z);
            return new XYZ(X / length, Y / length, Z / length);
        }

        public XYZ CrossProduct(XYZ source) => new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);

        public static XYZ operator +(XYZ left, XYZ right) => new XYZ(left.X + right.X, left.Y + right.Y, left.Z + right.Z);

        public override string ToString()
        {
            Func<double, double> round = v => Math.Round(v, 6) + 0.0;
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", round(X), round(Y), round(Z));
        }
    }

    public class Line
    {
        internal XYZ origin, direction;

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            // Endpoints at the same place give a zero length and NaN coordinates here, unlike
            // Revit, which throws when the points are too close.
            XYZ direction = new XYZ(endpoint2.X - endpoint1.X, endpoint2.Y - endpoint1.Y, endpoint2.Z - endpoint1.Z).Normalize();
            return new Line { origin = endpoint1, direction = direction };
        }
    }

    public class ElementId
    {
        public ElementId(int id) { IntegerValue = id; }

        public int IntegerValue { get; }
    }

    public class Element
    {
        internal readonly List<Parameter> parameters = new List<Parameter>();

        internal Element(Document document)
        {
            Document = document;
            Id = new ElementId(document.elements.Count + 1);
            document.elements.Add(Id.IntegerValue, this);
        }

        public ElementId Id { get; }

        public string Name { get; set; }

        public Document Document { get; }

        /// <summary>
        /// null for a name the element lacks
        /// </summary>
        public Parameter LookupParameter(string name) => parameters.Find(p => p.name == name);

        internal virtual void transform(Func<XYZ, XYZ> point, Func<XYZ, XYZ> direction) { }
    }

    public class View : Element
    {
        internal View(Document document) : base(document) { }
    }

    public class Reference
    {
        internal ReferencePlane plane;
    }

    /// <summary>
    /// a plane that hosts instances; its own geometry is not kept
    /// </summary>
    public class ReferencePlane : Element
    {
        internal ReferencePlane(Document document) : base(document) { }

        public Reference GetReference() => new Reference { plane = this };
    }

    public class Family : Element
    {
        internal readonly List<Parameter> instance_parameters = new List<Parameter>();
        internal FamilySymbol symbol;

        internal Family(Document document) : base(document) { }

        /// <summary>
        /// Only the one symbol that LoadFamily made is returned, whereas in Revit a family can hold
        /// several types.
        /// </summary>
        public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId> { symbol.Id };
    }

    public class FamilySymbol : Element
    {
        internal readonly Family family;

        internal FamilySymbol(Document document, Family family) : base(document)
        {
            this.family = family;
            family.symbol = this;
        }

        public bool IsActive { get; private set; }

        public void Activate() { IsActive = true; }
    }

    public class FamilyInstance : Element
    {
        internal readonly ReferencePlane host;
        internal XYZ location, facing;

        internal FamilyInstance(Document document, ReferencePlane host, XYZ location, XYZ facing, FamilySymbol symbol) : base(document)
        {
            this.host = host;
            this.location = location;
            this.facing = facing;
            Symbol = symbol;
            Name = symbol.Name;
            parameters.AddRange(symbol.family.instance_parameters.Select(p => new Parameter { name = p.name, value = p.value }));
        }

        public FamilySymbol Symbol { get; }

        internal override void transform(Func<XYZ, XYZ> point, Func<XYZ, XYZ> direction)
        {
            location = point(location);
            facing = direction(facing);
        }
    }

    /// <summary>
    /// moves the listed elements and the instances hosted on a listed reference plane
    /// </summary>
    public static class ElementTransformUtils
    {
        public static void RotateElements(Document document, ICollection<ElementId> elementsToRotate, Line axis, double angle)
        {
            XYZ o = axis.origin, k = axis.direction;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            Func<XYZ, XYZ> turn = v =>
            {
                XYZ kv = k.CrossProduct(v);
                double d = (k.X * v.X + k.Y * v.Y + k.Z * v.Z) * (1 - cos);
                return new XYZ(v.X * cos + kv.X * sin + k.X * d, v.Y * cos + kv.Y * sin + k.Y * d, v.Z * cos + kv.Z * sin + k.Z * d);
            };
            transform(document, elementsToRotate, p => o + turn(new XYZ(p.X - o.X, p.Y - o.Y, p.Z - o.Z)), turn);
        }

        public static void MoveElements(Document document, ICollection<ElementId> elementsToMove, XYZ translation)
        {
            transform(document, elementsToMove, p => p + translation, v => v);
        }

        private static void transform(Document document, ICollection<ElementId> ids, Func<XYZ, XYZ> point, Func<XYZ, XYZ> direction)
        {
            foreach (Element e in document.elements.Values)
            {
                FamilyInstance instance = e as FamilyInstance;
                if (ids.Contains(e.Id) || (instance != null && ids.Contains(instance.host.Id)))
                    e.transform(point, direction);
            }
        }
    }
}

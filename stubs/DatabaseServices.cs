// A plain stand-in for AutoCAD's .NET API (Autodesk.AutoCAD.DatabaseServices), so that the plug-in runs without AutoCAD.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }

    /// <summary>The drawing units, numbered as in DXF's INSUNITS.</summary>
    public enum UnitsValue { Undefined = 0, Inches = 1, Millimeters = 4 }

    public enum DxfCode { Start = 0 }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
    }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() { return Value.ToString("X"); }
    }

    public struct ObjectId
    {
        internal ObjectId(Database db, long handle) { Database = db; Handle = new Handle(handle); }
        public static ObjectId Null { get { return default(ObjectId); } }
        public Database Database { get; }
        public Handle Handle { get; }
        internal DBObject Object { get { return Database.Objects[Handle.Value]; } }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase { get; set; } = new Database();
    }

    /// <summary>A drawing: every object it holds, found by its id, with model space and layer "0".</summary>
    public class Database
    {
        internal readonly Dictionary<long, DBObject> Objects = new Dictionary<long, DBObject>();

        public Database()
        {
            BlockTableId = Add(new BlockTable());
            LayerTableId = Add(new LayerTable());
            ((BlockTable)BlockTableId.Object).Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            ((LayerTable)LayerTableId.Object).Add(new LayerTableRecord { Name = "0" });
        }

        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public UnitsValue Insunits { get; set; } = UnitsValue.Millimeters;
        public TransactionManager TransactionManager { get; } = new TransactionManager();

        internal ObjectId Add(DBObject obj)
        {
            obj.ObjectId = new ObjectId(this, Objects.Count + 1);
            Objects.Add(obj.ObjectId.Handle.Value, obj);
            return obj.ObjectId;
        }
    }

    /// <summary>Objects are changed in place, so a transaction has nothing to undo or write back.</summary>
    public class TransactionManager
    {
        public Transaction StartTransaction() { return new Transaction(); }
        public void QueueForGraphicsFlush() { }
    }

    public class Transaction : IDisposable
    {
        /// <summary>
        /// The mode is ignored here, so an object opened ForRead can still be changed; AutoCAD
        /// throws when an object opened for read is modified.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode) { return id.Object; }
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
        public void Commit() { }
        public void Dispose() { }
    }

    /// <summary>Holds nothing native here, so Dispose has nothing to free.</summary>
    public abstract class DBObject : IDisposable
    {
        public ObjectId ObjectId { get; internal set; }
        public Handle Handle { get { return ObjectId.Handle; } }
        public void Dispose() { }
    }

    public class DBObjectCollection : Collection<DBObject> { }

    public abstract class SymbolTable : DBObject
    {
        private readonly Dictionary<string, ObjectId> records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public bool Has(string name) { return records.ContainsKey(name); }
        public ObjectId this[string name] { get { return records[name]; } }

        public ObjectId Add(SymbolTableRecord record)
        {
            // A duplicate name throws ArgumentException from the dictionary here, where AutoCAD
            // throws its own duplicate-record error.
            records.Add(record.Name, ObjectId.Database.Add(record));
            return record.ObjectId;
        }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class BlockTable : SymbolTable { }
    public class LayerTable : SymbolTable { }
    public class LayerTableRecord : SymbolTableRecord { }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        private readonly List<ObjectId> entities = new List<ObjectId>();

        public UnitsValue Units { get; set; }

        public ObjectId AppendEntity(Entity entity)
        {
            entities.Add(ObjectId.Database.Add(entity));
            return entity.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator() { return entities.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class Entity : DBObject
    {
        /// <summary>Where the transformations so far have taken the entity's own geometry.</summary>
        internal Matrix3d Placement { get; private set; } = Matrix3d.Identity;

        public string Layer { get; set; } = "0";
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 256);
        internal virtual string DxfName { get { return GetType().Name.ToUpperInvariant(); } }

        public void SetDatabaseDefaults()
        {
            Layer = "0";
            Color = Color.FromColorIndex(ColorMethod.ByAci, 256);
        }

        public virtual void TransformBy(Matrix3d transform) { Placement = transform * Placement; }

        public Entity GetTransformedCopy(Matrix3d transform)
        {
            Entity copy = (Entity)MemberwiseClone();
            copy.ObjectId = ObjectId.Null;
            copy.TransformBy(transform);
            return copy;
        }
    }

    /// <summary>A lightweight polyline: 2D vertices at an elevation in the XY plane.</summary>
    public class Polyline : Entity
    {
        private Point2d[] vertices = new Point2d[0];

        public double Elevation { get; set; }
        public bool Closed { get; set; }
        public int NumberOfVertices { get { return vertices.Length; } }
        internal override string DxfName { get { return "LWPOLYLINE"; } }

        public Point2d GetPoint2dAt(int index) { return vertices[index]; }

        /// <summary>
        /// Bulge and widths are dropped here, so every segment is straight with no width; AutoCAD
        /// stores them with the vertex.
        /// </summary>
        public void AddVertexAt(int index, Point2d point, double bulge, double startWidth, double endWidth)
        {
            List<Point2d> list = new List<Point2d>(vertices);
            list.Insert(index, point);
            vertices = list.ToArray();
        }

        /// <summary>A transformation that keeps the XY plane moves the vertices; any other is kept aside.</summary>
        public override void TransformBy(Matrix3d transform)
        {
            CoordinateSystem3d cs = transform.CoordinateSystem3d;
            if (cs.Xaxis.Z != 0 || cs.Yaxis.Z != 0 || cs.Zaxis.X != 0 || cs.Zaxis.Y != 0)
            {
                base.TransformBy(transform);
                return;
            }
            Point3d[] moved = Array.ConvertAll(vertices, v => new Point3d(v.X, v.Y, Elevation).TransformBy(transform));
            vertices = Array.ConvertAll(moved, p => new Point2d(p.X, p.Y));
            Elevation = new Point3d(0, 0, Elevation).TransformBy(transform).Z;
        }
    }

    public class Circle : Entity
    {
        public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Normal = normal; Radius = radius; }
        public Point3d Center { get; }
        public Vector3d Normal { get; }
        public double Radius { get; }
    }

    public class Region : Entity
    {
        internal Entity Boundary { get; private set; }

        /// <summary>One region for each closed curve in curves.</summary>
        public static DBObjectCollection CreateFromCurves(DBObjectCollection curves)
        {
            DBObjectCollection regions = new DBObjectCollection();
            foreach (DBObject curve in curves)
                if (curve is Circle || (curve as Polyline)?.Closed == true)
                    regions.Add(new Region { Boundary = (Entity)curve });
            return regions;
        }
    }

    public class Solid3d : Entity
    {
        internal double SphereRadius { get; private set; }
        internal Region Profile { get; private set; }
        internal double Height { get; private set; }
        internal override string DxfName { get { return "3DSOLID"; } }

        /// <summary>
        /// Only the radius is kept here; AutoCAD builds the sphere's body centred at the origin.
        /// </summary>
        public void CreateSphere(double radius) { SphereRadius = radius; }

        /// <summary>
        /// No solid is built here and taperAngle is ignored; AutoCAD sweeps the region by the
        /// height and tapers it by that angle.
        /// </summary>
        public void Extrude(Region region, double height, double taperAngle)
        {
            Profile = region;
            Height = height;
        }
    }

    public class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
        }

        public ObjectId BlockTableRecord { get; }
        public string Name { get { return ((BlockTableRecord)BlockTableRecord.Object).Name; } }
        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);
        internal override string DxfName { get { return "INSERT"; } }

        /// <summary>Displacement to Position, then rotation about Z, then scaling.</summary>
        public Matrix3d BlockTransform
        {
            get
            {
                return Matrix3d.Displacement(new Point3d(0, 0, 0).GetVectorTo(Position))
                    * Matrix3d.Rotation(Rotation, new Vector3d(0, 0, 1), new Point3d(0, 0, 0))
                    * Matrix3d.Scaling(ScaleFactors);
            }
        }

        public override void TransformBy(Matrix3d transform)
        {
            CoordinateSystem3d cs = (transform * BlockTransform).CoordinateSystem3d;
            Position = cs.Origin;
            double angle = Math.Atan2(cs.Xaxis.Y, cs.Xaxis.X);
            Rotation = angle < 0 ? angle + 2 * Math.PI : angle;
            ScaleFactors = new Scale3d(cs.Xaxis.Length, cs.Yaxis.Length, cs.Zaxis.Length);
        }

        /// <summary>The factor from the block definition's units to the drawing's.</summary>
        public double UnitFactor
        {
            get
            {
                UnitsValue from = ((BlockTableRecord)BlockTableRecord.Object).Units;
                UnitsValue to = BlockTableRecord.Database.Insunits;
                return from == UnitsValue.Undefined || to == UnitsValue.Undefined ? 1 : Millimetres(from) / Millimetres(to);
            }
        }

        /// <summary>
        /// Every unit but inches counts as millimetres here; AutoCAD's UnitsValue has many more
        /// units, each with its own factor.
        /// </summary>
        private static double Millimetres(UnitsValue unit) { return unit == UnitsValue.Inches ? 25.4 : 1; }
    }
}

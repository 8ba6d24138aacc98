using System;
using System.Globalization;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Layer_Functions;
using Route_Planner;

namespace Example
{
    /// <summary>
    /// Does AutoCAD's part of TESTROUTE here. Each argument is a polyline: its layer, its elevation and
    /// its vertices as x,y. The window can't open on this machine, so its fields are asked on the
    /// console; the selection and the reverse question are then asked by the plug-in itself.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            Database db = HostApplicationServices.WorkingDatabase = new Database();

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord ms = ModelSpace(trans, db);
                foreach (string arg in args)
                {
                    string[] words = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Polyline poly = new Polyline { Layer = Layer_Handler.GetLayer(db, words[0]), Elevation = Number(words[1]) };
                    for (int i = 2; i < words.Length; i++)
                    {
                        string[] xy = words[i].Split(',');
                        poly.AddVertexAt(i - 2, new Point2d(Number(xy[0]), Number(xy[1])), 0, 0, 0);
                    }
                    ms.AppendEntity(poly);
                    trans.AddNewlyCreatedDBObject(poly, true);
                    Console.WriteLine("Polyline on layer " + poly.Layer + ": handle " + poly.Handle);
                }
                trans.Commit();
            }

            // A new view model loads the saved settings, as TESTROUTE's does; each answer goes through
            // the property that the window's field is bound to.
            planner_view_model vm = new planner_view_model();
            double value;
            if (double.TryParse(Ask("Maximum Distance", vm.Max_Dist), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) vm.Max_Dist = value;
            if (double.TryParse(Ask("Minimum Distance", vm.Min_Dist), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) vm.Min_Dist = value;
            if (double.TryParse(Ask("Scale Factor", vm.Factor), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) vm.Factor = value;
            string unit = Ask("Unit (" + string.Join("/", vm.Units_List) + ")", vm.Unit);
            if (vm.Units_List.Contains(unit)) vm.Unit = unit;
            string kind = Ask("Directional or Undirectional", vm.Is_Directional ? "Directional" : "Undirectional").ToLowerInvariant();
            if (kind == "directional" || kind == "undirectional") vm.Is_Directional = kind == "directional";

            vm.Generate();

            Console.WriteLine();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ModelSpace(trans, db))
                {
                    BlockReference br = trans.GetObject(id, OpenMode.ForRead) as BlockReference;
                    if (br == null) continue;
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} layer {2} at ({3:0.###},{4:0.###},{5:0.###}) rotation {6:0.###} scale ({7:0.###},{8:0.###},{9:0.###})",
                        br.Handle, br.Name, br.Layer, br.Position.X, br.Position.Y, br.Position.Z, br.Rotation * 180 / Math.PI,
                        br.ScaleFactors.X, br.ScaleFactors.Y, br.ScaleFactors.Z));
                }
                trans.Commit();
            }
        }

        private static BlockTableRecord ModelSpace(Transaction trans, Database db)
        {
            BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            return trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Shows the field's label and value; an empty answer keeps the value.</summary>
        private static string Ask(string label, object value)
        {
            Console.Write(string.Format(CultureInfo.InvariantCulture, "{0} <{1}>: ", label, value));
            return (Console.ReadLine() ?? "").Trim();
        }
    }
}

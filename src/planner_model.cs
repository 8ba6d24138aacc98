/*
 * Places route symbol blocks along user-selected lightweight polylines. generate_route drives the
 * flow: it prompts for polylines, makes sure the directional or undirectional symbol block exists,
 * computes points and directions for each polyline, inserts block references there, and then
 * resizes and relayers them. The block builders reuse an existing definition of the same name, so
 * the symbol geometry is built once per drawing. Each post-processing helper opens its own
 * transaction and skips any id that is not a block reference. The order in which generate_route
 * calls them matters, because fix_auto_scale overwrites the scale that post_processing_scale then
 * multiplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;

using Layer_Functions;
using Block_Functions;
using Transaction_Functions;
using User_Functions;

namespace Route_Planner
{
    public class planner_model
    {
        #region Selections
        /// <summary>
        /// Returns the ids of the picked polylines, or null when the prompt ends without OK, such
        /// as on cancel. The filter on the DXF start code limits picks to LWPOLYLINE entities.
        /// </summary>
        public static ObjectId[] select_lw_polylines()
        {
            TypedValue[] tvs =
                new TypedValue[1] {
                    new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                };

            SelectionFilter filter = new SelectionFilter(tvs);

            Editor ed =  Application.DocumentManager.MdiActiveDocument.Editor;

            PromptSelectionOptions options =  new PromptSelectionOptions();
            options.MessageForAdding = "\nPlease Select Polyline to Add Route Symbol : ";
            PromptSelectionResult psr = ed.GetSelection(options, filter);

            if (psr.Status != PromptStatus.OK)
                return null;
            else
                return psr.Value.GetObjectIds();
        }
        #endregion Selections

        #region Block_Creations

        /// <summary>
        /// Returns the id of the block named name, building it first when the block table lacks it.
        /// The new block is a radius-1 sphere on the 3D layer plus three radius-1 circles in the
        /// XY, YZ and XZ planes on the 2D layer, all centred at the origin.
        /// </summary>
        public static ObjectId create_route_block_undirectional(string name, UnitsValue unit)
        {
            ObjectId id = ObjectId.Null;

            Database db = HostApplicationServices.WorkingDatabase;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                ObjectId id_block_table = db.BlockTableId;
                BlockTable bt = trans.GetObject(id_block_table, OpenMode.ForRead) as BlockTable;

                if (bt.Has(name))
                {
                    id = bt[name];
                }
                else
                {
                    #region create_3d_sphere

                    Solid3d sphere = new Solid3d();
                    sphere.CreateSphere(1);

                    sphere.Layer = Layer_Handler.GetLayer(db,"Route_Undirectional_3D");
                    // Colour index 0 is ByBlock, so each part takes the colour of the block
                    // reference that shows it.
                    sphere.Color = Color.FromColorIndex(ColorMethod.ByAci, 0);
                   
                    #endregion create_3d_sphere

                    #region create_3d_circles

                    Circle circle_1 = new Circle(new Point3d(0, 0, 0), new Vector3d(0, 0, 1), 1);
                    Circle circle_2 = new Circle(new Point3d(0, 0, 0), new Vector3d(1, 0, 0), 1);
                    Circle circle_3 = new Circle(new Point3d(0, 0, 0), new Vector3d(0, 1, 0), 1);

                    circle_1.Color = Color.FromColorIndex(ColorMethod.ByAci, 0);
                    circle_2.Color = Color.FromColorIndex(ColorMethod.ByAci, 0);
                    circle_3.Color = Color.FromColorIndex(ColorMethod.ByAci, 0);

                    circle_1.Layer = Layer_Handler.GetLayer(db, "Route_Undirectional_2D");
                    circle_3.Layer = Layer_Handler.GetLayer(db, "Route_Undirectional_2D");
                    circle_2.Layer = Layer_Handler.GetLayer(db, "Route_Undirectional_2D");

                    #endregion create_3d_circles

                    Entity[] routeParts = new Entity[4] { sphere, circle_1 , circle_2 , circle_3 };

                    id = Block_Handler.CreateBlockTableRecord(db,name,routeParts,unit);
                }

                trans.Commit();
            }

            return id;
        }

        /// <summary>
        /// Uses the same lookup-or-build pattern as the undirectional block. Here the symbol is an
        /// arrow outline plus an extruded solid of it, and each of the two is duplicated in a
        /// second plane.
        /// </summary>
        public static ObjectId create_route_block_directional(string name, UnitsValue unit)
        {
            ObjectId id = ObjectId.Null;

            Database db = HostApplicationServices.WorkingDatabase;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                ObjectId id_block_table = db.BlockTableId;
                BlockTable bt = trans.GetObject(id_block_table, OpenMode.ForRead) as BlockTable;

                if (bt.Has(name))
                {
                    id = bt[name];
                }
                else
                {
                    #region create_arrow

                    Polyline arrow = new Polyline();
                    double side_length = 1;

                    arrow.SetDatabaseDefaults();
                    // The six vertices trace an arrow pointing along +X, with its tip at (2,0),
                    // shoulders at (1,±1), back corners at (-1,±1) and a notch at the origin.
                    arrow.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
                    arrow.AddVertexAt(1, new Point2d(-side_length, side_length), 0, 0, 0);
                    arrow.AddVertexAt(2, new Point2d(side_length, side_length), 0, 0, 0);
                    arrow.AddVertexAt(3, new Point2d(2 * side_length, 0), 0, 0, 0);
                    arrow.AddVertexAt(4, new Point2d(side_length, -side_length), 0, 0, 0);
                    arrow.AddVertexAt(5, new Point2d(-side_length, -side_length), 0, 0, 0);
                    arrow.Closed = true;
                    arrow.Layer = Layer_Handler.GetLayer(db, "Route_Directional_2D");
                    arrow.Color = Color.FromColorIndex(ColorMethod.ByAci, 0);

                    // The solid is cut from a copy shrunk to 0.9 about the origin and lowered by
                    // 1/20 = 0.05. The 0.1 extrusion below therefore spans Z from -0.05 to 0.05,
                    // centred on the outline's plane and inside its edges.
                    Matrix3d scale_matrix = Matrix3d.Scaling(0.9, new Point3d(0, 0, 0));
                    Matrix3d dis_matrix = Matrix3d.Displacement(new Vector3d(0, 0, -side_length / 20));

                    #endregion create_arrow

                    #region create_arrow_solid

                    Solid3d solid = new Solid3d();

                    Entity scaled_arrow = arrow.GetTransformedCopy(scale_matrix);
                    DBObjectCollection dBObjects = new DBObjectCollection
                    {
                         scaled_arrow.GetTransformedCopy(dis_matrix)
                    };
                    scaled_arrow.Dispose();

                    DBObjectCollection curvesregion = Region.CreateFromCurves(dBObjects);
                    // The single closed outline gives one region, which is taken as element 0. A
                    // taper angle of 0 gives straight sides.
                    solid.Extrude((Region)curvesregion[0], side_length / 10, 0);
                    // The curve copy and its regions are only needed to build the solid.
                    foreach (DBObject obj in dBObjects) obj.Dispose();
                    foreach (DBObject obj in curvesregion) obj.Dispose();
                    solid.Layer = Layer_Handler.GetLayer(db, "Route_Directional_3D");
                    solid.Color = Color.FromColorIndex(ColorMethod.ByAci, 0);

                    #endregion create_arrow_solid

                    #region arrow_transformations

                    // A quarter turn about the X axis through the origin stands the copies up in
                    // the XZ plane. The arrow still points along +X and shows in both top and side
                    // views.
                    Polyline arrow_clone =
                        (Polyline)arrow.GetTransformedCopy(Matrix3d.Rotation(Math.PI / 2,
                        new Vector3d(1, 0, 0), new Point3d(0, 0, 0)));

                    Solid3d solid_clone =
                        (Solid3d)solid.GetTransformedCopy(Matrix3d.Rotation(Math.PI / 2,
                        new Vector3d(1, 0, 0), new Point3d(0, 0, 0)));

                    Entity[] routeParts =
                        new Entity[4] {
                            arrow,arrow_clone,
                            solid,solid_clone
                        };
                    #endregion arrow_transformations

                    id = Block_Handler.CreateBlockTableRecord(db, name, routeParts,unit);
                }

                trans.Commit();
            }

            return id;
        }
        #endregion Block_Creations

        #region Post_Workflow
        /// <summary>
        /// Resets each block reference in ids to a uniform scale equal to its UnitFactor, the
        /// conversion between block units and drawing units. This discards any scale set at
        /// insertion.
        /// </summary>
        public static void fix_auto_scale(List<ObjectId> ids)
        {
            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ids)
                {
                    BlockReference br = trans.GetObject(id, OpenMode.ForWrite) as BlockReference;
                    if (br == null) continue;
                    br.ScaleFactors = new Scale3d(br.UnitFactor);
                }
                trans.Commit();
            }

        }
        /// <summary>
        /// Scales each reference about its own insertion point, so its position is kept and its
        /// existing scale is multiplied. For example, UnitFactor 1 with scale_factor 5 gives 5, and
        /// 25.4 with 0.5 gives 12.7.
        /// </summary>
        public static void post_processing_scale(List<ObjectId> ids, double scale_factor)
        {
            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ids)
                {
                    BlockReference br = trans.GetObject(id, OpenMode.ForWrite) as BlockReference;
                    if (br == null) continue;

                    Matrix3d mt = Matrix3d.Scaling(scale_factor, br.Position);
                    br.TransformBy(mt);
                }
                trans.Commit();
            }
        }
        /// <summary>
        /// Turns each reference half a turn about its own Z axis, through the origin of its
        /// BlockTransform, which is its insertion point. This reverses the arrow direction without
        /// moving the reference.
        /// </summary>
        public static void post_processing_flip(List<ObjectId> ids)
        {
            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ids)
                {
                    BlockReference br = trans.GetObject(id, OpenMode.ForWrite) as BlockReference;
                    if (br == null) continue;
                    Matrix3d mt = br.BlockTransform;
                    Matrix3d half_turn =  Matrix3d.Rotation(Math.PI, mt.CoordinateSystem3d.Zaxis, mt.CoordinateSystem3d.Origin);
                    br.TransformBy(half_turn);
                }
                trans.Commit();
            }
        }
        /// <summary>
        /// Moves each reference to the given layer name. The caller passes the source polyline's
        /// layer, so the name already exists in the drawing.
        /// </summary>
        public static void post_processing_layer(List<ObjectId> ids, string layer)
        {
            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ids)
                {
                    BlockReference br = trans.GetObject(id, OpenMode.ForWrite) as BlockReference;
     
                    if (br == null) continue;
                    br.Layer = layer;
                }
                trans.Commit();
            }
        }
        #endregion Post_Workflows

        #region Utilities
        /// <summary>
        /// Prompts only for directional routes. It returns true only when the keyword result equals
        /// Yes, so the No default or any other result gives false.
        /// </summary>
        public static bool get_flip_sign(bool is_directional)
        {
           if (!is_directional) return false;

            string[] yesno = { "Yes", "No" };

            User_Handler.TryGetKeywords("\nDo you want to revese the arrow direction ? : ", yesno,"No", out string message);
            return message == "Yes";
        }

        /// <summary>
        /// The same name is used both to look up and to create the symbol, so each kind is built
        /// once and reused afterwards.
        /// </summary>
        public static string get_block_symbol(bool is_directional)
        {
            string arrow = "Directional-Route-Symbol";
            string circle = "Undirectional-Route-Symbol";

            return is_directional ? arrow : circle;
        }

        /// <summary>
        /// Returns one (point, unit direction) pair per placement, at the polyline's elevation, or
        /// null for a null polyline. Each pair of consecutive vertices forms a segment, measured as
        /// the straight distance between them. A segment shorter than minimum_distance gets no
        /// points.
        /// </summary>
        public static Tuple<Point3d, Vector3d>[] calculate_route_points(Polyline poly, double maximum_distance, double minimum_distance)
        {
            List<Tuple<Point3d, Vector3d>> route_points = new List<Tuple<Point3d, Vector3d>>();
            if (poly == null) return null;

            double elevation = poly.Elevation;
            int numberOfVertices = poly.NumberOfVertices;

            Vector3d vector = default;

            for (int i = 1; i < numberOfVertices; i++)
            {
                Point2d startPoint = poly.GetPoint2dAt(i - 1);
                Point2d endPoint = poly.GetPoint2dAt(i);

                double distance = startPoint.GetDistanceTo(endPoint);

                if (distance < minimum_distance) continue;         
                    
                Point3d p1 = new Point3d(startPoint.X, startPoint.Y, elevation);
                Point3d p2 = new Point3d(endPoint.X, endPoint.Y, elevation);

                vector = p1.GetVectorTo(p2).GetNormal();

                // The divider is the number of equal pieces needed so that none exceeds
                // maximum_distance; for example, 5000 / 2000 = 2.5 rounds up to 3.
                int divider = (int)Math.Ceiling(distance / maximum_distance);

                // A segment no longer than maximum_distance gets one point at its middle; for
                // example, length 1500 gives a point 750 from its start. A divider of zero comes
                // from a zero-length segment.
                if (divider == 0 || divider == 1)
                {
                    route_points.Add(new Tuple<Point3d, Vector3d>(p1.Add(vector.MultiplyBy(distance / 2)), vector));
                }
                else
                {
                    // Only interior division points are placed, divider - 1 of them. For example,
                    // 5000 split into 3 gives points at 1666.67 and 3333.33, and none at the
                    // segment ends.
                    double unit_dis = distance / divider;
                    for (int j = 1; j < divider; j++)
                    {
                        Point3d np = p1.Add(vector.MultiplyBy(j * unit_dis));
                        route_points.Add(new Tuple<Point3d, Vector3d>(np, vector));
                    }
                }
            }

            return route_points.ToArray();
        }

        /// <summary>
        /// scale multiplies the unit-based size, while max_dist and min_dist pass unchanged to
        /// calculate_route_points.
        /// </summary>
        public static void generate_route(bool is_directional, double scale, double max_dist, double min_dist, UnitsValue unit)
        {
            ObjectId[] ids = select_lw_polylines();
            if (ids == null) return;

            string name = get_block_symbol(is_directional);
           
            ObjectId id_block = is_directional 
                ? create_route_block_directional(name, unit) 
                : create_route_block_undirectional(name, unit);

            List<ObjectId> all_ids = new List<ObjectId>();

            foreach (ObjectId id in ids)
            {
                Polyline poly = Database_Handler.GetPolyline(id);
                if (poly == null) { continue; }

                Tuple<Point3d, Vector3d>[] route_points =
                    calculate_route_points(poly, max_dist ,min_dist);

                if (route_points != null)
                {
                    // The helpers below start their own transactions nested inside this one. Their
                    // commits become permanent only when this outer transaction commits.
                    using (Transaction trans =
                    HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                    {
                        HostApplicationServices.WorkingDatabase.TransactionManager.QueueForGraphicsFlush();
                        List<ObjectId> curr_ids = Block_Handler.Insert_MS_Blk_Instances(route_points, id_block);
                        all_ids.AddRange(curr_ids);

                        // Post-Processing Workflow //
                        fix_auto_scale(curr_ids);
                        // fix_auto_scale has to run first because it replaces the scale outright;
                        // running it second would undo the user's factor.
                        post_processing_scale(curr_ids, scale);
                        // Each symbol takes the layer of the polyline it was placed on.
                        post_processing_layer(curr_ids, poly.Layer);
                        trans.Commit();
                    }
                }
            }
            // The flip prompt comes after all polylines are processed, so one answer applies to
            // every inserted reference in the selection.
            if (get_flip_sign(is_directional))
            {
                post_processing_flip(all_ids);
            }
        }

        #endregion Utilities
    }
}

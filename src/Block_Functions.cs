using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Block_Functions
{
    public class Block_Handler
    {
        /// <summary>
        /// Adds a block definition in the given units that holds the parts, and returns its id.
        /// </summary>
        public static ObjectId CreateBlockTableRecord(Database db, string name, Entity[] parts, UnitsValue unit)
        {
            ObjectId id = ObjectId.Null;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForWrite) as BlockTable;

                BlockTableRecord btr = new BlockTableRecord();
                btr.Name = name;
                btr.Units = unit;
                id = bt.Add(btr);
                trans.AddNewlyCreatedDBObject(btr, true);

                foreach (Entity part in parts)
                {
                    btr.AppendEntity(part);
                    trans.AddNewlyCreatedDBObject(part, true);
                }

                trans.Commit();
            }

            return id;
        }

        /// <summary>
        /// Places a reference of the block at each point in model space, turned in the XY plane so
        /// that the symbol's +X runs along the point's vector. Returns the new ids in order.
        /// </summary>
        public static List<ObjectId> Insert_MS_Blk_Instances(Tuple<Point3d, Vector3d>[] points, ObjectId id_block)
        {
            List<ObjectId> ids = new List<ObjectId>();

            Database db = HostApplicationServices.WorkingDatabase;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord ms = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                foreach (Tuple<Point3d, Vector3d> point in points)
                {
                    BlockReference br = new BlockReference(point.Item1, id_block);
                    br.Rotation = Math.Atan2(point.Item2.Y, point.Item2.X);
                    ids.Add(ms.AppendEntity(br));
                    trans.AddNewlyCreatedDBObject(br, true);
                }

                trans.Commit();
            }

            return ids;
        }
    }
}

using Autodesk.AutoCAD.DatabaseServices;

namespace Layer_Functions
{
    public class Layer_Handler
    {
        /// <summary>
        /// Adds a layer of this name to the drawing when it has none yet, and returns the name.
        /// </summary>
        public static string GetLayer(Database db, string name)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = trans.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;

                if (!lt.Has(name))
                {
                    LayerTableRecord layer = new LayerTableRecord();
                    layer.Name = name;
                    lt.Add(layer);
                    trans.AddNewlyCreatedDBObject(layer, true);
                }

                trans.Commit();
            }

            return name;
        }
    }
}

using Autodesk.AutoCAD.DatabaseServices;

namespace Transaction_Functions
{
    public class Database_Handler
    {
        /// <summary>
        /// The object with this id when it is a polyline, else null.
        /// </summary>
        public static Polyline GetPolyline(ObjectId id)
        {
            Polyline poly = null;

            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                poly = trans.GetObject(id, OpenMode.ForRead) as Polyline;
                trans.Commit();
            }

            return poly;
        }
    }
}

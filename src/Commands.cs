/*
 * Registers a drawing command that builds a fresh view model and shows the planner window modally
 * over the main application window. The window is closed when the modal call returns.
 */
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
    public class Commands
    {
        [CommandMethod("TESTROUTE")]

        public void cmd_route()
        {
            planner_view_model vm = new planner_view_model();
            // The using block calls Dispose, which closes the window.
            using (planner_view v = new planner_view(vm))
            {
                Application.ShowModalWindow(
                        Application.MainWindow.Handle, v);
            }
        }
    }
}

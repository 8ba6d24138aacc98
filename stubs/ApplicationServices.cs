// A plain stand-in for AutoCAD's .NET API (Autodesk.AutoCAD.ApplicationServices), so that the plug-in runs without AutoCAD.
using System;
using System.Windows.Interop;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static MainWindow MainWindow { get; } = new MainWindow();

        public static bool? ShowModalWindow(IntPtr owner, System.Windows.Window window)
        {
            new WindowInteropHelper(window).Owner = owner;
            return window.ShowDialog();
        }
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; } = new Document();
    }

    public class Document
    {
        public Editor Editor { get; } = new Editor();
    }

    /// <summary>AutoCAD's own window; there is none here, so its handle is zero.</summary>
    public class MainWindow
    {
        public IntPtr Handle { get { return IntPtr.Zero; } }
    }
}

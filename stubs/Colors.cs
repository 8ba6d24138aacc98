// A plain stand-in for AutoCAD's .NET API (Autodesk.AutoCAD.Colors), so that the plug-in runs without AutoCAD.
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByAci }

    /// <summary>An AutoCAD Color Index: 0 is ByBlock, 256 is ByLayer.</summary>
    public class Color
    {
        public short ColorIndex { get; private set; }

        public static Color FromColorIndex(ColorMethod method, short index)
        {
            return new Color { ColorIndex = index };
        }
    }
}

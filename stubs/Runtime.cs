// A plain stand-in for AutoCAD's .NET API (Autodesk.AutoCAD.Runtime), so that the plug-in runs without AutoCAD.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Names the command that AutoCAD runs the marked method for.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }
}

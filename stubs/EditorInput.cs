// A plain stand-in for AutoCAD's .NET API (Autodesk.AutoCAD.EditorInput), so that the plug-in runs without AutoCAD.
// The user's answers come from the console, as on AutoCAD's command line.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { Cancel, OK }

    public class SelectionFilter
    {
        private readonly TypedValue[] values;

        public SelectionFilter(TypedValue[] values) { this.values = values; }

        /// <summary>Each DxfCode.Start value names the entity type that may pass.</summary>
        internal bool Passes(Entity entity)
        {
            // Values with any other type code let every entity pass here, whereas AutoCAD filters
            // by them as well.
            return values.All(v => v.TypeCode != (int)DxfCode.Start
                || string.Equals((string)v.Value, entity.DxfName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
    }

    public class SelectionSet
    {
        private readonly ObjectId[] ids;

        internal SelectionSet(ObjectId[] ids) { this.ids = ids; }
        public ObjectId[] GetObjectIds() { return ids; }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string answer) { Status = status; StringResult = answer; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(ObjectId[] ids) { Status = ids.Length > 0 ? PromptStatus.OK : PromptStatus.Cancel; Value = new SelectionSet(ids); }
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public class KeywordCollection : Collection<string>
    {
        public string Default { get; set; }
    }

    public class PromptKeywordOptions
    {
        public PromptKeywordOptions(string message) { Message = message; }
        public string Message { get; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public class Editor
    {
        internal Editor() { }

        /// <summary>Reads one line of entity handles; the model-space entities named there that pass the filter are selected.</summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            Console.Write(options.MessageForAdding);
            HashSet<string> handles = new HashSet<string>((Console.ReadLine() ?? "").ToUpperInvariant()
                .Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries));
            Database db = HostApplicationServices.WorkingDatabase;
            BlockTableRecord model = (BlockTableRecord)((BlockTable)db.BlockTableId.Object)[BlockTableRecord.ModelSpace].Object;
            return new PromptSelectionResult(model.Where(id => handles.Contains(id.Handle.ToString())
                && filter.Passes((Entity)id.Object)).ToArray());
        }

        /// <summary>An empty answer gives the default keyword; anything but a keyword is asked again.</summary>
        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            KeywordCollection keywords = options.Keywords;
            while (true)
            {
                Console.Write(options.Message + "[" + string.Join("/", keywords) + "]"
                    + (keywords.Default == null ? "" : " <" + keywords.Default + ">") + ": ");
                string line = Console.ReadLine();
                if (line == null) return new PromptResult(PromptStatus.Cancel, null);
                line = line.Trim();
                // Only the whole keyword matches here; AutoCAD also accepts a keyword's
                // capitalized abbreviation.
                string answer = line == "" ? keywords.Default
                    : keywords.FirstOrDefault(k => k.Equals(line, StringComparison.OrdinalIgnoreCase));
                if (answer != null) return new PromptResult(PromptStatus.OK, answer);
                Console.WriteLine("Invalid option keyword.");
            }
        }
    }
}

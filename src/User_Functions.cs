using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

namespace User_Functions
{
    public class User_Handler
    {
        /// <summary>
        /// Asks for one of the keywords; an empty answer gives the default. False when cancelled.
        /// </summary>
        public static bool TryGetKeywords(string message, string[] keywords, string default_keyword, out string result)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            PromptKeywordOptions options = new PromptKeywordOptions(message);
            foreach (string keyword in keywords)
            {
                options.Keywords.Add(keyword);
            }
            options.Keywords.Default = default_keyword;

            PromptResult pr = ed.GetKeywords(options);
            result = pr.StringResult;
            return pr.Status == PromptStatus.OK;
        }
    }
}

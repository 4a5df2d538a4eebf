// Stand-in for Crosstales FileBrowser (namespace Crosstales.FB): no dialog; OpenSingleFile answers with the path set beforehand.
namespace Crosstales.FB
{
    public class ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string name, params string[] extensions)
        {
            Name = name;
            Extensions = extensions;
        }
    }

    public static class FileBrowser
    {
        /// <summary>What the file dialogs answer, set by a test or the host; unset, they answer "" as a cancelled dialog does.</summary>
        public static string SelectedPath { get; set; }

        public static string OpenSingleFile(string title, string directory, params ExtensionFilter[] extensions) => SelectedPath ?? "";
    }
}

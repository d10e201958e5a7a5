using System.IO;

namespace JALNERO.Editors.UI.Files
{
    /// <summary>
    /// What opens the file box and gets its result: a file, a folder or an asset bundle entry
    /// when opening, the chosen full path when saving.
    /// </summary>
    public interface IFileRequester
    {
        void receiveLoadedFile(FileInfo file);

        void receiveLoadedFile(DirectoryInfo file);

        void receiveLoadedFile(AssetBundleFileInfo file);

        void receiveSaveFilename(string fileName);
    }
}

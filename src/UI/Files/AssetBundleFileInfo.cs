using System.IO;
using UnityEngine;

namespace JALNERO.Editors.UI.Files
{
    /// <summary>
    /// An entry of an asset bundle picked in the file box, as a file: FullName is the entry's
    /// asset name in the bundle (its path there), Name its last part.
    /// </summary>
    public class AssetBundleFileInfo
    {
        public AssetBundle assetBundle { get; }
        public string FullName { get; }
        public string Name => Path.GetFileName(FullName);
        public string Extension => Path.GetExtension(FullName);

        public AssetBundleFileInfo(AssetBundle assetBundle, string fullName)
        {
            this.assetBundle = assetBundle;
            FullName = fullName;
        }
    }
}

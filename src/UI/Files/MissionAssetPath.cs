namespace JALNERO.Editors.UI.Files
{
    /// <summary>
    /// The form in which missions store an asset of the campaign's asset bundle: the asset's name
    /// in the bundle, with forward slashes and no leading slash, so it loads with
    /// AssetBundle.LoadAsset.
    /// </summary>
    public static class MissionAssetPath
    {
        /// <param name="realPath">the path of the picked entry (AssetBundleFileInfo.FullName)</param>
        public static string FromRealPath(string realPath)
        {
            string path = (realPath ?? "").Replace('\\', '/');
            while (path.StartsWith("./"))
            {
                path = path.Substring(2);
            }
            return path.TrimStart('/');
        }
    }
}

namespace JALNERO.Core.Data
{
    /// <summary>Names an entry of GameData.globalTechList by its prefab name.</summary>
    public class GameDataTechUnlockReference
    {
        public string gameDataPrefabName;
    }
}

namespace JALNERO.Core.Data
{
    /// <summary>Game content that a faction's technology can unlock; listed in GameData.globalTechList.</summary>
    public interface IGameDataTechUnlock
    {
        string getDisplayName();
        bool getVisibleOnTechTree();
    }
}

namespace JALNERO.Core.DFScript.Missions
{
    /// <summary>Runs a mission's commands, through its parser, as the mission's events start them.</summary>
    public class CommandScheduler
    {
        public CommandParser commandParser;

        public CommandScheduler(Mission mission)
        {
            commandParser = new CommandParser(mission);
        }
    }
}

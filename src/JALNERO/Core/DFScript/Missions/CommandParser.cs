using System.Globalization;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.DFScript.Missions.Items;
using UnityEngine;

namespace JALNERO.Core.DFScript.Missions
{
    /// <summary>Carries out a mission's commands from their parameters.</summary>
    public class CommandParser
    {
        private readonly Mission mission;

        public CommandParser(Mission mission)
        {
            this.mission = mission;
        }

        /// <summary>
        /// Carries out the command. SpawnItemGroupAtPosition brings the item group's ships in at
        /// its position and rotation; the map of the mission editor runs no other command.
        /// </summary>
        /// <param name="useDelay">whether the command first waits its delay</param>
        public void parse(DFScriptController.CommandData command, bool useDelay)
        {
            if (useDelay && command.delay > 0)
            {
                LeanTween.delayedCall(command.delay, () => parse(command, false));
                return;
            }
            if (command.command == "SpawnItemGroupAtPosition")
            {
                MissionItemGroup itemGroup;
                if (mission.missionItemGroups.TryGetValue(command.parameterData.getValue("itemGroup") ?? "", out itemGroup))
                {
                    itemGroup.spawn(paramToVector3(command.parameterData.getValue("position")),
                        Quaternion.Euler(paramToVector3(command.parameterData.getValue("rotation"))));
                }
            }
            else
            {
                Debug.Log("Command " + command.command + " is not run in the editor");
            }
        }

        /// <summary>"x,y,z" (brackets and spaces allowed) as a vector; a missing or unreadable number is 0.</summary>
        public static Vector3 paramToVector3(string value)
        {
            string[] parts = (value ?? "").Replace("(", "").Replace(")", "").Split(',');
            float[] xyz = new float[3];
            for (int i = 0; i < 3 && i < parts.Length; i++)
            {
                float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out xyz[i]);
            }
            return new Vector3(xyz[0], xyz[1], xyz[2]);
        }
    }
}

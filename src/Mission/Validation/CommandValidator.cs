/*
 * Checks one mission script command and returns a list of validation errors. The command's name is
 * substituted into the MissionData.commandPool format string to get a command type, and that
 * type's public members are read by reflection. Members that carry parameter-mapping,
 * required-field and show-if attributes decide which parameter values must be filled in. A command
 * name that resolves to no type throws UnknownCommandException instead of adding an error.
 * "SpawnItemGroup" commands also get a wormhole check.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using JALNERO.Core.Attributes;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.DFScript.Exceptions;
using JALNERO.Core.DFScript.Missions;
using JALNERO.Editors.UI.Common.Validation;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace JALNERO.Editors.Mission.Validation
{
    public class CommandValidator
    {
        /// <summary>
        /// Runs the wormhole check only for commands named exactly "SpawnItemGroup", then the
        /// required-field check for every command, and returns both sets of errors together. An
        /// UnknownCommandException from either check is not caught here, so it reaches the caller.
        /// </summary>
        public List<ValidationError> validate(DFScriptController.CommandData command)
        {
            List<ValidationError> errors = new List<ValidationError>();

            if (command.command == "SpawnItemGroup")
            {
                errors.AddRange(wormHoleDestinationValidCheck(command));
            }

            errors.AddRange(validateRequiredFields(command));

            return errors;
        }

        /// <summary>
        /// Adds one MissingInfo error when the spawn method is atWormhole but no source wormhole is
        /// given. For example, spawnMethod = "atWormhole" with an empty sourceWormhole gives one
        /// error. Any other spawn method, or a command type without these members, gives no error.
        /// </summary>
        List<ValidationError> wormHoleDestinationValidCheck(DFScriptController.CommandData command)
        {
            List<ValidationError> errors = new List<ValidationError>();

            // getParameterByName returns the member name itself when the member maps to a
            // parameter, and null (after logging) when it does not, so the null checks here skip
            // the test instead of failing.
            string spawnType = getParameterByName(command.command, "spawnMethod");

            if (spawnType != null)
            {
                // The stored parameter value is compared with the enum member's name, so it must
                // match the text "atWormhole" exactly.
                if (command.parameterData.getValue(spawnType) == CommandSpawnMethod.atWormhole.ToString())
                {
                    string pr = getParameterByName(command.command, "sourceWormhole");

                    if (pr != null && command.parameterData.IsNullOrEmpty(pr))
                    {
                        errors.Add(new ValidationError(ValidationError.ErrorCodes.MissingInfo,
                            command, "Unspecified source wormhole.", false));
                    }
                }
            }

            return errors;
        }

        /// <summary>
        /// Adds one MissingInfo error for each public member of the command type that maps to a
        /// parameter, is marked required, passes its show-if conditions and has an empty value in
        /// parameterData. For example, two such empty members give two errors with the same
        /// message.
        /// </summary>
        List<ValidationError> validateRequiredFields(DFScriptController.CommandData command)
        {
            List<ValidationError> errors = new List<ValidationError>();

            string commandName = command.command.ToString();
            // Commands are resolved by name to a class of the mission command pool; an unknown name
            // throws rather than reporting a validation error.
            Type miType = Type.GetType(string.Format(MissionData.commandPool, commandName));
            if (miType == null)
            {
                throw new UnknownCommandException("Unknown command: " + string.Format(MissionData.commandPool, commandName));
            }

            // GetMembers() with no arguments returns only public members, so non-public fields are
            // never checked.
            MemberInfo[] members = miType.GetMembers();
            
            for (int i = 0; i < members.Length; i++)
            {
                object[] attribsUntyped = members[i].GetCustomAttributes(true);
                ValidationIsRequiredFieldAttribute attr = null;
                MapsToParameterAttribute attr2 = null;
                List<EditorShowIfAttribute> attr3 = new List<EditorShowIfAttribute>();

                // Only the first mapping attribute and the first required attribute found on a
                // member are kept, but every show-if attribute is collected so that
                // evaluateShowIfs can test them all.
                foreach (var attrib in attribsUntyped)
                {
                    if (attr2 == null)
                    {
                        attr2 = attrib as MapsToParameterAttribute;
                    }

                    if (attr == null)
                    {
                        attr = attrib as ValidationIsRequiredFieldAttribute;
                    }

                    if (attrib is EditorShowIfAttribute)
                    {
                        attr3.Add(attrib as EditorShowIfAttribute);
                    }
                }

                // The parameter value is looked up by the member's name, so the member name and
                // the stored parameter key must be the same.
                if (attr2 != null && attr != null && evaluateShowIfs(command, attr3) && 
                    command.parameterData.IsNullOrEmpty(members[i].Name))
                {
                    errors.Add(new ValidationError(ValidationError.ErrorCodes.MissingInfo, command,
                        commandName + ": Not all fields have been filled in.", false));
                }
            }

            return errors;
        }

        /// <summary>
        /// Returns true when the member has no show-if conditions, or when at least one condition
        /// holds for its field's current value. The conditions are ORed: if one of three holds, the
        /// field still counts as required.
        /// </summary>
        bool evaluateShowIfs(DFScriptController.CommandData command, List<EditorShowIfAttribute> showIfAttribute)
        {
            if (showIfAttribute.Count == 0)
            {
                return true;
            }
            else
            {
                for (int i = 0; i < showIfAttribute.Count; i++)
                {
                    if (showIfAttribute[i].doOp(command.parameterData.getValue(showIfAttribute[i].field)))
                    {
                        return true;
                    }
                }

                return false;
            }
        }


        /// <summary>
        /// Looks up the command type again and searches its public members for the name. When the
        /// member exists and maps to a parameter, its name is returned unchanged. When it exists
        /// without that attribute, or no member has that name, an error is logged and null is
        /// returned. An unknown command type throws.
        /// </summary>
        string getParameterByName(string commandName, string parameterName)
        {
            Type miType = Type.GetType(string.Format(MissionData.commandPool, commandName));
            if (miType == null)
            {
                throw new UnknownCommandException("Unknown command: " + string.Format(MissionData.commandPool, commandName));
            }

            MemberInfo[] members = miType.GetMembers();
            
            for (int i = 0; i < members.Length; i++)
            {
                if (parameterName == members[i].Name)
                {
                    object[] attribsUntyped = members[i].GetCustomAttributes(true);
                    MapsToParameterAttribute attr2 = null;

                    foreach (var attrib in attribsUntyped)
                    {
                        if (attr2 == null)
                        {
                            attr2 = attrib as MapsToParameterAttribute;
                        }
                    }

                    if (attr2 != null)
                    {
                        return members[i].Name;
                    }
                    else
                    {
                        Debug.LogError("Could not find parameter index for MissionCommand " + commandName +
                                       " and member '" + parameterName + "'");
                        return null;
                    }
                }
            }

            Debug.LogError("Could not find member field for MissionCommand " + commandName + " and member '" +
                           parameterName + "'");

            return null;
        }
    }
}

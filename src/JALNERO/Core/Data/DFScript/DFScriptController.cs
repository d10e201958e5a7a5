using System;
using System.Collections.Generic;
using System.Reflection;
using JALNERO.Core.Attributes;
using JALNERO.Core.DFScript.Common;
using UnityEngine;

namespace JALNERO.Core.Data.DFScript
{
    /// <summary>
    /// A script: objectives and triggers (conditions) whose events start commands, and the item
    /// groups the commands spawn. Conditions and commands are named by class; each kind of script
    /// finds them in its own pool of classes.
    /// </summary>
    public abstract class DFScriptController : GameData
    {
        public List<ObjectiveData> objectives = new List<ObjectiveData>();
        public List<TriggerData> triggers = new List<TriggerData>();
        /// <summary>Every command of the script; events refer to them by refName.</summary>
        public List<CommandData> commands = new List<CommandData>();
        public List<ItemGroupData> itemGroups = new List<ItemGroupData>();
        public EditorInfo editorInfo = new EditorInfo();

        protected DFScriptController()
        {
            displayName = "";
        }

        /// <summary>The namespace holding this script's command classes.</summary>
        public abstract string getCommandPoolNamespace();

        /// <summary>The namespace holding this script's condition classes.</summary>
        protected abstract string getConditionsPoolNamespace();

        /// <summary>A type name format whose {0} takes the command class name.</summary>
        public string getCommandPool()
        {
            return pool(getCommandPoolNamespace(), "");
        }

        /// <summary>A type name format whose {0} takes the condition type, the class name without "Condition".</summary>
        public string getConditionsPool()
        {
            return pool(getConditionsPoolNamespace(), "Condition");
        }

        public string getFullyQualifiedCommandName(string command)
        {
            return string.Format(getCommandPool(), command);
        }

        public string getFullyQualifiedConditionName(string conditionType)
        {
            return string.Format(getConditionsPool(), conditionType);
        }

        /// <summary>The format of a type name in namespace ns of the assembly holding the script classes.</summary>
        protected static string pool(string ns, string classSuffix)
        {
            return ns + ".{0}" + classSuffix + ", " + typeof(BaseCommand).Assembly.GetName().Name;
        }

        /// <summary>The command with this refName, or null.</summary>
        public CommandData GetCommand(string refName)
        {
            return commands.Find(c => c.refName == refName);
        }

        public List<CommandData> getAllCommands()
        {
            return new List<CommandData>(commands);
        }

        /// <summary>True when this script's condition pool has the condition.</summary>
        public bool isConditionAvailable(string conditionName)
        {
            return Type.GetType(getFullyQualifiedConditionName(conditionName)) != null;
        }

        public bool isConditionAlwaysActiveAtStart(string conditionType)
        {
            return createCondition(conditionType) is BaseCondition condition && condition.isAlwaysActiveAtStart();
        }

        /// <summary>Fields and event lists of the item that do not apply to the condition.</summary>
        public List<string> getConditionFieldsToHide(string conditionType)
        {
            return createCondition(conditionType) is BaseCondition condition ? condition.getFieldsToHide() : new List<string>();
        }

        public List<string> getCommandFieldsToHide(string command)
        {
            Type type = Type.GetType(getFullyQualifiedCommandName(command));
            return type == null ? new List<string>() : ((BaseCommand)Activator.CreateInstance(type)).getFieldsToHide();
        }

        private object createCondition(string conditionType)
        {
            Type type = Type.GetType(getFullyQualifiedConditionName(conditionType));
            return type == null ? null : Activator.CreateInstance(type);
        }

        /// <summary>Base of every item of a script; each gets a unique refName when created.</summary>
        public class DFScriptItemBase : GameData
        {
            /// <summary>Whether the node editor shows itemLabel beside the item's node.</summary>
            public bool showLabel;
            public string itemLabel = "";

            public DFScriptItemBase()
            {
                refName = Guid.NewGuid().ToString("N");
                displayName = "";
            }

            /// <summary>True when one of the item's event lists starts the command.</summary>
            public bool hasCommand(string commandRefName)
            {
                foreach (FieldInfo field in GetType().GetFields())
                {
                    if (field.IsDefined(typeof(EditorEventListAttribute), true) && field.GetValue(this) is List<Output> outputs
                        && outputs.Exists(o => o.targetRefName == commandRefName))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>An objective or trigger: a condition class, named without its "Condition" suffix, and its parameters.</summary>
        public class ConditionData : DFScriptItemBase, IHasParameters
        {
            public string conditionType;
            [ExposeInEditor]
            public bool activeAtStart;
            public ParameterData parameterData = new ParameterData();
            /// <summary>refNames of the item groups the condition watches.</summary>
            public List<string> itemGroups = new List<string>();

            public ParameterData getParameterData()
            {
                return parameterData;
            }
        }

        public class ObjectiveData : ConditionData
        {
            [ExposeInEditor, EditorEventList]
            public List<Output> onActivate = new List<Output>();
            [ExposeInEditor, EditorEventList]
            public List<Output> onComplete = new List<Output>();
            [ExposeInEditor, EditorEventList]
            public List<Output> onFail = new List<Output>();
        }

        public class TriggerData : ConditionData
        {
            [ExposeInEditor, EditorEventList]
            public List<Output> onActivate = new List<Output>();
        }

        /// <summary>A command class, named exactly, with its parameters; events start it through its execute input.</summary>
        public class CommandData : DFScriptItemBase, IHasParameters
        {
            public string command;
            /// <summary>Seconds between the event and the command.</summary>
            public float delay;
            public ParameterData parameterData = new ParameterData();
            [ExposeInEditor, NonSerialized]
            public Input execute;

            public ParameterData getParameterData()
            {
                return parameterData;
            }
        }

        /// <summary>Marks an input port field.</summary>
        public class Input { }

        /// <summary>A link from an event to the input of another item.</summary>
        public class Output
        {
            public string targetRefName;
            public string targetInputName;
        }

        /// <summary>What the node editor keeps of its layout.</summary>
        public class EditorInfo
        {
            public List<NodePosition> nodePositions = new List<NodePosition>();

            public class NodePosition
            {
                public string nodeRefName;
                public Vector3 position;
                public bool open = true;
            }
        }
    }
}

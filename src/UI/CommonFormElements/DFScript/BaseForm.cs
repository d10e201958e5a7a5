/*
 * Builds an editor form at runtime by reflecting over a data type, giving each editable public
 * field a UI control chosen by the field's exact type. A field is editable when it carries its own
 * ExposeInEditorAttribute or is named in the type's ExposeInEditorAttribute list.
 * createFormForType reads starting values from a GameData source and wires every field control's
 * change event to formUpdateHandler. That handler calls updateShowIf, which reads all current
 * values back through getValuesForType and getFormElementValue and shows or hides conditional
 * fields. applyToGameData writes a name-to-value dictionary onto a GameData object, parsing
 * strings where needed, while getAsString and getDescriptionString turn values into parameter
 * strings and a one-line summary.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Globalization;
using System.Linq;
using JALNERO.Core.Data;
using static JALNERO.Core.Data.DFScript.DFScriptController;
using JALNERO.Core.Attributes;
using JALNERO.Core.Starmap;
using JALNERO.Core.DFScript.Common.ProxyTypes;
using JALNERO.Core.Data.InventoryParts;
using JALNERO.Core.Data.Ship;
using static JALNERO.Core.Data.MissionData;
using JALNERO.UI;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.GameState;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Timeline;

using UnityEngine.EventSystems;
using UnityEngine.Events;

using Input = JALNERO.Core.Data.DFScript.DFScriptController.Input;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    using Faction = JALNERO.Core.Data.Faction;

    /// <summary>
    /// A MonoBehaviour form whose controls are cached per MemberInfo in one dictionary per control
    /// kind. createFormElement stores a control and getFormElementValue reads it back, and both
    /// must pick the same dictionary for a given field type. A new field type therefore needs a
    /// matching branch in both methods, and usually in getAsString and getDescriptionString too.
    /// </summary>
    public class BaseForm : MonoBehaviour, IHasPorts, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Passed to the star system selectors and read by getDescriptionString for star map and
        /// faction lookups, so it must be set before either of those runs.
        /// </summary>
        public Core.GameState.State state;
        /// <summary>
        /// Source of every control template; each createOrFind helper and createFunctionButtons
        /// instantiate from a field of this object.
        /// </summary>
        public BaseEditorFormReferences formRefs;
        /// <summary>
        /// String-keyed extras that some controls need at build time. createFormElement reads
        /// "allFactionData", "myFaction" and "techTreeData" with the indexer, so a missing key
        /// throws KeyNotFoundException; fill it with setContextData before createFormForType.
        /// </summary>
        protected Dictionary<string, object> contextData = new Dictionary<string, object>();
        /// <summary>
        /// Keyed by the attribute instance from the edited type, so rebuilding the form for the
        /// same type reuses the same buttons.
        /// </summary>
        public Dictionary<EditorFunctionAttribute, EditorFunctionController> editorFunctionControls = new Dictionary<EditorFunctionAttribute, EditorFunctionController>();
        /// <summary>
        /// Fallback controls: any field type that matches no branch in createFormElement ends up
        /// here and is read back as raw text.
        /// </summary>
        public Dictionary<MemberInfo, TextFieldFormController> textInputFields = new Dictionary<MemberInfo, TextFieldFormController>();
        public Dictionary<MemberInfo, ItemGroupSelectorController> itemGroupFields = new Dictionary<MemberInfo, ItemGroupSelectorController>();
        /// <summary>
        /// Shared by every single-choice selector (enum, star systems, timer, objective, trigger,
        /// faction, item group, mission, ship), each stored as its own DropDownController subclass.
        /// </summary>
        public Dictionary<MemberInfo, DropDownController> dropDownFields = new Dictionary<MemberInfo, DropDownController>();
        /// <summary>
        /// Holds the objective, trigger and mission multi-selectors; getFormElementValue reads them
        /// with the element type as the generic argument.
        /// </summary>
        public Dictionary<MemberInfo, MultiSelectorController> multiFields = new Dictionary<MemberInfo, MultiSelectorController>();
        public Dictionary<MemberInfo, Vector3FormController> vector3Fields = new Dictionary<MemberInfo, Vector3FormController>();
        public Dictionary<MemberInfo, CheckboxController> checkboxFields = new Dictionary<MemberInfo, CheckboxController>();

        public Dictionary<MemberInfo, AudioSelectorController> audioDataFields = new Dictionary<MemberInfo, AudioSelectorController>();
        public Dictionary<MemberInfo, SpriteSelectorController> spriteDataFields = new Dictionary<MemberInfo, SpriteSelectorController>();
        public Dictionary<MemberInfo, CutsceneSelectorController> cutsceneDataFields = new Dictionary<MemberInfo, CutsceneSelectorController>();
        public Dictionary<MemberInfo, ColorPickerFormController> colorPickerFields = new Dictionary<MemberInfo, ColorPickerFormController>();
        public Dictionary<MemberInfo, FactionMultiSelectorController> factionMultiFields = new Dictionary<MemberInfo, FactionMultiSelectorController>();
        public Dictionary<MemberInfo, ShipDataMultiSelectFormController> shipDataMultiFields = new Dictionary<MemberInfo, ShipDataMultiSelectFormController>();
        public Dictionary<MemberInfo, TechTreeItemSelectFormController> techTreeItemFields = new Dictionary<MemberInfo, TechTreeItemSelectFormController>();
        /// <summary>
        /// Root GameObject of each field control, added once per member. updateShowIf toggles
        /// these, so every member in showIfAttributes also has an entry here.
        /// </summary>
        public Dictionary<MemberInfo, GameObject> allFieldGameObjects = new Dictionary<MemberInfo, GameObject>();

        public RectTransform contents;
        /// <summary>
        /// Falls back to contents in Awake when left unassigned.
        /// </summary>
        public RectTransform collapsibleArea;
        protected VerticalLayoutGroup contentsVerticalLayoutGroup;
        /// <summary>
        /// A member is added only when it has at least one EditorShowIfAttribute, and only the
        /// first time its control is registered.
        /// </summary>
        private Dictionary<MemberInfo, List<EditorShowIfAttribute>> showIfAttributes = new Dictionary<MemberInfo, List<EditorShowIfAttribute>>();
        /// <summary>
        /// getFormElementValue reads Input-typed fields from here, and the port lookups below
        /// search the values by portName.
        /// </summary>
        public Dictionary<MemberInfo, InputPortController> inputPortFields = new Dictionary<MemberInfo, InputPortController>();
        /// <summary>
        /// Read by getFormElementValue for fields whose first generic argument is Output, and
        /// searched by getOutputController.
        /// </summary>
        public Dictionary<MemberInfo, OutputPortController> outputPortFields = new Dictionary<MemberInfo, OutputPortController>();

        /// <summary>
        /// Shown by updateDescription only while the summary text is non-empty and contents is
        /// inactive.
        /// </summary>
        public GameObject descriptionContainer;
        public Text description;
        /// <summary>
        /// Set by createFormForType and handed to several selectors through an as-cast, which
        /// yields null when the source is not the type that selector expects.
        /// </summary>
        public GameData dataSource;
        /// <summary>
        /// Stays null until createFormForType runs; until then updateShowIf does nothing.
        /// </summary>
        private Type editorType = null;

        public bool nodesMode = false;

        public RectTransform scaleReference;


        /// <summary>
        /// Virtual so derived forms can extend start-up; an override that skips the base call loses
        /// the collapsibleArea fallback.
        /// </summary>
        protected virtual void Awake()
        {
            if (this.collapsibleArea == null)
            {
                this.collapsibleArea = this.contents;
            }
        }

        virtual protected void OnDestroy()
        {
            
        }

        /// <summary>
        /// Private and never reassigned in this class, so isOpen returns true here.
        /// </summary>
        private bool _isOpen = true;
        /// <summary>
        /// Inserts or replaces the value for a key. Controls built earlier keep whatever they were
        /// given at build time; only controls created afterwards see the new value.
        /// </summary>
        public void setContextData(string key, object value)
        {
            if (this.contextData.ContainsKey(key))
            {
                this.contextData[key] = value;
            }
            else
            {
                this.contextData.Add(key, value);
            }
        }
        /// <summary>
        /// Linear search over the registered input ports; the first one whose portName matches
        /// wins. Returns null when no port matches, and also when the point's transform is not a
        /// RectTransform, because of the as-cast.
        /// </summary>
        public RectTransform getInputPortTransform(string portName)
        {
            foreach (KeyValuePair<MemberInfo, InputPortController> pair in inputPortFields)
            {
                if (pair.Value.portName == portName)
                {
                    return pair.Value.point.transform as RectTransform;
                }
            }
            return null;
        }
        /// <summary>
        /// Delegates the name lookup to getOutputController and lets the found controller supply
        /// its own transform; null when no output port has that name.
        /// </summary>
        public RectTransform getOutputPortTransform(string portName)
        {
            OutputPortController op = getOutputController(portName);
            if (op != null)
            {
                return op.getPortTransform();
            }
            return null;
        }
        /// <summary>
        /// Returns the form's own dictionary rather than a copy, so changes a caller makes show up
        /// in the form.
        /// </summary>
        public Dictionary<MemberInfo, OutputPortController> getOutputControllers()
        {
            return outputPortFields;
        }
        public Dictionary<MemberInfo, InputPortController> getInputControllers()
        {
            return inputPortFields;
        }
        /// <summary>
        /// Same first-match linear search as the input side; null if nothing matches.
        /// </summary>
        public OutputPortController getOutputController(string portName)
        {
            foreach (KeyValuePair<MemberInfo, OutputPortController> pair in outputPortFields)
            {
                if (pair.Value.portName == portName)
                {
                    return pair.Value;
                }
            }
            return null;
        }
        /// <summary>
        /// Re-evaluates every conditional field against the current control values. The value map
        /// comes from getValuesForType, so every exposed control is read, not only the ones named
        /// in conditions. A member is shown when any one of its conditions passes, so the
        /// conditions are OR-ed together. For example, with two conditions where the first fails
        /// and the second passes, the field is shown. A condition whose field name is not an
        /// exposed member counts as failing.
        /// </summary>
        public void updateShowIf()
        {
            if (editorType != null)
            {
                MemberInfo[] members = editorType.GetMembers();
                Dictionary<string, System.Object> data = getValuesForType(editorType);
                foreach (KeyValuePair<MemberInfo, List<EditorShowIfAttribute>> ifAttr in showIfAttributes)
                {
                    bool showObject;
                    if (ifAttr.Value.Count > 0)
                    {
                        showObject = false;
                        for (int i = 0; i < ifAttr.Value.Count; i++)
                        {
                            // Condition values are compared as strings: the current value is
                            // turned into text with ToString before doOp sees it. An enum
                            // drop-down, for example, already yields its option name here.
                            if (data.ContainsKey(ifAttr.Value[i].field) && ifAttr.Value[i].doOp(data[ifAttr.Value[i].field].ToString()))
                            {
                                showObject = true;
                            }
                        }
                    }
                    else
                    {
                        showObject = true;
                    }
                    // SetActive is called only when the state actually changes. Conditional
                    // members are toggled whatever fieldsToHide said, so a hidden field whose
                    // condition passes is shown again.
                    if(allFieldGameObjects[ifAttr.Key].activeSelf != showObject)
                    {
                        allFieldGameObjects[ifAttr.Key].SetActive(showObject);
                    }

                }
            }
        }
        /// <summary>
        /// Creates one button control per type-level EditorFunctionAttribute and reuses it on later
        /// calls. init runs every time with the current dataSource, so a rebuilt form points its
        /// buttons at the new data.
        /// </summary>
        void createFunctionButtons(List<EditorFunctionAttribute> objEditorFunctionAttributes)
        {
            for (int i = 0; i < objEditorFunctionAttributes.Count; i++)
            {
                if (!editorFunctionControls.ContainsKey(objEditorFunctionAttributes[i]))
                {
                    editorFunctionControls.Add(objEditorFunctionAttributes[i], UIController.createFromTemplate<EditorFunctionController>(formRefs.editorFunctionTemplate.gameObject));
                }
                editorFunctionControls[objEditorFunctionAttributes[i]].init(objEditorFunctionAttributes[i],dataSource);
            }
        }
        /// <summary>
        /// Builds or refreshes the form for editorType and loads values from dataSource. Controls
        /// come from createOrFind helpers, so calling it again for the same type reuses them and
        /// sets their values anew. Every member GetMembers returns is examined, but an exposed
        /// member must be a field, because createFormElement casts it to FieldInfo. With a null
        /// dataSource, the controls are built without starting values.
        /// </summary>
        public void createFormForType(Type editorType, GameData dataSource = null, List<string> fieldsToHide = null)
        {
            this.editorType = editorType;
            this.dataSource = dataSource;
            MemberInfo[] members = editorType.GetMembers();
            GameObject retval = null;
            object[] objAttrs = editorType.GetCustomAttributes(true);
            List<EditorFunctionAttribute> functionAttributes = new List<EditorFunctionAttribute>();
            foreach(object attr in objAttrs)
            {
                if (attr is EditorFunctionAttribute)
                {
                    functionAttributes.Add(attr as EditorFunctionAttribute);
                }
            }
            createFunctionButtons(functionAttributes);
            // The first ExposeInEditorAttribute on the type supplies the list of field names
            // exposed without their own attribute; any later ones are ignored.
            ExposeInEditorAttribute objectEditorFields = null;
            foreach (object attr in objAttrs)
            {
                if (objectEditorFields == null)
                {
                    objectEditorFields = attr as ExposeInEditorAttribute;
                }
            }
            for (int i = 0; i < members.Length; i++)
            {
                ExposeInEditorAttribute controlParams = null;
                MapsToParameterAttribute mapsToParam = null;
                List<EditorShowIfAttribute> showIfs = new List<EditorShowIfAttribute>();
                EditorFieldOptions editorFieldOptions = null;
                // For ExposeInEditor, MapsToParameter and EditorFieldOptions, the first attribute
                // of each kind wins; every EditorShowIfAttribute is collected.
                foreach (object curAtrs in members[i].GetCustomAttributes(true))
                {
                    if (controlParams == null)
                    {
                        controlParams = curAtrs as ExposeInEditorAttribute;
                    }
                    if (mapsToParam == null)
                    {
                        mapsToParam = curAtrs as MapsToParameterAttribute;
                    }
                    if (curAtrs is EditorShowIfAttribute)
                    {
                        showIfs.Add(curAtrs as EditorShowIfAttribute);
                    }
                    if (editorFieldOptions == null)
                    {
                        editorFieldOptions = curAtrs as EditorFieldOptions;
                    }
                }
                if (controlParams != null || (objectEditorFields != null && objectEditorFields.fieldNames.Contains(members[i].Name)))
                {
                    object fieldData = null;
                    if (dataSource != null)
                    {
                        if (mapsToParam != null)
                        {
                            // Parameter-mapped members are read from the source's parameter data
                            // by member name. The cast throws InvalidCastException if dataSource
                            // does not implement IHasParameters.
                            fieldData = ((IHasParameters)dataSource).getParameterData().getValue(members[i].Name);
                        }
                        else
                        {
                            // The value is read from a public field with the same name on
                            // dataSource's runtime type, not on editorType. If that type has no
                            // such field, GetField returns null and GetValue throws.
                            fieldData = dataSource.GetType().GetField(members[i].Name).GetValue(dataSource);
                        }
                    }
                    retval = createFormElement(members[i], fieldData, editorFieldOptions);
                    if (retval != null)
                    {
                        // Hidden fields are still built, registered and read by getValuesForType,
                        // so their values still reach applyToGameData.
                        if(fieldsToHide != null && fieldsToHide.Contains(members[i].Name))
                        {
                            retval.SetActive(false);
                        }

                        // On a rebuild, the member is already registered, so neither its
                        // GameObject nor its show-if list is replaced.
                        if (!allFieldGameObjects.ContainsKey(members[i]))
                        {
                            allFieldGameObjects.Add(members[i], retval);
                            if (showIfs.Count > 0)
                            {
                                showIfAttributes.Add(members[i], showIfs);
                            }
                        }
                    }
                }
            }
            // Runs once after every control holds its loaded value, so the initial visibility
            // matches the data.
            updateShowIf();
        }
        /// <summary>
        /// Instantiates the shared drop-down template and adds the requested controller type T to
        /// the fresh copy, so one template serves every single-choice selector. Later calls for the
        /// same member return the stored controller cast to T, which holds because
        /// createFormElement always asks for the same T for a given field type.
        /// </summary>
        private T createOrFindDropDown<T>(MemberInfo memberInfo) where T : DropDownController
        {
            if (!dropDownFields.ContainsKey(memberInfo))
            {
                dropDownFields.Add(memberInfo, UIController.createFromTemplate(formRefs.dropDownTemplate.gameObject).AddComponent<T>());
            }
            return (T)dropDownFields[memberInfo];
        }
        /// <summary>
        /// Same pattern as createOrFindDropDown, using the multi-selector template and adding T to
        /// the new copy.
        /// </summary>
        private T createOrFindMultiSelect<T>(MemberInfo memberInfo) where T : MultiSelectorController
        {
            if (!multiFields.ContainsKey(memberInfo))
            {
                multiFields.Add(memberInfo, UIController.createFromTemplate(formRefs.multiSelectorTemplate.gameObject).AddComponent<T>());
            }
            return (T)multiFields[memberInfo];
        }
        /// <summary>
        /// Unlike the drop-down and multi-select helpers, this one and the ones below instantiate a
        /// template that already carries its controller, so nothing is added. The cast to T works
        /// because every call passes the stored type itself.
        /// </summary>
        private T createOrFindCheckbox<T>(MemberInfo memberInfo) where T : CheckboxController
        {
            if (!checkboxFields.ContainsKey(memberInfo))
            {
                checkboxFields.Add(memberInfo, UIController.createFromTemplate<CheckboxController>(formRefs.checkboxTemplate.gameObject));
            }
            return (T)checkboxFields[memberInfo];
        }
        /// <summary>
        /// Cached per member like the others; createFormElement calls init again on each build, so
        /// a reused selector is refilled.
        /// </summary>
        private T createOrFindItemGroupSelector<T>(MemberInfo memberInfo) where T : ItemGroupSelectorController
        {
            if (!itemGroupFields.ContainsKey(memberInfo))
            {
                itemGroupFields.Add(memberInfo, UIController.createFromTemplate<ItemGroupSelectorController>(formRefs.itemGroupTemplate.gameObject));
            }
            return (T)itemGroupFields[memberInfo];
        }
        /// <summary>
        /// Vector3 controls get no init call; createFormElement sets the label and value directly.
        /// </summary>
        private T createOrFindVector3Form<T>(MemberInfo memberInfo) where T : Vector3FormController
        {
            if (!vector3Fields.ContainsKey(memberInfo))
            {
                vector3Fields.Add(memberInfo, UIController.createFromTemplate<Vector3FormController>(formRefs.vector3FieldTemplate.gameObject));
            }
            return (T)vector3Fields[memberInfo];
        }
        private T createOrFindAudioSelector<T>(MemberInfo memberInfo) where T : AudioSelectorController
        {
            if (!audioDataFields.ContainsKey(memberInfo))
            {
                audioDataFields.Add(memberInfo, UIController.createFromTemplate<AudioSelectorController>(formRefs.audioSelectorTemplate.gameObject));
            }
            return (T)audioDataFields[memberInfo];
        }
        private T createOrFindSpriteSelector<T>(MemberInfo memberInfo) where T : SpriteSelectorController
        {
            if (!spriteDataFields.ContainsKey(memberInfo))
            {
                spriteDataFields.Add(memberInfo, UIController.createFromTemplate<SpriteSelectorController>(formRefs.spriteSelectorTemplate.gameObject));
            }
            return (T)spriteDataFields[memberInfo];
        }
        private T createOrFindCutsceneSelector<T>(MemberInfo memberInfo) where T : CutsceneSelectorController
        {
            if (!cutsceneDataFields.ContainsKey(memberInfo))
            {
                cutsceneDataFields.Add(memberInfo, UIController.createFromTemplate<CutsceneSelectorController>(formRefs.cutsceneSelectorTemplate.gameObject));
            }
            return (T)cutsceneDataFields[memberInfo];
        }
        /// <summary>
        /// Text fields back every type that createFormElement does not match explicitly, including
        /// int and float fields.
        /// </summary>
        private T createOrFindTextField<T>(MemberInfo memberInfo) where T : TextFieldFormController
        {
            if (!textInputFields.ContainsKey(memberInfo))
            {
                textInputFields.Add(memberInfo, UIController.createFromTemplate<TextFieldFormController>(formRefs.textFieldTemplate.gameObject));
            }
            return (T)textInputFields[memberInfo];
        }
        private T createOrFindColorPickerForm<T>(MemberInfo memberInfo) where T : ColorPickerFormController
        {
            if (!colorPickerFields.ContainsKey(memberInfo))
            {
                colorPickerFields.Add(memberInfo, UIController.createFromTemplate<ColorPickerFormController>(formRefs.colorPickerFieldTemplate.gameObject));
            }
            return (T)colorPickerFields[memberInfo];
        }
        private T createOrFindFactionMultiField<T>(MemberInfo memberInfo) where T : FactionMultiSelectorController
        {
            if (!factionMultiFields.ContainsKey(memberInfo))
            {
                factionMultiFields.Add(memberInfo, UIController.createFromTemplate<FactionMultiSelectorController>(formRefs.factionMultiSelectorFieldTemplate.gameObject));
            }
            return (T)factionMultiFields[memberInfo];
        }
        private T createOrFindShipDataMultiField<T>(MemberInfo memberInfo) where T : ShipDataMultiSelectFormController
        {
            if (!shipDataMultiFields.ContainsKey(memberInfo))
            {
                shipDataMultiFields.Add(memberInfo, UIController.createFromTemplate<ShipDataMultiSelectFormController>(formRefs.shipDataMultiSelectorFieldTemplate.gameObject));
            }
            return (T)shipDataMultiFields[memberInfo];
        }
        private T createOrFindTechTreeItemField<T>(MemberInfo memberInfo) where T : TechTreeItemSelectFormController
        {
            if (!techTreeItemFields.ContainsKey(memberInfo))
            {
                techTreeItemFields.Add(memberInfo, UIController.createFromTemplate<TechTreeItemSelectFormController>(formRefs.techTreeItemFieldTemplate.gameObject));
            }
            return (T)techTreeItemFields[memberInfo];
        }

        /// <summary>
        /// Chooses and fills a control by comparing the field's exact type, with enums checked
        /// first, so an enum never reaches the text-field fallback. Each branch removes
        /// formUpdateHandler before loading the value and adds it back afterwards. Loading a value
        /// therefore does not run the handler, and a reused control ends up with exactly one
        /// registration. Most branches expect fieldData in its stored string form and cast it with
        /// (string), which throws InvalidCastException for any other object.
        /// </summary>
        private GameObject createFormElement(MemberInfo memberInfo, object fieldData = null, EditorFieldOptions editorFieldOptions = null)
        {
            // Throws InvalidCastException for properties or methods, so only fields may be
            // exposed.
            FieldInfo fieldInfo = (FieldInfo)memberInfo;
            Type generic = null;
            if (fieldInfo.FieldType.IsGenericType)
            {
                generic = fieldInfo.FieldType.GetGenericArguments()[0];
            }

            GameObject retval = null;
            if (fieldInfo.FieldType.IsEnum)
            {
                DropDownController dd = createOrFindDropDown<DropDownController>(memberInfo);
                retval = dd.gameObject;
                List<string> optionNames = new List<string>();
                foreach (Enum val in Enum.GetValues(fieldInfo.FieldType))
                {
                    optionNames.Add(val.ToString());
                }
                dd.init(memberInfo.Name, optionNames);
                dd.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    Debug.Log(fieldData);
                    // The stored value is selected by its name, for example an enum value whose
                    // ToString is "Open" picks the "Open" option.
                    dd.setValue(fieldData.ToString());
                }
                dd.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(bool))
            {
                CheckboxController cbc = createOrFindCheckbox<CheckboxController>(memberInfo);
                retval = cbc.gameObject;
                cbc.init(memberInfo.Name);
                cbc.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    cbc.setValue(fieldData.ToString());
                }
                cbc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(StarSystem))
            {
                StarSystemLocalSelectorController ddssc = createOrFindDropDown<StarSystemLocalSelectorController>(memberInfo);
                retval = ddssc.gameObject;
                // The local selector gets the source as MissionData, while the StarSystemAny
                // branch below passes CampaignData; a source of the other kind arrives as null.
                ddssc.init(memberInfo.Name, state, dataSource as MissionData);
                ddssc.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    ddssc.setValue((string)fieldData);
                }
                ddssc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(StarSystemAny))
            {
                StarSystemGlobalSelectorController ddssc = createOrFindDropDown<StarSystemGlobalSelectorController>(memberInfo);
                retval = ddssc.gameObject;
                ddssc.init(memberInfo.Name, state, dataSource as CampaignData);
                ddssc.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    ddssc.setValue((string)fieldData);
                }
                ddssc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
            {
                TimerSelectorController ss = createOrFindDropDown<TimerSelectorController>(memberInfo);
                retval = ss.gameObject;
                ss.init(memberInfo.Name, dataSource as MissionData);
                ss.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    ss.setValue((string)fieldData);
                }
                ss.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {
                ObjectiveSelectorController ss = createOrFindDropDown<ObjectiveSelectorController>(memberInfo);
                retval = ss.gameObject;
                ss.init(memberInfo.Name, dataSource as DFScriptController);
                ss.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    ss.setValue((string)fieldData);
                }
                ss.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {
                TriggerSelectorController ss = createOrFindDropDown<TriggerSelectorController>(memberInfo);
                retval = ss.gameObject;
                ss.init(memberInfo.Name, dataSource as DFScriptController);
                ss.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    ss.setValue((string)fieldData);
                }
                ss.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {
                FactionSelectorController ts = createOrFindDropDown<FactionSelectorController>(memberInfo);
                retval = ts.gameObject;
                // Requires contextData["allFactionData"] to hold FactionData, or the indexer or
                // cast throws.
                ts.init(memberInfo.Name, (FactionData)contextData["allFactionData"]);
                ts.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    ts.setValue((string)fieldData);
                }
                ts.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(Vector3))
            {
                Vector3FormController ts = createOrFindVector3Form<Vector3FormController>(memberInfo);
                retval = ts.gameObject;
                ts.formName.text = memberInfo.Name;
                ts.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    // Expects the Vector3 in its stored string form rather than as a Vector3
                    // struct.
                    ts.setValue((string)fieldData);
                }
                ts.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                ItemGroupSelectorController ts = createOrFindItemGroupSelector<ItemGroupSelectorController>(memberInfo);
                retval = ts.gameObject;
                // The stored value must be a List<string>, or null for an empty list; init is
                // called with the listener already removed, so filling the items does not run the
                // handler.
                List<string> items = null;
                if (fieldData == null)
                {
                    items = new List<string>();
                }
                else
                {
                    items = (List<string>)fieldData;
                }
                ts.onValueChanged.RemoveListener(formUpdateHandler);
                ts.init(null, items);
                ts.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<ObjectiveData>))
            {
                ObjectiveMultiSelectorController multiSelector = createOrFindMultiSelect<ObjectiveMultiSelectorController>(memberInfo);
                retval = multiSelector.gameObject;
                // The freshly added controller is pointed at the MultiSelectorReferences component
                // on the same GameObject.
                multiSelector.multiSelectorReferences = multiSelector.gameObject.GetComponent<MultiSelectorReferences>();
                List<string> items = null;
                if (fieldData == null)
                {
                    items = new List<string>();
                }
                else
                {
                    // The stored value is a comma-joined name list, for example "a,b" becomes
                    // ["a", "b"]. An empty string becomes a single empty entry, while null gives
                    // an empty list.
                    items = new List<string>(fieldData.ToString().Split(','));
                }
                multiSelector.onValueChanged.RemoveListener(formUpdateHandler);
                multiSelector.init(memberInfo.Name, null, items);
                multiSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<TriggerData>))
            {
                TriggerMultiSelectorController multiSelector = createOrFindMultiSelect<TriggerMultiSelectorController>(memberInfo);
                retval = multiSelector.gameObject;
                multiSelector.multiSelectorReferences = multiSelector.gameObject.GetComponent<MultiSelectorReferences>();
                List<string> items = null;
                if (fieldData == null)
                {
                    items = new List<string>();
                }
                else
                {
                    items = new List<string>(fieldData.ToString().Split(','));
                }
                multiSelector.onValueChanged.RemoveListener(formUpdateHandler);
                multiSelector.init(memberInfo.Name, null, items);
                multiSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                ItemGroupSingleSelectorController ts = createOrFindDropDown<ItemGroupSingleSelectorController>(memberInfo);
                retval = ts.gameObject;
                ts.init(memberInfo.Name, dataSource as DFScriptController);
                ts.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    ts.setValue((string)fieldData);
                }
                ts.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                MissionSelectorController ts = createOrFindDropDown<MissionSelectorController>(memberInfo);
                retval = ts.gameObject;
                ts.init(memberInfo.Name, dataSource as CampaignData);
                ts.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    ts.setValue((string)fieldData);
                }
                ts.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                MissionMultiSelectorController multiSelector = createOrFindMultiSelect<MissionMultiSelectorController>(memberInfo);
                retval = multiSelector.gameObject;
                multiSelector.multiSelectorReferences = multiSelector.gameObject.GetComponent<MultiSelectorReferences>();
                List<string> items = null;
                if (fieldData == null)
                {
                    items = new List<string>();
                }
                else
                {
                    items = new List<string>(fieldData.ToString().Split(','));
                }
                multiSelector.onValueChanged.RemoveListener(formUpdateHandler);
                multiSelector.init(memberInfo.Name, null, items);
                multiSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(ShipData))
            {
                ShipSelectorController ss = createOrFindDropDown<ShipSelectorController>(memberInfo);
                retval = ss.gameObject;
                ss.init(memberInfo.Name);
                ss.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    ss.setValue((string)fieldData);
                }
                ss.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(AudioClip))
            {
                AudioSelectorController ass = createOrFindAudioSelector<AudioSelectorController>(memberInfo);
                retval = ass.gameObject;
                ass.formName.text = memberInfo.Name;
                ass.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    ass.setValue((string)fieldData);
                }
                ass.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(Sprite))
            {
                SpriteSelectorController sprcsl = createOrFindSpriteSelector<SpriteSelectorController>(memberInfo);
                retval = sprcsl.gameObject;
                sprcsl.formName.text = memberInfo.Name;
                sprcsl.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    sprcsl.setValue((string)fieldData);
                }
                sprcsl.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(TimelineAsset))
            {
                CutsceneSelectorController sprcsl = createOrFindCutsceneSelector<CutsceneSelectorController>(memberInfo);
                retval = sprcsl.gameObject;
                sprcsl.formName.text = memberInfo.Name;
                sprcsl.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    sprcsl.setValue((string)fieldData);
                }
                sprcsl.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(Color))
            {
                ColorPickerFormController colorForm = createOrFindColorPickerForm<ColorPickerFormController>(memberInfo);
                retval = colorForm.gameObject;
                colorForm.formName.text = memberInfo.Name;
                colorForm.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    colorForm.setValue(fieldData.ToString());
                }
                colorForm.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(List<FactionReference>))
            {
                FactionMultiSelectorController fccsl = createOrFindFactionMultiField<FactionMultiSelectorController>(memberInfo);
                retval = fccsl.gameObject;
                List<FactionReference> factions = null;
                if (fieldData == null)
                {
                    factions = new List<FactionReference>();
                }
                else
                {
                    factions = (List<FactionReference>)fieldData;
                }
                fccsl.formName.text = memberInfo.Name;
                fccsl.onValueChanged.RemoveListener(formUpdateHandler);
                // Needs both "allFactionData" and "myFaction" in contextData; the current
                // selection is passed to init instead of going through setValue.
                fccsl.init((FactionData)contextData["allFactionData"],factions, (Faction)contextData["myFaction"]);
                fccsl.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(List<ShipDataReference>))
            {
                ShipDataMultiSelectFormController sfcsl = createOrFindShipDataMultiField<ShipDataMultiSelectFormController>(memberInfo);
                retval = sfcsl.gameObject;
                List<ShipDataReference> shipDataReferences = null;
                if (fieldData == null)
                {
                    shipDataReferences = new List<ShipDataReference>();
                }
                else
                {
                    shipDataReferences = (List<ShipDataReference>)fieldData;
                }
                sfcsl.formName.text = memberInfo.Name;
                sfcsl.onValueChanged.RemoveListener(formUpdateHandler);
                // The list is handed over only when there is stored data; with null the control
                // keeps whatever selection it already had.
                if (fieldData != null)
                {
                    sfcsl.setValue((List<ShipDataReference>)fieldData);
                }
                sfcsl.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(GameDataTechUnlockReference))
            {
                TechTreeItemSelectFormController tctve = createOrFindTechTreeItemField<TechTreeItemSelectFormController>(memberInfo);
                retval = tctve.gameObject;
                GameDataTechUnlockReference techUnlockReference = null;
                if (fieldData == null)
                {
                    techUnlockReference = null;
                }
                else
                {
                    techUnlockReference = (GameDataTechUnlockReference)fieldData;
                }
                tctve.formName.text = memberInfo.Name;
                tctve.onValueChanged.RemoveListener(formUpdateHandler);
                // Needs contextData["techTreeData"]; setValue runs even when the reference is
                // null, so a reused control is cleared.
                tctve.init((TechTreeData)contextData["techTreeData"]);
                tctve.setValue(techUnlockReference);
                tctve.onValueChanged.AddListener(formUpdateHandler);
            }
            else
            {
                TextFieldFormController textField = createOrFindTextField<TextFieldFormController>(memberInfo);
                retval = textField.gameObject;
                textField.formName.text = memberInfo.Name;
                // MultiLine switches the input to newline-accepting mode and makes it four times
                // taller, for example a height of 30 becomes 120.
                if(editorFieldOptions != null && Array.IndexOf(editorFieldOptions.options, EditorFieldOptions.EditorFieldOption.MultiLine) != -1)
                {
                    textField.textField.lineType = TMPro.TMP_InputField.LineType.MultiLineNewline;
                    RectTransform inputRT = (RectTransform)textField.textField.transform;
                    inputRT.sizeDelta = new Vector2(inputRT.sizeDelta.x, inputRT.sizeDelta.y * 4);
                }
                textField.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null) {
                    // Any stored value is shown through ToString, so numbers appear in their
                    // current-culture text form.
                    textField.setValue(fieldData.ToString());
                }
                textField.onValueChanged.AddListener(formUpdateHandler);
            }
            // createFormForType registers a member only when a GameObject comes back, so a null
            // here leaves the field out of allFieldGameObjects.
            if(retval == null)
            {
                Debug.LogError("Failed to return created form element - this may cause issues later.");
            }
            return retval;
        }

        /// <summary>
        /// Runs whenever any field control reports a change. Overrides can add their own handling,
        /// but an override that skips the base call also skips the show-if refresh.
        /// </summary>
        public virtual void formUpdateHandler()
        {
            Debug.Log("formUpdateHandler");
            updateShowIf();
        }

        /// <summary>
        /// Copies edited values onto gd: each key is matched to a public field of the same name on
        /// gd's runtime type, and keys with no such field are skipped without notice. A field is
        /// written only when it is exposed for editing. String values are converted by
        /// parseStringToGameDataType, and other values are assigned as they are, so their type must
        /// suit the field or SetValue throws ArgumentException. Example: "5" for an int field
        /// becomes 5, and "abc" becomes 0.
        /// </summary>
        public void applyToGameData(Dictionary<string, System.Object> data, GameData gd)
        {
            object[] objAttrs = gd.GetType().GetCustomAttributes(true);
            ExposeInEditorAttribute objectEditorFields = null;
            foreach (object attr in objAttrs)
            {
                if (objectEditorFields == null)
                {
                    objectEditorFields = attr as ExposeInEditorAttribute;
                }
            }
            foreach (KeyValuePair<string, System.Object> kvp in data)
            {
                FieldInfo memInfo = gd.GetType().GetField(kvp.Key);
                if (memInfo != null)
                {
                    object[] memAttrs = memInfo.GetCustomAttributes(true);
                    // A field listed in the type-level fieldNames is editable whatever attributes
                    // it carries; any other field needs its own ExposeInEditorAttribute.
                    bool isEditorField = objectEditorFields != null && objectEditorFields.fieldNames.Contains(memInfo.Name);
                    foreach (object attr in memAttrs)
                    {
                        if (attr is ExposeInEditorAttribute)
                        {
                            isEditorField = true;
                        }
                    }
                    if (isEditorField)
                    {
                        Debug.Log(memInfo.Name);
                        if (kvp.Value != null && kvp.Value.GetType() == typeof(string))
                        {
                            // String values are parsed against the target field's type, so text
                            // from text fields and drop-downs becomes an int, float, bool or enum
                            // value.
                            memInfo.SetValue(gd, parseStringToGameDataType(memInfo, kvp.Value));
                        }
                        else
                        {
                            memInfo.SetValue(gd, kvp.Value);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Only strings reach this from applyToGameData, and the (string) casts below would throw
        /// on anything else. Enum.TryParse in this form matches names exactly and also accepts
        /// numeric text. bool.TryParse accepts "true" or "false" in any letter case.
        /// </summary>
        protected System.Object parseStringToGameDataType(FieldInfo fieldInfo, System.Object value)
        {
            // Parse failures fall back to a default instead of throwing. An enum falls back to its
            // first value (0), bool to false, int to 0, and float to 0f. Types not listed here are
            // returned unchanged as strings.
            if (value == null)
            {
                Debug.Log("null found");
                return "";
            }
            if (fieldInfo.FieldType.IsEnum)
            {
                System.Object parsedValue;
                if (Enum.TryParse(fieldInfo.FieldType, (string)value, out parsedValue))
                {
                    return parsedValue;
                }
                return Activator.CreateInstance(fieldInfo.FieldType);
            }
            else if (fieldInfo.FieldType == typeof(bool))
            {
                bool parsedValue;
                if (bool.TryParse((string)value, out parsedValue))
                {
                    return parsedValue;
                }
                return false;
            }
            else if (fieldInfo.FieldType == typeof(int))
            {
                int parsedValue;
                if (int.TryParse((string)value, out parsedValue))
                {
                    return parsedValue;
                }
                return 0;
            }
            else if (fieldInfo.FieldType == typeof(float))
            {
                float parsedValue;
                if (float.TryParse((string)value, out parsedValue))
                {
                    return parsedValue;
                }
                return 0f;
            }
            return value;
        }

        /// <summary>
        /// Returns each exposed member's name mapped to its control's current value. Keys are
        /// member names, which is what EditorShowIfAttribute fields and applyToGameData look up.
        /// Every exposed member must already have a control, so it has to run after
        /// createFormForType for this type; otherwise getFormElementValue throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<string, System.Object> getValuesForType(Type editorType)
        {
            object[] objAttrs = editorType.GetCustomAttributes(true);
            ExposeInEditorAttribute objectEditorFields = null;
            foreach (object attr in objAttrs)
            {
                if (objectEditorFields == null)
                {
                    objectEditorFields = attr as ExposeInEditorAttribute;
                }
            }
            MemberInfo[] members = editorType.GetMembers();
            Dictionary<string, System.Object> retval = new Dictionary<string, System.Object>();
            for (int i = 0; i < members.Length; i++)
            {
                object[] memAttrs = members[i].GetCustomAttributes(true);
                // As in createFormForType, a member counts once if it carries its own
                // ExposeInEditorAttribute or is named in the type-level list, whatever other
                // attributes it has.
                if (memAttrs.Any(memberAttr => memberAttr is ExposeInEditorAttribute) || (objectEditorFields != null && objectEditorFields.fieldNames.Contains(members[i].Name)))
                {
                    retval.Add(members[i].Name, getFormElementValue(members[i]));
                }
            }
            return retval;
        }

        /// <summary>
        /// Reads a field's current value from the dictionary matching its type. Return shapes
        /// differ: enums and bools come back as strings, selectors return their own typed values,
        /// and the fallback returns raw text. That is why applyToGameData parses strings and
        /// assigns everything else as it is.
        /// </summary>
        public System.Object getFormElementValue(MemberInfo memberInfo)
        {

            FieldInfo fieldInfo = (FieldInfo)memberInfo;
            Type generic = null;
            if (fieldInfo.FieldType.IsGenericType)
            {
                // Only the first generic argument is kept; it is used to recognise Output-based
                // fields.
                generic = fieldInfo.FieldType.GetGenericArguments()[0];
            }
            if (fieldInfo.FieldType.IsEnum)
            {
                // The option name comes back as text and is turned into the enum value later by
                // parseStringToGameDataType.
                return dropDownFields[memberInfo].getValue<string>();
            }
            else if (fieldInfo.FieldType == typeof(bool))
            {
                return checkboxFields[memberInfo].getValue().ToString();
            }
            else if (fieldInfo.FieldType == typeof(StarSystem))
            {
                return dropDownFields[memberInfo].getValue<StarSystem>();
            }
            else if (fieldInfo.FieldType == typeof(StarSystemAny))
            {
                // Read as StarSystem, which matches getAsString treating StarSystem and
                // StarSystemAny alike.
                return dropDownFields[memberInfo].getValue<StarSystem>();
            }
            else if(fieldInfo.FieldType == typeof(MissionTimerData))
            {
                return dropDownFields[memberInfo].getValue<MissionTimerData>();
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {
                return dropDownFields[memberInfo].getValue<ObjectiveData>();
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {
                return dropDownFields[memberInfo].getValue<TriggerData>();
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {
                return dropDownFields[memberInfo].getValue<Faction>();
            }
            else if (fieldInfo.FieldType == typeof(Vector3))
            {
                return vector3Fields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                return itemGroupFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(List<ObjectiveData>))
            {
                return multiFields[memberInfo].getValue<ObjectiveData>();
            }
            else if (fieldInfo.FieldType == typeof(List<TriggerData>))
            {
                return multiFields[memberInfo].getValue<TriggerData>();
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                return dropDownFields[memberInfo].getValue<MissionData>();
            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                return multiFields[memberInfo].getValue<MissionData>();
            }
            else if (fieldInfo.FieldType == typeof(ShipData))
            {
                return dropDownFields[memberInfo].getValue<ShipData>();
            }
            else if (fieldInfo.FieldType == typeof(AudioClip))
            {
                return audioDataFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(Sprite))
            {
                return spriteDataFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(TimelineAsset))
            {
                return cutsceneDataFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                return dropDownFields[memberInfo].getValue<ItemGroupData>();
            }
            else if (fieldInfo.FieldType == typeof(Input))
            {
                // Input fields and Output-generic fields come from the port dictionaries rather
                // than from a control that createFormElement built.
                return inputPortFields[memberInfo].getValue();
            }
            else if (generic != null && generic == typeof(Output))
            {
                return outputPortFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(Color))
            {
                return colorPickerFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(List<FactionReference>))
            {
                return factionMultiFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(List<ShipDataReference>))
            {
                return shipDataMultiFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(GameDataTechUnlockReference))
            {
                return techTreeItemFields[memberInfo].getValue();
            }
            else
            {
                // Text is returned as entered; int and float fields are parsed only when
                // applyToGameData writes them.
                return textInputFields[memberInfo].textField.text;
            }
        }

        /// <summary>
        /// Builds one string per member carrying its own ExposeInEditorAttribute, in GetMembers
        /// order; the type-level name list is not consulted here. data must hold an entry for each
        /// such member, or the indexer throws KeyNotFoundException. Members whose conversion
        /// returns null, such as List&lt;ItemGroupData&gt;, are left out rather than added as empty
        /// strings.
        /// </summary>
        protected List<string> createParameters(Type dType, Dictionary<string, object> data)
        {
            List<string> retval = new List<string>();
            MemberInfo[] members = dType.GetMembers();
            for (int i = 0; i < members.Length; i++)
            {
                foreach (System.Object memberAttr in members[i].GetCustomAttributes(true))
                {
                    MemberInfo member = members[i];
                    if (memberAttr is ExposeInEditorAttribute)
                    {
                        FieldInfo fieldInfo = (FieldInfo)members[i];
                        string converted = getAsString(fieldInfo, data[member.Name]);
                        if (converted != null)
                        {
                            retval.Add(converted);
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Turns a stored value into its parameter-string form. Referenced objects become their
        /// refName, factions their numeric id, and ships and tech references their prefab name.
        /// Lists are comma-joined, for example two missions named "a" and "b" give "a,b", and an
        /// empty list gives "". A null value gives "". Any type not listed must already be a
        /// string, or the final cast throws InvalidCastException.
        /// </summary>
        protected string getAsString(FieldInfo fieldInfo, object data)
        {
            if (data == null)
            {
                Debug.Log("null found");
                return "";
            }

            if (fieldInfo.FieldType == typeof(bool))
            {
                return data.ToString();
            }
            else if (fieldInfo.FieldType.IsEnum)
            {
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(StarSystem) || fieldInfo.FieldType == typeof(StarSystemAny))
            {
                return ((StarSystem)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
            {
                return ((MissionTimerData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {
                return ((ObjectiveData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {
                return ((TriggerData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {
                return ((Faction)data).factionId.ToString();
            }
            else if (fieldInfo.FieldType == typeof(Vector3))
            {
                Vector3 vector3 = (Vector3)data;
                // The components are joined with commas, for example (1, 2.5, 0) becomes
                // "1,2.5,0". They are written with the invariant culture, so a decimal comma
                // can't collide with the separator.
                return vector3.x.ToString(CultureInfo.InvariantCulture) + "," + vector3.y.ToString(CultureInfo.InvariantCulture) + "," + vector3.z.ToString(CultureInfo.InvariantCulture);
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                // Returning null makes createParameters skip this member.
                return null;
            }
            else if (fieldInfo.FieldType == typeof(List<ObjectiveData>))
            {
                return String.Join(',', ((List<ObjectiveData>)data).Select(x => x.refName));
            }
            else if (fieldInfo.FieldType == typeof(List<TriggerData>))
            {
                return String.Join(',', ((List<TriggerData>)data).Select(x => x.refName));
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                return ((ItemGroupData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                return ((MissionData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                return String.Join(',', ((List<MissionData>)data).Select(x => x.refName));
            }
            else if (fieldInfo.FieldType == typeof(ShipData))
            {
                return ((ShipData)data).prefabName;
            }
            else if (fieldInfo.FieldType == typeof(AudioClip))
            {
                Debug.Log(data.GetType());
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(Sprite))
            {
                Debug.Log(data.GetType());
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(TimelineAsset))
            {
                Debug.Log(data.GetType());
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(Color))
            {
                Debug.Log(data.GetType());
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(List<FactionReference>))
            {
                List<FactionReference> factions = (List<FactionReference>)data;
                List<string> convertedList = new List<string>();
                for (int i = 0; i < factions.Count; i++)
                {
                    // The id text written here is what getDescriptionString matches against
                    // factionId.ToString() to find a faction's display name.
                    convertedList.Add(factions[i].factionId.ToString());
                }
                return String.Join(",", convertedList);
            }
            else if (fieldInfo.FieldType == typeof(List<ShipDataReference>))
            {
                List<ShipDataReference> shipDataReferences = (List<ShipDataReference>)data;
                List<string> convertedList = new List<string>();
                for (int i = 0; i < shipDataReferences.Count; i++)
                {
                    convertedList.Add(shipDataReferences[i].shipDataPrefabName);
                }
                return String.Join(",", convertedList);
            }
            else if (fieldInfo.FieldType == typeof(List<GameDataTechUnlockReference>))
            {
                List<GameDataTechUnlockReference> techUnlockReferences = (List<GameDataTechUnlockReference>)data;
                List<string> convertedList = new List<string>();
                for (int i = 0; i < techUnlockReferences.Count; i++)
                {
                    convertedList.Add(techUnlockReferences[i].gameDataPrefabName);
                }
                return String.Join(",", convertedList);
            }
            else if (fieldInfo.FieldType == typeof(GameDataTechUnlockReference))
            {
                return ((GameDataTechUnlockReference)data).gameDataPrefabName;
            }
            else
            {
                return (string)data;
            }
        }

        /// <summary>
        /// Collects refNames in list order; an empty list gives an empty result.
        /// </summary>
        protected List<string> getItemGroupNames(List<ItemGroupData> list)
        {
            List<string> retval = new List<string>();
            for (int i = 0; i < list.Count; i++)
            {
                retval.Add(list[i].refName);
            }
            return retval;
        }

        public bool isOpen()
        {
            return _isOpen;
        }

        public void updateDescription(Type editorType, System.Object dataSource = null)
        {
            if (dataSource != null)
            {
                string descriptionString = "";
                MemberInfo[] members = editorType.GetMembers();
                for (int i = 0; i < members.Length; i++)
                {
                    object[] memAttrs = members[i].GetCustomAttributes(true);
                    EditorFieldNameAttribute fieldName = null;
                    MapsToParameterAttribute mapsToParam = null;
                    foreach (System.Object memberAttr in memAttrs)
                    {
                        if (fieldName == null)
                        {
                            fieldName = memberAttr as EditorFieldNameAttribute;
                        }
                        if (mapsToParam == null)
                        {
                            mapsToParam = memberAttr as MapsToParameterAttribute;
                        }
                    }
                    if (fieldName != null)
                    {
                        FieldInfo fieldInfo = (FieldInfo)members[i];
                        object fieldData = null;
                        if (mapsToParam != null)
                        {
                            fieldData = ((IHasParameters)dataSource).getParameterData().getValue(members[i].Name);
                        }
                        else
                        {
                            fieldData = dataSource.GetType().GetField(members[i].Name).GetValue(dataSource);
                        }
                        string d = getDescriptionString(fieldInfo, (string)fieldData); 
                        if (d != "")
                        {
                            // The first non-empty piece is added without a separator, so the
                            // summary never begins with ", ".
                            if (descriptionString == "")
                            {
                                descriptionString += d;
                            }
                            else
                            {
                                descriptionString = descriptionString + ", " + d;
                            }
                        }
                    }
                }
                description.text = descriptionString;
            }
            else
            {
                description.text = "";
            }
            // The summary box appears only while the form body is collapsed and there is something
            // to show; otherwise it is hidden.
            if (description.text != "" && !contents.gameObject.activeSelf)
            {
                descriptionContainer.SetActive(true);
            }
            else
            {
                descriptionContainer.SetActive(false);
            }
        }

        /// <summary>
        /// Maps a stored string to display text. Types with no readable form return "" so
        /// updateDescription leaves them out, and types not listed here, including StarSystemAny,
        /// are returned unchanged. A null value gives "".
        /// </summary>
        protected string getDescriptionString(FieldInfo fieldInfo, string data)
        {
            if(data == null)
            {
                return "";
            }
            if (fieldInfo.FieldType == typeof(bool))
            {
                return data;
            }
            else if (fieldInfo.FieldType.IsEnum)
            {
                return data;
            }
            else if (fieldInfo.FieldType == typeof(StarSystem))
            {
                // Without a star map, the system is left out of the summary instead of being
                // looked up.
                if(state.starMap != null)
                {
                    return state.starMap.findByRefName(data).name;
                }
                return "";
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
            {
                return "";
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {
                return "";
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {
                return "";
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {
                // Linear search over the faction collection held in state, comparing id text with
                // the string form getAsString writes; "" if no faction matches.
                foreach(var faction in state.factionStates.factionDataCollection.factions)
                {
                    if(faction.factionId.ToString() == data)
                    {
                        return faction.name;
                    }
                }
                return "";
            }
            else if (fieldInfo.FieldType == typeof(Vector3))
            {
                // The stored component text is wrapped in parentheses, for example "1,2,0" becomes
                // "(1,2,0)".
                return "(" + data + ")";
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                return "<multiple groups>";
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                return "";
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                return "";
            }
            else if (fieldInfo.FieldType == typeof(Color))
            {
                return "(" + data + ")";
            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                return "<multiple missions>";
            }
            return data;
        }
        public void addInputPort(Input input)
        {

        }
        public void addOutputPort(Input output)
        {

        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            bool open = isOpen();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            bool open = isOpen();
        }
    }
}

/*
 * Builds an editor form for a script item by reflection. createFormForType walks the public
 * members of a type and picks those marked with ExposeInEditorAttribute, either on the member or
 * by name in a class-level ExposeInEditorAttribute. For each one it reads the current value from
 * the data source and creates or reuses a control chosen by the member's field type. Controls are
 * cached per MemberInfo in type-specific dictionaries, and every value change runs
 * formUpdateHandler, which re-evaluates show-if conditions against values read back through
 * getValuesForType and getFormElementValue. Saving runs the other way: applyToGameData writes a
 * name-to-value map into a GameData object, and createParameters with getAsString turns form
 * values into the comma-separated or reference-name strings that createFormElement splits again
 * when loading. The same component collapses and expands its body with a padding tween and shows a
 * one-line summary built by updateDescription while collapsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Core.Starmap;
using JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors;
using JALNERO.Core.Data;
using System.Linq;
using JALNERO.Core.Data.Ship;
using JALNERO.Editors.Events;
using JALNERO.Core.Data.DFScript;
using static JALNERO.Core.Data.DFScript.DFScriptController;
using JALNERO.Core;
using static JALNERO.Core.Data.MissionData;
using JALNERO.Core.Factions;
using JALNERO.Core.Attributes;
using System.Reflection;
using System.Globalization;
using JALNERO.Core.DFScript.Common.ProxyTypes;
using UnityEngine.Timeline;
using TMPro;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    using Faction = JALNERO.Core.Data.Faction;

    /// <summary>
    /// I... think this is how we're going to do our "nodes"?
    /// </summary>
    public class BaseEditor : MonoBehaviour, IHasPorts, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
    {
        /// <summary>
        /// Game state used for the star map lookup in summaries, the faction names in summaries and
        /// the star system selectors.
        /// </summary>
        public Core.GameState.State state;
        /// <summary>
        /// Holds the template objects every control is cloned from; each createOrFind helper reads
        /// exactly one template field from it, so a missing template only fails when a field of
        /// that kind is built.
        /// </summary>
        public BaseEditorFormReferences formRefs;

        public RectTransform contents;
        /// <summary>
        /// The part that collapses and expands. Awake falls back to contents when it is not
        /// assigned, and toggleExpand needs a VerticalLayoutGroup on it.
        /// </summary>
        public RectTransform collapsibleArea;
        /// <summary>
        /// Shown only when nodesMode is already set at Awake time; changing nodesMode afterwards
        /// does not change its visibility.
        /// </summary>
        public RectTransform nodePortsArea;
        /// <summary>
        /// Fetched again from collapsibleArea on every toggleExpand call and used by the padding
        /// tweens there.
        /// </summary>
        protected VerticalLayoutGroup contentsVerticalLayoutGroup;
        public GameObject descriptionContainer;
        public Text description;
        /// <summary>
        /// Script being edited. Selector branches cast it to MissionData or CampaignData depending
        /// on the field type, so it has to be of the type those fields need or the cast throws
        /// while building the form.
        /// </summary>
        protected DFScriptController scriptController;
        /// <summary>
        /// Item whose values fill the form. Port controls take its refName, and members marked
        /// MapsToParameter read it as IHasParameters, so it must implement that interface when such
        /// members exist.
        /// </summary>
        public DFScriptController.DFScriptItemBase dataSource;
        /// <summary>
        /// Extra objects for controls that need more than the script: createFormElement reads
        /// "allFactionData" together with "myFaction", and "techTreeData". They only take effect if
        /// set through setContextData before createFormForType builds the controls.
        /// </summary>
        [SerializeField]
        protected Dictionary<string, object> contextData = new Dictionary<string, object>();

        //Collection of all the editable form fields.
        public Dictionary<EditorFunctionAttribute, EditorFunctionController> editorFunctionControls = new Dictionary<EditorFunctionAttribute, EditorFunctionController>();
        /// <summary>
        /// One dictionary per kind of control, each keyed by the member it edits, so building the
        /// form again for the same type reuses the existing controls instead of cloning new ones.
        /// </summary>
        public Dictionary<MemberInfo, TextFieldFormController> textInputFields = new Dictionary<MemberInfo, TextFieldFormController>();
        public Dictionary<MemberInfo, ItemGroupSelectorController> itemGroupFields = new Dictionary<MemberInfo, ItemGroupSelectorController>();
        /// <summary>
        /// Shared by enum fields and every single-value selector (star system, timer, objective,
        /// trigger, faction, item group, mission, ship); getFormElementValue picks the value type
        /// to ask for from the field's type.
        /// </summary>
        public Dictionary<MemberInfo, DropDownController> dropDownFields = new Dictionary<MemberInfo, DropDownController>();
        /// <summary>
        /// Shared by the objective, trigger and mission list selectors, each stored under its base
        /// type.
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
        /// Root object of each exposed member's control, the object that show-if logic and
        /// fieldsToHide switch on and off. Only the first control built for a member is stored
        /// here.
        /// </summary>
        public Dictionary<MemberInfo, GameObject> allFieldGameObjects = new Dictionary<MemberInfo, GameObject>();

        /// <summary>
        /// Port controls for Input fields and for generic fields whose first type argument is
        /// Output; the lookups by port name below scan these linearly.
        /// </summary>
        public Dictionary<MemberInfo, InputPortController> inputPortFields = new Dictionary<MemberInfo, InputPortController>();
        public Dictionary<MemberInfo, OutputPortController> outputPortFields = new Dictionary<MemberInfo, OutputPortController>();

        //Management for HideIf/ ShowIf
        private Dictionary<MemberInfo, List<EditorShowIfAttribute>> showIfAttributes = new Dictionary<MemberInfo, List<EditorShowIfAttribute>>();

        /// <summary>
        /// Type last passed to createFormForType; updateShowIf does nothing while it is still null.
        /// </summary>
        Type editorType;

        /// <summary>
        /// Starts open. toggleExpand flips it at the start of a transition, not when the transition
        /// ends.
        /// </summary>
        private bool _isOpen = true;

        public bool nodesMode;//Very temporary. We will want to go towards the model of node mode being its own separate editor later.
        /// <summary>
        /// When set, its vertical local scale converts the measured world height back into layout
        /// units during a collapse.
        /// </summary>
        public RectTransform scaleReference;

        protected virtual void Awake()
        {
            // Runs before any other use of collapsibleArea, so later code can rely on it being set
            // whenever contents is.
            if(collapsibleArea == null)
            {
                collapsibleArea = contents;
            }
            if(nodePortsArea != null)
            {
                nodePortsArea.gameObject.SetActive(nodesMode);
            }
        }

        protected virtual void OnDestroy()
        {

        }

        /// <summary>
        /// Adds or replaces the value for a key, so setting the same key twice keeps only the last
        /// value.
        /// </summary>
        public void setContextData(string key, object value)
        {
            if(contextData.ContainsKey(key))
            {
                contextData[key] = value;
            }
            else
            {
                contextData.Add(key, value);
            }
        }

        /// <summary>
        /// Returns the transform of the first input port whose portName matches, or null when none
        /// does; the as cast also yields null if the point's transform is not a RectTransform.
        /// </summary>
        public RectTransform getInputPortTransform(string portName)
        {
            foreach (var pair in inputPortFields)
            {
                if (pair.Value.portName == portName)
                {
                    return pair.Value.point.transform as RectTransform;
                }
            }
            return null;
        }

        /// <summary>
        /// Same name lookup for output ports, but the transform comes from the controller's own
        /// getPortTransform.
        /// </summary>
        public RectTransform getOutputPortTransform(string portName)
        {
            var outputController = getOutputController(portName);

            if (outputController != null)
            {
                return outputController.getPortTransform();
            }
            return null;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers see ports added later and any change
        /// they make affects this editor.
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
        /// Linear scan over the output ports; with duplicate port names the first entry in
        /// dictionary order wins.
        /// </summary>
        public OutputPortController getOutputController(string portName)
        {
            foreach (var pair in outputPortFields)
            {
                if (pair.Value.portName == portName)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Shows or hides each member that has show-if attributes. Current values are read back
        /// from the controls, not from dataSource, so visibility follows unsaved edits. A member is
        /// shown when any one of its conditions passes, e.g. with conditions on fields A and B, A
        /// failing and B passing still shows it. A condition naming a field that is not exposed is
        /// never in values and never passes.
        /// </summary>
        public void updateShowIf()
        {
            if (editorType != null)
            {
                var memberInfos = editorType.GetMembers();
                var values = getValuesForType(editorType);

                foreach (var pair in showIfAttributes)
                {
                    bool active;
                    // showIfAttributes only ever receives non-empty lists, so the else branch only
                    // acts as a fallback.
                    if (pair.Value.Count > 0)
                    {
                        active = false;
                        for (int i = 0; i < pair.Value.Count; i++)
                        {
                            if (values.ContainsKey(pair.Value[i].field))
                            {
                                // doOp receives the current value as a string; enum and bool
                                // values already come back as strings, other values go through
                                // their ToString.
                                if (pair.Value[i].doOp(values[pair.Value[i].field].ToString()))
                                {
                                    active = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        active = true;
                    }

                    // SetActive is only called on a change, so repeated updates leave objects
                    // already in the right state untouched.
                    if (allFieldGameObjects[pair.Key].activeSelf != active)
                    {
                        allFieldGameObjects[pair.Key].SetActive(active);
                    }
                }
            }
        }

        /// <summary>
        /// Creates one button control per EditorFunctionAttribute on the class, cloned once per
        /// attribute key, and re-initialises every one with the current dataSource so that reused
        /// buttons act on the newly loaded item.
        /// </summary>
        private void createFunctionButtons(List<EditorFunctionAttribute> objEditorFunctionAttributes)
        {
            for (int i = 0; i < objEditorFunctionAttributes.Count; i++)
            {
                if (!editorFunctionControls.ContainsKey(objEditorFunctionAttributes[i]))
                {
                    editorFunctionControls.Add(
                        objEditorFunctionAttributes[i],
                        JALNERO.UI.UIController.createFromTemplate<EditorFunctionController>(formRefs.editorFunctionTemplate.gameObject, true));
                }
                editorFunctionControls[objEditorFunctionAttributes[i]].init(objEditorFunctionAttributes[i], dataSource);
            }
        }

        //Gets fields from types.
        public void createFormForType(Type editorType, DFScriptController.DFScriptItemBase dataSource = null, List<string> fieldsToHide = null)
        {
            // Stored so updateShowIf can later re-read values for this same type and so port and
            // button controls act on this item.
            this.editorType = editorType;
            this.dataSource = dataSource;

            // GetMembers returns public members of every kind. Only exposed ones get controls, and
            // those have to be fields because createFormElement casts each one to FieldInfo.
            var memberInfos = editorType.GetMembers();

            GameObject generatedInput = null;

            //Add function buttons.
            var allClassAttributes = editorType.GetCustomAttributes(true);
            var objEditorFunctionAttributes = new List<EditorFunctionAttribute>();
            ExposeInEditorAttribute exposeInEditorAttributeClassLevel = null;

            foreach(var a in allClassAttributes)
            {
                if(a is EditorFunctionAttribute)
                {
                    objEditorFunctionAttributes.Add((EditorFunctionAttribute)a);
                }
            }

            createFunctionButtons(objEditorFunctionAttributes);

            //Pre-load the class level attributes,
            foreach(var a in allClassAttributes)
            {
                // Only the first class-level ExposeInEditorAttribute is kept; its fieldNames list
                // exposes members that carry no attribute of their own.
                if(exposeInEditorAttributeClassLevel == null)
                {
                    exposeInEditorAttributeClassLevel = a as ExposeInEditorAttribute;
                }
            }

            for (int i = 0; i < memberInfos.Length; i++)
            {
                var attributes = memberInfos[i].GetCustomAttributes(true);
                ExposeInEditorAttribute exposeInEditorAttribute = null;
                MapsToParameterAttribute mapsToParameterAttribute = null;
                var showIfAttribs = new List<EditorShowIfAttribute>();
                EditorFieldOptions editorFieldOptions = null;
                // For each attribute kind the first match wins, except show-if attributes, which
                // are all collected because a member can have several alternative conditions.
                foreach (var a in attributes)
                {
                    if(exposeInEditorAttribute == null)
                    {
                        exposeInEditorAttribute = a as ExposeInEditorAttribute;
                    }
                    if(mapsToParameterAttribute == null)
                    {
                        mapsToParameterAttribute = a as MapsToParameterAttribute;
                    }
                    if (a is EditorShowIfAttribute)
                    {
                        showIfAttribs.Add(a as EditorShowIfAttribute);
                    }
                    if(editorFieldOptions == null)
                    {
                        editorFieldOptions = a as EditorFieldOptions;
                    }
                }

                // A member is exposed either by its own attribute or by appearing in the
                // class-level name list.
                if (exposeInEditorAttribute != null || (exposeInEditorAttributeClassLevel != null && exposeInEditorAttributeClassLevel.fieldNames.Contains(memberInfos[i].Name)))
                {
                    object data = null;

                    if (dataSource != null)
                    {
                        // MapsToParameter members live in the item's parameter list and are looked
                        // up by member name. Others are read from a public field of the same name
                        // on the item's runtime type, which has to exist.
                        if (mapsToParameterAttribute != null)
                        {
                            data = (dataSource as IHasParameters).getParameterData().getValue(memberInfos[i].Name);
                        }
                        else
                        {
                            data = dataSource.GetType().GetField(memberInfos[i].Name).GetValue(dataSource);
                        }
                    }
                    else
                    {
                        // Without a data source the control is still built, just without an
                        // initial value.
                        Debug.Log("Datasource was null: " + memberInfos[i].Name);
                    }

                    generatedInput = createFormElement(memberInfos[i], data, editorFieldOptions);
                    if (generatedInput != null)
                    {
                        // fieldsToHide only hides the control here. For members that also have
                        // show-if attributes, the updateShowIf call at the end can switch it back
                        // on.
                        if (fieldsToHide != null && fieldsToHide.Contains(memberInfos[i].Name))
                        {
                            generatedInput.SetActive(false);
                        }
                        // On a rebuild the member is already registered, so neither its object nor
                        // its conditions are added a second time.
                        if (!allFieldGameObjects.ContainsKey(memberInfos[i]))
                        {
                            allFieldGameObjects.Add(memberInfos[i], generatedInput);
                            if (showIfAttribs.Count > 0)
                            {
                                showIfAttributes.Add(memberInfos[i], showIfAttribs);
                            }
                        }
                    }
                }
            }
            // Applies the conditions once to the freshly loaded values, since setting initial
            // values does not go through formUpdateHandler.
            updateShowIf();
        }

        /// <summary>
        /// All createOrFind helpers share one pattern: clone the template on the first request for
        /// a member, cache it, and return the cached control after that. The generic cast on return
        /// relies on the same member always being asked for with the same control type, which
        /// follows from the field's type.
        /// </summary>
        private T createOrFindInputPort<T>(MemberInfo memberInfo) where T : InputPortController
        {
            if (!inputPortFields.ContainsKey(memberInfo))
            {
                inputPortFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<InputPortController>(formRefs.inputPortTemplate.gameObject, true));
            }
            return (T)inputPortFields[memberInfo];
        }

        private T createOrFindOutputPort<T>(MemberInfo memberInfo) where T : OutputPortController
        {
            if (!outputPortFields.ContainsKey(memberInfo))
            {
                outputPortFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<OutputPortController>(formRefs.outputPortTemplate.gameObject, true));
            }
            return (T)outputPortFields[memberInfo];
        }

        /// <summary>
        /// Drop-downs and multi-selectors clone a plain template and add the requested subclass T
        /// with AddComponent, so one template serves every selector kind; the other helpers take an
        /// existing component from their own template.
        /// </summary>
        private T createOrFindDropDown<T>(MemberInfo memberInfo) where T : DropDownController
        {
            if (!dropDownFields.ContainsKey(memberInfo))
            {
                dropDownFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate(formRefs.dropDownTemplate.gameObject, true).AddComponent<T>());
            }
            return (T)dropDownFields[memberInfo];
        }

        private T createOrFindMultiSelect<T>(MemberInfo memberInfo) where T : MultiSelectorController
        {
            if (!multiFields.ContainsKey(memberInfo))
            {
                multiFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate(formRefs.multiSelectorTemplate.gameObject, true).AddComponent<T>());
            }
            return (T)multiFields[memberInfo];
        }

        private T createOrFindCheckbox<T>(MemberInfo memberInfo) where T : CheckboxController
        {
            if (!checkboxFields.ContainsKey(memberInfo))
            {
                checkboxFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<CheckboxController>(formRefs.checkboxTemplate.gameObject, true));
            }
            return (T)checkboxFields[memberInfo];
        }

        private T createOrFindItemGroupSelector<T>(MemberInfo memberInfo) where T : ItemGroupSelectorController
        {
            if (!itemGroupFields.ContainsKey(memberInfo))
            {
                itemGroupFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<ItemGroupSelectorController>(formRefs.itemGroupTemplate.gameObject, true));
            }
            return (T)itemGroupFields[memberInfo];
        }

        private T createOrFindVector3Form<T>(MemberInfo memberInfo) where T : Vector3FormController
        {
            if(!vector3Fields.ContainsKey(memberInfo))
            {
                vector3Fields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<Vector3FormController>(formRefs.vector3FieldTemplate.gameObject, true));
            }
            return (T)vector3Fields[memberInfo];
        }

        private T createOrFindAudioSelector<T>(MemberInfo memberInfo) where T : AudioSelectorController
        {
            if(!audioDataFields.ContainsKey(memberInfo))
            {
                audioDataFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<AudioSelectorController>(formRefs.audioSelectorTemplate.gameObject, true));
            }
            return (T)audioDataFields[memberInfo];
        }

        private T createOrFindSpriteSelector<T>(MemberInfo memberInfo) where T : SpriteSelectorController
        {
            if (!spriteDataFields.ContainsKey(memberInfo))
            {
                spriteDataFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<SpriteSelectorController>(formRefs.spriteSelectorTemplate.gameObject, true));
            }
            return (T)spriteDataFields[memberInfo];
        }

        private T createOrFindCutsceneSelector<T>(MemberInfo memberInfo) where T : CutsceneSelectorController
        {
            if (!cutsceneDataFields.ContainsKey(memberInfo))
            {
                cutsceneDataFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<CutsceneSelectorController>(formRefs.cutsceneSelectorTemplate.gameObject, true));
            }
            return (T)cutsceneDataFields[memberInfo];
        }

        private T createOrFindTextField<T>(MemberInfo memberInfo) where T : TextFieldFormController
        {
            if(!textInputFields.ContainsKey(memberInfo))
            {
                textInputFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<TextFieldFormController>(formRefs.textFieldTemplate.gameObject, true));
            }
            return (T)textInputFields[memberInfo];
        }

        private T createOrFindColorPickerForm<T>(MemberInfo memberInfo) where T : ColorPickerFormController
        {
            if(!colorPickerFields.ContainsKey(memberInfo))
            {
                colorPickerFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<ColorPickerFormController>(formRefs.colorPickerFieldTemplate.gameObject, true));
            }
            return (T)colorPickerFields[memberInfo];
        }

        private T createOrFindFactionMultiField<T>(MemberInfo memberInfo) where T : FactionMultiSelectorController
        {
            if (!factionMultiFields.ContainsKey(memberInfo))
            {
                factionMultiFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<FactionMultiSelectorController>(formRefs.factionMultiSelectorFieldTemplate.gameObject, true));
            }
            return (T)factionMultiFields[memberInfo];
        }

        private T createOrFindShipDataMultiField<T>(MemberInfo memberInfo) where T : ShipDataMultiSelectFormController
        {
            if (!shipDataMultiFields.ContainsKey(memberInfo))
            {
                shipDataMultiFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<ShipDataMultiSelectFormController>(formRefs.shipDataMultiSelectorFieldTemplate.gameObject, true));
            }
            return (T)shipDataMultiFields[memberInfo];
        }

        private T createOrFindTechTreeItemField<T>(MemberInfo memberInfo) where T : TechTreeItemSelectFormController
        {
            if (!techTreeItemFields.ContainsKey(memberInfo))
            {
                techTreeItemFields.Add(
                    memberInfo,
                    JALNERO.UI.UIController.createFromTemplate<TechTreeItemSelectFormController>(formRefs.techTreeItemFieldTemplate.gameObject, true));
            }
            return (T)techTreeItemFields[memberInfo];
        }

        /// <summary>
        /// Picks a control by the field's exact type, testing branches in order, and loads
        /// fieldData into it. Enum is tested first, so every enum gets a drop-down of its value
        /// names, and any type not matched ends up as a text field. Each branch detaches
        /// formUpdateHandler, sets the value, then re-attaches it, so loading does not trigger
        /// show-if updates and a reused control keeps a single registration.
        /// </summary>
        private GameObject createFormElement(MemberInfo memberInfo, object fieldData = null, EditorFieldOptions editorFieldOptions = null)
        {
            FieldInfo fieldInfo = (FieldInfo)memberInfo;
            Type genericType = null;

            if (fieldInfo.FieldType.IsGenericType)
            {
                // Only the first type argument is kept. It is used to recognise Output-typed
                // generic fields, e.g. a List<Output> field.
                genericType = fieldInfo.FieldType.GetGenericArguments()[0];
            }

            //We know what type this is. We need to generate the controls for this type.

            GameObject generatedInput = null;

            if(fieldInfo.FieldType.IsEnum)
            {
                var dropDownInput = createOrFindDropDown<DropDownController>(memberInfo);
                generatedInput = dropDownInput.gameObject;
                var enumOptions = new List<string>();
                // Options are the enum names in declaration order; setValue then selects the
                // option by the stored name.
                foreach(var option in Enum.GetValues(fieldInfo.FieldType) )
                {
                    enumOptions.Add(option.ToString());
                }
                dropDownInput.init(memberInfo.Name, enumOptions);
                dropDownInput.onValueChanged.RemoveListener(formUpdateHandler);
                if(fieldData != null)
                {
                    dropDownInput.setValue(fieldData.ToString());
                }
                dropDownInput.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(bool))
            {
                var checkboxInput = createOrFindCheckbox<CheckboxController>(memberInfo);
                generatedInput = checkboxInput.gameObject;
                checkboxInput.init(memberInfo.Name);
                checkboxInput.onValueChanged.RemoveListener(formUpdateHandler);
                if(fieldData != null)
                {
                    checkboxInput.setValue(fieldData.ToString());
                }
                checkboxInput.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(StarSystem))
            {
                var systemSelectController = createOrFindDropDown<StarSystemLocalSelectorController>(memberInfo);
                generatedInput = systemSelectController.gameObject;
                // Local systems are read from MissionData while StarSystemAny reads from
                // CampaignData, so the kind of script loaded decides which of these two fields can
                // be built.
                systemSelectController.init(memberInfo.Name, state, (MissionData)scriptController);
                systemSelectController.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    systemSelectController.setValue((string)fieldData);
                }
                systemSelectController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(StarSystemAny))
            {
                var systemSelectController = createOrFindDropDown<StarSystemGlobalSelectorController>(memberInfo);
                generatedInput = systemSelectController.gameObject;
                systemSelectController.init(memberInfo.Name, state, (CampaignData)scriptController);
                systemSelectController.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    systemSelectController.setValue((string)fieldData);
                }
                systemSelectController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(MissionTimerData))
            {
                var missionTimerController = createOrFindDropDown<TimerSelectorController>(memberInfo);
                generatedInput = missionTimerController.gameObject;
                // Timers belong to MissionData, so this field also needs a mission script.
                missionTimerController.init(memberInfo.Name, (MissionData)scriptController);
                missionTimerController.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    missionTimerController.setValue((string)fieldData);
                }
                missionTimerController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(DFScriptController.ObjectiveData))
            {
                var objectiveController = createOrFindDropDown<ObjectiveSelectorController>(memberInfo);
                generatedInput = objectiveController.gameObject;
                objectiveController.init(memberInfo.Name, scriptController);
                objectiveController.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    objectiveController.setValue((string)fieldData);
                }
                objectiveController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(DFScriptController.TriggerData))
            {
                var triggerController = createOrFindDropDown<TriggerSelectorController>(memberInfo);
                generatedInput = triggerController.gameObject;
                triggerController.init(memberInfo.Name, scriptController);
                triggerController.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    triggerController.setValue((string)fieldData);
                }
                triggerController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(Faction))
            {
                var factionController = createOrFindDropDown<FactionSelectorController>(memberInfo);
                generatedInput = factionController.gameObject;
                // Options come from the campaign package's faction data.
                factionController.init(memberInfo.Name, scriptController.getCampaignPackage().factionData);
                factionController.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    factionController.setValue((string)fieldData);
                }
                factionController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(Vector3))
            {
                var vector3Field = createOrFindVector3Form<Vector3FormController>(memberInfo);
                generatedInput = vector3Field.gameObject;
                vector3Field.formName.text = memberInfo.Name;
                vector3Field.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    vector3Field.setValue((string)fieldData);
                }
                vector3Field.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                //ItemGroupController
                var itemGroupSelector = createOrFindItemGroupSelector<ItemGroupSelectorController>(memberInfo);
                generatedInput = itemGroupSelector.gameObject;
                List<string> itemGroupNames = null;
                // Stored item groups may arrive as a list of names or as one comma-separated
                // string, e.g. "g1,g2" becomes [g1, g2]; any other value type leaves the list
                // null.
                if (fieldData == null)
                {
                    itemGroupNames = new List<string>();
                }
                else if(fieldData is List<string>)
                {
                    itemGroupNames = (List<string>)fieldData;
                }
                else if(fieldData is string)
                {
                    itemGroupNames = new List<string>(fieldData.ToString().Split(','));
                }
                
                itemGroupSelector.onValueChanged.RemoveListener(formUpdateHandler);
                itemGroupSelector.init((MissionData)scriptController, itemGroupNames);
                itemGroupSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(List<DFScriptController.ObjectiveData>))
            {
                var multiSelectController = createOrFindMultiSelect<ObjectiveMultiSelectorController>(memberInfo);
                generatedInput = multiSelectController.gameObject;
                multiSelectController.multiSelectorReferences = multiSelectController.gameObject.GetComponent<MultiSelectorReferences>();
                List<string> objectiveNames = null;
                if (fieldData == null)
                {
                    objectiveNames = new List<string>();
                }
                else
                {
                    // Stored as comma-separated reference names. An empty string still yields one
                    // empty entry, because Split always returns at least one element.
                    objectiveNames = new List<string>(fieldData.ToString().Split(','));
                }

                multiSelectController.onValueChanged.RemoveListener(formUpdateHandler);
                multiSelectController.init(memberInfo.Name, scriptController, objectiveNames);
                multiSelectController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<DFScriptController.TriggerData>))
            {
                var multiSelectController = createOrFindMultiSelect<TriggerMultiSelectorController>(memberInfo);
                generatedInput = multiSelectController.gameObject;
                multiSelectController.multiSelectorReferences = multiSelectController.gameObject.GetComponent<MultiSelectorReferences>();
                List<string> triggerNames = null;
                if (fieldData == null)
                {
                    triggerNames = new List<string>();
                }
                else
                {
                    triggerNames = new List<string>(fieldData.ToString().Split(','));
                }

                multiSelectController.onValueChanged.RemoveListener(formUpdateHandler);
                multiSelectController.init(memberInfo.Name, scriptController, triggerNames);
                multiSelectController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                var itemGroupSelector = createOrFindDropDown<ItemGroupSingleSelectorController>(memberInfo);
                generatedInput = itemGroupSelector.gameObject;
                itemGroupSelector.init(memberInfo.Name, scriptController);
                itemGroupSelector.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    itemGroupSelector.setValue((string)fieldData);
                }
                itemGroupSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                var missionSelector = createOrFindDropDown<MissionSelectorController>(memberInfo);
                generatedInput = missionSelector.gameObject;
                missionSelector.init(memberInfo.Name, (CampaignData)scriptController);
                missionSelector.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    missionSelector.setValue((string)fieldData);
                }
                missionSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                var missionMultiSelectorController = createOrFindMultiSelect<MissionMultiSelectorController>(memberInfo);
                generatedInput = missionMultiSelectorController.gameObject;
                missionMultiSelectorController.multiSelectorReferences = missionMultiSelectorController.gameObject.GetComponent<MultiSelectorReferences>();
                List<string> missionNames = null;
                if (fieldData == null)
                {
                    missionNames = new List<string>();
                }
                else
                {
                    missionNames = new List<string>(fieldData.ToString().Split(','));
                }

                missionMultiSelectorController.onValueChanged.RemoveListener(formUpdateHandler);
                missionMultiSelectorController.init(memberInfo.Name, scriptController, missionNames);
                missionMultiSelectorController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(ShipData))
            {
                var shipSelectController = createOrFindDropDown<ShipSelectorController>(memberInfo);
                generatedInput = shipSelectController.gameObject;
                shipSelectController.init(memberInfo.Name);
                shipSelectController.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    shipSelectController.setValue((string)fieldData);
                }
                shipSelectController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(AudioClip))
            {
                var audioSelectController = createOrFindAudioSelector<AudioSelectorController>(memberInfo);
                generatedInput = audioSelectController.gameObject;
                audioSelectController.formName.text = memberInfo.Name;
                audioSelectController.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    audioSelectController.setValue((string)fieldData);
                }
                audioSelectController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(Sprite))
            {
                var spriteSelectController = createOrFindSpriteSelector<SpriteSelectorController>(memberInfo);
                generatedInput = spriteSelectController.gameObject;
                spriteSelectController.formName.text = memberInfo.Name;
                spriteSelectController.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    spriteSelectController.setValue((string)fieldData);
                }
                spriteSelectController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(TimelineAsset))
            {
                var cutsceneSelectController = createOrFindCutsceneSelector<CutsceneSelectorController>(memberInfo);
                generatedInput = cutsceneSelectController.gameObject;
                cutsceneSelectController.formName.text = memberInfo.Name;
                cutsceneSelectController.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    cutsceneSelectController.setValue((string)fieldData);
                }
                cutsceneSelectController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(Color))
            {
                var colorPicker = createOrFindColorPickerForm<ColorPickerFormController>(memberInfo);
                generatedInput = colorPicker.gameObject;
                colorPicker.formName.text = memberInfo.Name;
                colorPicker.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    colorPicker.setValue(fieldData.ToString());
                }
                colorPicker.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(DFScriptController.Input))
            {
                // Input ports take no initial value and report no changes. They only need the
                // member name and the item's refName, so dataSource must not be null here.
                var inputField = createOrFindInputPort<InputPortController>(memberInfo);
                generatedInput = inputField.gameObject;
                inputField.init(memberInfo.Name, dataSource.refName);
            }
            else if (genericType != null && genericType == typeof(DFScriptController.Output))
            {
                var outputField = createOrFindOutputPort<OutputPortController>(memberInfo);
                generatedInput = outputField.gameObject;
                // Output ports, unlike input ports, load a value and report changes.
                outputField.init(memberInfo.Name, dataSource.refName);
                outputField.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    outputField.setValue(fieldData);
                }
                outputField.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(List<FactionReference>))
            {
                var factionField = createOrFindFactionMultiField<FactionMultiSelectorController>(memberInfo);
                generatedInput = factionField.gameObject;
                List<FactionReference> factions = null;
                if (fieldData == null)
                {
                    factions = new List<FactionReference>();
                }
                else
                {
                    // Ids are parsed one by one and non-numeric parts are skipped, e.g. "3,x,5"
                    // selects factions 3 and 5. This reads the comma-joined ids that getAsString
                    // writes.
                    var splitData = fieldData.ToString().Split(',');
                    factions = new List<FactionReference>();
                    for(int i = 0; i < splitData.Length; i++) 
                    {
                        if(int.TryParse(splitData[i], out int num))
                        {
                            factions.Add(new FactionReference() { factionId = num });
                        }
                    }
                }

                factionField.formName.text = memberInfo.Name;
                factionField.onValueChanged.RemoveListener(formUpdateHandler);
                // Context data, when given, replaces the campaign faction list and supplies the
                // editor's own faction. Both keys must then be present, since the indexer throws
                // on a missing key.
                if (contextData.ContainsKey("allFactionData"))
                {
                    factionField.init((FactionData)contextData["allFactionData"], factions, (Faction)contextData["myFaction"]);
                }
                else
                {
                    factionField.init(scriptController.getCampaignPackage().factionData, factions, null);
                }
                
                factionField.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<ShipDataReference>))
            {
                var shipDataMultiControl = createOrFindShipDataMultiField<ShipDataMultiSelectFormController>(memberInfo);
                generatedInput = shipDataMultiControl.gameObject;
                List<ShipDataReference> shipDataRefs = null;
                if (fieldData == null)
                {
                    shipDataRefs = new List<ShipDataReference>();
                }
                else
                {
                    // Ship lists are expected as the list itself, not as a string, and are passed
                    // to setValue only when something is stored.
                    shipDataRefs = (List<ShipDataReference>)fieldData;
                }

                shipDataMultiControl.formName.text = memberInfo.Name;
                shipDataMultiControl.onValueChanged.RemoveListener(formUpdateHandler);
                if(fieldData != null)
                {
                    shipDataMultiControl.setValue((List<ShipDataReference>)fieldData);
                }
                
                shipDataMultiControl.onValueChanged.AddListener(formUpdateHandler);
            }
            else if(fieldInfo.FieldType == typeof(GameDataTechUnlockReference))
            {
                var techTreeItemSelectController = createOrFindTechTreeItemField<TechTreeItemSelectFormController>(memberInfo);
                generatedInput = techTreeItemSelectController.gameObject;

                GameDataTechUnlockReference fieldDataGameDataTech = null;
                if (fieldData == null)
                {
                    fieldDataGameDataTech = new GameDataTechUnlockReference();
                    Debug.Log("FDp was null");
                }
                else
                {
                    // A stored string is the prefab name of the unlocked item. With nothing
                    // stored, an empty reference is used, and setValue runs in both cases.
                    fieldDataGameDataTech = new GameDataTechUnlockReference()
                    {
                        gameDataPrefabName = (string)fieldData
                    };
                }

                techTreeItemSelectController.formName.text = memberInfo.Name;
                techTreeItemSelectController.onValueChanged.RemoveListener(formUpdateHandler);
                // Without "techTreeData" in the context the control is initialised with null.
                if (contextData.ContainsKey("techTreeData"))
                {
                    techTreeItemSelectController.init((TechTreeData)contextData["techTreeData"]);
                }
                else
                {
                    techTreeItemSelectController.init(null);
                }
                techTreeItemSelectController.setValue(fieldDataGameDataTech);

                techTreeItemSelectController.onValueChanged.AddListener(formUpdateHandler);
            }
            else
            {
                var textField = createOrFindTextField<TextFieldFormController>(memberInfo);
                generatedInput = textField.gameObject;
                textField.formName.text = memberInfo.Name;
                if(editorFieldOptions != null)
                {
                    // MultiLine makes the field accept new lines and multiplies its sizeDelta
                    // height by four, e.g. 30 becomes 120.
                    if(Array.IndexOf(editorFieldOptions.options, EditorFieldOptions.EditorFieldOption.MultiLine) != -1)
                    {
                        textField.textField.lineType = TMP_InputField.LineType.MultiLineNewline;
                        var rt = textField.textField.transform as RectTransform;
                        rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y * 4);
                    }
                }
                textField.onValueChanged.RemoveListener(formUpdateHandler);
                if (fieldData != null)
                {
                    textField.setValue(fieldData.ToString());
                }
                textField.onValueChanged.AddListener(formUpdateHandler);
            }

            if(generatedInput == null)
            {
                Debug.LogError("Failed to return created form element - this may cause issues later.");
            }
            return generatedInput;
        }

        /// <summary>
        /// Called by every control on change. An override that does not call the base stops show-if
        /// visibility from updating.
        /// </summary>
        public virtual void formUpdateHandler()
        {
            updateShowIf();
        }

        /// <summary>
        /// Our data source will need access to how to handle each type? And interface the same?
        /// </summary>
        public void applyToGameData(Dictionary<string, object> data, GameData gd)
        {
            // Writes form values into gd by field name. Exposure is checked on gd's own runtime
            // type, not on the editor type, so keys with no public field of that name, or naming a
            // field that is not exposed, are ignored.
            var classAttributes = gd.GetType().GetCustomAttributes(true);
            ExposeInEditorAttribute exposeInEditorAttributeClassLevel = null;
            foreach (var ca in classAttributes)
            {
                if (exposeInEditorAttributeClassLevel == null)
                {
                    exposeInEditorAttributeClassLevel = ca as ExposeInEditorAttribute;
                }
            }

            foreach (KeyValuePair<string, object> pair in data)
            {
                //Get member info for a key...
                
                var fieldInfo = gd.GetType().GetField(pair.Key);

                if(fieldInfo != null)
                {
                    var attributes = fieldInfo.GetCustomAttributes(true);
                    // A field is saved if it is listed at class level or carries ExposeInEditor,
                    // the same members createFormForType builds controls for.
                    bool eligableForSave = exposeInEditorAttributeClassLevel != null && exposeInEditorAttributeClassLevel.fieldNames.Contains(fieldInfo.Name);
                    foreach (var a in attributes)
                    {
                        if (a is ExposeInEditorAttribute)
                        {
                            eligableForSave = true;
                        }
                    }

                    if (eligableForSave)
                    {
                        //Treat this field.

                        if (pair.Value != null && pair.Value.GetType() == typeof(string))
                        {
                            // Strings are converted to the field's type. Any other value is stored
                            // as it is and has to match the field's type, or SetValue throws.
                            fieldInfo.SetValue(gd, parseStringToGameDataType(fieldInfo, pair.Value));
                        }
                        else
                        {
                            fieldInfo.SetValue(gd, pair.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unparseable input falls back to a default: false for bool, 0 for int and float and the
        /// first value (0) for enums.
        /// </summary>
        protected object parseStringToGameDataType(FieldInfo fieldInfo, object value)
        {
            // A null value yields an empty string rather than a default of the field's type.
            if (value == null)
            {
                Debug.Log("null found");
                return "";
            }
            if (fieldInfo.FieldType.IsEnum)
            {
                // Enum.TryParse here is case-sensitive and also accepts numeric text, e.g. "2"
                // gives the enum value 2.
                if(Enum.TryParse(fieldInfo.FieldType, (string)value, out object parsedEnum))
                {
                    return parsedEnum;
                }
                return Activator.CreateInstance(fieldInfo.FieldType);
            }
            // Types are matched by their simple name, so only bool, int and float are converted;
            // strings and every other type come back unchanged.
            switch (fieldInfo.FieldType.Name)
            {
                case "Boolean":
                    if(Boolean.TryParse((string)value, out bool parsedValue))
                    {
                        return parsedValue;
                    }
                    return false;
                case "Int32":
                    // Int and float parsing follow the current culture, unlike the invariant
                    // culture getAsString writes Vector3 numbers with.
                    if(Int32.TryParse((string)value, out int parsedInt))
                    {
                        return parsedInt;
                    }
                    return 0;
                case "Single":
                    if(Single.TryParse((string)value, out float parsedSingle))
                    {
                        return parsedSingle;
                    }
                    return 0f;
                default:
                    return value;
            }
        }

        //Gets a list of [Field name, Object]
        public Dictionary<string, object> getValuesForType(Type editorType)
        {
            var classAttributes = editorType.GetCustomAttributes(true);
            ExposeInEditorAttribute exposeInEditorAttributeClassLevel = null;
            foreach(var ca in classAttributes)
            {
                if(exposeInEditorAttributeClassLevel == null)
                {
                    exposeInEditorAttributeClassLevel = ca as ExposeInEditorAttribute;
                }
            }

            // Keys are member names, and each value is what getFormElementValue reads from the
            // live control, so the form must already have been built for this type.
            var memberInfos = editorType.GetMembers();

            var listOfValues = new Dictionary<string, object>();
            for (int i = 0; i < memberInfos.Length; i++)
            {
                var attribs = memberInfos[i].GetCustomAttributes(true);
                // As in createFormForType, a member counts once if it carries ExposeInEditor or is
                // named in the class-level list, whatever other attributes it has.
                if (attribs.Any(attrib => attrib is ExposeInEditorAttribute)
                    || (exposeInEditorAttributeClassLevel != null && exposeInEditorAttributeClassLevel.fieldNames.Contains(memberInfos[i].Name)))
                {
                    listOfValues.Add(memberInfos[i].Name, getFormElementValue(memberInfos[i]));
                }
            }
            return listOfValues;
        }

        //Gets the objects from a field.
        public object getFormElementValue(MemberInfo memberInfo)
        {
            // Mirrors createFormElement's type dispatch to find the dictionary the control was
            // stored in. A member without a built control throws KeyNotFoundException. Enums and
            // bools come back as strings, the rest as the control's own value type.
            FieldInfo fieldInfo = (FieldInfo)memberInfo;
            Type genericType = null;

            if (fieldInfo.FieldType.IsGenericType)
            {
                genericType = fieldInfo.FieldType.GetGenericArguments()[0];
            }

            if (fieldInfo.FieldType.IsEnum)
            {
                // The selected enum name is returned as text; applyToGameData later turns it back
                // into the enum through parseStringToGameDataType.
                return dropDownFields[memberInfo].getValue<string>();
            }
            else if (fieldInfo.FieldType == typeof(bool))
            {
                return checkboxFields[memberInfo].getValue().ToString();
            }
            else if (fieldInfo.FieldType == typeof(StarSystem) || fieldInfo.FieldType == typeof(StarSystemAny))
            {
                // StarSystemAny controls are read with the same StarSystem value type.
                return dropDownFields[memberInfo].getValue<StarSystem>();
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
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
            else if(fieldInfo.FieldType == typeof(Faction))
            {
                return dropDownFields[memberInfo].getValue<Faction>();
            }
            else if(fieldInfo.FieldType == typeof(Vector3))
            {
                return vector3Fields[memberInfo].getValue();
            }
            else if(fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                return itemGroupFields[memberInfo].getValue();
            }
            else if(fieldInfo.FieldType == typeof(List<ObjectiveData>))
            {   //MULTI SELECTOR MANAGER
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
            {   //MULTI SELECTOR MANAGER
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
            else if (fieldInfo.FieldType == typeof(DFScriptController.Input))
            {
                // Input ports were built without a value, so this returns whatever the port
                // controller itself holds.
                return inputPortFields[memberInfo].getValue();
            }
            else if (genericType != null && genericType == typeof(DFScriptController.Output))
            {
                return outputPortFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(Color))
            {
                return colorPickerFields[memberInfo].getValue();
            }
            else if(fieldInfo.FieldType == typeof(List<FactionReference>))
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

            // Anything not matched above was built as a text field, so its raw text is returned.
            return textInputFields[memberInfo].textField.text;
        }

        /// <summary>
        /// Packs form values into a ParameterData, adding one KVPData per member of dType that
        /// carries ExposeInEditorAttribute on the member itself. The class-level name list is not
        /// consulted here. data must hold an entry for each such member, or the indexer throws.
        /// </summary>
        protected ParameterData createParameters(Type dType, Dictionary<string,object> data)
        {
            var parameterData = new ParameterData();

            var memberInfos = dType.GetMembers();
            for (int i = 0; i < memberInfos.Length; i++)
            {
                var attribs = memberInfos[i].GetCustomAttributes(true);
                var memberInfo = memberInfos[i];
                foreach(var attrib in attribs)
                {
                    if(attrib is ExposeInEditorAttribute)
                    {
                        FieldInfo fieldInfo = (FieldInfo)memberInfos[i];

                        var value = getAsString(fieldInfo, data[memberInfo.Name]);

                        // getAsString already maps null data to an empty string, so this only
                        // drops entries whose looked-up name, such as a refName, is itself null.
                        if (value != null)
                        {
                            parameterData.parameters.Add(new KVPData()
                            {
                                key = fieldInfo.Name,
                                value = value
                            });
                        }
                    }
                }
            }

            return parameterData;
        }

        /// <summary>
        /// Converts a form value to the stored string form createFormElement reads back. References
        /// become their refName, factions their id, and lists their names joined by commas, e.g.
        /// objectives with refNames a and b become "a,b". Asset types and colours use ToString, and
        /// any type not listed is cast to string, which throws for non-string values.
        /// </summary>
        protected string getAsString(FieldInfo fieldInfo, object data)
        {
            if(data == null)
            {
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
                // StarSystemAny values are cast to StarSystem, the type getFormElementValue
                // returns for both.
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
                // Factions are stored by numeric id, the form the faction selectors load back.
                return ((Faction)data).factionId.ToString();
            }
            else if (fieldInfo.FieldType == typeof(Vector3))
            {
                var vectorData = (Vector3)data;
                // Vectors are stored as "x,y,z", e.g. (1, 2.5, 0) becomes "1,2.5,0", the format
                // the Vector3 description wraps in brackets; the numbers are written with a
                // decimal point whatever the machine's culture, so the commas only separate.
                return vectorData.x.ToString(CultureInfo.InvariantCulture) + "," + vectorData.y.ToString(CultureInfo.InvariantCulture) + "," + vectorData.z.ToString(CultureInfo.InvariantCulture);
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                return string.Join(',', ((List<ItemGroupData>)data).Select(x => x.refName));
            }
            else if (fieldInfo.FieldType == typeof(List<ObjectiveData>))
            {
                return string.Join(',', ((List<ObjectiveData>)data).Select(x => x.refName));
            }
            else if (fieldInfo.FieldType == typeof(List<TriggerData>))
            {
                return string.Join(',', ((List<TriggerData>)data).Select(x => x.refName));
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
                return string.Join(',', ((List<MissionData>)data).Select(x => x.refName));
            }
            else if (fieldInfo.FieldType == typeof(ShipData))
            {
                return ((ShipData)data).prefabName;
            }
            else if (fieldInfo.FieldType == typeof(AudioClip))
            {
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(Sprite))
            {
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(TimelineAsset))
            {
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(Color))
            {
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(List<FactionReference>))
            {
                // Ids are joined in list order, e.g. factions 3 and 5 become "3,5".
                var factions = (List<FactionReference>)data;
                List<string> returnedData = new List<string>();
                for (int i = 0; i < factions.Count; i++)
                {
                    returnedData.Add(factions[i].factionId.ToString());
                }
                return string.Join(",", returnedData);
            }
            else if (fieldInfo.FieldType == typeof(List<ShipDataReference>))
            {
                var shipDataReferences = (List<ShipDataReference>)data;
                List<string> returnedData = new List<string>();
                for (int i = 0; i < shipDataReferences.Count; i++)
                {
                    returnedData.Add(shipDataReferences[i].shipDataPrefabName);
                }

                return string.Join(",", returnedData);
            }
            else if (fieldInfo.FieldType == typeof(List<GameDataTechUnlockReference>))
            {
                var techUnlockReferences = (List<GameDataTechUnlockReference>)data;
                List<string> returnedData = new List<string>();
                for (int i = 0; i < techUnlockReferences.Count; i++)
                {
                    returnedData.Add(techUnlockReferences[i].gameDataPrefabName);
                }
                return string.Join(",", returnedData);
            }
            else if (fieldInfo.FieldType == typeof(GameDataTechUnlockReference))
            {
                return ((GameDataTechUnlockReference)data).gameDataPrefabName;
            }

            return (string)data;
        }

        /// <summary>
        /// Keeps the list order; a null list throws.
        /// </summary>
        protected List<string> getItemGroupNames(List<ItemGroupData> list)
        {
            var returnList = new List<string>();

            for(int i = 0; i < list.Count; i++)
            {
                returnList.Add(list[i].refName);
            }

            return returnList;
        }

        public bool isOpen()
        {
            return _isOpen;
        }

        /// <summary>
        /// Last step of a collapse: hides the body, shows the summary if there is one, and
        /// announces the change. Runs immediately for an instant collapse and at tween completion
        /// otherwise.
        /// </summary>
        private void toggleClosedFinish()
        {
            collapsibleArea.gameObject.SetActive(false);
            if (description.text != "")
            {
                descriptionContainer.SetActive(true);
            }
            EditorEvents.GetInstance().FireEditorCollapseToggle(this);
        }

        public void toggleExpand(bool instant = false)
        {
            float timeSec = .3f;

            // Needs a VerticalLayoutGroup on collapsibleArea, since both padding tweens act on it.
            contentsVerticalLayoutGroup = collapsibleArea.GetComponent<VerticalLayoutGroup>();

            // While a tween is still running on the area, the call is ignored rather than queued,
            // so a second click within the 0.3 s transition does nothing.
            if (!LeanTween.isTweening(collapsibleArea.gameObject))
            {
                if (isOpen())
                {
                    // Height comes from world corners 0 (bottom-left) and 2 (top-right) and is
                    // negated. Setting the bottom padding to minus the area's height takes about
                    // that much off the group's preferred height, so the surrounding layout closes
                    // up. Dividing by scaleReference's y scale turns world units back into layout
                    // units, e.g. 100 world units at scale 0.5 give -200.
                    Vector3[] corners = new Vector3[4];
                    collapsibleArea.GetWorldCorners(corners);
                    var rectSizeDelta = 0 - (corners[2].y - corners[0].y);

                    if (scaleReference != null)
                    {
                        rectSizeDelta /= scaleReference.localScale.y;
                    }

                    // Set before the tween, so isOpen already reports closed during the animation.
                    _isOpen = false;
                    if (instant)
                    {
                        contentsVerticalLayoutGroup.padding = new RectOffset(
                            contentsVerticalLayoutGroup.padding.left,
                            contentsVerticalLayoutGroup.padding.right,
                            contentsVerticalLayoutGroup.padding.top,
                            Mathf.RoundToInt(rectSizeDelta));
                        toggleClosedFinish();
                    }
                    else
                    {
                        // Tweens the bottom padding from 0 to the negative height with an ease-in,
                        // then finishes the collapse on completion.
                        LeanTween.value(collapsibleArea.gameObject, (float value) => 
                        {
                            var newPadding = new RectOffset(
                                contentsVerticalLayoutGroup.padding.left,
                                contentsVerticalLayoutGroup.padding.right,
                                contentsVerticalLayoutGroup.padding.top,
                                Mathf.RoundToInt(value));
                            contentsVerticalLayoutGroup.padding = newPadding;
                        }, 
                        0, rectSizeDelta, timeSec)
                            .setEaseInSine()
                            .setOnComplete(() =>
                            {
                                toggleClosedFinish();//Make sure that at the actual 'end' of the transition as well.
                            });
                    }
                }
                else
                {
                    //remove bottom padding
                    _isOpen = true;
                    // Activated first so the body is laid out while the padding grows back.
                    collapsibleArea.gameObject.SetActive(true);
                    
                    if(instant)
                    {
                        contentsVerticalLayoutGroup.padding = new RectOffset(
                                    contentsVerticalLayoutGroup.padding.left,
                                    contentsVerticalLayoutGroup.padding.right,
                                    contentsVerticalLayoutGroup.padding.top,
                                    0);
                    }
                    else
                    {
                        // Starts from whatever bottom padding the collapse left. Opening always
                        // ends at 0, not at the padding the group had before collapsing.
                        var bottomPadding = contentsVerticalLayoutGroup.padding.bottom;
                        LeanTween.value(collapsibleArea.gameObject, (float value) =>
                        {
                            var newPadding = new RectOffset(
                                contentsVerticalLayoutGroup.padding.left,
                                contentsVerticalLayoutGroup.padding.right,
                                contentsVerticalLayoutGroup.padding.top,
                                Mathf.RoundToInt(value));
                            contentsVerticalLayoutGroup.padding = newPadding;
                        }
                        , bottomPadding, 0f, timeSec)
                            .setEaseOutSine();
                    }
                    
                    // Unlike collapsing, the event fires at the start of the opening tween rather
                    // than at its end.
                    descriptionContainer.SetActive(false);
                    EditorEvents.GetInstance().FireEditorCollapseToggle(this);
                }
            }
        }

        /// <summary>
        /// Builds the collapsed summary from members carrying EditorFieldNameAttribute, not
        /// ExposeInEditor, joining non-empty parts with ", ", e.g. "Alpha" and "(1,2,0)" give
        /// "Alpha, (1,2,0)". With no data source the summary is cleared.
        /// </summary>
        public void updateDescription(Type editorType, object dataSource = null)
        {
            if (dataSource != null)
            {
                string descriptionText = "";

                var memberInfos = editorType.GetMembers();
                for (int i = 0; i < memberInfos.Length; i++)
                {
                    var attribs = memberInfos[i].GetCustomAttributes(true);
                    EditorFieldNameAttribute editorFieldNameAttribute = null;
                    MapsToParameterAttribute mapsToParameterAttribute = null;
                    foreach (var attrib in attribs)
                    {
                        if(editorFieldNameAttribute == null)
                        {
                            editorFieldNameAttribute = attrib as EditorFieldNameAttribute;
                        }
                        if(mapsToParameterAttribute == null)
                        {
                            mapsToParameterAttribute = attrib as MapsToParameterAttribute;
                        }
                    }
                    if(editorFieldNameAttribute != null)
                    {
                        FieldInfo fieldInfo = (FieldInfo)memberInfos[i];
                        object fieldData = null;
                        if(mapsToParameterAttribute != null)
                        {
                            // Parameter values are cast to string below, so they have to be
                            // strings; plain field values are converted with ToString.
                            fieldData = (dataSource as IHasParameters).getParameterData().getValue(memberInfos[i].Name);
                        }
                        else
                        {
                            fieldData = dataSource.GetType().GetField(memberInfos[i].Name).GetValue(dataSource).ToString();
                        }
                        var descriptionString = getDescriptionString(fieldInfo, (string)fieldData);

                        if (descriptionString != "")
                        {
                            if (descriptionText == "")
                            {
                                descriptionText += descriptionString;
                            }
                            else
                            {
                                descriptionText += ", " + descriptionString;
                            }
                        }
                    }
                }

                description.text = descriptionText;
            }
            else
            {
                description.text = "";
            }

            // The summary is only shown while the collapsible area is hidden, the collapsed state.
            if (description.text != "" && !collapsibleArea.gameObject.activeSelf)
            {
                descriptionContainer.SetActive(true);
            }
            else
            {
                descriptionContainer.SetActive(false);
            }
        }

        /// <summary>
        /// Turns a stored string into readable text. Reference names are looked up in the script's
        /// timers, objectives, triggers and item groups and replaced by display names, and factions
        /// are matched by id. A lookup with no match, or a star system without a star map, gives an
        /// empty string, which updateDescription leaves out. Types not listed, StarSystemAny among
        /// them, show the raw string.
        /// </summary>
        protected string getDescriptionString(FieldInfo fieldInfo, string data)
        {
            if (data == null)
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
                if (state.starMap != null)
                {
                    return state.starMap.findByRefName(data).name;
                }
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
            {
                // Timer names need the script to be MissionData, as the cast throws otherwise.
                var df = (MissionData)scriptController;
                for (int i = 0; i < df.missionTimers.Count; i++)
                {
                    if (df.missionTimers[i].refName == data)
                    {
                        return df.missionTimers[i].displayName;
                    }
                }
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {
                var df = scriptController;
                for (int i = 0; i < df.objectives.Count; i++)
                {
                    if (df.objectives[i].refName == data)
                    {
                        return df.objectives[i].displayName;
                    }
                }
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {
                var df = scriptController;
                for (int i = 0; i < df.triggers.Count; i++)
                {
                    if (df.triggers[i].refName == data)
                    {
                        return df.triggers[i].displayName;
                    }
                }
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {
                // Faction names come from the running game state, not from the campaign package
                // that fills the faction selector.
                foreach(var faction in state.factionStates.factionDataCollection.factions)
                {
                    if(faction.factionId.ToString() == data)
                    {
                        return faction.name;
                    }
                }
            }
            else if (fieldInfo.FieldType == typeof(Vector3))
            {
                return "(" + data + ")";
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                return "<multiple groups>";
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                var df = scriptController;
                for (int i = 0; i < df.itemGroups.Count; i++)
                {
                    if (df.itemGroups[i].refName == data)
                    {
                        return df.itemGroups[i].displayName;
                    }
                }
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                // An unknown mission gets a placeholder instead of being dropped, unlike the other
                // lookups.
                var missionData = scriptController.getCampaignPackage().findMission(data);
                if(missionData != null)
                {
                    return missionData.displayName;
                }
                return "[unknown mission]";
            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                return "<multiple missions>";
            }
            else
            {
                return data;
            }

            return "";
        }

        public void addInputPort(DFScriptController.Input input)
        {
 
        }

        public void addOutputPort(DFScriptController.Input output)
        {
 
        }

        public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            isOpen();
        }

        public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            isOpen();
        }
    }
}

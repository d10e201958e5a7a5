/*
 * Holds the template objects that editor forms clone their fields and ports from. On Awake it
 * deactivates every template so none show as a live control. The input and output port templates
 * may be left unassigned. Every other template must be assigned, or Awake throws a
 * NullReferenceException partway through and the templates after that one stay visible.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors;
using JALNERO.UI;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
	/// <summary>
	/// Templates are set in the inspector. Scripts read them through these public fields when they
	/// build forms.
	/// </summary>
	public class BaseEditorFormReferences : MonoBehaviour
	{
		public EditorFunctionController editorFunctionTemplate;
		public ItemGroupSelectorController itemGroupTemplate;
		public MultiSelectorReferences multiSelectorTemplate;
		public TextFieldFormController textFieldTemplate;
		public GameObject dropDownTemplate;
		public Vector3FormController vector3FieldTemplate;
		public CheckboxController checkboxTemplate;
		public AudioSelectorController audioSelectorTemplate;
		public SpriteSelectorController spriteSelectorTemplate;
		public CutsceneSelectorController cutsceneSelectorTemplate;
		public ColorPickerFormController colorPickerFieldTemplate;
		public FactionMultiSelectorController factionMultiSelectorFieldTemplate;
		public ShipDataMultiSelectFormController shipDataMultiSelectorFieldTemplate;
		public TechTreeItemSelectFormController techTreeItemFieldTemplate;
		public InputPortController inputPortTemplate;
		public OutputPortController outputPortTemplate;

		/// <summary>
		/// Awake runs once, when the object is first activated. Hiding happens here rather than in
		/// Start so the templates are already inactive before any code clones them.
		/// </summary>
		public void Awake()
		{
			editorFunctionTemplate.gameObject.SetActive(false);
			itemGroupTemplate.gameObject.SetActive(false);

			//hide templates
			textFieldTemplate.gameObject.SetActive(false);
			// This template is a bare GameObject with no controller component, so it is
			// deactivated directly instead of through .gameObject.
			dropDownTemplate.SetActive(false);
			multiSelectorTemplate.gameObject.SetActive(false);
			vector3FieldTemplate.gameObject.SetActive(false);
			checkboxTemplate.gameObject.SetActive(false);
			audioSelectorTemplate.gameObject.SetActive(false);
			spriteSelectorTemplate.gameObject.SetActive(false);
			cutsceneSelectorTemplate.gameObject.SetActive(false);
			colorPickerFieldTemplate.gameObject.SetActive(false);
			factionMultiSelectorFieldTemplate.gameObject.SetActive(false);
			shipDataMultiSelectorFieldTemplate.gameObject.SetActive(false);
			techTreeItemFieldTemplate.gameObject.SetActive(false);

			// Only the port templates are null-checked. A form without ports can leave them empty.
			if (inputPortTemplate != null)
			{
				inputPortTemplate.gameObject.SetActive(false);
			}
			if (outputPortTemplate != null)
			{
				outputPortTemplate.gameObject.SetActive(false);
			}
		}
	}
}

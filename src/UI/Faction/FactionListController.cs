/*
 * Builds one cloned editor per faction under a hidden template. The add button stays after the
 * last editor. Adding a faction appends both the data entry and its editor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.UI;
using JALNERO.Core.Data;

namespace JALNERO.Editors.UI.Faction
{
    public class FactionListController : MonoBehaviour

    {
        public FactionEditorController factionEditorTemplate;
        public FactionEditorManager factionEditorManager;
        public GameObject addFactionButtonContainer;
        public List<FactionEditorController> factionEditors;

        // Start is called before the first frame update
        void Start()
        {
            factionEditorTemplate.gameObject.SetActive(false);
        }

        public void init(FactionEditorManager factionEditorManager)
        {
            this.factionEditorManager = factionEditorManager;

            if (factionEditors == null)
            {
                factionEditors = new List<FactionEditorController>();
            }

            removeAllEditors();

            // Editors are created in the order of the factions list.
            for (int i = 0; i < factionEditorManager.factionData.factions.Count; i++)
            {
                addFactionEditor(factionEditorManager.factionData.factions[i]);
            }
        }

        public void addFactionButtonClick()
        {
            // The new faction is created with -1 and appended to the manager's data, so it is part
            // of what save writes.
            Core.Data.Faction newObj = new Core.Data.Faction(-1);
            factionEditorManager.factionData.factions.Add(newObj);
            addFactionEditor(newObj);
        }

        private void addFactionEditor(Core.Data.Faction mo)
        {
            FactionEditorController gb = UIController.createFromTemplate(factionEditorTemplate.gameObject, true, true).GetComponent<FactionEditorController>();
            gb.init(this, mo);
            factionEditors.Add(gb);
            // Moving the add button's container to the end keeps it after the newly cloned editor.
            addFactionButtonContainer.transform.SetAsLastSibling();
        }

        public void removeEditor(FactionEditorController oec)
        {
            // Removes only the editor UI; the faction itself stays in factionData.
            factionEditors.Remove(oec);
            Destroy(oec.gameObject);
        }

        public void removeAllEditors()
        {
            // Iterates over a copy because removeEditor removes items from factionEditors during
            // the loop.
            List<FactionEditorController> newEd = new List<FactionEditorController>(factionEditors);
            for (int i = 0; i < newEd.Count; i++)
            {
                removeEditor(newEd[i]);
            }
        }
    }
}

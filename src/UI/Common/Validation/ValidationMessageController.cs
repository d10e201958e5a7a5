/*
 * One row in the validation message list. init copies the error's text, item, code and persist
 * flag onto the row and fetches the node editor's helper from its window. Clicking the row first
 * acts on the error's code. For most codes it minimises and then restores the matching window. For
 * MissingInfo it scrolls the node editor to the error's item. In every case it then toggles the
 * list.
 */
using UnityEngine;
using JALNERO.UI.WindowTools.Window;
using JALNERO.UI;
using JALNERO.Editors.UI.Mission.NodeEditor;
using JALNERO.Core.Data;
using JALNERO.Modding;
using JALNERO.UI.CommonFormTools;
using JALNERO.Editors.UI.Common.Validation;
using TMPro;

namespace JALNERO.Editors.UI.Common.Validation
{
    public class ValidationMessageController : MonoBehaviour
    {
        public TextMeshProUGUI messageText;
        public GameData item;
        public ValidationError.ErrorCodes code;
        public bool persist;
        public WindowController nodeEditorWindow;
        public WindowController missionDetailsWindow;
        public WindowController rewardsWindow;
        public WindowController itemGroupsWindow;
        public NodeEditorHelper nodeEditorHelper;
        public ValidationMessageListController listController;

        public void init(ValidationError validationError)
        {
            messageText.text = validationError.Description;
            item = validationError.ErrorItem;
            persist = validationError.Persist;
            code = validationError.ErrorCode;
            // The cast requires the node editor window's helper to be a NodeEditorHelper; it is
            // fetched again on every init.
            nodeEditorHelper = (NodeEditorHelper)nodeEditorWindow.GetWindowHelper();
        }

        public void OnClick() 
        {
            // Exception, FactionDataError and Unknown have no case, so clicking those rows only
            // toggles the list.
            switch(code) 
            {
                case ValidationError.ErrorCodes.MissionDataError:
                    missionDetailsWindow.minimise();
                    missionDetailsWindow.restore();
                    break;
                case ValidationError.ErrorCodes.MissingInfo:
                    // Scrolls the node editor to the GameData the error was raised for, with the
                    // two flags passed as they stand.
                    nodeEditorHelper.scrollTo(item, false, true);
                    break;
                case ValidationError.ErrorCodes.RewardError:
                    rewardsWindow.minimise();
                    rewardsWindow.restore();
                    break;
                case ValidationError.ErrorCodes.ItemGroupError:
                    itemGroupsWindow.minimise();
                    itemGroupsWindow.restore();
                    break;
                case ValidationError.ErrorCodes.Nodes:
                    nodeEditorWindow.minimise();
                    nodeEditorWindow.restore();
                    break;
            }
            // Runs for every code, after any window action.
            listController.toggle();
        }

    }
}

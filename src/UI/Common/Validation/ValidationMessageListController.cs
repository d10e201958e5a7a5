/*
 * Shows a counter and a list of validation messages. init destroys every non-persistent row, keeps
 * the persistent ones and adds one row per new error. Exceptions raised through the editor events
 * arrive while the component is enabled and are added as persistent rows, so they survive later
 * init calls. updateState writes the row count and shows the new-messages marker when there is at
 * least one row. The template and the list are hidden each time the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using JALNERO.UI.WindowTools.Window;
using JALNERO.UI;
using UnityEngine.UI;
using JALNERO.Editors.Events;
using JALNERO.UI.CommonFormTools;
using JALNERO.Editors.UI.Common.Validation;
using System;
using JALNERO.Core.Data;
using JALNERO.Core.Events.Args;

namespace JALNERO.Editors.UI.Common.Validation
{
    public class ValidationMessageListController: MonoBehaviour
    {
        public List<ValidationMessageController> validationMessages;
        public ValidationMessageController validationMessageControllerTemplate;
        public GameObject messagesList;
        public Text countText;
        public Image newMessages;

        public void OnEnable() 
        {
            validationMessageControllerTemplate.gameObject.SetActive(false);
            messagesList.SetActive(false);
            updateState();
            // Subscribed here and removed in OnDisable, so exceptions are only collected while the
            // component is enabled.
            EditorEvents.GetInstance().EditorException += handleException;
        }
        
        public void OnDisable() 
        {
            EditorEvents.GetInstance().EditorException -= handleException;
        }

        private void handleException(object sender, EditorEventArgsException e)
        {
            // Persist is true, so the exception row is kept when init replaces the others; the
            // text joins the event's message and the exception's message with ": ".
            addMessage(new ValidationError(ValidationError.ErrorCodes.Exception, null, e.message+": "+e.e.Message, true));
            updateState();
        }

        public void addMessage(ValidationError error)
        {
            GameObject wc = UIController.createFromTemplate(validationMessageControllerTemplate.gameObject);
            // The row is made inside the list, which may be closed, so inactive rows are searched too.
            ValidationMessageController vmc = wc.GetComponentInChildren<ValidationMessageController>(true);
            vmc.init(error);
            validationMessages.Add(vmc);
        }

        public void init(List<ValidationError> validationErrors)
        {
            // A null list has no rows to clear, so a new list is simply made.
            if(validationMessages == null) 
            {
                validationMessages = new List<ValidationMessageController>();    
            }
            else 
            {
                // Rows are gathered first and removed after the loop, so the list is not changed
                // while it is indexed.
                List<ValidationMessageController> toRemove = new List<ValidationMessageController>();
                for (var i = 0; i < validationMessages.Count; i++)
                {
                    if (!(validationMessages[i].persist))
                    {
                        Destroy(validationMessages[i].gameObject);
                        toRemove.Add(validationMessages[i]);
                    }
                }

                // Kept persistent rows stay in their existing order, ahead of the rows added
                // below.
                validationMessages.RemoveAll(x => toRemove.Contains(x));
            }

            foreach (ValidationError ve in validationErrors)
            {
                addMessage(ve);
            }
            updateState();
        }

        private void updateState() 
        {
            countText.text = validationMessages.Count.ToString();
            // For example, after init with two errors and one kept exception row, the count reads
            // 3 and the marker shows.
            newMessages.gameObject.SetActive(validationMessages.Count > 0);
        }

        public void toggle()  
        {
            messagesList.SetActive(!messagesList.activeSelf);
            // The marker is hidden whether the list is being opened or closed.
            newMessages.gameObject.SetActive(false);
        }
    }
}

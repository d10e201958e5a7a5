/*
 * Pairs a label with an arbitrary payload object. setValue shows text and stores data, while
 * clear, and Start when no data exists, show selectText.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace JALNERO.Editors.UI.CommonFormElements
{
	public class ButtonWithData : MonoBehaviour
	{
		 public Text buttonText;
		 public string selectText = "Select...";
		 public object data;

		 public void Start() {
			// Only shows the placeholder if nothing was assigned before Start runs.
			if (this.data == null){
				buttonText.text = selectText;
			}
		}

		public void setValue(string text, object newData) {
		    buttonText.text = text;
		    this.data = newData;
		}

		public void clear(){
		    buttonText.text = selectText;
		    this.data = null;
		}
	}
}

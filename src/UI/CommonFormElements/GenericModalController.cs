/*
 * Sets a title label through init and returns its own GameObject from both IModalView-style
 * accessors, for callers to show or remove.
 */
using UnityEngine;
using UnityEngine.UI;
using DFUIUtils;

namespace JALNERO.Editors.UI.CommonFormElements
{
	public class GenericModalController : MonoBehaviour, IModalView
	{
		 public Text textLabel;
		 public void init(string title){
			textLabel.text = title;
		}
		 public GameObject getModalGameObject() {
			return this.gameObject;
		}
		public GameObject getMyGameObject() {
			return this.gameObject;
		}
	}
}

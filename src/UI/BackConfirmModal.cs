/*
 * Confirmation modal for leaving an editor: confirming invokes the inspector-wired onConfirm
 * callbacks, relaunches the launcher through EditorLauncherManager, then hides itself; cancelling
 * only hides it.
 */
using UnityEngine;
using JALNERO.Editors.UI.Launcher;
using UnityEngine.Events;

namespace JALNERO.Editors.UI{
	public class BackConfirmModal : MonoBehaviour, IModalView {
		
		public EditorLauncherManager editorLauncherManager;
		public UnityEvent onConfirm;

		public GameObject getModalGameObject(){
			return this.gameObject;
		}
		
		/* back confirm window */
		
		public void backHome(){
			this.onConfirm.Invoke();
			this.editorLauncherManager.launchLauncher();
			this.cancel();
		}
		
		public void cancel(){
			this.gameObject.SetActive(false);
		}

		public GameObject getMyGameObject()
		{
			return this.gameObject;
		}
	}
}

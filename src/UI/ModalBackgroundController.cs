using UnityEngine;

namespace JALNERO.Editors.UI{
	/// <summary>
	/// Each frame, shows the shared backdrop while any child modal is active and moves it in the
	/// sibling order relative to those modals.
	/// </summary>
	public class ModalBackgroundController : MonoBehaviour {

		private int topActiveModal = -1;
		public IModalView[] modals;
		public GameObject modalBackGround;
		private bool bgState;
		private bool anyActiveModals;

		
		void Awake () {
			// The argument true includes inactive children, because modals start hidden and must
			// still be tracked.
			this.modals = this.gameObject.GetComponentsInChildren<IModalView>(true);
		}
		
		// Update is called once per frame
		void Update () {
			this.bgState = this.modalBackGround.activeSelf;
			
			this.anyActiveModals = false;
			this.topActiveModal = -1;
			for(int i=0;i<this.modals.Length;i++){
				if(this.modals[i].getModalGameObject().activeSelf==true){
					this.anyActiveModals = true;
					// topActiveModal ends as the highest sibling index among the active modals.
					if(this.topActiveModal < this.modals[i].getMyGameObject().transform.GetSiblingIndex()){
						this.topActiveModal = this.modals[i].getMyGameObject().transform.GetSiblingIndex();
					}
				}
			}
			
			// SetActive is called only when the state actually changes.
			if(this.bgState != this.anyActiveModals){
				this.modalBackGround.SetActive(this.anyActiveModals);
			}
			
			// The backdrop goes just behind the top active modal; Mathf.Max keeps the index at 0
			// or above, so with none active it becomes the first sibling.
			this.modalBackGround.transform.SetSiblingIndex(Mathf.Max(0,this.topActiveModal-1));
		}
	}
}

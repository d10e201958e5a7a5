/*
 * Slides a panel handle between a root position at local origin and a sub panel at local x = -360,
 * using LeanTween with a 0.05 s delay and a 0.3 s move; Start goes to the root.
 */
using UnityEngine;

namespace JALNERO.Editors.UI.UITools {
	public class SlidingPanelController:MonoBehaviour{
		public Transform slidingPanelHandle;
		
		public void Start(){
			this.slideToRootPanel();
		}

		public void slideToRootPanel()
		{
			LeanTween.delayedCall(slidingPanelHandle.gameObject, 0.05f, () => {
				LeanTween.moveLocal(slidingPanelHandle.gameObject, Vector3.zero, 0.3f);
			});
		}

		public void slideToSubPanel()
		{
			LeanTween.delayedCall(slidingPanelHandle.gameObject, 0.05f, () => {
				LeanTween.moveLocal(slidingPanelHandle.gameObject, new Vector3(-360, 0, 0), 0.3f);
			});
		}

		public void Update()
		{
			LeanTween.update();
		}
	}

}

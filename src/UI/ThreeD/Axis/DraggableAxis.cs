/*
 * One grab handle of a 3D gizmo: it lists the axes it moves or rotates, and while hovered it swaps
 * its mesh to the controller's hover material, restoring the material captured in Awake
 * afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALNERO.Editors.UI.ThreeD.Axis{
	public class DraggableAxis : MonoBehaviour {
		
		private Material myMaterial;
		private MeshRenderer myMeshRenderer;
		
		public List<Axis> forAxis = new List<Axis>();
		
		public ThreeDAxisHandle handlerController;
		
		public bool rotation;
		
		private void Awake(){
			this.myMeshRenderer = this.gameObject.GetComponentInChildren<MeshRenderer>();
			this.myMaterial = this.myMeshRenderer.sharedMaterial;
		}
		
		private void Update () {
		
		}
		
		public void setHoverState(bool newState){
			if(newState){
				this.myMeshRenderer.sharedMaterial = this.handlerController.hoverMaterial;
			}else{
				this.myMeshRenderer.sharedMaterial = this.myMaterial;
			}
		}
		public enum Axis{X,Y,Z,None};
	}
}

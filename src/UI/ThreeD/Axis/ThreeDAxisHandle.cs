/*
 * Drives a 3D move and rotate gizmo. Each frame it mirrors the axis arrows and two-axis plane
 * handles by flipping signs in their local scale, depending on which side of the gizmo's origin
 * the main camera is, and turns the rotation rings to follow rotationReadout. enableDragPlane
 * leaves at most one invisible drag plane active for ThreeDEditorController to raycast against
 * while a move handle is dragged; Awake hides all three. mainCamera is looked up by tag in Awake,
 * so an object tagged MainCamera must exist by then.
 */
using UnityEngine;

namespace JALNERO.Editors.UI.ThreeD.Axis{
	public class ThreeDAxisHandle : MonoBehaviour{
		
		public Transform myTransform;
		
		[Header("Axis arrows")]
		public Transform xAxisInner;
		public Transform yAxisInner,zAxisInner;
		
		[Header("Axis rotation rings")]
		public Transform xRotAxis;
		public Transform yRotAxis, zRotAxis;
		
		[Header("2-axis planes")]
		public Transform xzPlaneInner;
		public Transform xyPlaneInner,yzPlaneInner;
		
		[Header("Drag planes")]
		public Transform xDragPlane;
		public Transform yDragPlane,zDragPlane;
		
		[Header("Dynamic stuff")]
		public Transform mainCamera;
		public Material hoverMaterial;
		/// <summary>
		/// Holds the gizmo rotation in degrees; ThreeDEditorController writes it during rotation
		/// drags and Update reads it back, while this component never changes it.
		/// </summary>
		public Vector3 rotationReadout = new Vector3(0,0,0);
		
		/* scaling */
		private Vector3 scalePositive = new Vector3(1f,1f,1f);
		/// <summary>
		/// Arrow handles flip only their local Y; for example, with the camera at x=-5 and the
		/// gizmo at x=0, xAxisInner gets scale (1,-1,1).
		/// </summary>
		private Vector3 scaleNegative = new Vector3(1f,-1f,1f);
		/// <summary>
		/// Plane handles flip their local X, Y or both while Z stays 1; which combination applies
		/// depends on the camera's quadrant in that plane.
		/// </summary>
		private Vector3 scalePlanePositive = new Vector3(1f,1f,1f);
		private Vector3 scalePlaneXNegative = new Vector3(-1f,1f,1f);
		private Vector3 scalePlaneYNegative = new Vector3(1f,-1f,1f);
		private Vector3 scalePlaneXYNegative = new Vector3(-1f,-1f,1f);
		
		
		private void Awake(){
			this.myTransform = this.gameObject.transform;
			this.mainCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;
			// Hides all three drag planes at startup; None matches no branch, so nothing is
			// switched back on.
			this.enableDragPlane(DraggableAxis.Axis.None,false);
		}
		
		private void Update(){
			// A camera exactly level with the gizmo on an axis counts as the positive side,
			// because only a strictly smaller camera coordinate flips the arrow.
			if(this.mainCamera.position.x<this.myTransform.position.x){
				this.xAxisInner.localScale = this.scaleNegative;
			}else{
				this.xAxisInner.localScale = this.scalePositive;
			}
			
			if(this.mainCamera.position.y<this.myTransform.position.y){
				this.yAxisInner.localScale = this.scaleNegative;
			}else{
				this.yAxisInner.localScale = this.scalePositive;
			}
			
			if(this.mainCamera.position.z<this.myTransform.position.z){
				this.zAxisInner.localScale = this.scaleNegative;
			}else{
				this.zAxisInner.localScale = this.scalePositive;
			}
			
			/* planes */
			if(this.mainCamera.position.x >= this.myTransform.position.x && this.mainCamera.position.z < this.myTransform.position.z){
				//display for back
				this.xzPlaneInner.localScale = scalePlanePositive;
			}else if(this.mainCamera.position.x < this.myTransform.position.x && this.mainCamera.position.z < this.myTransform.position.z){
				// Camera on the negative X and negative Z side, e.g. at (-3,0,-2) with the gizmo
				// at the origin: the xz plane flips on local X only.
				this.xzPlaneInner.localScale = scalePlaneXNegative;
			}else if(this.mainCamera.position.x >= this.myTransform.position.x && this.mainCamera.position.z >= this.myTransform.position.z){
				this.xzPlaneInner.localScale = scalePlaneYNegative;
			}else{
				this.xzPlaneInner.localScale = scalePlaneXYNegative;
			}
			
			// The xy plane uses a different mapping: a camera on the positive-X, negative-Y side
			// gets the Y flip, while the positive/positive quadrant keeps the default scale.
			if(this.mainCamera.position.x >= this.myTransform.position.x && this.mainCamera.position.y < this.myTransform.position.y){
				//display for back
				this.xyPlaneInner.localScale = scalePlaneYNegative;
			}else if(this.mainCamera.position.x < this.myTransform.position.x && this.mainCamera.position.y < this.myTransform.position.y){
				this.xyPlaneInner.localScale = scalePlaneXYNegative;
			}else if(this.mainCamera.position.x >= this.myTransform.position.x && this.mainCamera.position.y >= this.myTransform.position.y){
				this.xyPlaneInner.localScale = scalePlanePositive;
			}else{
				this.xyPlaneInner.localScale = scalePlaneXNegative;
			}
			
			// The yz plane keys on Y and Z; a camera at positive Y and negative Z keeps the
			// default scale.
			if(this.mainCamera.position.y >= this.myTransform.position.y && this.mainCamera.position.z < this.myTransform.position.z){
				//display for back
				this.yzPlaneInner.localScale = scalePlanePositive;
			}else if(this.mainCamera.position.y < this.myTransform.position.y && this.mainCamera.position.z < this.myTransform.position.z){
				this.yzPlaneInner.localScale = scalePlaneYNegative;
			}else if(this.mainCamera.position.y >= this.myTransform.position.y && this.mainCamera.position.z >= this.myTransform.position.z){
				this.yzPlaneInner.localScale = scalePlaneXNegative;
			}else{
				this.yzPlaneInner.localScale = scalePlaneXYNegative;
			}
			
			// The x ring keeps its own X and Z euler angles and takes only the Y readout; the z
			// ring tilts by 90 plus the X readout and also follows the Y readout.
			this.xRotAxis.eulerAngles = new Vector3(this.xRotAxis.eulerAngles.x,this.rotationReadout.y,this.xRotAxis.eulerAngles.z);
			this.zRotAxis.eulerAngles = new Vector3(90+this.rotationReadout.x,this.rotationReadout.y,this.zRotAxis.eulerAngles.z);
		}
		
		/// <summary>
		/// Turns every drag plane off first, so at most one stays on. A single-axis drag shows the
		/// plane named by the axis; a two-axis drag maps X to the z plane, Y to the x plane and Z
		/// to the y plane.
		/// </summary>
		public void enableDragPlane(DraggableAxis.Axis axis, bool twoAxis = false){
			this.xDragPlane.gameObject.SetActive(false);
			this.yDragPlane.gameObject.SetActive(false);
			this.zDragPlane.gameObject.SetActive(false);
			
			if(twoAxis==false){
				if(axis==DraggableAxis.Axis.X){
					this.xDragPlane.gameObject.SetActive(true);
				}
				
				if(axis==DraggableAxis.Axis.Y){
					this.yDragPlane.gameObject.SetActive(true);
				}
				
				if(axis==DraggableAxis.Axis.Z){
					this.zDragPlane.gameObject.SetActive(true);
				}
			}else{
				if(axis==DraggableAxis.Axis.X){
					this.zDragPlane.gameObject.SetActive(true);
				}
				
				if(axis==DraggableAxis.Axis.Y){
					this.xDragPlane.gameObject.SetActive(true);
				}
				
				if(axis==DraggableAxis.Axis.Z){
					this.yDragPlane.gameObject.SetActive(true);
				}
			}
		}
	}

}

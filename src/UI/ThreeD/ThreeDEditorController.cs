/*
 * Turns mouse input into gizmo hover, move and rotate actions. Each Update raycasts against the
 * 3DUIOverlay layer to find the DraggableAxis under the pointer, skipping this while dragging or
 * over GUI. It starts a drag when the left button is held over a hovered handle and ends the drag
 * on release. While a move handle is dragged, the pointer is projected onto the active drag plane
 * and the gizmo follows, keeping the offset it had at grab time; rotation handles instead turn
 * mouse pixel distance into degrees in rotationReadout.
 */
using UnityEngine;
using JALNERO.Editors.UI.ThreeD.Axis;
using JALNERO.Core.GBInput;

namespace JALNERO.Editors.UI.ThreeD{
	public class ThreeDEditorController:  MonoBehaviour {

		public GameObject selectedItem;
		
		/* input state vars */
		public DraggableAxis hoveringAxis;
		public DraggableAxis draggingAxis;
		private DraggableAxis pointerAxis;
		/// <summary>
		/// Set when a drag begins and cleared at the end of the same Update, so the offset and
		/// start values are captured exactly once per drag.
		/// </summary>
		private bool dragStartThisFrame;
		/// <summary>
		/// Stays true from the frame the button is released until the next Update, so
		/// dragInProgress still reports true to other scripts in that frame.
		/// </summary>
		private bool dragEndThisFrame = false;
		
		/* postion readouts */
		private Vector3 newPosition = new Vector3();
		private Vector3 dragStartOffset = new Vector3();
		private Vector3 mouseDragStartPosition = new Vector3();
		private Vector3 rotationDragStartValue = new Vector3();
		private Vector3 lastDragPosition = new Vector3();
		
		public void Update(){
			Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
			this.dragEndThisFrame = false;
			
			if(this.draggingAxis==null&&!GBInputManager.isOverGUI){
				RaycastHit hit;
				// Hits only the 3DUIOverlay layer within 20000 units; GetComponentInParent lets a
				// hit on any child mesh resolve to its DraggableAxis.
				if (Physics.Raycast(r,out hit,20000,LayerMask.GetMask("3DUIOverlay"))){
					pointerAxis = hit.transform.GetComponentInParent<DraggableAxis>();
					if(pointerAxis!=this.hoveringAxis){
						if(this.hoveringAxis!=null){this.hoveringAxis.setHoverState(false);}
						this.hoveringAxis = this.pointerAxis;
						if(this.hoveringAxis!=null){this.hoveringAxis.setHoverState(true);}
					}
					
				}else{
					if(this.hoveringAxis!=null){
						this.hoveringAxis.setHoverState(false);
						this.hoveringAxis = null;
					}
				}
			}
			
			if(this.hoveringAxis != null && this.draggingAxis == null && !GBInputManager.isOverGUI){
				// GetKey rather than GetKeyDown, so holding the button while the pointer moves
				// onto a handle also starts a drag.
				if(Input.GetKey(KeyCode.Mouse0)){
					this.draggingAxis = this.hoveringAxis;
					this.dragStartThisFrame = true;
					this.draggingAxis.setHoverState(true);
				}
			}else if(this.draggingAxis!=null && !Input.GetKey(KeyCode.Mouse0)){
				if(this.draggingAxis.rotation==false){
					this.draggingAxis.handlerController.enableDragPlane(DraggableAxis.Axis.None);
				}
				this.draggingAxis.setHoverState(false);
				this.draggingAxis = null;
				this.dragEndThisFrame = true;
			}
			
			if(this.draggingAxis!=null){
				if(this.draggingAxis.rotation==false){
					// Only the first entry of forAxis picks the plane, so a move handle needs at
					// least one axis listed; the plane is re-enabled on every frame of the drag.
					this.draggingAxis.handlerController.enableDragPlane(this.draggingAxis.forAxis[0]);
					Vector3 curDragPosition = this.getDragPosition();
					if(this.dragStartThisFrame){
						// Example: grabbing at (5,0,0) while the gizmo sits at (4,0,0) stores the
						// offset (1,0,0), so the gizmo stays one unit behind the pointer instead
						// of snapping its centre to it.
						this.dragStartOffset = curDragPosition - this.draggingAxis.handlerController.transform.position;
					}
					
					this.newPosition = this.draggingAxis.handlerController.transform.position;
					
					if(this.draggingAxis.forAxis.Contains(DraggableAxis.Axis.X)){
						this.newPosition.x = (curDragPosition.x - this.dragStartOffset.x);
					}
					
					if(this.draggingAxis.forAxis.Contains(DraggableAxis.Axis.Y)){
						this.newPosition.y = (curDragPosition.y - this.dragStartOffset.y);
					}
					
					if(this.draggingAxis.forAxis.Contains(DraggableAxis.Axis.Z)){
						this.newPosition.z = (curDragPosition.z - this.dragStartOffset.z);
					}
					
					this.draggingAxis.handlerController.myTransform.position = this.newPosition;
				}else{
					if(this.dragStartThisFrame){
						this.mouseDragStartPosition = Input.mousePosition;
						this.rotationDragStartValue = this.draggingAxis.handlerController.rotationReadout;
					}
					
					if(this.draggingAxis.forAxis.Contains(DraggableAxis.Axis.X)){
						// Vertical mouse motion drives X rotation, wrapped by %, which in C# keeps
						// the sign, so values stay between -360 and 360; a start of 350 plus 30
						// pixels down gives 380 % 360 = 20.
						this.draggingAxis.handlerController.rotationReadout.x = (this.rotationDragStartValue.x + (this.mouseDragStartPosition.y - Input.mousePosition.y)) % 360;
					}
					
					if(this.draggingAxis.forAxis.Contains(DraggableAxis.Axis.Y)){
						// Y and Z use horizontal motion and are not wrapped: moving 50 pixels left
						// from a start of 10 gives 60.
						this.draggingAxis.handlerController.rotationReadout.y = (this.rotationDragStartValue.y + (this.mouseDragStartPosition.x - Input.mousePosition.x));
					}
					
					if(this.draggingAxis.forAxis.Contains(DraggableAxis.Axis.Z)){
						this.draggingAxis.handlerController.rotationReadout.z = (this.rotationDragStartValue.z + (this.mouseDragStartPosition.x - Input.mousePosition.x));
					}
				}
			}
			
			this.dragStartThisFrame = false;
		}
		
		public bool dragInProgress(){
			// True while a drag is active and also in the frame a drag ended.
			return this.draggingAxis!=null || this.dragEndThisFrame;
		}
		
		public Vector3 getDragPosition(){
			Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// Uses the active drag plane. If nothing is hit, it returns the last point hit, so the
			// handle stays where it was instead of jumping.
			if (Physics.Raycast(r,out hit,10000,LayerMask.GetMask("DragPlane"))){
				this.lastDragPosition = hit.point;
			}
			
			return this.lastDragPosition;
		}
	}

}

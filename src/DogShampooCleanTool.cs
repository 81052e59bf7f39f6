/*
 * Removes shampoo foam while dragged. The drag target is kept at or below `maxY`, foam within
 * `triggerRadius` of the trigger point is cleared, and `Over` runs once no foam remains.
 */
using UnityEngine;

public class DogShampooCleanTool : SpriteFoamCleanTool{

	public DogShampooTool shampooTool;

	protected override void OnDragAction(SpriteDrag obj){
		Vector3 currentPos = obj.dragTarget.localPosition;
		if (currentPos.y > this.maxY) {
			currentPos.y = this.maxY;
		}
		obj.dragTarget.localPosition = currentPos;

		this.shampooTool.RemoveFoam(
			(obj.triggerPos)?obj.triggerPos.position:obj.dragTarget.position,
			this.triggerRadius
		);

		if (this.shampooTool.IsCleanOver ()) {
			this.Over ();
		}
	}
}

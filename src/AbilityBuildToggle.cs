using UnityEngine;
using UnityEngine.EventSystems;

public class AbilityBuildToggle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	
	// disables unit interaction when hovering over UI
	public void OnPointerEnter(PointerEventData e) {
		// This is not counted, so an exit from one toggle re-enables interaction even while
		// another UI element is hovered.
		GameInput.userInteractionEnabled = false;
	}
	// re-enables unit interaction when leaving the UI
	public void OnPointerExit(PointerEventData e){
		GameInput.userInteractionEnabled = true;
	}
	
	public bool isBuild;
	
	public void OnValueChange() {
		// Mode follows the build toggle's current state, so both toggles report through this one.
		AbilityManager.isInBuildMode = AbilityManager.Assets.BuildToggle.isOn;
		AbilityManager.UpdateSelection();
	}
}

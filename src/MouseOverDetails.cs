/*
 * Base hover behaviour: entering blocks unit interaction when the lock is set and no drawing is
 * active, and leaving hides details and unblocks.
 */
using UnityEngine;

public class MouseOverDetails : MonoBehaviour {
    
    public bool lockUserInteractions = false;
	
	public virtual void OnMouseOver() {
		if(GameInput.drawing) return;
        if (lockUserInteractions) GameInput.userInteractionEnabled = false;
    }

    public void OnMouseOut() {
        DetailsMenu.Hide();
        if (lockUserInteractions) GameInput.userInteractionEnabled = true;
    }

}

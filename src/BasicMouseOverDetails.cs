/*
 * On pointer enter, shows this object's title and details in the details menu and applies the base
 * hover lock; on exit, hides them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BasicMouseOverDetails : MouseOverDetails, IPointerEnterHandler, IPointerExitHandler {
    public string title;
    public string details;

    public void OnPointerEnter( PointerEventData e) {
        DetailsMenu.Show(title, details);
		base.OnMouseOver();
    }

    public void OnPointerExit(PointerEventData e)
    {
		OnMouseOut();
    }
}

/*
 * On pointer enter, opens the chosen ability panel with its current cost in the details menu; on
 * exit, hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowAbilityOnHover : MouseOverDetails, IPointerEnterHandler, IPointerExitHandler {
    public RectTransform whichAbility;

    public void OnPointerEnter( PointerEventData e) {
        DetailsMenu.Show(whichAbility);
		base.OnMouseOver();
    }

    public void OnPointerExit(PointerEventData e)
    {
		OnMouseOut();
    }

}

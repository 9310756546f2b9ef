/*
 * Shows a panel for the hovered unit. ShowUnit chooses what to display based on the owner, and
 * Update keeps the figures live for the player's own unit. The player's units show their name,
 * health and four inventory counts. World, Totec and any other owner show instead an owner label
 * of Resource, Dead or Enemy, each in its own color. Static fields remember the last unit and
 * whether the player owns it, and Update relies on both.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoverMenu : MonoBehaviour {

    public static HoverMenu Assets = null;

    public Text UnitName;
    public Text Owner;

    public Slider HP;
    public Text HPDetails;

    public Text nurtientAmount;
	public Text mutagen1Amount;
	public Text mutagen2Amount;
	public Text mutagen3Amount;

    /// <summary>
    /// Both are set only by ShowUnit and read by Update every frame.
    /// </summary>
    static Unit lastShownUnit;
    static bool isOwner = false;

    void Start() {
        Assets = this;
        // With the hover off this hides the panel; with it on, null equals the initial
        // lastShownUnit, so the call returns and the panel keeps its scene state.
        ShowUnit(null);
    }
	
	public void Update() {
		// Unity's overloaded null check also stops the updates once the shown unit has been
		// destroyed.
		if(lastShownUnit == null) return;
		// Only the player's own units have these fields visible, so other units are not refreshed.
		if(isOwner) {
			// The float casts avoid integer division, so 30 out of 120 health gives a slider value
			// of 0.25 rather than 0.
			Assets.HP.value = ((float)lastShownUnit.components.Get<UnitHealth>().currentHealth / (float)lastShownUnit.components.Get<UnitHealth>().maxHealth);
			Assets.HPDetails.text = "HP: " + lastShownUnit.components.Get<UnitHealth>().currentHealth + " / " + lastShownUnit.components.Get<UnitHealth>().maxHealth;
			
			Assets.nurtientAmount.text = lastShownUnit.components.Get<UnitStats>().NutrientInventory + " Nutrients";
			Assets.mutagen1Amount.text = lastShownUnit.components.Get<UnitStats>().Mutagen1Inventory + " Sulphur";
			Assets.mutagen2Amount.text = lastShownUnit.components.Get<UnitStats>().Mutagen2Inventory + " Calcium";
			Assets.mutagen3Amount.text = lastShownUnit.components.Get<UnitStats>().Mutagen3Inventory + " Magnesium";
		}
	}

    public static void ShowUnit(Unit u) {
        // While the hover is off, the menu is hidden and forgets its unit, so it redraws once the
        // hover is back.
        if (Hover.isHoverVisible == false) {
            Assets.gameObject.SetActive(false);
            lastShownUnit = null;
            return;
        }

        // The same unit is not drawn again, and Update handles the figures that change.
        if (u == lastShownUnit) return;
        lastShownUnit = u;

        if (u == null) {
            // Clearing to null hides the panel but keeps null as the last unit, so the next unit
            // is drawn in full.
            Assets.gameObject.SetActive(false);
        }
        else {
            Assets.gameObject.SetActive(true);
            // Owners are checked in the order Main, World, Totec, and every other owner falls
            // through to the Enemy branch.
            if (u.components.Get<UnitOwnership>().owner == Player.Main) {
                isOwner = true;
                Assets.UnitName.gameObject.SetActive(true);
                Assets.Owner.gameObject.SetActive(false);
                Assets.HP.gameObject.SetActive(true);
				Assets.nurtientAmount.gameObject.SetActive(true);
				Assets.mutagen1Amount.gameObject.SetActive(true);
				Assets.mutagen2Amount.gameObject.SetActive(true);
				Assets.mutagen3Amount.gameObject.SetActive(true);

                Assets.UnitName.text = u.type.ToString();

                Assets.HP.value = ((float)u.components.Get<UnitHealth>().currentHealth / (float)u.components.Get<UnitHealth>().maxHealth);
                Assets.HPDetails.text = "HP: " + u.components.Get<UnitHealth>().currentHealth + " / " + u.components.Get<UnitHealth>().maxHealth;

                Assets.nurtientAmount.text = u.components.Get<UnitStats>().NutrientInventory + " Nutrients";
				Assets.mutagen1Amount.text = u.components.Get<UnitStats>().Mutagen1Inventory + " Sulphur";
				Assets.mutagen2Amount.text = u.components.Get<UnitStats>().Mutagen2Inventory + " Calcium";
				Assets.mutagen3Amount.text = u.components.Get<UnitStats>().Mutagen3Inventory + " Magnesium";
            }
            else if (u.components.Get<UnitOwnership>().owner == Player.World) {
                isOwner = false;
                Assets.UnitName.gameObject.SetActive(true);
                Assets.Owner.gameObject.SetActive(true);
                // Health and inventory stay hidden for units the player does not own.
                Assets.HP.gameObject.SetActive(false);
				Assets.nurtientAmount.gameObject.SetActive(false);
				Assets.mutagen1Amount.gameObject.SetActive(false);
				Assets.mutagen2Amount.gameObject.SetActive(false);
				Assets.mutagen3Amount.gameObject.SetActive(false);

                Assets.UnitName.text = u.type.ToString();
                Assets.Owner.text = "Resource";
                Assets.Owner.color = new Color(0.94f, 0.58f, 0.26f);
            }
			else if (u.components.Get<UnitOwnership>().owner == Player.Totec) {
                isOwner = false;
                Assets.UnitName.gameObject.SetActive(true);
                Assets.Owner.gameObject.SetActive(true);
                Assets.HP.gameObject.SetActive(false);
				Assets.nurtientAmount.gameObject.SetActive(false);
				Assets.mutagen1Amount.gameObject.SetActive(false);
				Assets.mutagen2Amount.gameObject.SetActive(false);
				Assets.mutagen3Amount.gameObject.SetActive(false);

                Assets.UnitName.text = u.type.ToString();
                Assets.Owner.text = "Dead";
                Assets.Owner.color = new Color(0.76f, 0.76f, 0.76f);
            }
            else {
                isOwner = false;
                Assets.UnitName.gameObject.SetActive(true);
                Assets.Owner.gameObject.SetActive(true);
                Assets.HP.gameObject.SetActive(false);
				Assets.nurtientAmount.gameObject.SetActive(false);
				Assets.mutagen1Amount.gameObject.SetActive(false);
				Assets.mutagen2Amount.gameObject.SetActive(false);
				Assets.mutagen3Amount.gameObject.SetActive(false);

                Assets.UnitName.text = u.type.ToString();
                Assets.Owner.text = "Enemy";
                Assets.Owner.color = new Color(1.0f, 0.1f, 0.1f);
            }
        }
    }

}

/*
 * Shows one detail panel at a time. Show hides the previous panel, fills in costs for ability
 * panels, activates the new one and records it in last. Hide closes it at once, while LateHide
 * asks LateUpdate to close it at the end of the frame unless a Show ran in that frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetailsMenu : MonoBehaviour {

    public static DetailsMenu Assets = null;

    public RectTransform colonizingEnzymeDetails;
    public Text colonizingEnzymeAmount;

	
    public RectTransform injectosomesDetails;
    public Text injectosomesAmount1;
    public Text injectosomesAmount2;
	
	public RectTransform morphSoldierDetails;
    public Text morphSoldierAmount;
	
	public RectTransform morphColonizerDetails;
    public Text morphColonizerAmount;
	
	public RectTransform colonizerFissionDetails;
    public Text colonizerFissionAmount;
	
	public RectTransform soldierFissionDetails;
    public Text soldierFissionAmount;
	
    public RectTransform basicDetails;
    public Text basicTitle;
    public Text basicBody;

    public static RectTransform last;
    private static bool isDirty = false;
    private static bool isLateClear = false;

    static public void Show(RectTransform r) {
        if (last != null) last.gameObject.SetActive(false);

        // Cost labels read the static cost values when the panel opens and are not refreshed while
        // it stays open.
        if (r == Assets.colonizingEnzymeDetails) { Assets.colonizingEnzymeAmount.text = UnitCanColonizerCloud.lastCost + ""; }
        else if (r == Assets.injectosomesDetails) { 	Assets.injectosomesAmount1.text = UnitSpearManager.lastMutagenCost + ""; 
														Assets.injectosomesAmount2.text = UnitSpearManager.lastNutrientCost + ""; }
		else if (r == Assets.morphSoldierDetails) { Assets.morphSoldierAmount.text = UnitCanMorphToSoldier.mutagenCost + ""; }
		else if (r == Assets.morphColonizerDetails) { Assets.morphColonizerAmount.text = UnitCanMorphToColonizer.mutagenCost + ""; }
		else if (r == Assets.colonizerFissionDetails) { Assets.colonizerFissionAmount.text = UnitCanFission.lastCostColonizer + ""; }
		else if (r == Assets.soldierFissionDetails) { Assets.soldierFissionAmount.text = UnitCanFission.lastCostSoldier + ""; }
        r.gameObject.SetActive(true);

        last = r;
        isDirty = true;
    }

    static public void Hide() {
        if (last != null) {
            last.gameObject.SetActive(false);
            last = null;
        }
    }

    static public void LateHide() {
        isLateClear = true;
    }

    public void LateUpdate() {
        // A pending LateHide is dropped if any Show ran in this frame, and both flags reset every
        // frame, so a request lasts for only one frame.
        if (isDirty == false && isLateClear == true) {
            Hide();
        }
        isDirty = isLateClear = false;
    }

    public static void Show(string title, string body) {
        Assets.basicTitle.text = title;
        Assets.basicBody.text = body;
        DetailsMenu.Show(Assets.basicDetails);
        last = Assets.basicDetails;
        isDirty = true;
    }

    /// <summary>
    /// Assets is set in Start, so Show needs Start to have run before it can reach the panels.
    /// </summary>
    public void Start() {
        Assets = this;
    }
}

/*
 * Keeps six ability buttons in a fixed list and shows only those that the selected units can use
 * and whose isBuild flag matches the current build or ability mode. UpdateSelection works out what
 * is visible and moves the highlight off a button that was just hidden. Update handles the keys:
 * Tab moves the highlight, Shift+Tab switches mode, and Space casts. Awake must run before any
 * static method, because they reach the buttons through Assets and Abilities.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AbilityManager : MonoBehaviour {

    /// <summary>
    /// Scene instance set in Awake; the static methods use it to reach the buttons and toggles.
    /// </summary>
    public static AbilityManager Assets;
	
    public AbilityButton cloudAbility;
    public AbilityButton GrowSpikeAbility;
	public AbilityButton FissionSoldierAbility;
	public AbilityButton FissionColonizerAbility;
	public AbilityButton MorphSoldierAbility;
	public AbilityButton MorphColonizerAbility;
	
	public Toggle AbilityToggle;
	public Toggle BuildToggle;
	
	public GameObject ToggleGroup;
	
	/// <summary>
	/// Kept in the order Awake fills it; lastSelected indexes this list, and -1 means no button is
	/// highlighted.
	/// </summary>
	public static List<AbilityButton> Abilities;

    public static int lastSelected = -1;
	public static bool isInBuildMode = true;
	
	
	public void Awake() {
		Assets = this;
		// The statics outlive a game, so a new game starts in build mode with nothing picked, as
		// its toggles show.
		isInBuildMode = true;
		lastSelected = -1;
		Abilities = new List<AbilityButton>();
		
		Abilities.Add(cloudAbility);
		Abilities.Add(GrowSpikeAbility);
		Abilities.Add(FissionSoldierAbility);
		Abilities.Add(FissionColonizerAbility);
		Abilities.Add(MorphSoldierAbility);
		Abilities.Add(MorphColonizerAbility);

    }
	
	/// <summary>
	/// Sets both toggles so they agree with the mode, then reruns UpdateSelection so the shown
	/// buttons match it; SetAbilityMode mirrors this.
	/// </summary>
	public void SetBuildMode(){
		Assets.BuildToggle.isOn = true;
		Assets.AbilityToggle.isOn = false;
		
		isInBuildMode = true;
		AbilityManager.UpdateSelection();
	}
	
	public void SetAbilityMode(){
		Assets.BuildToggle.isOn = false;
		Assets.AbilityToggle.isOn = true;
		
		isInBuildMode = false;
		AbilityManager.UpdateSelection();
	}
	
	public void ToggleMode(){
		if(isInBuildMode) SetAbilityMode();
		else SetBuildMode();
	}
	
	public void Update() {
        // Keys act on release, and holding Left Shift makes Tab switch mode instead of moving the
        // highlight.
        if(Input.GetKeyUp(KeyCode.Tab))
        {
			if(!Input.GetKey(KeyCode.LeftShift)){
				SelectNextAbility();
	        }
			else{
				ToggleMode();
			}
        }
		
		if(Input.GetKeyUp(KeyCode.Space))
		{
			// With nothing highlighted there is nothing to cast, and the return keeps -1 from
			// indexing Abilities.
			if(lastSelected == -1) return;
			if(Input.GetKey(KeyCode.LeftShift))
			{
				Abilities[lastSelected].CastAll();
			}
			else
			{
				Abilities[lastSelected].CastClosest();
			}
		}
		
    }
	
	/// <summary>
	/// Each flag is true if any selected unit has the matching component, so an empty selection
	/// hides every button and the group.
	/// </summary>
	public static void UpdateSelection() {
		
		// set the UI visible
		Unit[] all = Selection.GetSelectedUnits();
		
		bool cloudShow = false;
		for(int i = 0; i < all.Length; i++) { if(all[i].components.Has<UnitCanColonizerCloud>()) {cloudShow = true; break;}}
		
		bool growSpikeShow = false;
		for(int i = 0; i < all.Length; i++) { if(all[i].components.Has<SoldierGrowSpearAbility>()) {growSpikeShow = true; break;}} 
		
		// A soldier with UnitCanFission shows only the soldier fission button, and a colonizer
		// shows only the colonizer one.
		bool mitosisSoldierShow = false;
		for(int i = 0; i < all.Length; i++) { 
			if(all[i].type != Unit.UnitType.Soldier) continue;
			if(all[i].components.Has<UnitCanFission>()) {mitosisSoldierShow = true; break;}
		}
		
		bool mitosisColonizerShow = false;
		for(int i = 0; i < all.Length; i++) {
			if(all[i].type != Unit.UnitType.Colonizer) continue;
			if(all[i].components.Has<UnitCanFission>()) {mitosisColonizerShow = true; break;}
		}
		
		bool morphSoldierShow = false;
		for(int i = 0; i < all.Length; i++) {
			if(all[i].components.Has<UnitCanMorphToSoldier>()) {morphSoldierShow = true; break;}
		}
		
		bool morphColonizerShow = false;
		for(int i = 0; i < all.Length; i++) {
			if(all[i].components.Has<UnitCanMorphToColonizer>()) {morphColonizerShow = true; break;}
		}
		
        // A button shows only if its flag holds and its isBuild equals the mode, so a visible
        // build button hides when ability mode is chosen.
        Assets.cloudAbility.gameObject.SetActive(cloudShow && isInBuildMode == Assets.cloudAbility.isBuild);
		Assets.GrowSpikeAbility.gameObject.SetActive(growSpikeShow && isInBuildMode == Assets.GrowSpikeAbility.isBuild);
		Assets.FissionSoldierAbility.gameObject.SetActive(mitosisSoldierShow && isInBuildMode == Assets.FissionSoldierAbility.isBuild);
		Assets.FissionColonizerAbility.gameObject.SetActive(mitosisColonizerShow && isInBuildMode == Assets.FissionColonizerAbility.isBuild);
		Assets.MorphSoldierAbility.gameObject.SetActive(morphSoldierShow && isInBuildMode == Assets.MorphSoldierAbility.isBuild);
		Assets.MorphColonizerAbility.gameObject.SetActive(morphColonizerShow && isInBuildMode == Assets.MorphColonizerAbility.isBuild);
		
		if(!Assets.cloudAbility.gameObject.activeSelf
		&& !Assets.GrowSpikeAbility.gameObject.activeSelf 
		&& !Assets.FissionSoldierAbility.gameObject.activeSelf
		&& !Assets.FissionColonizerAbility.gameObject.activeSelf
		&& !Assets.MorphSoldierAbility.gameObject.activeSelf
		&& !Assets.MorphColonizerAbility.gameObject.activeSelf)
			Assets.ToggleGroup.SetActive(false);
		else
			Assets.ToggleGroup.SetActive(true);
		
		
		// A highlighted button that was just hidden is deselected, and the search restarts from
		// the first button.
		if(lastSelected != -1)
		{
			if(!Abilities[lastSelected].gameObject.activeSelf)
			{
				Abilities[lastSelected].Deselect();
				lastSelected = -1;
				SelectNextAbility();
			} 

		}
		else
		{
			lastSelected = -1;
			SelectNextAbility();
		}
	}

    /// <summary>
    /// Steps forward from the current index and wraps to 0. Example: with six buttons, index 4
    /// highlighted and only 1 and 4 visible, 5 is skipped, 0 is skipped and 1 becomes highlighted.
    /// </summary>
    public static void SelectNextAbility() {
        int newLast = lastSelected;
        while (true)
        {
            newLast++;
			if (newLast >= Abilities.Count) 
			{
				// When no button is highlighted, reaching the end means none is visible, so
				// nothing changes.
				if (lastSelected == -1) return;
				else newLast = 0;
		    }
			// After a full lap back to the current button, that button stays highlighted.
			if (newLast == lastSelected) return;
            if (Abilities[newLast].gameObject.activeSelf) 
			{
                if (lastSelected != -1) Abilities[lastSelected].Deselect();
                Abilities[newLast].Select();
                lastSelected = newLast;
                return;
            }
        }
    }

    /// <summary>
    /// Steps backward and wraps to the last index; with no highlight, it starts from the last
    /// button.
    /// </summary>
    public static void SelectPrevAbility() {
        int newLast = lastSelected;
        while (true)
        {
            newLast--;
			if (newLast < 0) newLast = Abilities.Count-1;
			
			// From no selection the lap ends at the first button, after it is checked.
			if(newLast == 0 && lastSelected == -1 && !Abilities[0].gameObject.activeSelf) return;
			if (newLast == lastSelected) return;
            if (Abilities[newLast].gameObject.activeSelf) 
			{
				if (lastSelected != -1) Abilities[lastSelected].Deselect();
                Abilities[newLast].Select();
                lastSelected = newLast;
                return;
            }
        }
    }

}

/*
 * Lets a unit eat a target one bite per second. Each bite moves nutrients from the target into its
 * grid cell's "Protein" property. SetTarget starts the Digestion animation and arms Update. Each
 * tick shrinks the target, dissolves it to match, and updates or creates that cell's single
 * Nutrient2Particle. When the target runs out it is destroyed; when it drifts too far away, the
 * unit switches to following it with UnitDigestionMovement.
 */
using UnityEngine;

public class UnitDigestion : Component {

		Unit target;
		bool hasTarget = false;
		UnitAnimation targetAnimation;
		UnitPosition pos;
		float currentTimer = 0.0f;
		float maxTimer = 1.0f;
		/// <summary>
		/// maxBite is both the bite cap and the signal for the end: a bite smaller than this means
		/// the target had too little left.
		/// </summary>
		int maxBite = 5;
		int range = 30;

		public void SetTarget(Unit target) {
				this.target = target;
				pos = components.Get<UnitPosition>();

				if(target.components.Has<UnitAnimation>()) {
						targetAnimation = target.components.Get<UnitAnimation>();
				}

				if(components.Has<UnitAnimation>()) {
						components.Get<UnitAnimation>().Play(AnimationType.Digestion);
				}
				hasTarget = true;
		}

		void Update() {
				if(!hasTarget) return;
				// Handles a target that was destroyed elsewhere: the unit cancels and returns to
				// Idle.
				if(target == null) {
						components.Cancel();
						if(components.Has<UnitAnimation>()) {
								components.Get<UnitAnimation>().Play(AnimationType.Idle);
						}
						return;
				}
				currentTimer += Time.deltaTime;
				if(currentTimer >= maxTimer) {
						currentTimer = 0f;
				
						UnitStats targetStats = target.components.Get<UnitStats>();
						
						// The target's x and z are truncated to ints to find the cell the protein
						// goes to.
						string gridID = Theme.chempocket50.GetGridID((int) target.transform.position.x, (int) target.transform.position.z);

						// A bite is at most 5. A target holding 10 gives bites of 5, 5 and then 0.
						int bite = targetStats.CurrentNutrientValue > maxBite ? maxBite : (int) targetStats.CurrentNutrientValue;

						targetStats.CurrentNutrientValue -= bite;
						if(targetAnimation != null) {
								// Passes the fraction of nutrients left, which SetDisolve inverts
								// into a dissolve amount.
								targetAnimation.SetDisolve(targetStats.CurrentNutrientValue / targetStats.NutrientValue);
						}
						int cellProtein = 0;
						if(Theme.chempocket50.HasProperty(gridID, "Protein")) {
								cellProtein = Theme.chempocket50.GetProperty(gridID, "Protein");
						}
						cellProtein += bite;

						Theme.chempocket50.SetProperty(gridID, "Protein", cellProtein);
						
						Nutrient2Particle[] cellContents = Theme.chempocket50.GetCellContents<Nutrient2Particle>(gridID);
						// Each cell holds at most one Nutrient2Particle. If there is none, one is
						// created at the cell centre, parented and registered. Protein 250 shows
						// as 0.25.
						if(cellContents.Length == 0) {
								int x;
								int z;
								
								Theme.chempocket50.GetCenterPositionInGridID(gridID, out x, out z);
								
								GameObject newMyceliumLocationGameObject = Instantiate(Theme.ThemeAssets.nutrientRegion2, new Vector3(x, 0, z), Quaternion.Euler(90,0,0)) as GameObject;
								Nutrient2Particle newMyceliumLocation = newMyceliumLocationGameObject.GetComponent<Nutrient2Particle>();
								newMyceliumLocationGameObject.transform.parent = AssetManifest.Assets.ActiveObjectsFolder.transform;
								
								Theme.chempocket50.Add(newMyceliumLocation, gridID);	
								newMyceliumLocation.SetPercentage(Theme.chempocket50.GetProperty(gridID, "Protein") / 1000f);
						}
						else if (cellContents.Length == 1) {
								cellContents[0].SetPercentage(Theme.chempocket50.GetProperty(gridID, "Protein") / 1000f);
						}
						else {
								throw new System.Exception("There are too many NutrientRedion2ParticleSystems in this grid. There are " + cellContents.Length + " total in gridID: " + gridID);
						}
						
						// The first bite below 5, including a bite of 0, ends digestion: the unit
						// goes back to Idle, the target is fully dissolved, and then it is
						// destroyed.
						if(bite != maxBite) {
								Debug.Log ("Unit Eaten!");
								components.Cancel();
								if(components.Has<UnitAnimation>()) {
										components.Get<UnitAnimation>().Play(AnimationType.Idle);
								}
								
								if(targetAnimation != null) {
										targetAnimation.SetDisolve(0);
								}
								Destroy(target.gameObject);
						}
						else {
								// Beyond range plus both footprints the unit moves in closer and
								// UnitDigestionMovement starts digesting again once it is there.
								if(pos.Distance(target) > range + target.footprint + components.Get<Unit>().footprint) {
										components.Cancel();
										components.AddCancelable<UnitMovement>();
										components.Get<UnitMovement>().MoveTo(target);
										components.AddCancelable<UnitDigestionMovement>();
										components.Get<UnitDigestionMovement>().SetTarget(target);
								}
						}
				}
		}

}

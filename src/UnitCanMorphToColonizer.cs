/*
 * Marks a unit as able to become a colonizer; Mutagen1 is the cost, 50 by default.
 */
using UnityEngine;

public class UnitCanMorphToColonizer : Component {
	public int Mutagen1 = 50;

	public static int mutagenCost = 50;
}

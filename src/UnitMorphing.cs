/*
 * Empty marker that UnitMorph puts on both units during a morph; the morph abilities skip any unit
 * carrying it.
 */
using UnityEngine;

public class UnitMorphing : Component {
	
}

/*
 * Each frame updates a tenth of all units, rounded up (25 units gives 3), cycling through
 * UnitPosition.AllUnitPositions and wrapping the index when it passes the end.
 */
using UnityEngine;
using System;

public class UnitPositionManager : MonoBehaviour
{
	private int currentCheck = 0;
	
	void Update()
	{
		if (UnitPosition.AllUnitPositions.Count == 0) {
			return;
		}

		int checkCount = Mathf.CeilToInt((float)UnitPosition.AllUnitPositions.Count / 10);
		for (int i = 0 ; i < checkCount ; i ++) {
			
			if (currentCheck >= UnitPosition.AllUnitPositions.Count) {
				currentCheck = 0;
			}

			UnitPosition.AllUnitPositions[currentCheck].UpdatePosition();

			currentCheck++;
		}
	}
}

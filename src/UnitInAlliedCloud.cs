/*
 * Marks a unit inside one or more allied clouds, holding each cloud once no matter how often it
 * enters.
 */
using UnityEngine;

using System.Collections.Generic;

public class UnitInAlliedCloud : Component
{
	public List<ColonizerCloudObject> clouds = new List<ColonizerCloudObject>();

	public void AddCloud(ColonizerCloudObject cloud)
	{
		if (!clouds.Contains(cloud)) { clouds.Add(cloud); }
	}

	public void RemoveCloud(ColonizerCloudObject cloud)
	{
		clouds.Remove(cloud);
	}
}

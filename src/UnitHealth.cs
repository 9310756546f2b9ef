using UnityEngine;

/// <summary>
/// Health from the Health stat. Damage tints the unit by the share of health lost, and the unit dies
/// once when it reaches 0.
/// </summary>
public class UnitHealth : Component
{
	public int maxHealth;
	public int currentHealth;

	void Start()
	{
		maxHealth = currentHealth = Mathf.CeilToInt(components.Get<UnitStats>().Health);
	}

	public void Damage(int amount)
	{
		// A dying unit takes no more damage.
		if (components.Has<UnitDeath>()) return;

		currentHealth -= amount;
		if (currentHealth < 0) currentHealth = 0;

		if (components.Has<UnitAnimation>() && maxHealth > 0) {
			components.Get<UnitAnimation>().SetDamageColor(1f - (float)currentHealth / maxHealth);
		}

		if (currentHealth <= 0) {
			components.Add<UnitDeath>();
		}
	}
}

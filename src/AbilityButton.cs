using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the ability buttons: the highlight marks the selected button and the blackout covers a
/// button that cannot be cast.
/// </summary>
public abstract class AbilityButton : MonoBehaviour
{
	public bool isBuild;
	public Image highlight;
	public Image blackout;
	public Text amount;
	public float growSize;

	public void Select()
	{
		highlight.gameObject.SetActive(true);
	}

	public void Deselect()
	{
		highlight.gameObject.SetActive(false);
	}

	public void Enable()
	{
		blackout.fillAmount = 0f;
	}

	public void Disable()
	{
		blackout.fillAmount = 1f;
	}

	public abstract Unit ClosestReady();

	public abstract int AmountCastable();

	public abstract void CastAll();

	public abstract void CastClosest();

	public virtual void Cast(Unit u, bool bypassCost = false, Unit target = null)
	{
	}
}

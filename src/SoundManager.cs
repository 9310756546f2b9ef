/*
 * Holds the UI sound clips and one AudioSource. Awake sets the static Assets, so PlaySound works
 * only after that, and each call plays one shot.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager Assets;

	public AudioClip PartySelect;
	public AudioClip UnitSelect;
	public AudioClip AttackConfirm;
	public AudioClip DigestionConfirm;
	public AudioClip MoveConfirm;
	public AudioClip AbilityConfirm;
	public AudioClip Error;
	public AudioClip ControlGroupSet;

	public AudioSource source;

	void Awake()
	{
		Assets = this;
	}

	public static void PlaySound(AudioClip clip)
	{
		Assets.source.PlayOneShot(clip);
	}
}

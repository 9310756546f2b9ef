/// <summary>
/// One shared instance per animation, compared by reference; type is the clip's name.
/// </summary>
public class AnimationType
{
	public static readonly AnimationType Idle = new AnimationType("Idle");
	public static readonly AnimationType Forward = new AnimationType("Forward");
	public static readonly AnimationType Left = new AnimationType("Left");
	public static readonly AnimationType Right = new AnimationType("Right");
	public static readonly AnimationType Digestion = new AnimationType("Digestion");
	public static readonly AnimationType ColonizerCloud = new AnimationType("ColonizerCloud");
	public static readonly AnimationType Die = new AnimationType("Die");
	public static readonly AnimationType Burst = new AnimationType("Burst");
	public static readonly AnimationType Birth = new AnimationType("Birth");
	public static readonly AnimationType Mitosis = new AnimationType("Mitosis");

	/// <summary>
	/// Passed to Animation.CrossFade as the clip name, so it must match a clip on the unit's
	/// Animation; an unknown name plays nothing.
	/// </summary>
	public readonly string type;

	/// <summary>
	/// The constructor is private, so these ten fields are the only instances, and the reference
	/// check last != type in UnitMovement is enough.
	/// </summary>
	AnimationType(string type)
	{
		this.type = type;
	}
}

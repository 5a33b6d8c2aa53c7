/// <summary>
/// The social platform the player signs in to. The sign-in service itself is not part of this code:
/// the host signs a user in by setting the id.
/// </summary>
public class SocialPlatformManager
{
	/// <summary>
	/// The platform in use.
	/// </summary>
	public static SocialPlatformManager ActivePlatform = new SocialPlatformManager();

	/// <summary>
	/// The signed-in user's id; empty while nobody is signed in.
	/// </summary>
	public string CurrentUserSocialId = string.Empty;
}

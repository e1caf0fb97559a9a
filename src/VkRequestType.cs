/// <summary>
/// Two VK request kinds: Invite has value 0, Request has value 1.
/// </summary>
public enum VkRequestType
{
	Invite,
	Request
}

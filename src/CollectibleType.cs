/// <summary>
/// Lists collectible kinds; Donuts is the only member, with value 0.
/// </summary>
public enum CollectibleType
{
	Donuts
}

/// <summary>
/// Names each sound cue, grouped as player car, gameplay and menu effects. Values are positional,
/// so inserting a member shifts every later value, including any integers that have been stored.
/// </summary>
public enum SoundEffect
{
	PlayerCarAccelerate,
	PlayerCarBrakes,
	PlayerCarCrash,
	PlayerCarHit,
	PlayerCarTurn,
	PlayerCarHitAsphalt,
	PlayerCarHitEnemy,
	PlayerCarFlasher,

	GameEnd,
	GameDonutAppear,
	GamePersuitComplete,

	MenuAppear,
	MenuTransition,
	MenuCheckboxCheck,
	MenuCheckboxUncheck,
	MenuBack,
	MenuClickDefault,
	MenuFreeGiftAppear,
	MenuFreegiftBoxShake,
	MenuFreegiftBoxOpen,
	MenuDonutCounter,
	MenuDistanceAppear,
	MenuCarScroll,
	MenuCarBuy,
	MenuNewBestAppear,
	MenuGetNewCarStart,
	MenuGetNewCarLoop,
	MenuGetNewCarStop,
	MenuGetNewCarOpenBox,
	MenuNewCarAppear,
	MenuNewCarDisappear,
	MenuClickShare
}

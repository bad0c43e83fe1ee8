/*
 * Names nine combat tuning settings with explicit, gapped numbers such as 1, 3 and 16, so they
 * must not be renumbered in sequence.
 */
namespace Police_Snipers_
{
	public enum CombatBehaviorFloat
	{
		BlindFireChance = 0,
		BurstDurationInCover = 1,
		TimeBetweenBurstsInCover = 3,
		TimeBetweenPeeks = 4,
		StrafeWhenMovingChance = 5,
		WalkWhenStrafingChance = 8,
		AttackWindowDistanceForCover = 11,
		TimeToInvalidateInjuredTarget = 12,
		OptimalCoverDistance = 16
	}
}

/*
 * Names four movement stances numbered 0 to 3, with Stationary as the default.
 */
namespace Police_Snipers_
{
	public enum CombatMovement
	{
		Stationary = 0,
		Defensive = 1,
		WillAdvance = 2,
		WillRetreat = 3
	}
}

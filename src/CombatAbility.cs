/*
 * Names three combat skill levels, numbered 0 to 2; Poor, at 0, is the default value.
 */
namespace Police_Snipers_
{
	public enum CombatAbility
	{
		Poor = 0,
		Average = 1,
		Professional = 2
	}
}

/*
 * Orders four range bands by number, with Near at 0 through VeryFar at 3.
 */
namespace Police_Snipers_
{
	public enum CombatRange
	{
		Near = 0,
		Medium = 1,
		Far = 2,
		VeryFar = 3
	}
}

/*
 * Names combat profiles; K9 is -1, so Sniper, not Default, is the zero default.
 */
namespace Police_Snipers_
{
	public enum CombatInfoType
	{
		K9 = -1,
		Sniper = 0,
		Default = 1,
		Gang = 2,
		Security = 3,
		Captain = 4,
		Cop = 5,
		Swat = 6,
		Army = 7,
		Juggernaut = 8
	}
}

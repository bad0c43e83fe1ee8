/*
 * Names ped kinds by explicit, gapped numbers, with no member at 3 or at 7 through 19.
 */
namespace Police_Snipers_
{
	public enum PedType
	{
		Michael = 0,
		Franklin = 1,
		Trevor = 2,
		Male = 4,
		Female = 5,
		Cop = 6,
		Paramedic = 20,
		LSFD = 21,
		Criminal = 22,
		Special = 25,
		Human = 26,
		Swat = 27,
		Animal = 28,
		Army = 29
	}
}

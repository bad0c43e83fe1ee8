/*
 * Names eight dispatch kinds by sparse numbers, and since none is 0, default(DispatchType) matches
 * no member.
 */
namespace Police_Snipers_
{
	public enum DispatchType
	{
		PoliceAutomobile = 1,
		PoliceHelicopter = 2,
		SwatAutomobile = 4,
		PoliceVehicleRequest = 7,
		PoliceRoadBlock = 8,
		SwatHelicopter = 12,
		PoliceBoat = 13,
		ArmyVehicle  = 14
	}
}

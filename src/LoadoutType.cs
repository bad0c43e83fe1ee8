/*
 * Names weapon loadout kinds, with Any at -1 outside the 0 to 3 range.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.NaturalMotion;
using Police_Snipers_;

namespace Police_Snipers_
{
	public enum LoadoutType
	{
		Any = -1,
		Shotgun = 0,
		SMG = 1,
		Rifle = 2,
		AntiArmor = 3
	}
}

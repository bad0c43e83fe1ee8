/*
 * Names 92 combat behavior switches, each stored as an integer from 0 through 91, with each member
 * one higher than the member before it.
 */
namespace Police_Snipers_
{
	public enum CombatBehaviorFlag
	{
		/// <summary>
		/// CanUseCover holds 0, so default(CombatBehaviorFlag) and any unassigned field of this
		/// type read as CanUseCover.
		/// </summary>
		CanUseCover = 0,
		CanUseVehicles = 1,
		CanDoDrivebys = 2,
		CanLeaveVehicle = 3,
		CanUseDynamicStrafeDecisions = 4,
		AlwaysFight = 5,
		/// <summary>
		/// Every value is written out, so reordering or inserting lines changes no existing number,
		/// but C# would accept a reused number and leave two names for one value.
		/// </summary>
		getFutureResult = 6,
		/// <summary>
		/// Members with hex-string names are ordinary members that code must refer to by these
		/// exact identifiers; their integers continue the same unbroken count.
		/// </summary>
		_0x6837DA41 = 7,
		_0xB4A13A5A = 8,
		_0xEE326AAD = 9,
		_0x7DF2CCFA = 10,
		JustSeekCover = 11,
		BlindFireWhenInCover = 12,
		Aggressive = 13,
		CanInvestigate = 14,
		HasRadio = 15,
		_0x6BDE28D1 = 16,
		AlwaysFlee = 17,
		_0x7852797D = 18,
		DisableInjuredOnGround = 19,
		CanTauntInVehicle = 20,
		CanChaseTargetOnFoot = 21,
		WillDragInjuredPedsToSafety = 22,
		_0xCD7168B8 = 23,
		UseProximityFiringRate = 24,
		DisableSecondaryTarget = 25,
		DisableEntryReactions = 26,
		PerfectAccuracy = 27,
		CanUseFrustratedAdvance = 28,
		_0x3D131AC1 = 29,
		_0x3AD95F27 = 30,
		MaintainMinDistanceToTarget = 31,
		_0xEAD68AD2 = 32,
		UseProximityAccuracy = 33,
		CanUsePeekingVariations = 34,
		DisablePinnedDown = 35,
		DisablePinDownOthers = 36,
		_0x2B84C2BF = 37,
		DisableBulletReactions = 38,
		CanBust = 39,
		_0xAA525726 = 40,
		CanCommandeerVehicles = 41,
		CanFlank = 42,
		SwitchToAdvanceIfCantFindCover = 43,
		SwitchToDefensiveIfInCover = 44,
		_0xEB4786A0 = 45,
		CanFightArmedPedsWhenNotArmed = 46,
		_0xA08E9402 = 47,
		CanAdrenoIncomingBraced = 48,
		UseEnemyAccuracyScaling = 49,
		CanCharge = 50,
		_0xDA8C2BD3 = 51,
		UseVehicleAttack = 52,
		_0xA2C3D53B = 53,
		AlwaysEquipBestWeapon = 54,
		CanSeeUnderwaterPeds = 55,
		CanHysteresisImagefxFacial = 56,
		_0x61EB63A3 = 57,
		DisableFleeFromCombat = 58,
		_0x8976D12B = 59,
		CanThrowSmokeGrenade = 60,
		NonMissionPedsFleeFromThisPedUnlessArmed = 61,
		_0x5452A10C = 62,
		FleesFromInvincibleOpponents = 63,
		DisableBlockFromPursueDuringVehicleChase = 64,
		DisableSpinOutDuringVehicleChase = 65,
		DisableCruiseInFrontDuringBlockDuringVehicleChase = 66,
		_0x0B404731 = 67,
		DisableReactToBuddyShot = 68,
		_0x7FFD6AEB = 69,
		_0x51F4AEF8 = 70,
		PermitChargeBeyondDefensiveArea = 71,
		_0x63E0A8E2 = 72,
		_0xDF974436 = 73,
		_0x556C080B = 74,
		_0xA4D50035 = 75,
		SetDisableShoutTargetPositionOnCombatStart = 76,
		DisableRespondedToThreatBroadcast = 77,
		_0xCBB01765 = 78,
		_0x4F862ED4 = 79,
		_0xEF9C7C40 = 80,
		_0xE51B494F = 81,
		_0x054D0199 = 82,
		_0xD36BCE94 = 83,
		PermitAdjancencyDiagWhereabouts = 84,
		_0xD208A9AD = 85,
		AllowDogFighting = 86,
		_0x07A6E531 = 87,
		_0x34F9317B = 88,
		_0x4240F5A9 = 89,
		_0xEE129DBD = 90,
		/// <summary>
		/// The sequence ends at 91, so a loop from 0 to 91 covers every member, and any cast
		/// integer above 91 matches no name.
		/// </summary>
		_0x053AEAD9 = 91

	}
}

/*
 * Keeps the shared registries of spawned law-enforcement peds and vehicles in step with the game
 * world and restyles their map blips. ManageUnitChecks is the driver, split into two throttles. At
 * most every 100 ms of game time it does four things in order: CheckPolice and CheckVehicles prune
 * and update units, units are cleared when the player is dead or the screen is faded, and the blip
 * checkers style each unit list. At most every 8750 ms it rearms helicopter crews through
 * ManageHeliWeps. The public static lists are the shared state: peds sit in policeArr plus any
 * subtype lists, and vehicles sit in vehicleArr with their registration time plus any kind lists.
 * Units that are out of sight and beyond a distance threshold are deleted, and while the player is
 * wanted, lightly damaged ones first refund their owning class's spawn counter.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using Police_Snipers_;
using static Police_Snipers_.UtilClass;
using static Police_Snipers_.Main;
using static Police_Snipers_.SwatHelicopterClass;
using static Police_Snipers_.SANGHelicopterClass;
using static Police_Snipers_.SANGArmoredVehicleClass;
using static Police_Snipers_.SANGAircraftClass;
using static Police_Snipers_.K9Class;
using static Police_Snipers_.NooseClass;
using static Police_Snipers_.SANGInfantryClass;
using static Police_Snipers_.SANGJuggernautClass;

namespace Police_Snipers_
{
	/// <summary>
	/// Script subclass whose instance only hooks tick and key events; the unit work lives in static
	/// methods that act on the static lists below.
	/// </summary>
	public class UpdateStatusClass : Script
	{
		/// <summary>
		/// Becomes true on the first tick after the game stops loading; nothing in this file sets
		/// it back to false.
		/// </summary>
		public static bool loadedClass = false;

		/// <summary>
		/// Throttle in milliseconds of game time for the unit checks and blip styling in
		/// ManageUnitChecks.
		/// </summary>
		private static int smallInterval = 100;
		/// <summary>
		/// Throttle for ManageHeliWeps; 8750 ms lets the rearm pass run just under seven times a
		/// minute.
		/// </summary>
		private static int longInterval = 8750;

		/// <summary>
		/// GameTime of the last short-interval pass; starting at 0, the first pass runs once
		/// GameTime passes 100.
		/// </summary>
		private static int time2;
		/// <summary>
		/// GameTime of the last long-interval pass.
		/// </summary>
		private static int time5;
		private static int lodDistance;

		/// <summary>
		/// Master list of tracked peds; CheckPolice and ManageHeliWeps walk only this list, while
		/// the blip checkers walk the subtype lists.
		/// </summary>
		public static List<Ped> policeArr = new List<Ped>();
		/// <summary>
		/// Subtype lists; a ped here also sits in policeArr, and membership chooses its blip style,
		/// engage range and which spawn counter is refunded on despawn.
		/// </summary>
		public static List<Ped> sniperArr = new List<Ped>();
		public static List<Ped> k9Cops = new List<Ped>();
		public static List<Ped> k9Dogs = new List<Ped>();
		public static List<Ped> nooseArr = new List<Ped>();
		public static List<Ped> FBIArr = new List<Ped>();
		public static List<Ped> ciaArr = new List<Ped>();
		public static List<Ped> merryweatherArr = new List<Ped>();
		public static List<Ped> basicInfantryArr = new List<Ped>();
		public static List<Ped> juggernautArr = new List<Ped>();
		public static List<Ped> uscgArr = new List<Ped>();

		/// <summary>
		/// Every tracked vehicle paired with the GameTime it was registered; CheckVehicles uses
		/// that time to hold off despawning for five seconds.
		/// </summary>
		public static List<(Vehicle, int)> vehicleArr = new List<(Vehicle, int)>();
		/// <summary>
		/// Vehicle kind lists; a vehicle in any of these four counts as an aerial unit in
		/// CheckVehicles, which gives it larger despawn distances and an occupancy-based refund.
		/// </summary>
		public static List<Vehicle> swatHelicopterArr = new List<Vehicle>();
		public static List<Vehicle> sangHelicopterArr = new List<Vehicle>();
		public static List<Vehicle> armoredVehicleArr = new List<Vehicle>();
		public static List<Vehicle> aircraftArr = new List<Vehicle>();

		/// <summary>
		/// Latched by the first CheckPolice pass that sees a wanted level on a live ped, storing
		/// that moment in JurisdictionClass.timeStorage; nothing in this file clears it.
		/// </summary>
		public static bool firstWanted = false;

		/// <summary>
		/// Only subscribes the three handlers; both key handlers are empty.
		/// </summary>
		public UpdateStatusClass()
		{
			base.Tick += OnTick;
			base.KeyDown += OnKeyDown;
			base.KeyUp += OnKeyUp;
		}

		/// <summary>
		/// Sets loadedClass the first time a tick runs while the game is not loading.
		/// </summary>
		public void OnTick(object sender, EventArgs e)
		{
			if (!Game.IsLoading)
			{
				if (!loadedClass)
				{
					loadedClass = true;
				};

			}
		}

		public void OnKeyUp(object sender, KeyEventArgs e)
		{

		}

		public void OnKeyDown(object sender, KeyEventArgs e)
		{

		}

		/// <summary>
		/// Example: with time2 at 10000, calls at GameTime 10050 do nothing, and the first call
		/// after 10100 runs the whole short pass and sets time2 to that time. CheckPolice and
		/// CheckVehicles go first so missing and dead units are unregistered before the blip
		/// checkers walk the lists.
		/// </summary>
		public static void ManageUnitChecks()
		{
			if (Game.GameTime > time2 + smallInterval)
			{
				time2 = Game.GameTime;

				CheckPolice();
				CheckVehicles();

				// A native returns an int held as fader; -1 is treated as no reading, so only
				// values from 0 to 4999 take part in the check below.
				int fader = CallNative<int>((Hash)5792747526117565206L);
				// Units are cleared only while the screen is faded out, and then only when the
				// player is dead or fader is in that range.
				if ((Game.Player.Character.IsDead || (fader != -1 && fader < 5000)) && Game.IsScreenFadedOut) { ClearLawEnforcement(); }

				// Each unit list gets its own sprite, colour, scale and label; the bool from the
				// static-imported settings decides whether the blip's existing look is kept
				// instead.
				UniversalPedBlipChecker(k9Cops, k9OfficerUseCopBlip, (BlipSprite)(188), (BlipColor)(43), 0.5f, "K9 Officer");
				UniversalPedBlipChecker(k9Dogs, k9DogUseCopBlip, (BlipSprite)(442), (BlipColor)(43), 0.7f, "K9 Dog");

				// Sniper label and colour follow the dispatch stage: below 4 police, 4 and 5
				// federal, 6 and above military.
				if (DispatchStageUtil.dispatchStage < 4) { UniversalPedBlipChecker(sniperArr, sniperUseCopBlip, (BlipSprite)(432), (BlipColor)(3), 0.5f, "Police Sniper"); }
				else if (DispatchStageUtil.dispatchStage < 6) { UniversalPedBlipChecker(sniperArr, sniperUseCopBlip, (BlipSprite)(432), (BlipColor)(53), 0.5f, "Federal Sniper"); }
				else { UniversalPedBlipChecker(sniperArr, sniperUseCopBlip, (BlipSprite)(432), (BlipColor)(1), 0.5f, "Military Sniper"); }

				UniversalPedBlipChecker(FBIArr, fibUseCopBlip, (BlipSprite)(60), (BlipColor)(53), 0.7f, "FIB Agent");
				UniversalPedBlipChecker(ciaArr, iaaUseCopBlip, (BlipSprite)(60), (BlipColor)(66), 0.7f, "IAA Agent");
				UniversalPedBlipChecker(merryweatherArr, merryweatherUseCopBlip, (BlipSprite)(303), (BlipColor)(1), 0.7f, "Merryweather Operative");
				UniversalPedBlipChecker(basicInfantryArr, regularSangUseCopBlip, (BlipSprite)(58), (BlipColor)(2), 0.7f, "Regular Soldier");
				UniversalPedBlipChecker(juggernautArr, sangJuggernautUseCopBlip, (BlipSprite)(84), (BlipColor)(44), 1.0f, "SANG Juggernaut");
				// Vehicle lists pass only sprite and colour; colour 37 is skipped inside
				// UniversalVehicleBlipChecker, so SWAT helicopter blips keep whatever colour they
				// had.
				UniversalVehicleBlipChecker(swatHelicopterArr, (BlipSprite)(15), (BlipColor)(37));
				UniversalVehicleBlipChecker(sangHelicopterArr, (BlipSprite)(422), (BlipColor)(1));
				UniversalVehicleBlipChecker(armoredVehicleArr, (BlipSprite)(421), (BlipColor)(1));
				UniversalVehicleBlipChecker(aircraftArr, (BlipSprite)(16), (BlipColor)(1));
			}

			// Independent of the short throttle, so both passes can run in the same call.
			if (Game.GameTime > time5 + longInterval)
			{
				time5 = Game.GameTime;

				ManageHeliWeps();
			}
		}

		/// <summary>
		/// Walks a snapshot of policeArr so RemovePedFromLists can shrink the list mid-loop.
		/// Missing peds are unregistered and dead ones are released and unregistered. Live ones go
		/// through sight, escalation, vehicle, combat, blip, despawn and relationship steps that
		/// split on whether the player is wanted.
		/// </summary>
		public static void CheckPolice()
		{
			if (policeArr.Count > 0)
			{
				foreach (Ped p in policeArr.ToArray())
				{
					// A null or deleted handle is only unregistered; nothing is done in the world.
					if (p == null || !p.Exists())
					{
						RemovePedFromLists(p);
					}
					else if (p.IsDead)
					{
						// Releasing persistence leaves the body to the game; the ped also leaves
						// every list, so later passes skip it.
						if (p.IsPersistent) { p.MarkAsNoLongerNeeded(); }
						RemovePedFromLists(p);
					}
					else
					{
						// Read once and reused by the seat, combat, blip and despawn steps below.
						bool pedInVeh = p.CurrentVehicle != null && p.CurrentVehicle.Exists();

						bool visible = false;
						// visible is just the inverse of IsOccluded; the despawn checks test it
						// together with IsOccluded and lineClear.
						if (!p.IsOccluded) { visible = true; }

						bool lineClear = false;

						// The raycast runs only when a native check between ped and player passes
						// and the player is not underwater unless the ped is too; otherwise
						// lineClear stays false.
						if (CallNative<bool>((Hash)173335856089985402L, p, Game.Player.Character) && (!Game.Player.Character.IsSwimmingUnderWater || p.IsSwimmingUnderWater))
						{
							// lineClear holds only when the ray from ped to player hits nothing
							// under the combined intersect flags.
							lineClear = !World.Raycast(p.Position, Game.Player.Character.Position, (IntersectOptions)(1 | 16 | 256)).DitHitAnything;

							if (lineClear)
							{
								// With greyed stars a ped with a clear line invokes a native on
								// the player; the escalation checks run only when stars are not
								// greyed and a wanted level is set.
								if (MiscClass.STARS_GREYED_OUT)
								{
									CallNative(unchecked((Hash)(-2565694143261840110L)), Game.Player);
								}
								else if (Game.Player.WantedLevel > 0)
								{
									// The flag set inside this block stops it from running again,
									// so the explosive warning is shown once until the flag is
									// cleared elsewhere.
									if (!MiscClass.usingExplosiveWeapondary)
									{
										bool usingExplosive = false;
										if (Game.Player.Character.Weapons.Current.IsPresent)
										{
											// Holding a listed explosive is not enough; the player
											// must also be shooting or reloading it.
											if (explosive_weapon_hashes.Contains((WeaponHash)(Game.Player.Character.Weapons.Current.Hash))) { usingExplosive = true; }
										}

										if ((Game.Player.Character.IsShooting || Game.Player.Character.IsReloading) && usingExplosive)
										{
											// Math.Max only raises the stage: stage 2 becomes 4,
											// stage 6 stays 6.
											DispatchStageUtil.dispatchStage = Math.Max(DispatchStageUtil.dispatchStage, 4);
											UI.Notify("~b~Attention All Units: ~y~Please be advised, the suspect is using ~r~explosive ~w~weapondary!");
											MiscClass.usingExplosiveWeapondary = true;
										}
									}

									// isInArmoredVehicle is refreshed only while the player is in
									// a vehicle and some ped has a clear line; on foot it keeps
									// its last value.
									if (Game.Player.Character.CurrentVehicle != null && Game.Player.Character.CurrentVehicle.Exists())
									{
										if (armored_vehicle_models.Contains(Game.Player.Character.CurrentVehicle.Model))
										{
											DispatchStageUtil.dispatchStage = Math.Max(DispatchStageUtil.dispatchStage, 4);
											MiscClass.isInArmoredVehicle = true;
										}
										else { MiscClass.isInArmoredVehicle = false; }
									}
								}
							}
						}

						// Reapplied every pass so a ped moved to another relationship group is put
						// back in cop_hash_key.
						if (p.RelationshipGroup != cop_hash_key) { p.RelationshipGroup = cop_hash_key; }

						// The smaller of straight-line and travel distance to the last known
						// location, so a unit near by either measure is not treated as far.
						// Example: 400 m straight and 250 m by road give 250.
						float distanceDespawn = Math.Min(p.Position.DistanceTo(MiscClass.lastknownLocation), World.CalculateTravelDistance(p.Position, MiscClass.lastknownLocation));

						if (pedInVeh)
						{
							Vehicle v = p.CurrentVehicle;

							// Only crews of SWAT and SANG helicopters and armored vehicles get
							// this seat handling.
							if (swatHelicopterArr.Contains(v) || sangHelicopterArr.Contains(v) || armoredVehicleArr.Contains(v))
							{
								// First branch when the vehicle is undriveable, the player is
								// aboard, or the player is trying to enter it: a native gets true,
								// lock status becomes 1 and config flag 208 is set. Otherwise the
								// native gets false and another native gets 0.35 for the vehicle.
								if (!(v.IsDriveable && !v.Occupants.Contains(Game.Player.Character)) || Game.Player.Character.GetVehicleIsTryingToEnter() == p.CurrentVehicle)
								{
									CallNative(unchecked((Hash)(-6955927877681029095L)), p, 3, true);
									p.CurrentVehicle.LockStatus = (VehicleLockStatus)(1);
									p.SetConfigFlag(208, true);
								}
								else
								{
									CallNative(unchecked((Hash)(-6955927877681029095L)), p, 3, false);
									CallNative(unchecked((Hash)(-1805600053041851174L)), p.CurrentVehicle, 0.35f);
									p.SetConfigFlag(208, true);
								}
							}
						}
						else
						{
							// Flag 208 is cleared whenever the ped is on foot.
							p.SetConfigFlag(208, false);

							// Based on LastVehicle, so it stays true after the ped has left a
							// tracked helicopter.
							bool fallFromHeli = p.LastVehicle != null && p.LastVehicle.Exists() && (swatHelicopterArr.Contains(p.LastVehicle) || sangHelicopterArr.Contains(p.LastVehicle));

							// An airborne former helicopter crew member gets weapon 0xFBAB5776 if
							// missing, then a native is called when another native reports a value
							// below 1 or exactly 3.
							if (p.IsAlive && p.IsInAir && fallFromHeli)
							{
								if (!p.Weapons.HasWeapon(unchecked((WeaponHash)(0xFBAB5776)))) { p.Weapons.Give(unchecked((WeaponHash)(0xFBAB5776)), 1, true, true); }

								int movementType = CallNative<int>((Hash)8777473353230940598L, p);

								if (movementType < 1 || movementType == 3) { CallNative((Hash)1649494491004346913L, p); }
							}
						}

						// Wanted branch; the else branch further down handles the calm state.
						if (Game.Player.WantedLevel > 0)
						{
							float multiplyMe = 1.0f;
							// Greyed stars cut every range below by a quarter, e.g. a sniper's 200
							// becomes 150.
							if (MiscClass.STARS_GREYED_OUT) { multiplyMe = 0.75f; }

							if (!firstWanted)
							{
								firstWanted = true;
								JurisdictionClass.timeStorage = Game.GameTime;
							}

							// Weapon and writhe updates apply only to peds on foot, not on fire,
							// and for which a native check returns false.
							if (!pedInVeh && !CallNative<bool>(unchecked((Hash)(-2398495413164845504L)), p) && !p.IsOnFire)
							{
								// Switches only when a weapon is held and its name differs from
								// the best weapon's name.
								if (p.Weapons.Current.IsPresent && p.Weapons.Current.Name != p.Weapons.BestWeapon.Name) { p.Weapons.Select(p.Weapons.BestWeapon.Hash); }

								// CanWrithe is on below 200 health and off at 200 or more, e.g. a
								// ped at 150 health can writhe.
								if (p.Health < 200) { p.CanWrithe = true; }
								else { p.CanWrithe = false; }
							}

							if (pedInVeh)
							{
								// Only crews of vehicles outside all four kind lists, away from
								// water and not in a boat, get these driving settings.
								if (!swatHelicopterArr.Contains(p.CurrentVehicle) && !sangHelicopterArr.Contains(p.CurrentVehicle) && !armoredVehicleArr.Contains(p.CurrentVehicle) && !aircraftArr.Contains(p.CurrentVehicle))
								{
									if (!MiscClass.inWaterJurisdiction && !p.IsInWater && !p.IsSwimming && !p.IsSwimmingUnderWater && !p.IsInBoat)
									{
										CallNative(unchecked((Hash)(-2680174064361230489L)), p, 1074529086);
										// Scales with the wanted level at 0.2 per star: 3 stars
										// give 0.6 and 5 give 1.0.
										CallNative(unchecked((Hash)(-6399063077906526660L)), p, 0.2f * Game.Player.WantedLevel);

										// Value passed per level: 32 at one or two stars, 8 at
										// three, and 24 through the default for four or more.
										switch (Game.Player.WantedLevel)
										{
											case 1:
												CallNative(unchecked((Hash)(-3718184746660056601L)), p, 32, true);
												break;
											case 2:
												CallNative(unchecked((Hash)(-3718184746660056601L)), p, 32, true);
												break;
											case 3:
												CallNative(unchecked((Hash)(-3718184746660056601L)), p, 8, true);
												break;
											default:
												CallNative(unchecked((Hash)(-3718184746660056601L)), p, 24, true);
												break;
										}
									}
								}
							}
							else
							{
								// On foot, only K9 dogs get extra tuning: a native with 1.25, a
								// native with 3.0 when either of two native checks is true, and
								// DogSpeed sampled while running or sprinting.
								if (k9Dogs.Contains(p))
								{
									CallNative((Hash)602347721261201873L, p, 1.25f);

									if (CallNative<bool>(unchecked((Hash)(-3109626227164862151L)), p) || CallNative<bool>((Hash)2639863049524614370L, p))
									{
										CallNative((Hash)2204559057982395077L, p, 3.0f);
									}

									if (p.IsRunning || p.IsSprinting)
									{
										K9Class.DogSpeed = CallNative<float>(unchecked((Hash)(-3097496156443098769L)), p);
									}
								}
							}

							// Only persistent peds get a range here, chosen by unit type or
							// vehicle; peds that match none of the listed cases are left
							// unchanged.
							if (p.IsPersistent)
							{
								if (pedInVeh)
								{
									// Dog and juggernaut checks come first, so such a ped in a
									// helicopter gets its own value rather than the helicopter's.
									if (k9Dogs.Contains(p)) { CallNative(unchecked((Hash)(-964626213744186130L)), p, (350f * multiplyMe)); }
									else if (juggernautArr.Contains(p)) { CallNative(unchecked((Hash)(-964626213744186130L)), p, (250f * multiplyMe)); }
									else if (swatHelicopterArr.Contains(p.CurrentVehicle)) { CallNative(unchecked((Hash)(-964626213744186130L)), p, (350f * multiplyMe)); }
									else if (sangHelicopterArr.Contains(p.CurrentVehicle)) { CallNative(unchecked((Hash)(-964626213744186130L)), p, (350f * multiplyMe)); }
									else if (aircraftArr.Contains(p.CurrentVehicle)) { CallNative(unchecked((Hash)(-964626213744186130L)), p, (450f * multiplyMe)); }
								}
								else
								{
									if (k9Dogs.Contains(p)) { CallNative(unchecked((Hash)(-964626213744186130L)), p, (250f * multiplyMe)); }
									else if (sniperArr.Contains(p)) { CallNative(unchecked((Hash)(-964626213744186130L)), p, (200f * multiplyMe)); }
									else if (juggernautArr.Contains(p)) { CallNative(unchecked((Hash)(-964626213744186130L)), p, (150f * multiplyMe)); }
								}
							}

							// Blips with sprites 3, 41 or 4 are left alone; on the others a blip
							// native is turned on only with greyed stars and only for drivers
							// (seat -1) or peds on foot.
							if (p.CurrentBlip != null && p.CurrentBlip.Exists())
							{
								if (p.CurrentBlip.Sprite != (BlipSprite)(3) && p.CurrentBlip.Sprite != (BlipSprite)(41) && p.CurrentBlip.Sprite != (BlipSprite)(4))
								{
									if (MiscClass.STARS_GREYED_OUT)
									{
										if (pedInVeh)
										{
											if (p.SeatIndex == (VehicleSeat)(-1))
											{
												CallNative((Hash)1374300214002618081L, p.CurrentBlip, true);
											}
											else
											{
												CallNative((Hash)1374300214002618081L, p.CurrentBlip, false);
											}
										}
										else
										{
											CallNative((Hash)1374300214002618081L, p.CurrentBlip, true);
										}
									}
									else
									{
										CallNative((Hash)1374300214002618081L, p.CurrentBlip, false);
									}
								}
							}

							// Wanted despawn needs all of: on foot, occluded, no clear line, not
							// fighting the player, and farther than 70% of despawnDistance plus
							// distanceFromClosestRoadNode; 300 and 20 give 230 m.
							if (!pedInVeh && p.IsOccluded && !lineClear && !visible && !Game.Player.Character.IsInCombatAgainst(p))
							{
								if (distanceDespawn > (MiscClass.despawnDistance * 0.7f) + MiscClass.distanceFromClosestRoadNode)
								{
									// Only units at 65% health or more refund: 150/200 = 0.75
									// refunds, 120/200 = 0.6 does not.
									float checkIfAttacked = (float)p.Health / p.MaxHealth;

									if (checkIfAttacked >= 0.65f)
									{
										// A K9 cop and a K9 dog each refund 0.5, so a pair returns
										// 1; other types refund one seat's share, 1 /
										// SeatsAverage, of their class counter.
										if (k9Cops.Contains(p)) { K9Class.TotalSpawned = K9Class.TotalSpawned - 0.5f; }
										else if (k9Dogs.Contains(p)) { K9Class.TotalSpawned = K9Class.TotalSpawned - 0.5f; }
										else if (nooseArr.Contains(p)) { NooseClass.TotalSpawned = NooseClass.TotalSpawned - (1 / NooseClass.SeatsAverage); }
										else if (FBIArr.Contains(p)) { FBIClass.TotalSpawned = FBIClass.TotalSpawned - (1 / FBIClass.SeatsAverage); }
										else if (ciaArr.Contains(p)) { CIAClass.TotalSpawned = CIAClass.TotalSpawned - (1 / CIAClass.SeatsAverage); }
										else if (merryweatherArr.Contains(p)) { MerryweatherClass.TotalSpawned = MerryweatherClass.TotalSpawned - (1 / MerryweatherClass.SeatsAverage); }
										else if (basicInfantryArr.Contains(p)) { SANGInfantryClass.SpawnTotal = SANGInfantryClass.SpawnTotal - (1 / SANGInfantryClass.SeatsAverage); }
										else if (juggernautArr.Contains(p)) { SANGJuggernautClass.TotalSpawned = SANGJuggernautClass.TotalSpawned - (1 / SANGJuggernautClass.SeatsAverage); }
									}

									// Deleted but still listed; the next pass finds it missing and
									// unregisters it.
									p.Delete();
								}
							}

							// While wanted, the cop group's relationship toward the player's group
							// is held at 5.
							if (!(World.GetRelationshipBetweenGroups(cop_hash_key, Game.Player.Character.RelationshipGroup) == (Relationship)(5)))
							{
								World.SetRelationshipBetweenGroups((Relationship)(5), cop_hash_key, Game.Player.Character.RelationshipGroup);
							}
						}
						else
						{
							// Not wanted: snipers and K9 dogs are made persistent if they are not
							// already.
							if ((sniperArr.Contains(p) || k9Dogs.Contains(p)) && !p.IsPersistent)
							{
								p.IsPersistent = true;
							}

							// Calm driving settings: the flag native gets 16831 and the scaled
							// native gets 0.
							if (!MiscClass.inWaterJurisdiction && !p.IsInWater && !p.IsSwimming && !p.IsSwimmingUnderWater && !p.IsInBoat)
							{
								CallNative(unchecked((Hash)(-2680174064361230489L)), p, 16831);
								CallNative(unchecked((Hash)(-6399063077906526660L)), p, 0f);
							}

							if (p.CurrentBlip != null && p.CurrentBlip.Exists())
							{
								// The sprite test makes the switch to sprite 406, short range and
								// the three natives run once per blip rather than every pass.
								if ((int)p.CurrentBlip.Sprite != 406)
								{
									p.CurrentBlip.Sprite = (BlipSprite)(406);
									p.CurrentBlip.IsShortRange = true;
									CallNative(unchecked((Hash)(-8058713297788974808L)), p.CurrentBlip, 0);
									CallNative(unchecked((Hash)(-6164042450715612628L)), p, 0d);
									CallNative((Hash)2328651364711703671L, p);
								}

								// This blip native is forced off each pass while not wanted.
								CallNative((Hash)1374300214002618081L, p.CurrentBlip, false);
							}

							// Calm despawn uses 50% of despawnDistance plus road-node distance
							// (300 and 20 give 170 m) and refunds nothing.
							if (!pedInVeh && p.IsOccluded && !lineClear && !visible)
							{
								if (distanceDespawn > (MiscClass.despawnDistance * 0.5f) + MiscClass.distanceFromClosestRoadNode)
								{
									p.Delete();
								}
							}

							// Any positive amountSpawned is reset to 0 here; zero or negative
							// values are kept.
							UnitCreationClass.amountSpawned = Math.Min(UnitCreationClass.amountSpawned, 0);

							// Relationship values above 3 are lowered to 3 while not wanted; 3 and
							// below are kept.
							if (((int)(World.GetRelationshipBetweenGroups(cop_hash_key, Game.Player.Character.RelationshipGroup))) > 3)
							{
								World.SetRelationshipBetweenGroups((Relationship)(3), cop_hash_key, Game.Player.Character.RelationshipGroup);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks a snapshot of vehicleArr. Missing vehicles are unregistered, and badly damaged or
		/// undriveable ones are unregistered and released. Live vehicles are scored by living crew
		/// and damage, exploded below a per-model health, and despawned with their occupants when
		/// hidden and far away.
		/// </summary>
		public static void CheckVehicles()
		{
			if (vehicleArr.Count > 0)
			{
				foreach ((Vehicle v, int time) in vehicleArr.ToArray())
				{
					// Seconds since registration: registered at 20000 and now at 27500 gives 7.5.
					float timeSpan = (Game.GameTime - time) / 1000.0f;

					if (v == null || !v.Exists())
					{
						RemoveVehicleFromLists(v);
					}
					else if (v.EngineHealth <= -100 || v.PetrolTankHealth <= -100 || !v.IsDriveable)
					{
						RemoveVehicleFromLists(v);
						if (v.IsPersistent) { v.MarkAsNoLongerNeeded(); }
					}
					else
					{
						Ped[] peds = v.Occupants;

						bool visible = false;
						if (!v.IsOccluded) { visible = true; }

						bool lineClear = false;
						bool isJuggernaut = false;

						// Starts at the occupant count; each dead occupant is subtracted in the
						// loop.
						float numAlive = peds.Length;
						// Maps each health from -100..1000 onto 0..1 and averages the two.
						// Example: engine 450 and tank 1000 give (550/1100 + 1100/1100) / 2 =
						// 0.75.
						float vehHealth = (((v.EngineHealth + 100) / 1100 * 1.0f) + ((v.PetrolTankHealth + 100) / 1100 * 1.0f)) / 2;
						float healthAverage = 0.0f;

						if (peds.Length > 0)
						{
							foreach (Ped p in peds.ToArray())
							{
								if (p != Game.Player.Character)
								{
									// Same sight test as CheckPolice, run per occupant other than
									// the player; each test overwrites lineClear, so the last
									// occupant tested decides it.
									if (CallNative<bool>((Hash)173335856089985402L, p, Game.Player.Character) && (!Game.Player.Character.IsSwimmingUnderWater || p.IsSwimmingUnderWater))
									{
										lineClear = !World.Raycast(p.Position, Game.Player.Character.Position, (IntersectOptions)(1 | 16 | 256)).DitHitAnything;
									}
								}

								if (juggernautArr.Contains(p)) { isJuggernaut = true; }
								if (p.IsDead) { numAlive = numAlive - 1; }
								healthAverage = healthAverage + ((float)p.Health / (float)p.MaxHealth);
							}

							if (lineClear)
							{
								if (MiscClass.STARS_GREYED_OUT)
								{
									CallNative(unchecked((Hash)(-2565694143261840110L)), Game.Player);
								}
							}
						}

						// Living share of all seats, not of occupants: a driver plus 3 passenger
						// seats with 2 aboard, 1 dead, gives 1/4 = 0.25.
						numAlive = numAlive / (v.PassengerSeats + 1);
						healthAverage = healthAverage / peds.Length;

						bool aerialUnit = false;

						// Armored vehicles share this flag with the air lists, so they follow the
						// aerial despawn rules.
						if (swatHelicopterArr.Contains(v) || sangHelicopterArr.Contains(v) || armoredVehicleArr.Contains(v) || aircraftArr.Contains(v))
						{
							aerialUnit = true;
						}

						float multiplyMe = 1.0f;

						// Vehicles slower than 6 get 80% of the distance; with no living occupants
						// the factor drops to 0 when over 30 vehicles are tracked or the unit is
						// aerial, so any distance then qualifies.
						if (v.Speed < 6.0f) { multiplyMe = multiplyMe * 0.8f; }
						if (numAlive == 0f && (vehicleArr.Count > 30 || aerialUnit)) { multiplyMe = 0.0f; }

						float distanceDespawn = Math.Min(v.Position.DistanceTo(MiscClass.lastknownLocation), World.CalculateTravelDistance(v.Position, MiscClass.lastknownLocation));

						// Per-model thresholds on vehHealth: RHINO below 0.8, apc below 0.63, and
						// khanjali, hunter and both Cargobob models below 0.69. At 0.75 a RHINO
						// explodes and the others do not.
						if (v.Model == (Model)"RHINO")
						{
							if (vehHealth < 0.8f) { v.Explode(); }
						}
						else if (v.Model == (Model)"apc")
						{
							if (vehHealth < 0.63f) { v.Explode(); }
						}
						else if (v.Model == (Model)"khanjali")
						{
							if (vehHealth < 0.69f) { v.Explode(); }
						}
						else if (v.Model == (Model)"hunter")
						{
							if (vehHealth < 0.69f) { v.Explode(); }
						}
						else if (v.Model == (Model)"Cargobob" || v.Model == (Model)"Cargobob4")
						{
							if (vehHealth < 0.69f) { v.Explode(); }
						}

						if (Game.Player.WantedLevel > 0)
						{
							// Despawn needs at least five seconds since registration, no clear
							// line to any tested occupant, and occlusion.
							if (timeSpan > 5 && !visible && !lineClear && v.IsOccluded)
							{
								if (!aerialUnit)
								{
									if (distanceDespawn > (MiscClass.despawnDistance * multiplyMe))
									{
										// Living crew counts double against vehicle health: full
										// crew and health 1.0 give 1.0; half crew and 1.0 give
										// 0.667, still a refund; no crew and 0.9 give 0.3, none.
										float checkIfAttacked = (numAlive * 2.0f + vehHealth) / 3.0f;

										// Each occupant refunds by its own type when the score
										// passes, then is deleted either way.
										foreach (Ped p in peds.ToArray())
										{
											if (checkIfAttacked >= 0.65f)
											{
												if (k9Cops.Contains(p)) { K9Class.TotalSpawned = K9Class.TotalSpawned - 0.5f; }
												else if (k9Dogs.Contains(p)) { K9Class.TotalSpawned = K9Class.TotalSpawned - 0.5f; }
												else if (nooseArr.Contains(p)) { NooseClass.TotalSpawned = NooseClass.TotalSpawned - (1 / NooseClass.SeatsAverage); }
												else if (FBIArr.Contains(p)) { FBIClass.TotalSpawned = FBIClass.TotalSpawned - (1 / FBIClass.SeatsAverage); }
												else if (ciaArr.Contains(p)) { CIAClass.TotalSpawned = CIAClass.TotalSpawned - (1 / CIAClass.SeatsAverage); }
												else if (merryweatherArr.Contains(p)) { MerryweatherClass.TotalSpawned = MerryweatherClass.TotalSpawned - (1 / MerryweatherClass.SeatsAverage); }
												else if (basicInfantryArr.Contains(p)) { SANGInfantryClass.SpawnTotal = SANGInfantryClass.SpawnTotal - (1 / SANGInfantryClass.SeatsAverage); }
												else if (juggernautArr.Contains(p)) { SANGJuggernautClass.TotalSpawned = SANGJuggernautClass.TotalSpawned - (1 / SANGJuggernautClass.SeatsAverage); }
											}
											p.Delete();
										}

										v.Delete(); ;
									}
								}
								else
								{
									// Aerial units get 1.5 times the scaled distance and
									// aircraft-list units 3 times; despawnDistance 300 at factor
									// 1.0 gives 450 and 900.
									float modifyAirDistance = 1.5f;
									if (aircraftArr.Contains(v)) { modifyAirDistance = 3.0f; }

									if (distanceDespawn > (MiscClass.despawnDistance * multiplyMe * modifyAirDistance))
									{
										// multiplyMe is 1.0, 0.8 or 0, so this skips only the zero
										// case. The refund is occupants over seats: 4 aboard a
										// 4-seat helicopter returns 1.
										if (multiplyMe >= 0.65f)
										{
											if (swatHelicopterArr.Contains(v)) { SwatHelicopterClass.TotalSpawned = SwatHelicopterClass.TotalSpawned - ((float)v.Occupants.Length / (float)(v.PassengerSeats + 1)); }
											else if (sangHelicopterArr.Contains(v)) { SANGHelicopterClass.SpawnTotal = SANGHelicopterClass.SpawnTotal -  ((float)v.Occupants.Length / (float)(v.PassengerSeats + 1)); }
											else if (armoredVehicleArr.Contains(v)) { SANGArmoredVehicleClass.TotalSpawned = SANGArmoredVehicleClass.TotalSpawned - ((float)v.Occupants.Length / (float)(v.PassengerSeats + 1)); }
											else if (aircraftArr.Contains(v)) { SANGAircraftClass.TotalSpawnAmount = SANGAircraftClass.TotalSpawnAmount - ((float)v.Occupants.Length / (float)(v.PassengerSeats + 1)); }
										}

										foreach (Ped p in peds.ToArray())
										{
											p.Delete();
										}

										v.Delete();
									}
								}
							}
						}
						else
						{
							// Not wanted: the vehicle blip is switched once to sprite 406 and
							// short range, like ped blips in CheckPolice.
							if (v.CurrentBlip != null && v.CurrentBlip.Exists())
							{
								if ((int)v.CurrentBlip.Sprite != 406)
								{
									v.CurrentBlip.Sprite = (BlipSprite)(406);
									v.CurrentBlip.IsShortRange = true;
									CallNative(unchecked((Hash)(-8058713297788974808L)), v.CurrentBlip, 0);
								}
							}

							// Calm radii are smaller: 75% of the scaled distance for aerial units
							// and 35% for others, e.g. 225 and 105 m at 300 and factor 1.0;
							// nothing is refunded.
							if (timeSpan > 5 && !visible && !lineClear && v.IsOccluded)
							{
								if (aerialUnit)
								{
									if (distanceDespawn > (MiscClass.despawnDistance * multiplyMe * 0.75f))
									{
										foreach (Ped p in peds.ToArray())
										{
											p.Delete();
										}

										v.Delete(); ;
									}
								}
								else
								{
									if (distanceDespawn > (MiscClass.despawnDistance * multiplyMe * 0.35f))
									{
										foreach (Ped p in peds.ToArray())
										{
											p.Delete();
										}

										v.Delete();
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only while wanted and only on peds that already have a blip. With useCopBlip false
		/// it applies sprite, colour, name, scale and hostile marking; either way the blip goes
		/// long range and a blip native gets 2, the value the calm paths reset to 0.
		/// </summary>
		private static void UniversalPedBlipChecker(List<Ped> unitList, bool useCopBlip, BlipSprite mySprite, BlipColor myColor, float blipScale, string blipName)
		{
			if (unitList.Count > 0)
			{
				foreach (Ped p in unitList.ToArray())
				{
					if (Game.Player.WantedLevel > 0)
					{
						if (p.CurrentBlip != null && p.CurrentBlip.Exists())
						{
							if (!useCopBlip)
							{
								if (p.CurrentBlip.Sprite != mySprite) { p.CurrentBlip.Sprite = mySprite; }
								if (p.CurrentBlip.Color != myColor) { p.CurrentBlip.Color = myColor; }
								p.CurrentBlip.Name = blipName;
								p.CurrentBlip.Scale = blipScale;
								p.CurrentBlip.IsFriendly = false;
							}

							p.CurrentBlip.IsShortRange = false;
							CallNative(unchecked((Hash)(-8058713297788974808L)), p.CurrentBlip, 2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same pattern for vehicles, except a vehicle carrying the player gets short range and
		/// value 0.
		/// </summary>
		private static void UniversalVehicleBlipChecker(List<Vehicle> vehicleList, BlipSprite mySprite, BlipColor myColor)
		{
			if (vehicleList.Count > 0)
			{
				foreach (Vehicle v in vehicleList.ToArray())
				{
					if (Game.Player.WantedLevel > 0)
					{
						if (v.CurrentBlip != null && v.CurrentBlip.Exists())
						{
							if (Game.Player.Character.CurrentVehicle != null && Game.Player.Character.CurrentVehicle.Exists() && v.Occupants.Contains(Game.Player.Character))
							{
								v.CurrentBlip.IsShortRange = true;
								CallNative(unchecked((Hash)(-8058713297788974808L)), v.CurrentBlip, 0);
							}
							else
							{
								if (v.CurrentBlip.Sprite != mySprite) { v.CurrentBlip.Sprite = mySprite; }
								// Colour 37 means the existing colour is left as it is.
								if (myColor != (BlipColor)(37)) { if (v.CurrentBlip.Color != myColor) { v.CurrentBlip.Color = myColor; } }
								// SequenceEqual compares contents, not references, so this matches
								// when the list holds the same vehicles in the same order as
								// aircraftArr; only then is the blip named after the vehicle and
								// rotated to its heading in whole degrees.
								if (vehicleList.SequenceEqual(aircraftArr)) { v.CurrentBlip.Name = v.DisplayName; }
								v.CurrentBlip.IsFriendly = false;
								if (vehicleList.SequenceEqual(aircraftArr)) { v.CurrentBlip.Rotation = (int)v.Heading; }
								v.CurrentBlip.IsShortRange = false;
								CallNative(unchecked((Hash)(-8058713297788974808L)), v.CurrentBlip, 2);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The first pass rearms tracked police who have landed after riding a SWAT or SANG
		/// helicopter. The second pass runs when a native reports a positive value for argument 2
		/// or 12, and rearms ambient law peds riding helicopters. Money set to 6 marks a ped as
		/// handled, so each ped is rearmed once.
		/// </summary>
		private static void ManageHeliWeps()
		{
			// The loop runs when either the SWAT or the SANG helicopter list is non-empty.
			if (swatHelicopterArr.Count > 0 || sangHelicopterArr.Count > 0)
			{
				// One NOOSE handgun index is drawn per pass and shared by every SWAT crew member
				// armed in it; SANG crews draw theirs from SANGInfantryClass.HandgunModels.
				int randomNumResult = UtilClass.GenerateInclusiveRandom(0, NooseClass.HandgunModels.Length - 1);

				foreach (Ped p in policeArr.ToArray())
				{
					bool temporarySpawn = false;
					// Persistence at entry is recorded so it can be put back after the loadout is
					// applied.
					if (!p.IsPersistent) { temporarySpawn = true; }

					if (p.Money != 6)
					{
						// Only peds back on the ground; LastVehicle picks which helicopter list,
						// and thus which loadout, applies.
						if (!p.IsInHeli && !p.IsInAir)
						{
							if (swatHelicopterArr.Contains(p.LastVehicle))
							{
								p.Money = 6;
								p.CanSwitchWeapons = true;
								// 200 rounds for SWAT crews; SANG crews get 300 below.
								p.Weapons.Give(NooseClass.HandgunModels[randomNumResult], 200, true, true);
								UtilClass.AdaptWeaponAttachments(p, 66, unchecked((WeaponComponent)(-1023114086)), (WeaponComponent)(899381934));
								p.Weapons.Give((WeaponHash)(1737195953), 1, false, true);

								if (MiscClass.isNight) { p.Weapons.Give(unchecked((WeaponHash)(-1951375401)), 1, false, true); }

								p.Weapons.Select(p.Weapons.BestWeapon.Hash, true);

								// Both branches end the same way: a native gets 2, the blip goes
								// long range with value 2, and persistence returns to the state
								// recorded at entry.
								CallNative((Hash)4350590797670664571L, p, 2);
								p.CurrentBlip.IsShortRange = false;
								CallNative(unchecked((Hash)(-8058713297788974808L)), p.CurrentBlip, 2);

								if (temporarySpawn)
								{
									if (p.IsPersistent) { p.MarkAsNoLongerNeeded(); }
								}
								else
								{
									if (!p.IsPersistent) { p.IsPersistent = true; }
								}
							}
							else if (sangHelicopterArr.Contains(p.LastVehicle))
							{
								p.Money = 6;
								p.CanSwitchWeapons = true;
								p.Weapons.Give(SANGInfantryClass.HandgunModels[UtilClass.GenerateInclusiveRandom(0, SANGInfantryClass.HandgunModels.Length - 1)], 300, true, true);
								UtilClass.AdaptWeaponAttachments(p, 66, unchecked((WeaponComponent)(-1023114086)), (WeaponComponent)(899381934));
								p.Weapons.Give(unchecked((WeaponHash)(-1716189206)), 1, false, true);

								if (MiscClass.isNight) { p.Weapons.Give(unchecked((WeaponHash)(-1951375401)), 1, false, true); }

								p.Weapons.Select(p.Weapons.BestWeapon.Hash, true);

								CallNative((Hash)4350590797670664571L, p, 2);
								p.CurrentBlip.IsShortRange = false;
								CallNative(unchecked((Hash)(-8058713297788974808L)), p.CurrentBlip, 2);

								if (temporarySpawn)
								{
									if (p.IsPersistent) { p.MarkAsNoLongerNeeded(); }
								}
								else
								{
									if (!p.IsPersistent) { p.IsPersistent = true; }
								}
							}
						}
					}
				}
			}

			if (CallNative<int>(unchecked((Hash)(-1492366937659533545L)), 2) > 0 || CallNative<int>(unchecked((Hash)(-1492366937659533545L)), 12) > 0)
			{
				// Scans every ped in the world, not only tracked ones.
				Ped[] peds = World.GetAllPeds();

				if (peds.Length > 0)
				{
					foreach (Ped p in peds.ToArray())
					{
						if (p != null && p.Exists() && p.IsAlive)
						{
							if (p.CurrentVehicle != null && p.CurrentVehicle.Exists())
							{
								// Tracked police are skipped here; the first pass handles them.
								if (!policeArr.Contains(p))
								{
									int pedType = CallNative<int>(unchecked((Hash)(-70476366192974276L)), p);
									// Only ped types 6, 27 or 29 that sit in a helicopter and are
									// not yet marked get the outside loadout.
									if (pedType == 6 || pedType == 27 || pedType == 29)
									{
										if (p.Money != 6)
										{
											if (p.IsInHeli)
											{
												p.Money = 6;
												// The current loadout is cleared before one of
												// outside_weapon_models is given with 750 rounds.
												p.Weapons.RemoveAll();

												int randomNumResult2 = UtilClass.GenerateInclusiveRandom(0, NooseClass.outside_weapon_models.Length - 1);

												int randomNumResult3 = UtilClass.GenerateInclusiveRandom(1, 3);

												p.Weapons.Give(NooseClass.outside_weapon_models[randomNumResult2], 750, true, true);
												p.Weapons.Current.SetComponent((WeaponComponent)(202788691), true);
												p.Weapons.Current.SetComponent(unchecked((WeaponComponent)(-1596416958)), true);

												// Hash -2084633992 takes one component set, any
												// other weapon the second. In both, a roll of 3
												// passes a component through a native and adds the
												// follow-up component only if the checked one is
												// active; rolls 1 and 2 add it directly.
												if ((int)p.Weapons.Current.Hash == -2084633992)
												{
													if (randomNumResult3 == 3)
													{
														CallNative(unchecked((Hash)(-2781301409428894791L)), p, (uint)(int)p.Weapons.Current.Hash, 3127044405u);
														if (p.Weapons.Current.IsComponentActive(unchecked((WeaponComponent)(-1614924820))))
														{
															p.Weapons.Current.SetComponent(unchecked((WeaponComponent)(-1861183855)), true);
														}
													}
													else
													{
														p.Weapons.Current.SetComponent(unchecked((WeaponComponent)(-1861183855)), true);
													}

													UtilClass.AdaptWeaponAttachments(p, 66, unchecked((WeaponComponent)(-2089531990)), (WeaponComponent)(2076495324));
												}
												else
												{
													if (randomNumResult3 == 3)
													{
														CallNative(unchecked((Hash)(-2781301409428894791L)), p, (uint)(int)p.Weapons.Current.Hash, 1801039530);
														if (p.Weapons.Current.IsComponentActive(unchecked((WeaponComponent)(-959978111))))
														{
															p.Weapons.Current.SetComponent((WeaponComponent)(2089537806), true);
														}
													}
													else
													{
														p.Weapons.Current.SetComponent((WeaponComponent)(2089537806), true);
													}

													UtilClass.AdaptWeaponAttachments(p, 66, unchecked((WeaponComponent)(-1489156508)), (WeaponComponent)(2076495324));
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Above dispatch stage 4, when a native reports a positive count for argument 8, an empty,
		/// stopped, untracked roadblock vehicle with a roadblock prop within 12.8 m is replaced.
		/// The new vehicle is tracked, and each matching ped within 12.8 m becomes a tracked
		/// sniper. Stage 5 uses federal vehicles and SWAT-model snipers; any higher stage uses SANG
		/// vehicles and soldier models.
		/// </summary>
		private static void ReplaceAmbientRoadBlocks()
		{
			if (DispatchStageUtil.dispatchStage > 4)
			{
				if (CallNative<int>(unchecked((Hash)(-1492366937659533545L)), 8) > 0)
				{
					Vehicle[] vehicles = World.GetAllVehicles();

					if (vehicles.Length > 0)
					{
						foreach (Vehicle v in vehicles.ToArray())
						{
							if (v != null && v.Exists())
							{
								if (roadblock_vehicle_hashes.Contains((VehicleHash)v.Model))
								{
									bool hasRoadBlockProp = false;
									// One matching prop within 12.8 m is enough.
									Prop[] nearbyProps = World.GetNearbyProps(v.Position, 12.8f);

									foreach (Prop p in nearbyProps.ToArray())
									{
										if (roadblock_related_props.Contains(p.Model))
										{
											hasRoadBlockProp = true;
											break;
										}
									}
									// Lock status must be 0 or 1, and the vehicle must not already
									// be in vehicleArr.
									if (!ArrayContainsVehicle(v, vehicleArr) && hasRoadBlockProp && v.IsDriveable && v.Occupants.Length == 0 && v.IsStopped && (v.LockStatus == (VehicleLockStatus)(0) || v.LockStatus == (VehicleLockStatus)(1)))
									{
										// Heading and position are copied before Delete so the
										// replacement spawns in the same place.
										float vehHeading = v.Heading;
										Vector3 vehPosition = v.Position;

										v.Delete();

										// Peds are gathered around the old position after the
										// vehicle is gone.
										Ped[] peds = World.GetNearbyPeds(vehPosition, 12.8f);

										switch (DispatchStageUtil.dispatchStage)
										{
											case 5:

												int randomNum4 = UtilClass.GenerateInclusiveRandom(0, NooseClass.federalLandVehicleModels.Length - 1);

												string nooseLandVehicle = NooseClass.federalLandVehicleModels[randomNum4];

												Vehicle nooseVehicle = World.CreateVehicle(UtilClass.RequestModel(nooseLandVehicle), vehPosition, vehHeading);

												nooseVehicle.Repair();
												nooseVehicle.Wash();
												nooseVehicle.InstallModKit();
												// Both cases build the vehicle the same way: mod
												// kit, four mods at fixed levels, tires that cannot
												// burst, one toggle mod, and siren and lights on.
												nooseVehicle.SetMod((VehicleMod)(16), 4, true);
												nooseVehicle.SetMod((VehicleMod)(12), 2, true);
												nooseVehicle.SetMod((VehicleMod)(11), 3, true);
												nooseVehicle.SetMod((VehicleMod)(13), 2, true);
												nooseVehicle.CanTiresBurst = false;
												nooseVehicle.ToggleMod((VehicleToggleMod)(18), true);

												if (nooseVehicle.HasSiren) { nooseVehicle.SirenActive = true; }
												if (!nooseVehicle.LightsOn) { nooseVehicle.LightsOn = true; }

												if (peds.Length > 0)
												{
													foreach (Ped pedInSquare in peds.ToArray())
													{
														int pedInGroup = CallNative<int>(unchecked((Hash)(-2402349262258129931L)), pedInSquare);
														int pedRelGroup = CallNative<int>(unchecked((Hash)(-70476366192974276L)), pedInSquare);

														// A ped is swapped only if untracked, with a native
														// group value of at most 1, and of type 6, 27 or 29.
														if (policeArr.Contains(pedInSquare) == false && pedInGroup <= 1 && (pedRelGroup == 6 || pedRelGroup == 27 || pedRelGroup == 29))
														{
															// Combat value, heading, position and group value
															// are read before Delete and handed to the new
															// sniper.
															int combatType1 = CallNative<int>(unchecked((Hash)(-443050465881608288L)), pedInSquare);
															float pedHeading1 = pedInSquare.Heading;
															Vector3 pedPosition1 = pedInSquare.Position;

															pedInSquare.Delete();

															string choseFedPedModel = "S_M_Y_Swat_01";

															Ped nooseSniper = World.CreatePed(UtilClass.RequestModel(choseFedPedModel), pedPosition1, pedHeading1);
															// Persistence is dropped right after creation;
															// CheckPolice makes snipers persistent again while
															// the player is not wanted.
															if (nooseSniper.IsPersistent) { nooseSniper.MarkAsNoLongerNeeded(); }

															int randomGunNum = UtilClass.GenerateInclusiveRandom(1, 3);

															int randomSightNum = UtilClass.GenerateInclusiveRandom(1, 2);

															// Rolls of 2 or 3 give weapon 205991906 with 200
															// rounds; a roll of 1 gives -952879014 with 500
															// rounds and extra components.
															if (randomGunNum > 1)
															{
																nooseSniper.Weapons.Give((WeaponHash)(205991906), 200, true, true);
															}
															else
															{
																nooseSniper.Weapons.Give(unchecked((WeaponHash)(-952879014)), 500, true, true);

																nooseSniper.Weapons.Current.SetComponent(unchecked((WeaponComponent)(-855823675)), true);
																nooseSniper.Weapons.Current.SetComponent((WeaponComponent)(202788691), true);

																UtilClass.AdaptWeaponAttachments(nooseSniper, 66, unchecked((WeaponComponent)(-2089531990)), (WeaponComponent)(2076495324));
															}

															nooseSniper.MaxHealth = 200;
															nooseSniper.Health = 200;
															nooseSniper.Accuracy = 80;
															nooseSniper.Armor = 30;

															CallNative(unchecked((Hash)(-7838678542154536097L)), nooseSniper, 0, 0, 0, true);

															int randomLevel4 = UtilClass.GenerateInclusiveRandom(0, 2);

															CallNative((Hash)2750315038012726912L, nooseSniper, 0, 0, randomLevel4, 0);
															CallNative((Hash)2750315038012726912L, nooseSniper, 10, 0, 1, 0);

															BlipColor blipColor = (BlipColor)(53);
															string blipName = "FIB Sniper";

															nooseSniper.FiringPattern = unchecked((FiringPattern)(-1857128337));
															nooseSniper.ShootRate = 150;
															CallNative((Hash)3722497735840494396L, nooseSniper, 75f);
															CallNative(unchecked((Hash)(-1078638264303366651L)), nooseSniper, 75f);
															CallNative((Hash)5592521861259579479L, nooseSniper, pedInGroup);
															CallNative(unchecked((Hash)(-4079649877180351064L)), nooseSniper, 2);
															CallNative((Hash)4350590797670664571L, nooseSniper, combatType1);
															CallNative(unchecked((Hash)(-5330957301641719570L)), nooseSniper, Main.noose_hash_key);
															nooseSniper.DiesInstantlyInWater = false;

															nooseSniper.AddBlip();
															nooseSniper.CurrentBlip.Scale = 0.5f;
															nooseSniper.CurrentBlip.IsFriendly = false;
															nooseSniper.CurrentBlip.Sprite = (BlipSprite)(432);
															nooseSniper.CurrentBlip.Color = blipColor;
															nooseSniper.CurrentBlip.Name = blipName;

															// Each sniper increments amountSpawned and joins
															// policeArr and sniperArr, so CheckPolice and the
															// blip checkers pick it up next pass.
															UnitCreationClass.amountSpawned = UnitCreationClass.amountSpawned + 1;

															nooseSniper.RelationshipGroup = Main.cop_hash_key;
															policeArr.Add(nooseSniper);
															sniperArr.Add(nooseSniper);
														}
													}
												}

												// Registered with the current time, so CheckVehicles
												// will not despawn it for five seconds.
												vehicleArr.Add((nooseVehicle, Game.GameTime));

												break;

											default:

												int randomNum2 = UtilClass.GenerateInclusiveRandom(0, SANGInfantryClass.default_vehicles.Length - 1);

												string sangLandVehicle = SANGInfantryClass.default_vehicles[randomNum2];

												Vehicle sangVehicle = World.CreateVehicle(UtilClass.RequestModel(sangLandVehicle), vehPosition, vehHeading);

												sangVehicle.Repair();
												sangVehicle.Wash();
												sangVehicle.InstallModKit();
												sangVehicle.SetMod((VehicleMod)(16), 4, true);
												sangVehicle.SetMod((VehicleMod)(12), 2, true);
												sangVehicle.SetMod((VehicleMod)(11), 3, true);
												sangVehicle.SetMod((VehicleMod)(13), 2, true);
												sangVehicle.CanTiresBurst = false;
												sangVehicle.ToggleMod((VehicleToggleMod)(18), true);

												if (sangVehicle.HasSiren) { sangVehicle.SirenActive = true; }
												if (!sangVehicle.LightsOn) { sangVehicle.LightsOn = true; }

												if (peds.Length > 0)
												{
													foreach (Ped pedInSquare2 in peds.ToArray())
													{
														int pedInGroup = CallNative<int>(unchecked((Hash)(-2402349262258129931L)), pedInSquare2);
														int pedRelGroup = CallNative<int>(unchecked((Hash)(-70476366192974276L)), pedInSquare2);

														if (policeArr.Contains(pedInSquare2) == false && pedInGroup <= 1 && (pedRelGroup == 6 || pedRelGroup == 27 || pedRelGroup == 29))
														{
															int combatType1 = CallNative<int>(unchecked((Hash)(-443050465881608288L)), pedInSquare2);
															float pedHeading1 = pedInSquare2.Heading;
															Vector3 pedPosition1 = pedInSquare2.Position;

															pedInSquare2.Delete();

															int randomNum3 = UtilClass.GenerateInclusiveRandom(0, SANGInfantryClass.soldierModels.Length - 1);

															string choseSoldierModel = SANGInfantryClass.soldierModels[randomNum3];

															Ped sangSniper = World.CreatePed(UtilClass.RequestModel(choseSoldierModel), pedPosition1, pedHeading1);
															if (sangSniper.IsPersistent) { sangSniper.MarkAsNoLongerNeeded(); }

															int randomGunNum = UtilClass.GenerateInclusiveRandom(1, 3);

															int randomSightNum = UtilClass.GenerateInclusiveRandom(1, 2);

															// Same two-in-three weapon split as stage 5, with a
															// 50/50 sight choice for each weapon.
															if (randomGunNum > 1)
															{
																sangSniper.Weapons.Give((WeaponHash)(177293209), 200, true, true);

																if (randomSightNum == 1) { sangSniper.Weapons.Current.SetComponent((WeaponComponent)(1005144310), true); }
																else { sangSniper.Weapons.Current.SetComponent(unchecked((WeaponComponent)(-130689324)), true); }

																UtilClass.AdaptWeaponAttachments(sangSniper, 66, unchecked((WeaponComponent)(-1404903567)), (WeaponComponent)(1));
															}
															else
															{
																sangSniper.Weapons.Give((WeaponHash)(1785463520), 500, true, true);

																if (randomSightNum == 1) { sangSniper.Weapons.Current.SetComponent(unchecked((WeaponComponent)(-515203373)), true); }
																else { sangSniper.Weapons.Current.SetComponent(unchecked((WeaponComponent)(-193998727)), true); }

																UtilClass.AdaptWeaponAttachments(sangSniper, 66, unchecked((WeaponComponent)(-2089531990)), (WeaponComponent)(2076495324));
															}

															sangSniper.MaxHealth = 200;
															sangSniper.Health = 200;
															sangSniper.Accuracy = 90;
															sangSniper.Armor = 50;

															BlipColor blipColor = (BlipColor)(1);
															string blipName = "Military Sniper";

															sangSniper.FiringPattern = unchecked((FiringPattern)(-1857128337));
															sangSniper.ShootRate = 150;
															CallNative((Hash)3722497735840494396L, sangSniper, 75f);
															CallNative(unchecked((Hash)(-1078638264303366651L)), sangSniper, 75f);
															CallNative((Hash)5592521861259579479L, sangSniper, pedInGroup);
															CallNative(unchecked((Hash)(-4079649877180351064L)), sangSniper, 2);
															CallNative((Hash)4350590797670664571L, sangSniper, combatType1);
															CallNative(unchecked((Hash)(-5330957301641719570L)), sangSniper, Main.noose_hash_key);
															sangSniper.DiesInstantlyInWater = false;

															sangSniper.AddBlip();
															sangSniper.CurrentBlip.Scale = 0.5f;
															sangSniper.CurrentBlip.IsFriendly = false;
															sangSniper.CurrentBlip.Sprite = (BlipSprite)(432);
															sangSniper.CurrentBlip.Color = blipColor;
															sangSniper.CurrentBlip.Name = blipName;

															UnitCreationClass.amountSpawned = UnitCreationClass.amountSpawned + 1;

															sangSniper.RelationshipGroup = Main.cop_hash_key;
															policeArr.Add(sangSniper);
															sniperArr.Add(sangSniper);
														}
													}
												}

												vehicleArr.Add((sangVehicle, Game.GameTime));

												break;
										}

										// One notification per replaced roadblock vehicle.
										UI.Notify("~b~Replaced a police roadblock!");
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// At zero wanted level it passes 0.0 to two natives; at any other level it does nothing.
		/// </summary>
		private static void IncreaseAmbientPopulation()
		{
			if (Game.Player.WantedLevel == 0)
			{
				CallNative(unchecked((Hash)(-7646032285877768974L)), 0.0f);
				CallNative((Hash)2619521048766764343L, 0.0f);
			}
		}

		/// <summary>
		/// Deletes every existing tracked ped but only releases persistence on tracked vehicles,
		/// leaving them in the world. No list is emptied here: the next CheckPolice pass
		/// unregisters the deleted peds, while the vehicles stay in vehicleArr.
		/// </summary>
		private static void ClearLawEnforcement()
		{
			if (policeArr.Count > 0)
			{
				foreach (Ped p in policeArr.ToArray())
				{
					if (p != null && p.Exists())
					{
						p.Delete();
					}
				}
			}

			if (vehicleArr.Count > 0)
			{
				foreach ((Vehicle v, int time) in vehicleArr.ToArray())
				{
					if (v != null && v.Exists())
					{
						if (v.IsPersistent) { v.MarkAsNoLongerNeeded(); }
					}
				}
			}
		}

		/// <summary>
		/// Acts only on a fleeing ped: in a vehicle, the vehicle is deleted; on foot, the ped
		/// itself.
		/// </summary>
		private static void FleeCheck(Ped ped)
		{
			if (ped.IsFleeing)
			{
				if (ped.CurrentVehicle != null && ped.CurrentVehicle.Exists())
				{
					foreach (Ped p in ped.CurrentVehicle.Occupants.ToArray())
					{
						p.CurrentVehicle.Delete();
					}

					ped.CurrentVehicle.Delete();
				}
				else
				{
					ped.Delete();
				}
			}
		}

		/// <summary>
		/// Hides and removes the ped's blip, then drops the ped from each subtype list it checks
		/// and from policeArr. List.Remove takes only the first match, so a ped added twice keeps
		/// one entry.
		/// </summary>
		private static void RemovePedFromLists(Ped p)
		{
			if (p.CurrentBlip != null && p.CurrentBlip.Exists())
			{
				p.CurrentBlip.Alpha = 0;
				p.CurrentBlip.Remove();
			}

			if (k9Cops.Contains(p)) { k9Cops.Remove(p); }
			if (k9Dogs.Contains(p)) { k9Dogs.Remove(p); }
			if (sniperArr.Contains(p)) { sniperArr.Remove(p); }
			if (nooseArr.Contains(p)) { nooseArr.Remove(p); }
			if (FBIArr.Contains(p)) { FBIArr.Remove(p); }
			if (ciaArr.Contains(p)) { ciaArr.Remove(p); }
			if (merryweatherArr.Contains(p)) { merryweatherArr.Remove(p); }
			if (basicInfantryArr.Contains(p)) { basicInfantryArr.Remove(p); }
			if (juggernautArr.Contains(p)) { juggernautArr.Remove(p); }

			policeArr.Remove(p);
		}

		/// <summary>
		/// Blip cleanup and removal from the four kind lists; in vehicleArr only the first tuple
		/// holding this vehicle is removed.
		/// </summary>
		private static void RemoveVehicleFromLists(Vehicle v)
		{
			if (v.CurrentBlip != null && v.CurrentBlip.Exists())
			{
				v.CurrentBlip.Alpha = 0;
				v.CurrentBlip.Remove();
			};

			if (swatHelicopterArr.Contains(v)) { swatHelicopterArr.Remove(v); }
			if (sangHelicopterArr.Contains(v)) { sangHelicopterArr.Remove(v); }
			if (armoredVehicleArr.Contains(v)) { armoredVehicleArr.Remove(v); }
			if (aircraftArr.Contains(v)) { aircraftArr.Remove(v); }

			var findIndex = vehicleArr.FindIndex(x => x.Item1 == v);

			if (findIndex != -1)
			{
				vehicleArr.RemoveAt(findIndex);
			}
		}

		/// <summary>
		/// Passes true to a native for the ped, then reapplies SWAT combat behaviour through
		/// UtilClass.SetPedCombatBehaviors.
		/// </summary>
		private static void ReapplySettings(Ped p)
		{
			CallNative(unchecked((Hash)(-4970914549772615683L)), p, true);
			UtilClass.SetPedCombatBehaviors(p, CombatInfoType.Swat, LoadoutType.Any, true, true);
		}
	}
}

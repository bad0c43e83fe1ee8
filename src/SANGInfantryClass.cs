/*
 * Spawns squads of soldiers in vehicles near MiscClass.lastknownLocation and equips them, driven
 * by model and weapon lists read from INI settings. Once the game is not loading and
 * Main.loadedNotification is set, OnTick fills the static model arrays a single time and derives
 * SeatsAverage from the vehicle lists. CreateUnit depends on those arrays. It picks a coast or
 * land vehicle and fills every seat with one soldier model. Only when all seats are filled does it
 * give each soldier a rolled loadout, a shared group and combat settings, then register the peds
 * and the vehicle in UpdateStatusClass lists. Static counters compare expected and actual spawns,
 * and a missed spawn sets SpawnChance to 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

namespace Police_Snipers_
{
    /// <summary>
    /// As a Script subclass, the framework drives OnTick and the key handlers; the model arrays and
    /// counters it uses are static and shared by every instance.
    /// </summary>
    public class SANGInfantryClass : Script
    {
        /// <summary>
        /// Set true on the first tick that runs while the game is not loading, and never reset in
        /// this class.
        /// </summary>
        public static bool loadedClass = false;
        public static int MaxTeams;
        /// <summary>
        /// Set to 100 by CreateUnit whenever the spawn count falls behind the expected count;
        /// nothing in this class lowers it again.
        /// </summary>
        public static int SpawnChance;
        /// <summary>
        /// Per-instance guard, so the INI arrays and SeatsAverage are built only once, on the first
        /// qualifying tick.
        /// </summary>
        private bool updatedIniVariables = false;

        /// <summary>
        /// Combat behavior flags kept in a shared static list that other code can read or change.
        /// </summary>
        public static List<CombatBehaviorFlag> CombatBehaviorFlags = new List<CombatBehaviorFlag>
        {
            CombatBehaviorFlag.DisableBulletReactions,
            CombatBehaviorFlag.DisablePinnedDown,
            CombatBehaviorFlag.UseProximityAccuracy,
            CombatBehaviorFlag.CanChaseTargetOnFoot,
            CombatBehaviorFlag.DisableReactToBuddyShot,
            CombatBehaviorFlag.SwitchToAdvanceIfCantFindCover,
            CombatBehaviorFlag.WillDragInjuredPedsToSafety,
            CombatBehaviorFlag.CanInvestigate,
            CombatBehaviorFlag.CanBust,
            CombatBehaviorFlag.CanThrowSmokeGrenade, 
            CombatBehaviorFlag.CanCharge, 
            CombatBehaviorFlag.Aggressive, 
            CombatBehaviorFlag.CanUseCover, 
            CombatBehaviorFlag.CanUseVehicles, 
            CombatBehaviorFlag.CanDoDrivebys, 
            CombatBehaviorFlag.CanLeaveVehicle, 
            CombatBehaviorFlag.UseProximityFiringRate, 
            CombatBehaviorFlag.CanTauntInVehicle, 
            CombatBehaviorFlag.CanUsePeekingVariations, 
            CombatBehaviorFlag.CanCommandeerVehicles, 
            CombatBehaviorFlag.CanFlank, 
            CombatBehaviorFlag.MaintainMinDistanceToTarget, 
            CombatBehaviorFlag.CanUseFrustratedAdvance, 
            CombatBehaviorFlag.CanUseDynamicStrafeDecisions, 
            CombatBehaviorFlag.HasRadio
        };

        /// <summary>
        /// Each tuple pairs a combat float attribute with its value, for example BlindFireChance
        /// with 0.75.
        /// </summary>
        public static List<(CombatBehaviorFloat, float)> CombatFloats = new List<(CombatBehaviorFloat, float)>
        {
            (CombatBehaviorFloat.BlindFireChance, 0.75f),
            (CombatBehaviorFloat.BurstDurationInCover, 2f),
            (CombatBehaviorFloat.TimeBetweenBurstsInCover, 1.2f),
            (CombatBehaviorFloat.TimeBetweenPeeks, 10f),
            (CombatBehaviorFloat.StrafeWhenMovingChance, 1f),
            (CombatBehaviorFloat.WalkWhenStrafingChance, 0f),
            (CombatBehaviorFloat.AttackWindowDistanceForCover, 120f),
            (CombatBehaviorFloat.TimeToInvalidateInjuredTarget, 9f)
        };

        /// <summary>
        /// True until the first fully crewed squad spawns; that spawn shows the authorization
        /// notice and records BeginningSeverity.
        /// </summary>
        public static bool firstSANGInfantry = true;
        /// <summary>
        /// Counts squads that spawned fully crewed; kept as a float but only ever incremented by
        /// one here, and compared with ExpectedSpawnTotal after rounding up.
        /// </summary>
        public static float SpawnTotal = 0.0f;
        /// <summary>
        /// Raised by one per CreateUnit call, but only while HasMissedSpawns is false, so after a
        /// miss it holds still until SpawnTotal catches up.
        /// </summary>
        public static int ExpectedSpawnTotal = 0;
        public static bool HasMissedSpawns = false;
        /// <summary>
        /// Sum of the native results for every vehicle model entry across the land, coast and light
        /// armored lists, divided by the number of those entries.
        /// </summary>
        public static float SeatsAverage;

        #region getting models and weapons (allows for other modders to contribute)

        /// <summary>
        /// Filled once from INI strings by OnTick and null until then, so CreateUnit must not run
        /// before that load.
        /// </summary>
        public static string[] soldierModels;
        public static string[] default_vehicles;
        private static string[] light_armored_vehicles;
        private static string[] coast_vehicles;

        private static string[] outside_weapon_models;
        private static string[] shotgun_models;
        public static string[] anti_armor_weapon_models;
        public static string[] HandgunModels;

        #endregion

        /// <summary>
        /// Base stage for stat scaling: each dispatch stage above it adds 5 accuracy and 25 armor
        /// to every soldier, and each stage below it subtracts the same.
        /// </summary>
        public static int AuthorizeStage = 6;
        public static int DeauthorizeStage = -1;
        /// <summary>
        /// Holds 999 until the first successful squad overwrites it with Main.wantedSeverity.
        /// </summary>
        public static int BeginningSeverity = 999;
        public SANGInfantryClass()
        {
            // Registers the handlers with the script's tick and key events.
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        public void OnTick(object sender, EventArgs e)
        {
            // Nothing runs while the game is loading.
            if (!Game.IsLoading)
            {
                if (!loadedClass)
                {
                    loadedClass = true;
                }

                // Waits for Main.loadedNotification, then loads the lists a single time.
                if (Main.loadedNotification && updatedIniVariables == false)
                {
                    soldierModels = UtilClass.FormatIniInput(UtilClass.regularSangInfantryPedModels);
                    default_vehicles = UtilClass.FormatIniInput(UtilClass.regularSangInfantryLandVehicleModels);
                    light_armored_vehicles = UtilClass.FormatIniInput(UtilClass.regularSangInfantryLightArmoredVehicleModels);
                    coast_vehicles = UtilClass.FormatIniInput(UtilClass.regularSangInfantryCoastVehicleModels);

                    outside_weapon_models = UtilClass.FormatIniInput(UtilClass.regularSangInfantryOutsideWeaponModels);
                    shotgun_models = UtilClass.FormatIniInput(UtilClass.regularSangInfantryShotgunModels);
                    anti_armor_weapon_models = UtilClass.FormatIniInput(UtilClass.regularSangInfantryAntiArmorWeaponModels);
                    HandgunModels = UtilClass.FormatIniInput(UtilClass.regularSangInfantryHandgunModels);


                    // list_size counts entries, not distinct models, matching the concatenation
                    // below; if all three lists are empty it is zero, and SeatsAverage becomes NaN
                    // from 0/0.
                    float list_size = default_vehicles.Length + coast_vehicles.Length + light_armored_vehicles.Length;
                    string[] seats_out_total = default_vehicles.Concat(coast_vehicles).Concat(light_armored_vehicles).ToArray();
                    float seats_in_total = 0;
                    foreach (string thing in seats_out_total)
                    {
                        // Each model name is hashed and passed to an unnamed native, and the int
                        // it returns is added to the total; two models returning 4 and 2 give an
                        // average of 6 / 2 = 3.
                        uint model = UtilClass.CallNative<uint>(Hash.GET_HASH_KEY, thing);
                        seats_in_total += UtilClass.CallNative<int>((Hash)3087559591220014500, model);
                    }
                    SeatsAverage = seats_in_total / list_size;

                    updatedIniVariables = true;
                }
            }
        }
        public void OnKeyUp(object sender, KeyEventArgs e)
        {

        }
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Y)
            {

            }
        }
        /// <summary>
        /// Attempts one squad spawn. isWaterSpawn picks a coast vehicle on a water node instead of
        /// a land vehicle on a ground node, and both searches use 250 and 350 as their range
        /// arguments.
        /// </summary>
        public void CreateUnit(bool isWaterSpawn)
        {
            // While a miss is outstanding the expected count is frozen, so repeated failed calls
            // do not pile up the deficit.
            if (!HasMissedSpawns)
            {
                ExpectedSpawnTotal++;
            }

            // Stays null when no location is found, which skips straight to the missed-spawn check
            // at the end.
            Vehicle vehicle = null;

            int vehicle_integer;
            string vehicle_string;
            Vector3 spawnPos;
            float spawnHeading;

            if (isWaterSpawn)
            {
                // GenerateInclusiveRandom includes both bounds, so 0..Length-1 covers every index.
                vehicle_integer = UtilClass.GenerateInclusiveRandom(0, coast_vehicles.Length - 1);
                vehicle_string = coast_vehicles[vehicle_integer];

                (spawnPos, spawnHeading) = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation, vehicle_string, 250f, 350f, NodeType.Water);
            }
            else
            {
                // The 1..100 roll is compared with regular_vehicle_chance: with the base 88.06772,
                // rolls 1 to 88 pick a default vehicle and 89 to 100 a light armored one.
                int vehicle_percentage = UtilClass.GenerateInclusiveRandom(1, 100);
                float regular_vehicle_chance = 88.06772f;
                // At dispatch stage 7 the chance drops by one point per 10 that
                // Main.wantedSeverity exceeds five times the stage 7 kill threshold, but not below
                // 60 at this step; an excess of 100 gives 78.06772.
                if (DispatchStageUtil.dispatchStage == 7)
                {
                    //i forgot how i came up with this. it will remain an enigma
                    regular_vehicle_chance = Math.Max(60, 88.06772f - ((Main.wantedSeverity - (UtilClass.stage7KillThreshold * 5)) / 10));
                }
                // These two reductions come after the floor of 60, so at stage 7 with both applied
                // the chance can reach 40.
                if (MiscClass.isInArmoredVehicle)
                {
                    regular_vehicle_chance -= 10;
                }
                if (MiscClass.usingExplosiveWeapondary)
                {
                    regular_vehicle_chance -= 10;
                }
                if (vehicle_percentage <= regular_vehicle_chance)
                {
                    vehicle_integer = UtilClass.GenerateInclusiveRandom(0, default_vehicles.Length - 1);
                    vehicle_string = default_vehicles[vehicle_integer];
                }
                else
                {
                    vehicle_integer = UtilClass.GenerateInclusiveRandom(0, light_armored_vehicles.Length - 1);
                    vehicle_string = light_armored_vehicles[vehicle_integer];
                }
                (spawnPos, spawnHeading) = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation, vehicle_string, 250f, 350f, NodeType.Ground);
            }

            // A zero vector from FindSpawnLocation is taken as no location found.
            if (spawnPos != Vector3.Zero)
            {
                vehicle = World.CreateVehicle(UtilClass.RequestModel(vehicle_string), spawnPos, spawnHeading);
            }
            if (vehicle != null && vehicle.Exists())
            {

                // One soldier model is picked per vehicle, so the whole crew shares it.
                int combatant_integer = UtilClass.GenerateInclusiveRandom(0, soldierModels.Length - 1);
                string ped_string = soldierModels[combatant_integer];

                // Seat indices start at the driver (-1) and end at PassengerSeats - 1, so
                // PassengerSeats + 1 seats are tried; the first failed creation stops the loop.
                for (int seatindex = (int)VehicleSeat.Driver; seatindex < vehicle.PassengerSeats; seatindex++)
                {
                    Ped ped = vehicle.CreatePedOnSeat((VehicleSeat)(seatindex), UtilClass.RequestModel(ped_string));

                    if (ped == null || !ped.Exists())
                    {
                        break;
                    }

                }

                // The squad is kept only when every seat tried above is filled; any shortfall goes
                // to the branch that deletes the vehicle and its crew.
                if (vehicle.Occupants.Length == vehicle.PassengerSeats + 1)
                {
                    // A new group becomes the squad group, and the occupants are added to it
                    // below.
                    PedGroup vehicle_group = new PedGroup();

                    // Drawn once outside the loop, so every soldier in the vehicle gets the same
                    // handgun model.
                    int combatant_handgun_integer = UtilClass.GenerateInclusiveRandom(0, HandgunModels.Length - 1);

                    foreach (Ped ped in vehicle.Occupants)
                    {
                        UtilClass.CallNative(unchecked((Hash)(-4970914549772615683)), new InputArgument[] { ped, true });

                        if (ped.IsPersistent)
                        {
                            // Drops the script's hold on each persistent ped, leaving its lifetime
                            // to the game.
                            ped.MarkAsNoLongerNeeded();
                        }


                        int combatant_anti_armor_integer = UtilClass.GenerateInclusiveRandom(0, anti_armor_weapon_models.Length - 1);

                        // Stays 0 unless MiscClass.isInArmoredVehicle is set, so otherwise the
                        // anti-armor band is empty and the roll only splits between shotgun and
                        // outside weapon.
                        int antiarmorChance = 0;

                        int combatant_shotgun_integer = UtilClass.GenerateInclusiveRandom(0, shotgun_models.Length - 1);

                        int shotgunChance;

                        int combatant_outside_integer = UtilClass.GenerateInclusiveRandom(0, outside_weapon_models.Length - 1);

                        int outsideChance;

                        int combatant_handgun_chance_integer = UtilClass.GenerateInclusiveRandom(1, 2);


                        int random_loadout = UtilClass.GenerateInclusiveRandom(1, 100);

                        // Seat position runs from 0 for the driver up to PassengerSeats for the
                        // last passenger, and the multiplier spreads a 40-point drop across those
                        // seats, so rear seats get fewer shotguns.
                        float default_passenger_multiplier = 40f / vehicle.PassengerSeats;
                        int SeatPosition = (int)ped.SeatIndex + 1;

                        if (MiscClass.isOutside)
                        {
                            if (MiscClass.isInArmoredVehicle)
                            {
                                antiarmorChance = 12;
                            }
                            // Example outside with 3 passenger seats and no armor: the multiplier
                            // is 13.33, the driver's shotgun chance is 45 and the last seat's is
                            // 45 - 40 = 5; with armor the anti-armor 12 also comes off, giving the
                            // driver 33.
                            shotgunChance = 45 - (int)(SeatPosition * default_passenger_multiplier) - antiarmorChance;
                            outsideChance = 100 - shotgunChance - antiarmorChance;
                        }
                        else
                        {
                            if (MiscClass.isInArmoredVehicle)
                            {
                                antiarmorChance = 7;
                            }
                            // Indoors the base is 70, so the same 3-seat vehicle gives the driver
                            // 70 and the last seat 30, or 63 and 23 once the anti-armor 7 is taken
                            // off.
                            shotgunChance = 70 - (int)(SeatPosition * default_passenger_multiplier) - antiarmorChance;
                            outsideChance = 100 - shotgunChance - antiarmorChance;
                        }


                        // The bands follow each other on one roll: values up to antiarmorChance
                        // give anti-armor, the next shotgunChance values give a shotgun, and the
                        // rest give the outside weapon.
                        if (random_loadout <= antiarmorChance)
                        {
                            ped.Weapons.Give(anti_armor_weapon_models[combatant_anti_armor_integer], 20, true, true);
                            // At stage 7 this soldier gets 75 accuracy and 115 to 155 armor, from
                            // the base values plus one stage of scaling.
                            ped.Accuracy = 70 + (5 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                            ped.MaxHealth = 200;
                            ped.Health = 200;
                            ped.Armor = UtilClass.GenerateInclusiveRandom(90, 130) + (25 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                            ped.ShootRate = 150;
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, ped, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, ped, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, ped, 3);
                            UtilClass.CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, ped, 2);
                            UtilClass.SetPedCombatBehaviors(ped, CombatInfoType.Army, LoadoutType.AntiArmor, true, true);
                            ped.FiringPattern = FiringPattern.BurstFire;
                        }
                        else if (random_loadout <= antiarmorChance + shotgunChance)
                        {
                            ped.Weapons.Give(shotgun_models[combatant_shotgun_integer], 500, true, true);
                            // Model names are compared exactly as written in the INI list, so a
                            // differently cased name gets the generic attachments below.
                            if (shotgun_models[combatant_shotgun_integer] == "WEAPON_ASSAULTSHOTGUN")
                            {
                                ped.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);
                                ped.Weapons.Current.SetComponent(WeaponComponent.AssaultShotgunClip02, true);
                                UtilClass.AdaptWeaponAttachments(ped, 66, WeaponComponent.AtArSupp, WeaponComponent.AtArFlsh);
                            }
                            else if (shotgun_models[combatant_shotgun_integer] == "WEAPON_HEAVYSHOTGUN")
                            {
                                ped.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);
                                // Attaches an extra component, given by raw hash, to the current
                                // weapon.
                                UtilClass.CallNative(Hash.GIVE_WEAPON_COMPONENT_TO_PED, ped, (uint)(ped.Weapons.Current.Hash), 2294798931u);

                                // Swaps in the second clip only when the first clip is the one
                                // active.
                                if (ped.Weapons.Current.IsComponentActive(WeaponComponent.HeavyShotgunClip01))
                                {
                                    ped.Weapons.Current.SetComponent(WeaponComponent.HeavyShotgunClip02, true);
                                }
                                UtilClass.AdaptWeaponAttachments(ped, 66, WeaponComponent.AtArSupp02, WeaponComponent.AtArFlsh);
                            }
                            else
                            {
                                UtilClass.AdaptWeaponAttachments(ped, 66, WeaponComponent.AtArFlsh, WeaponComponent.AtArSupp);
                            }
                            ped.Accuracy = 85 + (5 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                            ped.MaxHealth = 200;
                            ped.Health = 200;
                            ped.Armor = UtilClass.GenerateInclusiveRandom(105, 145) + (25 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                            ped.ShootRate = 300;
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, ped, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, ped, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, ped, 0);
                            UtilClass.CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, ped, 2);
                            UtilClass.SetPedCombatBehaviors(ped, CombatInfoType.Army, LoadoutType.Shotgun, true, true);
                            ped.FiringPattern = FiringPattern.FullAuto;
                        }
                        else
                        {
                            ped.Weapons.Give(outside_weapon_models[combatant_outside_integer], 1000, true, true);
                            UtilClass.AdaptWeaponAttachments(ped, 66, WeaponComponent.AtArFlsh, WeaponComponent.AtArSupp);
                            // The outside weapon's group decides the stats: SMGs get 80 to 120
                            // base armor and combat range 1, every other group 70 to 110 and range
                            // 2.
                            if (ped.Weapons.Current.Group == WeaponGroup.SMG)
                            {
                                ped.Accuracy = 65 + (5 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                                ped.MaxHealth = 200;
                                ped.Health = 200;
                                ped.Armor = UtilClass.GenerateInclusiveRandom(80, 120) + (25 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                                ped.ShootRate = 300;
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, ped, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, ped, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, ped, 1);
                                UtilClass.CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, ped, 2);
                                UtilClass.SetPedCombatBehaviors(ped, CombatInfoType.Army, LoadoutType.SMG, true, true);
                                ped.FiringPattern = FiringPattern.BurstFire;
                            }
                            else
                            {
                                ped.Accuracy = 65 + (5 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                                ped.MaxHealth = 200;
                                ped.Health = 200;
                                ped.Armor = UtilClass.GenerateInclusiveRandom(70, 110) + (25 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                                ped.ShootRate = 300;
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, ped, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, ped, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, ped, 2);
                                UtilClass.CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, ped, 2);
                                UtilClass.SetPedCombatBehaviors(ped, CombatInfoType.Army, LoadoutType.Rifle, true, true);
                                ped.FiringPattern = FiringPattern.BurstFire;
                            }

                        }

                        ped.CanSwitchWeapons = true;
                        // The handgun and the knife go to every soldier after the main weapon; the
                        // flashlight is added only at night.
                        ped.Weapons.Give(HandgunModels[combatant_handgun_integer], 300, true, true);
                        UtilClass.AdaptWeaponAttachments(ped, 66, WeaponComponent.AtPiFlsh, WeaponComponent.AtPiSupp);

                        ped.Weapons.Give(WeaponHash.Knife, 1, false, true);

                        if (MiscClass.isNight)
                        {
                            ped.Weapons.Give(WeaponHash.Flashlight, 1, false, true);
                        }

                        // The handgun was given with equip set, so this re-selects whichever
                        // weapon the game rates best as the one held.
                        ped.Weapons.Select(ped.Weapons.BestWeapon.Hash, true);

                        // The group is new, so each occupant is added once; the driver joins as
                        // leader, which is when the line formation is set, and the rest join as
                        // members.
                        if (ped.CurrentPedGroup != vehicle_group)

                        {
                            if (ped.SeatIndex == VehicleSeat.Driver)
                            {
                                vehicle_group.Add(ped, true);
                                vehicle_group.FormationType = FormationType.Line;
                            }
                            else
                            {
                                vehicle_group.Add(ped, false);
                            }
                            ped.NeverLeavesGroup = true;
                        }


                        // Randomizes clothing and props for each soldier and sets hearing and
                        // identification ranges to 85.
                        UtilClass.CallNative(Hash.SET_PED_RANDOM_COMPONENT_VARIATION, ped, 0);
                        UtilClass.CallNative(Hash.SET_PED_RANDOM_PROPS, ped);
                        UtilClass.CallNative(Hash.SET_PED_HEARING_RANGE, ped, 85f);
                        UtilClass.CallNative(Hash.SET_PED_ID_RANGE, ped, 85f);
                        UtilClass.CallNative(unchecked((Hash)(-5650329060376590909)), ped, 1f);
                        UtilClass.CallNative(unchecked((Hash)(-2389811225922588009)), ped, 0.5f);

                        ped.DiesInstantlyInWater = false;

                        // Land and water squads pass different values, 12 and 25, to the same
                        // native; water squads also get a second native call and cannot drown.
                        if (!isWaterSpawn)
                        {
                            UtilClass.CallNative((Hash)7177440587069411037, ped, 12);
                        }
                        else
                        {
                            UtilClass.CallNative((Hash)7177440587069411037, ped, 25);
                            UtilClass.CallNative(unchecked((Hash)(-459540883752823546)), ped, true);
                            ped.DrownsInWater = false;
                        }

                        // The soldier blip is added only when the cop blip setting is off.
                        if (!UtilClass.regularSangUseCopBlip)
                        {
                            ped.AddBlip();
                            ped.CurrentBlip.Scale = 0.7f;
                            ped.CurrentBlip.IsFriendly = false;
                            ped.CurrentBlip.Sprite = (BlipSprite)58;
                            ped.CurrentBlip.Color = BlipColor.Green;
                            ped.CurrentBlip.Name = "Regular Soldier";
                        }
                        // Puts the soldier in Main.cop_hash_key's relationship group and in both
                        // UpdateStatusClass lists.
                        ped.RelationshipGroup = Main.cop_hash_key;

                        UpdateStatusClass.policeArr.Add(ped);
                        UpdateStatusClass.basicInfantryArr.Add(ped);
                    }
                    // Water vehicles skip ground placement.
                    if (!isWaterSpawn)
                    {
                        vehicle.PlaceOnGround();
                    }
                    vehicle.Repair();
                    vehicle.Wash();
                    UtilClass.CallNative((Hash)2681469048992354070, vehicle, true);

                    // Light armored land vehicles get a fixed primary color; coast vehicles never
                    // do, even if a model name also appears in the light armored list.
                    if (!isWaterSpawn && light_armored_vehicles.Contains(vehicle_string))
                    {
                        vehicle.PrimaryColor = (VehicleColor)154;
                    }
                    // The mod kit is installed first so the armor, brake, engine and transmission
                    // mods below can be applied.
                    vehicle.InstallModKit();
                    vehicle.SetMod(VehicleMod.Armor, 4, true);
                    vehicle.SetMod(VehicleMod.Brakes, 2, true);
                    vehicle.SetMod(VehicleMod.Engine, 3, true);
                    vehicle.SetMod(VehicleMod.Transmission, 2, true);
                    vehicle.CanTiresBurst = false;
                    vehicle.ToggleMod(VehicleToggleMod.Turbo, true);
                    vehicle.NumberPlateType = NumberPlateType.BlueOnWhite3;
                    vehicle.WindowTint = VehicleWindowTint.LightSmoke;
                    vehicle.FreezePosition = true;
                    vehicle.EngineRunning = true;
                    vehicle.FreezePosition = false;
                    if (vehicle.HasSiren)
                    {
                        vehicle.SirenActive = true;
                    }
                    if (!vehicle.LightsOn)
                    {
                        vehicle.LightsOn = true;
                    }
                    // Each vehicle is stored with the game time of its spawn.
                    UpdateStatusClass.vehicleArr.Add((vehicle, Game.GameTime));
                    // Counted only for fully crewed squads; failed or partial ones never raise
                    // SpawnTotal.
                    SpawnTotal++;
                    UnitCreationClass.amountSpawned++;

                    if (firstSANGInfantry)
                    {
                        if (UtilClass.notifyRegularSangInfantryAuthorization)
                        {
                            GTA.UI.Notify(UtilClass.regularSangAuthorizeNotification);
                        }
                        // Records the severity at which the first squad arrived.
                        BeginningSeverity = Main.wantedSeverity;
                        firstSANGInfantry = false;
                    }
                    else
                    {
                        if (UtilClass.isDebuggingMode)
                        {
                            GTA.UI.Notify("~g~1 SANG squadron has been successfully deployed. This squadron has " + vehicle.Occupants.Length + " members.");
                        }
                    }
                }
                else
                {
                    // Partial crews end up here; the occupants are deleted from a copy of the
                    // array before the vehicle itself.
                    UtilClass.Log("[ERROR] Unfortunately, a military vehicle unit has not spawned properly with only " + vehicle.Occupants.Length + " soldiers.");

                    if (vehicle.Occupants.Length != 0)
                    {
                        foreach (Ped ped in vehicle.Occupants.ToArray())
                        {
                            ped.Delete();
                        }
                    }
                    vehicle.Delete();
                }

            }
            // Missed-spawn check, which also runs when no vehicle was created: with
            // ExpectedSpawnTotal 3 and SpawnTotal 2 the flag is set and SpawnChance goes to 100.
            // The next call leaves the expected count at 3, and one success brings SpawnTotal to 3
            // and clears the flag.
            if (Math.Ceiling(SpawnTotal) < ExpectedSpawnTotal)
            {

                HasMissedSpawns = true;
                SpawnChance = 100;
            }
            else
            {
                HasMissedSpawns = false;
            }
        }
    }
}

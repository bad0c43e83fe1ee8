/*
 * Spawns a four-person SANG Juggernaut squad in a vehicle on land or water near the last known
 * location, arms and hardens each crew member, and tracks expected spawns against actual ones.
 * OnTick has to run first: once Main.loadedNotification is set, it parses the vehicle, weapon and
 * handgun model lists from UtilClass's INI strings into the static arrays that CreateUnit indexes,
 * so calling CreateUnit earlier would read null arrays. CreateUnit picks a model and spawn point,
 * fills four seats, rolls each occupant's loadout from seat position and the player's situation,
 * tunes the vehicle, and registers the peds and vehicle in UpdateStatusClass lists. The static
 * counters TotalSpawned, ExpectedSpawnTotal and HasMissedSpawns persist between calls, so a failed
 * spawn raises SpawnChance to 100.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Police_Snipers_
{
    /// <summary>
    /// As a Script subclass it is constructed by the script runtime and receives its Tick and key
    /// events; the spawn state lives in static fields, which every instance shares.
    /// </summary>
    public class SANGJuggernautClass : Script
    {
        #region Variables

        /// <summary>
        /// Set true on the first tick after the game has finished loading; public static, so other
        /// classes can read it.
        /// </summary>
        public static bool loadedClass = false;
        /// <summary>
        /// Guards the one-time INI parse in OnTick; it belongs to the instance, unlike the static
        /// arrays it fills.
        /// </summary>
        private bool updatedIniVariables = false;

        #endregion
        #region INI exclusive
        public static int MaxTeams;
        /// <summary>
        /// CreateUnit forces this to 100 whenever spawns fall behind, and nothing in this class
        /// lowers it again.
        /// </summary>
        public static int SpawnChance;
        #endregion

        #region Variables exclusive to this script

        /// <summary>
        /// Combat behavior flags listed for juggernaut peds; this class does not read the list
        /// itself.
        /// </summary>
        public static List<CombatBehaviorFlag> CombatBehaviorFlags = new List<CombatBehaviorFlag>()
        {
            CombatBehaviorFlag.DisableBulletReactions,
            CombatBehaviorFlag.DisablePinnedDown,
            CombatBehaviorFlag.UseProximityAccuracy,
            CombatBehaviorFlag.CanChaseTargetOnFoot,
            CombatBehaviorFlag.DisableReactToBuddyShot,
            CombatBehaviorFlag.CanInvestigate,
            CombatBehaviorFlag.CanBust,
            CombatBehaviorFlag.CanThrowSmokeGrenade,
            CombatBehaviorFlag.CanCharge,
            CombatBehaviorFlag.Aggressive,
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
            CombatBehaviorFlag.SwitchToAdvanceIfCantFindCover,
        };

        /// <summary>
        /// Pairs of a combat float attribute and its value, such as a blind-fire chance of 0 and an
        /// optimal cover distance of 30; like the flag list, it is not read inside this class.
        /// </summary>
        public static List<(CombatBehaviorFloat Float, float Value)> CombatFloats = new List<(CombatBehaviorFloat Float, float Value)>()
        {
            (CombatBehaviorFloat.BlindFireChance, 0f),
            (CombatBehaviorFloat.BurstDurationInCover, 3f),
            (CombatBehaviorFloat.TimeBetweenBurstsInCover, 1f),
            (CombatBehaviorFloat.TimeBetweenPeeks, 6f),
            (CombatBehaviorFloat.StrafeWhenMovingChance, 1f),
            (CombatBehaviorFloat.WalkWhenStrafingChance, 0f),
            (CombatBehaviorFloat.AttackWindowDistanceForCover, 120f),
            (CombatBehaviorFloat.TimeToInvalidateInjuredTarget, 10f),
            (CombatBehaviorFloat.OptimalCoverDistance, 30f),
        };

        /// <summary>
        /// Model-name arrays parsed from INI strings in OnTick; they stay null until then, and
        /// CreateUnit indexes them without a null check.
        /// </summary>
        private static string[] default_vehicles;
        private static string[] coast_vehicles;
        private static string[] outside_weapon_models;
        private static string[] shotgun_models;
        private static string[] HandgunModels;

        /// <summary>
        /// Mean seat count over all land and coast models, computed once in OnTick.
        /// </summary>
        public static float SeatsAverage;
        /// <summary>
        /// True until the first complete squad spawns, so the authorization notification is shown
        /// only once.
        /// </summary>
        public static bool firstJuggernaut = true;

        /// <summary>
        /// Counts only complete squads; it is a float and is compared after Math.Ceiling against
        /// ExpectedSpawnTotal.
        /// </summary>
        public static float TotalSpawned = 0f;
        /// <summary>
        /// Grows by one per CreateUnit call only while no spawn is outstanding, so retries after a
        /// failure do not raise the target.
        /// </summary>
        public static float ExpectedSpawnTotal = 0f;
        public static bool HasMissedSpawns = false;

        /// <summary>
        /// Base stage for anti-armor accuracy: each dispatch stage above 6 adds 5 points.
        /// </summary>
        public static int AuthorizeStage = 6;
        public static int DeauthorizeStage = -1;

        #endregion

        public SANGJuggernautClass()
        {
            // The key handlers are subscribed but empty; all the work happens on Tick and in
            // CreateUnit.
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        public void OnTick(object sender, EventArgs e)
        {
            if (Game.IsLoading)
            {
                return;
            }

            // Marks the class as running on the first tick after loading.
            if (!loadedClass)
            {
                loadedClass = true;
            }

            // The INI lists are read only after Main signals it has loaded, and only once, because
            // of updatedIniVariables.
            if (Main.loadedNotification)
            {
                if (!updatedIniVariables)
                {
                    default_vehicles = UtilClass.FormatIniInput(UtilClass.sangJuggernautLandVehicleModels);
                    coast_vehicles = UtilClass.FormatIniInput(UtilClass.sangJuggernautCoastVehicleModels);
                    outside_weapon_models = UtilClass.FormatIniInput(UtilClass.sangJuggernautOutsideWeaponModels);
                    shotgun_models = UtilClass.FormatIniInput(UtilClass.sangJuggernautShotgunModels);
                    HandgunModels = UtilClass.FormatIniInput(UtilClass.sangJuggernautHandgunModels);

                    // Land and coast models share one average. total_length is a float, so if both
                    // lists are empty the division yields NaN rather than throwing.
                    float total_length = default_vehicles.Length + coast_vehicles.Length;
                    string[] concatenated_vehicle_arr = default_vehicles.Concat(coast_vehicles).ToArray();
                    float seat_avr = 0;

                    foreach (string model in concatenated_vehicle_arr)
                    {
                        // Each model name is hashed with GET_HASH_KEY and its seat count is added
                        // to the sum; for example, two models with 4 and 2 seats give a
                        // SeatsAverage of 3.
                        uint model_hash = UtilClass.CallNative<uint>(Hash.GET_HASH_KEY, model);
                        seat_avr += UtilClass.CallNative<int>(Hash.GET_VEHICLE_MODEL_NUMBER_OF_SEATS, model_hash);
                    }

                    SeatsAverage = seat_avr / total_length;
                    updatedIniVariables = true;
                }
            }
        }
        public void OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        public void OnKeyDown(object sender, KeyEventArgs e)
        {
        }
        /// <summary>
        /// Builds one squad per call: picks a model from the coast or land list, spawns it 250 to
        /// 350 units from MiscClass.lastknownLocation on water or ground nodes, and keeps it only
        /// if four crew are seated.
        /// </summary>
        public void CreateUnit(bool isWaterSpawn)
        {
            // While an earlier spawn is still missing, the expected total is frozen, so this call
            // counts as a retry rather than a new unit.
            if (!HasMissedSpawns)
            {
                ExpectedSpawnTotal += 1;
            }

            Vehicle spawnedVehicle = null;

            Vector3 spawnPosition;
            float spawnHeading;

            int randomVehicleIndex;
            string randomVehicleModel;

            if (isWaterSpawn)
            {
                randomVehicleIndex = UtilClass.GenerateInclusiveRandom(0, coast_vehicles.Length - 1);
                randomVehicleModel = coast_vehicles[randomVehicleIndex];
                (Vector3 spawnPos, float spawnheading) = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation, randomVehicleModel, 250f, 350f, NodeType.Water);
                spawnPosition = spawnPos;
                spawnHeading = spawnheading;
            }
            else
            {
                randomVehicleIndex = UtilClass.GenerateInclusiveRandom(0, default_vehicles.Length - 1);
                randomVehicleModel = default_vehicles[randomVehicleIndex];
                (Vector3 spawnPos, float spawnheading) = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation, randomVehicleModel, 250f, 350f, NodeType.Ground);
                spawnPosition = spawnPos;
                spawnHeading = spawnheading;
            }

            // FindSpawnLocation returning Vector3.Zero means no location was found; spawnedVehicle
            // then stays null and the whole crew block is skipped, although the miss is still
            // counted at the end.
            if (spawnPosition != Vector3.Zero)
            {
                spawnedVehicle = World.CreateVehicle(UtilClass.RequestModel(randomVehicleModel), spawnPosition, spawnHeading);
            }

            if (spawnedVehicle != null && spawnedVehicle.Exists())
            {
                // VehicleSeat.Driver is -1, so the loop fills seats -1 through 2 (driver, front
                // passenger and both rear seats), which is four peds. It stops at the first failed
                // ped and leaves a short crew.
                for (int i = (int)VehicleSeat.Driver; i < 3; i++)
                {
                    Ped spawnedOccupant = spawnedVehicle.CreatePedOnSeat((VehicleSeat)i, UtilClass.RequestModel("MP_M_Freemode_01"));

                    if (spawnedOccupant == null || !spawnedOccupant.Exists())
                    {
                        break;
                    }
                }

                // Only a full four-ped crew is kept; a model with fewer than four seats can never
                // reach this count and always ends in the cleanup branch.
                if (spawnedVehicle.Occupants.Length == 4)
                {
                    // A new group becomes the squad group that the crew members join.
                    PedGroup JuggernautGroup = new PedGroup();
                    // One handgun is chosen per squad from this class's list, so all four crew
                    // carry the same sidearm model.
                    int random_handgun_index = UtilClass.GenerateInclusiveRandom(0, HandgunModels.Length - 1);

                    foreach (Ped JuggernautOccupant in spawnedVehicle.Occupants)
                    {
                        UtilClass.CallNative(Hash.SET_PED_AS_COP, JuggernautOccupant, true);

                        // Random indices for the anti-armor, shotgun and outside weapon lists are
                        // rolled for each occupant, but only the one for the branch taken is used.
                        int random_anti_armor_index = UtilClass.GenerateInclusiveRandom(0, SANGInfantryClass.anti_armor_weapon_models.Length - 1);
                        int vehicle_seat_chance = 0;

                        int item_stackable_index = UtilClass.GenerateInclusiveRandom(0, shotgun_models.Length - 1);


                        int item_stackable_average;

                        int random_variant_type = UtilClass.GenerateInclusiveRandom(0, outside_weapon_models.Length - 1);
                        int random_variant_products;

                        int random_variant_chance = UtilClass.GenerateInclusiveRandom(1, 2);

                        // random_chance, from 1 to 100, is checked against cumulative thresholds:
                        // up to vehicle_seat_chance gives anti-armor, up to item_stackable_average
                        // gives a shotgun, and anything higher gives an outside weapon.
                        int random_chance = UtilClass.GenerateInclusiveRandom(1, 100);

                        // seat_average spreads 40 points over the passenger seats, and
                        // ped_seat_index runs from 0 for the driver to 3 for the right rear, so
                        // later seats get a smaller shotgun threshold.
                        float seat_average = 40f / spawnedVehicle.PassengerSeats;
                        int ped_seat_index = (int)JuggernautOccupant.SeatIndex + 1;

                        if (MiscClass.isOutside)
                        {
                            if (MiscClass.isInArmoredVehicle)
                            {
                                vehicle_seat_chance = 12;
                            }
                            // Outside, with 3 passenger seats, seat_average is about 13.3: the
                            // driver's shotgun threshold is 45 and the right rear's is 45 - 40 =
                            // 5. If the player is in an armored vehicle, 12 more is subtracted and
                            // rolls of 1 to 12 go to anti-armor, so a threshold below 12 leaves
                            // that seat no shotgun chance.
                            item_stackable_average = 45 - (int)(ped_seat_index * seat_average) - vehicle_seat_chance;
                            random_variant_products = 100 - item_stackable_average - vehicle_seat_chance;
                        }
                        else
                        {
                            if (MiscClass.isInArmoredVehicle)
                            {
                                vehicle_seat_chance = 7;
                            }
                            // Indoors the base is 70 and the armored share is 7; with 3 passenger
                            // seats the front passenger's threshold is 70 - 13 = 57.
                            item_stackable_average = 70 - (int)(ped_seat_index * seat_average) - vehicle_seat_chance;
                            random_variant_products = 100 - item_stackable_average - vehicle_seat_chance;
                        }

                        if (random_chance <= vehicle_seat_chance)
                        {
                            JuggernautOccupant.Weapons.Give(SANGInfantryClass.anti_armor_weapon_models[random_anti_armor_index], 20, true, true);

                            // Accuracy scales with how far the dispatch stage is past
                            // AuthorizeStage: stage 6 gives 70 and stage 8 gives 80.
                            JuggernautOccupant.Accuracy = 70 + (5 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                            JuggernautOccupant.MaxHealth = 300;
                            JuggernautOccupant.Health = 300;
                            JuggernautOccupant.Armor = 600;
                            // Anti-armor carriers fire at rate 150 with burst fire, while the
                            // other loadouts use 350 and full auto.
                            JuggernautOccupant.ShootRate = 150;

                            UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, JuggernautOccupant, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, JuggernautOccupant, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, JuggernautOccupant, 2);
                            UtilClass.CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, JuggernautOccupant, 2);

                            UtilClass.SetPedCombatBehaviors(JuggernautOccupant, CombatInfoType.Juggernaut, LoadoutType.AntiArmor, true, true);

                            JuggernautOccupant.FiringPattern = FiringPattern.BurstFire;
                        }
                        else if (random_chance <= item_stackable_average)
                        {
                            JuggernautOccupant.Weapons.Give(shotgun_models[item_stackable_index], 9999, true, true);

                            // An exact, case-sensitive match against the INI entry selects the
                            // assault-shotgun attachment set.
                            if (shotgun_models[item_stackable_index] == "WEAPON_ASSAULTSHOTGUN")
                            {
                                JuggernautOccupant.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);
                                JuggernautOccupant.Weapons.Current.SetComponent(WeaponComponent.AssaultShotgunClip02, true); //overrides /* Extended Mag */
                                UtilClass.AdaptWeaponAttachments(JuggernautOccupant, 66, WeaponComponent.AtArSupp, WeaponComponent.AtArFlsh);
                            }
                            else
                            {
                                JuggernautOccupant.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);

                                // Other shotguns get the grip plus a component given by raw hash
                                // through the native; a further raw-hash component is set only
                                // when the component checked below is already active.
                                UtilClass.CallNative(Hash.GIVE_WEAPON_COMPONENT_TO_PED, JuggernautOccupant, (uint)JuggernautOccupant.Weapons.Current.Hash, 2294798931u);

                                if (JuggernautOccupant.Weapons.Current.IsComponentActive((WeaponComponent)844049759))
                                {
                                    JuggernautOccupant.Weapons.Current.SetComponent(unchecked((WeaponComponent)(-1759709443)), true);
                                }

                                UtilClass.AdaptWeaponAttachments(JuggernautOccupant, 66, WeaponComponent.AtArSupp02, WeaponComponent.AtArFlsh);
                            }

                            // Shotgun carriers get the highest accuracy (90) and armor (750) of
                            // all loadouts, with combat range 0 against 1 for SMGs and 2 for the
                            // rest.
                            JuggernautOccupant.Accuracy = 90;
                            JuggernautOccupant.MaxHealth = 300;
                            JuggernautOccupant.Health = 300;
                            JuggernautOccupant.Armor = 750;
                            JuggernautOccupant.ShootRate = 350;

                            UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, JuggernautOccupant, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, JuggernautOccupant, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, JuggernautOccupant, 0);
                            UtilClass.CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, JuggernautOccupant, 2);

                            UtilClass.SetPedCombatBehaviors(JuggernautOccupant, CombatInfoType.Juggernaut, LoadoutType.Any, true, true);

                            JuggernautOccupant.FiringPattern = FiringPattern.FullAuto;
                        }
                        else
                        {
                            JuggernautOccupant.Weapons.Give(outside_weapon_models[random_variant_type], 9999, true, true);
                            UtilClass.AdaptWeaponAttachments(JuggernautOccupant, 66, WeaponComponent.AtArFlsh, WeaponComponent.AtArSupp);

                            // The outside weapon's group decides the stats: SMGs get 650 armor and
                            // combat range 1, and all other groups get 600 and range 2.
                            if (JuggernautOccupant.Weapons.Current.Group == WeaponGroup.SMG)
                            {
                                JuggernautOccupant.Accuracy = 70;
                                JuggernautOccupant.MaxHealth = 300;
                                JuggernautOccupant.Health = 300;
                                JuggernautOccupant.Armor = 650;
                                JuggernautOccupant.ShootRate = 350;

                                UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, JuggernautOccupant, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, JuggernautOccupant, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, JuggernautOccupant, 1);
                                UtilClass.CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, JuggernautOccupant, 2);

                                UtilClass.SetPedCombatBehaviors(JuggernautOccupant, CombatInfoType.Juggernaut, LoadoutType.Any, true, true);

                                JuggernautOccupant.FiringPattern = FiringPattern.FullAuto;
                            }
                            else
                            {
                                JuggernautOccupant.Accuracy = 70;
                                JuggernautOccupant.MaxHealth = 300;
                                JuggernautOccupant.Health = 300;
                                JuggernautOccupant.Armor = 600;
                                JuggernautOccupant.ShootRate = 350;

                                UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, JuggernautOccupant, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, JuggernautOccupant, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, JuggernautOccupant, 2);
                                UtilClass.CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, JuggernautOccupant, 2);

                                UtilClass.SetPedCombatBehaviors(JuggernautOccupant, CombatInfoType.Juggernaut, LoadoutType.Any, true, true);

                                JuggernautOccupant.FiringPattern = FiringPattern.FullAuto;
                            }
                        }

                        // Every crew member also gets the squad handgun, a knife, and a flashlight
                        // when MiscClass.isNight is set.
                        JuggernautOccupant.CanSwitchWeapons = true;

                        JuggernautOccupant.Weapons.Give(HandgunModels[random_handgun_index], 300, true, true);
                        UtilClass.AdaptWeaponAttachments(JuggernautOccupant, 66, WeaponComponent.AtPiFlsh, WeaponComponent.AtPiSupp);

                        JuggernautOccupant.Weapons.Give(WeaponHash.Knife, 1, false, true);

                        if (MiscClass.isNight)
                        {
                            JuggernautOccupant.Weapons.Give(WeaponHash.Flashlight, 1, false, true);
                        }

                        // Giving the handgun with equip set makes it current, so selecting
                        // BestWeapon afterwards switches back to whichever weapon the game ranks
                        // best.
                        JuggernautOccupant.Weapons.Select(JuggernautOccupant.Weapons.BestWeapon.Hash, true);

                        // Hardening shared by all loadouts: no critical hits, no death on low
                        // health, fire immunity, and a zero minimum ground time after a stun gun
                        // hit.
                        JuggernautOccupant.CanSufferCriticalHits = false;
                        JuggernautOccupant.AlwaysDiesOnLowHealth = false;

                        UtilClass.CallNative((Hash)0x26695EC767728D84, JuggernautOccupant, 1);
                        UtilClass.CallNative((Hash)0x26695EC767728D84, JuggernautOccupant, 4);

                        JuggernautOccupant.IsFireProof = true;
                        UtilClass.CallNative(Hash.SET_PED_MIN_GROUND_TIME_FOR_STUNGUN, JuggernautOccupant, 0);

                        // The group is new for each vehicle, so each occupant joins once; the
                        // driver (SeatIndex -1) is added as leader and sets a line formation, the
                        // others join as members, and none may leave.
                        if (JuggernautOccupant.CurrentPedGroup != JuggernautGroup)
                        {
                            if ((int)JuggernautOccupant.SeatIndex == -1)
                            {
                                JuggernautGroup.Add(JuggernautOccupant, true);
                                JuggernautGroup.FormationType = FormationType.Line;
                            }
                            else
                            {
                                JuggernautGroup.Add(JuggernautOccupant, false);
                            }

                            JuggernautOccupant.NeverLeavesGroup = true;
                        }

                        // Hearing and identification ranges are both set to 90 for every occupant.
                        UtilClass.CallNative(Hash.SET_PED_HEARING_RANGE, JuggernautOccupant, 90f);
                        UtilClass.CallNative(Hash.SET_PED_ID_RANGE, JuggernautOccupant, 90f);
                        UtilClass.CallNative((Hash)0xB195FFA8042FC5C3, JuggernautOccupant, 1f);


                        UtilClass.CallNative((Hash)0xDED5AF5A0EA4B297, JuggernautOccupant, 0.5f);

                        JuggernautOccupant.DiesInstantlyInWater = false;

                        // Land and water spawns pass different values to the same native; water
                        // crews also get scuba gear and cannot drown.
                        if (!isWaterSpawn)
                        {
                            UtilClass.CallNative((Hash)0x639B642FACBE4EDD, JuggernautOccupant, 12);
                        }
                        else
                        {
                            UtilClass.CallNative((Hash)0x639B642FACBE4EDD, JuggernautOccupant, 25);
                            UtilClass.CallNative(Hash.SET_ENABLE_SCUBA, JuggernautOccupant, true);
                            JuggernautOccupant.DrownsInWater = false;
                        }

                        // Gives every crew member the same fixed outfit on the freemode male model
                        // created above: one drawable and texture for each component slot 0 to 11,
                        // then a prop on slot 0.
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 0, 0, 0, 1);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 1, 104, 25, 1);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 2, 0, 0, 1);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 3, 172, 0, 1);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 4, 84, 0, 1);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 5, 0, 0, 1);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 6, 66, 0, 1);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 7, 0, 0, 1);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 8, 97, 0, 1);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 9, 0, 0, 1);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 10, 0, 0, 1);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, JuggernautOccupant, 11, 186, 0, 1);
                        UtilClass.CallNative(Hash.SET_PED_PROP_INDEX, JuggernautOccupant, 0, 39, 0, true);

                        // When sangJuggernautUseCopBlip is false, each ped gets its own enemy blip
                        // named SANG Juggernaut.
                        if (!UtilClass.sangJuggernautUseCopBlip)
                        {
                            JuggernautOccupant.AddBlip();
                            JuggernautOccupant.CurrentBlip.IsFriendly = false;
                            JuggernautOccupant.CurrentBlip.Sprite = BlipSprite.Enemy;
                            JuggernautOccupant.CurrentBlip.Color = (BlipColor)44;
                            JuggernautOccupant.CurrentBlip.Name = "SANG Juggernaut";
                        }

                        // Putting the ped in the cop relationship group and adding it to policeArr
                        // and juggernautArr registers it with UpdateStatusClass.
                        JuggernautOccupant.RelationshipGroup = Main.cop_hash_key;

                        UpdateStatusClass.policeArr.Add(JuggernautOccupant);
                        UpdateStatusClass.juggernautArr.Add(JuggernautOccupant);
                    }

                    // Only land vehicles are placed on the ground; water vehicles keep their spawn
                    // position.
                    if (!isWaterSpawn)
                    {
                        spawnedVehicle.PlaceOnGround();
                    }

                    spawnedVehicle.Repair();
                    spawnedVehicle.Wash();
                    UtilClass.CallNative((Hash)0x25367DE49D64CF16, spawnedVehicle, true);

                    if (!isWaterSpawn)
                    {
                        spawnedVehicle.PrimaryColor = VehicleColor.MatteDesertTan;
                    }
                    // InstallModKit has to come before the SetMod calls, because mod indices are
                    // not applied to a vehicle without a mod kit.
                    spawnedVehicle.InstallModKit();
                    spawnedVehicle.SetMod(VehicleMod.Armor, 4, true);
                    spawnedVehicle.SetMod(VehicleMod.Brakes, 2, true);
                    spawnedVehicle.SetMod(VehicleMod.Engine, 3, true);
                    spawnedVehicle.SetMod(VehicleMod.Transmission, 2, true);
                    spawnedVehicle.CanTiresBurst = false;
                    spawnedVehicle.ToggleMod(VehicleToggleMod.Turbo, true);
                    // The patriot3 model gets its own body mods, and a 0-or-1 roll chooses between
                    // two ornament indices.
                    if (randomVehicleModel == "patriot3")
                    {
                        var camo_variant = UtilClass.GenerateInclusiveRandom(0, 1);

                        spawnedVehicle.SecondaryColor = VehicleColor.MatteDesertTan;
                        spawnedVehicle.SetMod(VehicleMod.Livery, 0, true);
                        spawnedVehicle.SetMod(VehicleMod.FrontBumper, 4, true);
                        spawnedVehicle.SetMod(VehicleMod.Hood, 1, true);
                        spawnedVehicle.SetMod(VehicleMod.Fender, 2, true);

                        if (camo_variant == 0)
                        {
                            spawnedVehicle.SetMod(VehicleMod.Ornaments, 5, true);
                        }
                        else
                        {
                            spawnedVehicle.SetMod(VehicleMod.Ornaments, 7, true);
                        }

                        spawnedVehicle.SetMod(VehicleMod.Spoilers, 1, true);
                        spawnedVehicle.SetMod(VehicleMod.Frame, 0, true);
                        UtilClass.CallNative((Hash)0x71B0892EC081D60A, spawnedVehicle, true);
                        UtilClass.CallNative((Hash)0x4E20D2A627011E8E, spawnedVehicle, 0.125f);
                    }
                    spawnedVehicle.NumberPlateType = NumberPlateType.BlueOnWhite3;
                    spawnedVehicle.WindowTint = VehicleWindowTint.LightSmoke;
                    // The position is frozen only while the engine is started and is released
                    // immediately, leaving the vehicle free to move.
                    spawnedVehicle.FreezePosition = true;
                    spawnedVehicle.EngineRunning = true;
                    spawnedVehicle.FreezePosition = false;

                    if (spawnedVehicle.HasSiren)
                    {
                        spawnedVehicle.SirenActive = true;
                    }

                    if (!spawnedVehicle.LightsOn)
                    {
                        spawnedVehicle.LightsOn = true;
                    }

                    // The vehicle is stored together with Game.GameTime, giving UpdateStatusClass
                    // a spawn time for it.
                    UpdateStatusClass.vehicleArr.Add((spawnedVehicle, Game.GameTime));

                    // Both this class's TotalSpawned and the shared
                    // UnitCreationClass.amountSpawned count only complete squads.
                    TotalSpawned += 1;
                    UnitCreationClass.amountSpawned += 1;

                    // The first complete squad triggers the configured authorization notice if it
                    // is enabled; later squads notify only in debugging mode.
                    if (firstJuggernaut)
                    {
                        if (UtilClass.notifySangJuggernautAuthorization)
                        {
                            UI.Notify(UtilClass.sangJuggernautAuthorizeNotification);
                        }

                        firstJuggernaut = false;
                    }
                    else
                    {
                        if (UtilClass.isDebuggingMode)
                        {
                            UI.Notify("~g~1 SANG Juggernaut unit has been successfully deployed.");
                        }
                    }
                }
                else
                {
                    // A short crew is logged with its size, then any partial occupants are deleted
                    // before the vehicle, so no crew peds remain.
                    UtilClass.Log($"[ERROR] Unfortunately, a juggernaut unit has not spawned properly with only {spawnedVehicle.Occupants.Length} juggernauts.");

                    if (spawnedVehicle.Occupants.Length != 0)
                    {
                        foreach (Ped ped in spawnedVehicle.Occupants.ToArray())
                        {
                            ped.Delete();
                        }
                    }

                    spawnedVehicle.Delete();
                }
            }

            // Example: after two calls with one failure, ExpectedSpawnTotal is 2 and TotalSpawned
            // is 1, so HasMissedSpawns is set and the next call leaves the target at 2; if that
            // call succeeds, 2 is not below 2 and the flag clears.
            if (Math.Ceiling(TotalSpawned) < ExpectedSpawnTotal)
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

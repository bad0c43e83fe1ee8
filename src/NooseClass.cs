/*
 * Spawns armed NOOSE teams in a vehicle near MiscClass.lastknownLocation, using model and weapon
 * lists read from INI settings. OnTick waits until the game is not loading and
 * Main.loadedNotification is set, then parses those lists once into static arrays and computes an
 * average seat count across all vehicle models. CreateUnit needs those arrays filled first: it
 * picks a land or water vehicle by dispatch stage and jurisdiction, fills the seats with one
 * officer model, and then either equips and registers the whole crew or deletes it. Each call also
 * updates the shared spawn counters, which flag missed spawns and force SpawnChance to 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using GTA.Math;

namespace Police_Snipers_
{
    /// <summary>
    /// A script whose tick handler loads the configuration once, while CreateUnit builds one team
    /// per call and shares its results through static fields and the UpdateStatusClass lists.
    /// </summary>
    public class NooseClass : Script
    {
        /// <summary>
        /// Set to true on the first tick that runs after the game has finished loading, and never
        /// reset in this class.
        /// </summary>
        public static bool loadedClass = false;
        public static int MaxTeams;
        public static int SpawnChance;
        /// <summary>
        /// Mean passenger-seat count over every configured NOOSE vehicle model, written once by
        /// OnTick.
        /// </summary>
        public static float SeatsAverage;
        /// <summary>
        /// Guards the one-time INI parse in OnTick, so the model lists and SeatsAverage are built
        /// only once per script instance.
        /// </summary>
        private bool updatedIniVariables = false;

        /// <summary>
        /// The static model and weapon arrays below stay null until OnTick has parsed the INI
        /// strings. CreateUnit indexes them directly, so it must not run before that parse, and
        /// each list needs at least one entry, because indexing an empty array throws.
        /// </summary>
        private static string[] localOfficerModels;

        private static string[] federalOfficerModels;

        private static string[] localCityVehicleModels;

        private static string[] localCountyVehicleModels;

        public static string[] federalLandVehicleModels;

        private static string[] coast_vehicles;

        private static string[] shotgun_models;

        public static string[] outside_weapon_models;

        public static string[] HandgunModels;

        public NooseClass()
        {
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        /// <summary>
        /// Runs every frame, but the work inside happens only once, after loading finishes and the
        /// main script has shown its loaded notification.
        /// </summary>
        public void OnTick(object sender, EventArgs e)
        {
            if (Game.IsLoading) return;
            if (!loadedClass)
            {
                loadedClass = true;
            }

            // Waiting for Main.loadedNotification ties the parse to the main script's startup, so
            // the UtilClass INI strings are read only after that point.
            if (Main.loadedNotification && !updatedIniVariables)
            {
                localOfficerModels = UtilClass.FormatIniInput(UtilClass.localNooseOfficerModels);
                federalOfficerModels = UtilClass.FormatIniInput(UtilClass.federalNooseOfficerModels);
                localCityVehicleModels = UtilClass.FormatIniInput(UtilClass.localCityNooseVehicleModels);
                localCountyVehicleModels = UtilClass.FormatIniInput(UtilClass.localCountyNooseVehicleModels);
                federalLandVehicleModels = UtilClass.FormatIniInput(UtilClass.federalNooseLandVehicleModels);
                coast_vehicles = UtilClass.FormatIniInput(UtilClass.nooseCoastVehicleModels);
                shotgun_models = UtilClass.FormatIniInput(UtilClass.nooseShotgunModels);
                outside_weapon_models = UtilClass.FormatIniInput(UtilClass.nooseOutsideWeaponModels);
                HandgunModels = UtilClass.FormatIniInput(UtilClass.nooseHandgunModels);

                // The cast on the first operand makes the whole sum a float, so the division for
                // SeatsAverage is not an integer division. If all four lists are empty, this is 0
                // and SeatsAverage becomes NaN.
                var vehicleTotal = (float)localCityVehicleModels.Length + localCountyVehicleModels.Length + federalLandVehicleModels.Length + coast_vehicles.Length;
                var allVehicleModels = localCityVehicleModels.Concat(localCountyVehicleModels).Concat(federalLandVehicleModels).Concat(coast_vehicles).ToArray();
                float seatTotal = 0;
                foreach (var modelName in allVehicleModels)
                {
                    // Each model name is turned into its hash so that the seat-count native can be
                    // asked about the model before any vehicle exists.
                    uint modelHash = UtilClass.CallNative<uint>(Hash.GET_HASH_KEY, modelName);
                    // The int returned by this native is used as the model's passenger-seat count
                    // and is widened to a float so it can be reduced by a fraction below.
                    float passengerSeats = UtilClass.CallNative<int>((Hash)0x2AD93716F184EDA4, modelHash);
                    // Large vehicles are counted as smaller than they are. For example, a model
                    // with 10 seats adds 6.8 to the total, while a model with 7 seats adds the
                    // full 7.
                    if (passengerSeats >= 8) { passengerSeats -= 3.2f; }
                    seatTotal += passengerSeats;
                }
                SeatsAverage = seatTotal / vehicleTotal;
                updatedIniVariables = true;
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
        /// Stays true until the first team has spawned successfully, so the authorization notice is
        /// shown only once per session of this script.
        /// </summary>
        public static bool firstNoose = true;

        /// <summary>
        /// Builds one team. isWaterSpawn picks a coastal boat from a water node, and otherwise a
        /// land vehicle is chosen from a ground node. A failed placement or a short crew still
        /// counts toward ExpectedSpawnTotal, which drives the missed-spawn logic at the end.
        /// </summary>
        public void CreateUnit(bool isWaterSpawn)
        {
            // After a miss, the expected count stops rising until TotalSpawned catches up, so
            // repeated failures don't keep widening the gap.
            if (!HasMissedSpawns)
            {
                ExpectedSpawnTotal++;
            }
            // Stays null when no spawn position is found. The null check further down then skips
            // the whole crew setup, but not the spawn accounting.
            Vehicle noose_vehicle = null;
            Vector3 spawn_pos;
            float spawn_heading;
            string veh_hash;

            if (isWaterSpawn)
            {
                // Inclusive bounds of 0 and Length - 1 give a valid index into a non-empty list.
                int vehicleNum = UtilClass.GenerateInclusiveRandom(0, coast_vehicles.Length - 1);
                veh_hash = coast_vehicles[vehicleNum];

                (Vector3 pos, float head) = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation,
                    veh_hash,
                    220, 320,
                    NodeType.Water);
                spawn_pos = pos;
                spawn_heading = head;
            }
            else
            {
                // Federal vehicles are used from stage 5 upward, or whenever the current
                // jurisdiction is NOOSE, whatever the stage.
                if (DispatchStageUtil.dispatchStage >= 5 || JurisdictionClass.jurisdictionName == "NOOSE Jurisdiction")
                {
                    int vehicleNum = UtilClass.GenerateInclusiveRandom(0, federalLandVehicleModels.Length - 1);
                    veh_hash = federalLandVehicleModels[vehicleNum];
                }
                else
                {
                    string lastJurisdiction;
                    // A native is queried at the last known location, and its result is compared
                    // with a fixed value. A match is treated as the county area, and any other
                    // result as the city.
                    if (UtilClass.CallNative<int>((Hash)0x7EE64D51E8498728, MiscClass.lastknownLocation.X,
                            MiscClass.lastknownLocation.Y, MiscClass.lastknownLocation.Z) == 2072609373)
                    {
                        lastJurisdiction = "BSCO Jurisdiction";
                    }
                    else
                    {
                        lastJurisdiction = "LSPD Jurisdiction";
                    }

                    // County vehicles are used for county-type jurisdictions. SAHP, Merryweather
                    // and SAPR use them only when the location check above gave BSCO. For example,
                    // with SAHP and a location result of LSPD, the city list is used.
                    if ((JurisdictionClass.jurisdictionName == "LSSD Jurisdiction" ||
                         JurisdictionClass.jurisdictionName == "BSCO Jurisdiction" ||
                         JurisdictionClass.jurisdictionName == "SANG Jurisdiction" ||
                         JurisdictionClass.jurisdictionName == "Alamo Jurisdiction" ||
                         JurisdictionClass.jurisdictionName == "BoilingBroke Penitentiary Jurisdiction") ||
                        ((JurisdictionClass.jurisdictionName == "SAHP Jurisdiction" ||
                          JurisdictionClass.jurisdictionName == "Merryweather Jurisdiction" ||
                          JurisdictionClass.jurisdictionName == "SAPR Jurisdiction") &&
                         lastJurisdiction == "BSCO Jurisdiction"))
                    {
                        int vehicleNum = UtilClass.GenerateInclusiveRandom(0, localCountyVehicleModels.Length - 1);
                        veh_hash = localCountyVehicleModels[vehicleNum];
                    }
                    else
                    {
                        int vehicleNum = UtilClass.GenerateInclusiveRandom(0, localCityVehicleModels.Length - 1);
                        veh_hash = localCityVehicleModels[vehicleNum];
                    }
                }

                (Vector3 pos, float head) = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation,
                    veh_hash,
                    210, 310,
                    NodeType.Ground);
                spawn_pos = pos;
                spawn_heading = head;
            }

            // FindSpawnLocation returns Vector3.Zero when it finds no position. In that case no
            // vehicle is created, and the unit counts as missed.
            if (spawn_pos != Vector3.Zero)
            {
                noose_vehicle = World.CreateVehicle(UtilClass.RequestModel(veh_hash), spawn_pos, spawn_heading);
            }

            if (noose_vehicle != null && noose_vehicle.Exists())
            {
                // Values 1 and 2 out of 1 to 10 give a 20 percent chance of keeping every
                // passenger seat.
                int random_chance = UtilClass.GenerateInclusiveRandom(1, 10);
                var limit_seats = false;
                // Water jurisdictions and vehicles with fewer than 7 passenger seats always fill
                // every seat, so the minus-4 reduction below applies only to larger vehicles.
                if (random_chance <= 2 || MiscClass.inWaterJurisdiction || noose_vehicle.PassengerSeats < 7)
                {
                    limit_seats = true;
                }

                // Example: a vehicle with 9 passenger seats that is not limited gets 5 usable
                // seats, which means a driver plus 5 passengers.
                int usableSeats = noose_vehicle.PassengerSeats;
                if (!limit_seats)
                {
                    usableSeats -= 4;
                }

                usableSeats = Math.Min(usableSeats, noose_vehicle.PassengerSeats);

                string npmodelname;
                // Officer model choice depends only on the stage, unlike the vehicle choice, which
                // also accepts the NOOSE jurisdiction. Every member of one team shares the single
                // model picked here.
                if (DispatchStageUtil.dispatchStage < 5)
                {
                    int modelnum = UtilClass.GenerateInclusiveRandom(0, localOfficerModels.Length - 1);
                    npmodelname = localOfficerModels[modelnum];
                }
                else
                {
                    int modelnum = UtilClass.GenerateInclusiveRandom(0, federalOfficerModels.Length - 1);
                    npmodelname = federalOfficerModels[modelnum];
                }

                // Starts at -1, the seat index used for VehicleSeat.Driver, so the loop seats
                // usableSeats + 1 peds. It stops at the first ped that fails to appear, and the
                // occupancy check below then catches the short crew.
                for (int nn = -1; nn < usableSeats; nn++)
                {
                    Ped roleped = noose_vehicle.CreatePedOnSeat((VehicleSeat)nn, UtilClass.RequestModel(npmodelname));
                    if (roleped == null || !roleped.Exists())
                    {
                        break;
                    }
                }

                // The team is kept only with every usable seat filled or a completely full
                // vehicle. Any other count falls to the cleanup branch, which deletes the vehicle
                // and its crew.
                if (noose_vehicle.Occupants.Length == usableSeats + 1 ||
                    noose_vehicle.Occupants.Length == noose_vehicle.PassengerSeats + 1)
                {
                    // A new group becomes the team group. The members are added to it, and the
                    // driver is set as leader.
                    PedGroup noose_group = new PedGroup();
                    // Picked once, outside the member loop, so the whole team carries the same
                    // handgun model.
                    int gun_num = UtilClass.GenerateInclusiveRandom(0, HandgunModels.Length - 1);

                    // Each member gets cop status, a primary loadout, a sidearm, group membership,
                    // appearance, senses, blip and relationship settings, and is then registered
                    // in the police and NOOSE lists.
                    foreach (Ped noose_member in noose_vehicle.Occupants)
                    {
                        UtilClass.CallNative(Hash.SET_PED_AS_COP, noose_member, true);
                        if (noose_member.IsPersistent)
                        {
                            // Releases the script's hold on persistent members, so the game's own
                            // cleanup can remove them later.
                            noose_member.MarkAsNoLongerNeeded();
                        }

                        int shotgun_gun_num = UtilClass.GenerateInclusiveRandom(0, shotgun_models.Length - 1);
                        int baseShotgunProb;
                        int outside_gun_num = UtilClass.GenerateInclusiveRandom(0, outside_weapon_models.Length - 1);
                        int otherShotgunProb;
                        int randomAdjust = UtilClass.GenerateInclusiveRandom(1, 2);
                        int shotgunRandom = UtilClass.GenerateInclusiveRandom(1, 100);
                        // Spreads a 40-point drop in shotgun chance across the vehicle's passenger
                        // seats, so members in later seats are less likely to get a shotgun.
                        float shotgunAdjust = 40f / noose_vehicle.PassengerSeats;
                        // Shifts the seat index up by one, so the driver gets 0 and the first
                        // passenger gets 1.
                        int passengerIndex = (int)noose_member.SeatIndex + 1;
                        if (MiscClass.isOutside)
                        {
                            // Outdoors, the driver has a 45 percent shotgun chance. With 9
                            // passenger seats the adjustment is 4.44, so index 5 gives 45 - 22 =
                            // 23 percent. Indoors, the same base starts at 70.
                            baseShotgunProb = 45 - (int)(passengerIndex * shotgunAdjust);
                            otherShotgunProb = 100 - baseShotgunProb;
                        }
                        else
                        {
                            baseShotgunProb = 70 - (int)(passengerIndex * shotgunAdjust);
                            otherShotgunProb = 100 - baseShotgunProb;
                        }

                        // shotgunRandom is uniform over 1 to 100, so a value of baseShotgunProb or
                        // less happens with a chance of that many percent.
                        if (shotgunRandom <= baseShotgunProb)
                        {
                            int shotgunNum = UtilClass.GenerateInclusiveRandom(0, shotgun_models.Length - 1);
                            noose_member.Weapons.Give(shotgun_models[shotgunNum], 200, true, true);
                            if (shotgun_models[shotgunNum] == "WEAPON_PUMPSHOTGUN_MK2")
                            {
                                // The pump shotgun MK2 gets a fixed extra component by hash. It
                                // then passes through AdaptWeaponAttachments with another fixed
                                // hash and the flashlight.
                                noose_member.Weapons.Current.SetComponent(
                                    unchecked((WeaponComponent)0xE9582927), true);
                                UtilClass.AdaptWeaponAttachments(noose_member, 66, unchecked((WeaponComponent)0xAC42DF71),
                                    WeaponComponent.AtArFlsh);
                            }

                            // Stats grow with the stage above AuthorizeStage. At stage 5, the
                            // shotgun accuracy is 80 + 4*2 = 88 and the armor is 105 + 8*2 = 121.
                            noose_member.Accuracy = 80 + 4 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                            noose_member.MaxHealth = 200;
                            noose_member.Health = 200;
                            noose_member.Armor = 105 + 8 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                            noose_member.ShootRate = 300;
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, noose_member, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, noose_member, 2);
                            // Shotgun users get combat range 0, SMG users 1 and rifle users 2, so
                            // the range grows with the weapon type.
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, noose_member, 0);
                            UtilClass.CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, noose_member, 2);
                            UtilClass.SetPedCombatBehaviors(noose_member, CombatInfoType.Swat, LoadoutType.Shotgun,
                                true, true);
                            noose_member.FiringPattern = FiringPattern.FullAuto;
                        }
                        else
                        {
                            int rifleNum = UtilClass.GenerateInclusiveRandom(0, outside_weapon_models.Length - 1);
                            noose_member.Weapons.Give(outside_weapon_models[rifleNum], 500, true, true);
                            // This checks the weapon that was just given. That works because Give
                            // was called with equip set to true, which makes it the current
                            // weapon.
                            if (noose_member.Weapons.Current.Group == WeaponGroup.SMG)
                            {
                                // WEAPON_SMG gets AtScopeMacro02, and every other SMG model gets
                                // AtScopeMacro.
                                if (outside_weapon_models[rifleNum] == "WEAPON_SMG")
                                {
                                    noose_member.Weapons.Current.SetComponent(WeaponComponent.AtScopeMacro02,
                                        true);
                                }
                                else
                                {
                                    noose_member.Weapons.Current.SetComponent(WeaponComponent.AtScopeMacro, true);
                                }

                                UtilClass.AdaptWeaponAttachments(noose_member, 66, WeaponComponent.AtArSupp02,
                                    WeaponComponent.AtArFlsh);
                                // At stage 5 an SMG user gets 68 accuracy and 91 armor. The rifle
                                // branch below has the same accuracy but only 66 armor.
                                noose_member.Accuracy = 60 + 4 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                                noose_member.MaxHealth = 200;
                                noose_member.Health = 200;
                                noose_member.Armor = 75 + 8 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                                noose_member.ShootRate = 300;
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, noose_member, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, noose_member, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, noose_member, 1);
                                UtilClass.CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, noose_member, 2);
                                UtilClass.SetPedCombatBehaviors(noose_member, CombatInfoType.Swat, LoadoutType.SMG,
                                    true,
                                    true);
                                noose_member.FiringPattern = FiringPattern.BurstFire;
                            }
                            else
                            {
                                // A value of 4 out of 1 to 4 gives a one-in-four chance of going
                                // through the native call below instead of setting the clip
                                // component directly.
                                var combatRandom = UtilClass.GenerateInclusiveRandom(1, 4);

                                // Every weapon outside the SMG group gets a grip and a medium
                                // scope, whatever the model.
                                noose_member.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);
                                noose_member.Weapons.Current.SetComponent(WeaponComponent.AtScopeMedium, true);

                                if (outside_weapon_models[rifleNum] == "WEAPON_CARBINERIFLE")
                                {
                                    // On the one-in-four path, a native is called with the current
                                    // weapon hash and a fixed component hash. CarbineRifleClip02
                                    // is then set only if CarbineRifleClip01 is still active
                                    // afterward. On the other path, CarbineRifleClip02 is set
                                    // directly.
                                    if (combatRandom == 4)
                                    {
                                        UtilClass.CallNative((Hash)0xD966D51AA5B28BB9,
                                            noose_member, (uint)noose_member.Weapons.Current.Hash, 3127044405);
                                        if (noose_member.Weapons.Current.IsComponentActive(WeaponComponent.CarbineRifleClip01))
                                        {
                                            noose_member.Weapons.Current.SetComponent(
                                                WeaponComponent.CarbineRifleClip02, true);
                                        }
                                    }
                                    else
                                    {
                                        noose_member.Weapons.Current.SetComponent(WeaponComponent.CarbineRifleClip02, true);
                                    }

                                    UtilClass.AdaptWeaponAttachments(noose_member, 66, WeaponComponent.AtArSupp,
                                        WeaponComponent.AtArFlsh);
                                }
                                else
                                {
                                    // Follows the same one-in-four pattern as the carbine branch
                                    // for every other rifle model, but with fixed component
                                    // hashes: the last component is set only if the checked
                                    // component is still active after the native call.
                                    if (combatRandom == 4)
                                    {
                                        UtilClass.CallNative((Hash)0xD966D51AA5B28BB9,
                                            noose_member, (uint)noose_member.Weapons.Current.Hash, 1801039530);
                                        if (noose_member.Weapons.Current.IsComponentActive(unchecked((WeaponComponent)0xC6C7E581)))
                                        {
                                            noose_member.Weapons.Current.SetComponent(
                                                (WeaponComponent)0x7C8BD10E, true);
                                        }
                                    }
                                    else
                                    {
                                        noose_member.Weapons.Current.SetComponent((WeaponComponent)0x7C8BD10E, true);
                                    }

                                    UtilClass.AdaptWeaponAttachments(noose_member, 66, WeaponComponent.AtArSupp02,
                                        WeaponComponent.AtArFlsh);
                                }

                                noose_member.Accuracy = 60 + 4 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                                noose_member.MaxHealth = 200;
                                noose_member.Health = 200;
                                noose_member.Armor = 50 + 8 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                                noose_member.ShootRate = 300;
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, noose_member, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, noose_member, 2);
                                UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, noose_member, 2);
                                UtilClass.CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, noose_member, 2);
                                UtilClass.SetPedCombatBehaviors(noose_member, CombatInfoType.Swat, LoadoutType.Rifle,
                                    true,
                                    true);
                                noose_member.FiringPattern = FiringPattern.BurstFire;
                            }
                        }

                        // Weapon switching is allowed so that the handgun, nightstick and
                        // flashlight given after the primary weapon can be used.
                        noose_member.CanSwitchWeapons = true;
                        noose_member.Weapons.Give(HandgunModels[gun_num], 200, true, true);
                        UtilClass.AdaptWeaponAttachments(noose_member, 66, WeaponComponent.AtPiFlsh,
                            WeaponComponent.AtPiSupp);
                        // Given without equipping, so the primary weapon stays in hand until the
                        // select call below.
                        noose_member.Weapons.Give(WeaponHash.Nightstick, 1, false, true);
                        if (MiscClass.isNight)
                        {
                            noose_member.Weapons.Give(WeaponHash.Flashlight, 1, false, true);
                        }

                        // Picks whatever the game rates as the best weapon the member carries,
                        // whatever was equipped by the Give calls above.
                        noose_member.Weapons.Select(noose_member.Weapons.BestWeapon.Hash, true);
                        // Members already in the team group are not re-added.
                        if (noose_member.CurrentPedGroup != noose_group)
                        {
                            // The driver joins as group leader and sets a line formation. The
                            // passengers join as ordinary members.
                            if (noose_member.SeatIndex == VehicleSeat.Driver)
                            {
                                noose_group.Add(noose_member, true);
                                noose_group.FormationType = FormationType.Line;
                            }
                            else
                            {
                                noose_group.Add(noose_member, false);
                            }

                            // Keeps each member in the team group once they have joined it.
                            noose_member.NeverLeavesGroup = true;
                        }

                        UtilClass.CallNative(Hash.SET_PED_PROP_INDEX, noose_member, 0, 0, 0, true);
                        // The value of 0 to 2 is used as the texture for component slot 0, so
                        // members in one team can differ in appearance.
                        var variationType = UtilClass.GenerateInclusiveRandom(0, 2);
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, noose_member, 0, 0, variationType, 0);

                        // From stage 5 upward, component slot 10 also gets a fixed variation.
                        if (DispatchStageUtil.dispatchStage >= 5)
                        {
                            UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, noose_member, 10, 0, 1, 0);
                        }

                        // Hearing and identification ranges are both set to 75, which limits how
                        // far away a member can notice things.
                        UtilClass.CallNative(Hash.SET_PED_HEARING_RANGE, noose_member, 75f);
                        UtilClass.CallNative(Hash.SET_PED_ID_RANGE, noose_member, 75f);
                        UtilClass.CallNative((Hash)0xB195FFA8042FC5C3, noose_member, 1f);
                        UtilClass.CallNative((Hash)0xDED5AF5A0EA4B297, noose_member, 0.5f);
                        noose_member.DiesInstantlyInWater = false;

                        // Land and water crews get different values for the same native call.
                        // Water crews also get a second native flag, and drowning is turned off
                        // for them.
                        if (!isWaterSpawn) // land spawn
                        {
                            UtilClass.CallNative((Hash)0x639B642FACBE4EDD, noose_member, 12);
                        }
                        else // Water Spawn
                        {
                            UtilClass.CallNative((Hash)0x639B642FACBE4EDD, noose_member, 25);
                            UtilClass.CallNative((Hash)0xF99F62004024D506, noose_member, true);
                            noose_member.DrownsInWater = false;
                        }

                        noose_member.CurrentBlip.Name = "Noose Member";
                        // Putting each member in the cop relationship group lines them up with the
                        // rest of the police spawned by the main script.
                        noose_member.RelationshipGroup = Main.cop_hash_key;

                        // The member is registered in both the general police list and the
                        // NOOSE-only list.
                        UpdateStatusClass.policeArr.Add(noose_member);
                        UpdateStatusClass.nooseArr.Add(noose_member);
                    }

                    if (!isWaterSpawn)
                    {
                        // Only land vehicles are placed on the ground. Boats are left at the water
                        // position they spawned at.
                        noose_vehicle.PlaceOnGround();
                    }

                    noose_vehicle.Repair();
                    noose_vehicle.Wash();
                    UtilClass.CallNative((Hash)0x25367DE49D64CF16, noose_vehicle, true);
                    // The mod kit has to be installed before the SetMod calls below, so that the
                    // armor, brakes, engine and transmission upgrades can apply.
                    noose_vehicle.InstallModKit();
                    noose_vehicle.SetMod(VehicleMod.Armor, 4, true);
                    noose_vehicle.SetMod(VehicleMod.Brakes, 2, true);
                    noose_vehicle.SetMod(VehicleMod.Engine, 3, true);
                    noose_vehicle.SetMod(VehicleMod.Transmission, 2, true);
                    // Same condition as the federal vehicle choice above, so federal and
                    // NOOSE-jurisdiction units get tires that can't burst.
                    if (DispatchStageUtil.dispatchStage >= 5 ||
                        JurisdictionClass.jurisdictionName == "NOOSE Jurisdiction")
                    {
                        noose_vehicle.CanTiresBurst = false;
                    }

                    noose_vehicle.ToggleMod(VehicleToggleMod.Turbo, true);
                    noose_vehicle.NumberPlateType = NumberPlateType.BlueOnWhite3;
                    noose_vehicle.WindowTint = VehicleWindowTint.LightSmoke;
                    // Position is frozen, the engine is started, and the position is unfrozen
                    // again, in that order.
                    noose_vehicle.FreezePosition = true;
                    noose_vehicle.EngineRunning = true;
                    noose_vehicle.FreezePosition = false;
                    // The siren is switched on only for models that have one. The lights are
                    // switched on if they are not on already.
                    if (noose_vehicle.HasSiren)
                    {
                        noose_vehicle.SirenActive = true;
                    }

                    if (!noose_vehicle.LightsOn)
                    {
                        noose_vehicle.LightsOn = true;
                    }

                    // Stores the vehicle together with the game time at which it spawned.
                    UpdateStatusClass.vehicleArr.Add((noose_vehicle, Game.GameTime));
                    // Counts only teams that passed the occupancy check. ExpectedSpawnTotal is
                    // compared with this at the end of the method.
                    TotalSpawned++;
                    UnitCreationClass.amountSpawned++;
                    if (firstNoose)
                    {
                        // The authorization notice depends on both the first-team flag and the
                        // UtilClass setting. After the first team, a success notice appears only
                        // in debugging mode.
                        if (UtilClass.notifyNooseAuthorization)
                        {
                            UI.Notify(UtilClass.nooseAuthorizeNotification);
                        }

                        firstNoose = false;
                    }
                    else
                    {
                        if (UtilClass.isDebuggingMode)
                        {
                            UI.Notify("~g~1 Noose team with " + noose_vehicle.Occupants.Length +
                                      " members has been successfully deployed.");
                        }
                    }
                }
                else
                {
                    // Reached when the crew count matches neither the usable seats nor a full
                    // vehicle, for example when the seat loop broke early.
                    UtilClass.Log("[ERROR] Unfortunately, a NOOSE unit has not spawned properly with only " +
                                  noose_vehicle.Occupants.Length + " operatives.");
                    // Deletes every occupant before the vehicle itself, so that no crew member is
                    // left on foot without a vehicle.
                    if (noose_vehicle.Occupants.Length > 0)
                    {
                        var occupants = noose_vehicle.Occupants.ToArray();
                        foreach (Ped noose_member in occupants)
                        {
                            noose_member.Delete();
                        }
                    }

                    noose_vehicle.Delete();
                }
            }

            // Rounds TotalSpawned up before comparing. If fewer teams have spawned than expected,
            // missed spawns are flagged and SpawnChance is forced to 100, which also stops
            // ExpectedSpawnTotal from rising on the next call.
            if (Math.Ceiling(TotalSpawned) < ExpectedSpawnTotal)
            {
                HasMissedSpawns = true;
                SpawnChance = 100;
            }
            else
            {
                // Clears the flag once the spawn count has caught up, so the next call increments
                // ExpectedSpawnTotal again.
                HasMissedSpawns = false;
            }
        }

        /// <summary>
        /// A fixed, public list of combat behavior flags for NOOSE members, which other code can
        /// read.
        /// </summary>
        public static List<CombatBehaviorFlag> CombatBehaviorFlags = new List<CombatBehaviorFlag>
        {
            CombatBehaviorFlag.DisableBulletReactions, 
            CombatBehaviorFlag.DisablePinnedDown, 
            CombatBehaviorFlag.UseProximityAccuracy,
            CombatBehaviorFlag.DisableReactToBuddyShot, 
            CombatBehaviorFlag.SwitchToAdvanceIfCantFindCover, 
            CombatBehaviorFlag.CanChaseTargetOnFoot,
            CombatBehaviorFlag.WillDragInjuredPedsToSafety, 
            CombatBehaviorFlag.CanInvestigate, 
            CombatBehaviorFlag.CanBust, 
            CombatBehaviorFlag.Aggressive,
            CombatBehaviorFlag.CanThrowSmokeGrenade, 
            CombatBehaviorFlag.CanCharge, 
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
        /// Pairs each combat float attribute with the value to give it, such as a blind-fire chance
        /// of 0.6 and a cover attack window of 120.
        /// </summary>
        public static List<(CombatBehaviorFloat, float)> CombatFloats = new List<(CombatBehaviorFloat, float)>
        {
            (CombatBehaviorFloat.BlindFireChance, 0.6f), 
            (CombatBehaviorFloat.BurstDurationInCover, 3f),
            (CombatBehaviorFloat.TimeBetweenBurstsInCover, 1.9f), 
            (CombatBehaviorFloat.TimeBetweenPeeks, 5f),
            (CombatBehaviorFloat.StrafeWhenMovingChance, 1f), 
            (CombatBehaviorFloat.WalkWhenStrafingChance, 0.2f),
            (CombatBehaviorFloat.AttackWindowDistanceForCover, 120f), 
            (CombatBehaviorFloat.TimeToInvalidateInjuredTarget, 9f)
        };

        /// <summary>
        /// TotalSpawned counts successful teams and ExpectedSpawnTotal counts attempts made while
        /// no miss was flagged. Both are static, so their values carry over between calls to
        /// CreateUnit.
        /// </summary>
        public static float TotalSpawned = 0;
        public static float ExpectedSpawnTotal = 0;
        public static bool HasMissedSpawns = false;
        /// <summary>
        /// The baseline stage for the stat formulas in CreateUnit. At this stage, members get the
        /// base accuracy and armor with no stage bonus.
        /// </summary>
        public static int AuthorizeStage = 3;
        public static int DeauthorizeStage = -1;
    }
}

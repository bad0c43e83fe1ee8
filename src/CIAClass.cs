/*
 * Spawns and equips armed agent units, each a vehicle with four agents, near the last known
 * location. OnTick waits until the game has loaded and Main.loadedNotification is set, then parses
 * the model lists from the ini settings once and averages a per-model native value over all
 * vehicle models into SeatsAverage. CreateUnit picks a land or coast vehicle, fills four seats,
 * keeps the unit only if all four agents exist, and arms and tunes each agent. The agents' stats
 * scale with DispatchStageUtil.dispatchStage. Static counters track expected against actual spawns
 * so that a missed spawn forces SpawnChance to 100.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Media;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

//GTA V
using GTA;
using GTA.Native;
using GTA.Math;
using System.Runtime.CompilerServices;
using static System.Windows.Forms.BindingSource;
using static Police_Snipers_.UtilClass;

namespace Police_Snipers_
{
    public class CIAClass : Script
    {

        /// <summary>
        /// Filled once in OnTick from the ini strings; CreateUnit indexes these arrays with random
        /// positions, so it must not run before that block has run.
        /// </summary>
        private static string[] agentModels;
        private static string[] default_vehicles;
        private static string[] coast_vehicles;
        private static string[] shotgun_models;
        private static string[] outside_weapon_models;
        private static string[] HandgunModels;
        /// <summary>
        /// Guards the one-time ini parse so that the model lists and SeatsAverage are not rebuilt
        /// on every tick.
        /// </summary>
        private bool updatedIniVariables = false;

        public static int MaxTeams;

        public static bool loadedClass = false;
        public static bool firstCIA = true;
        /// <summary>
        /// Counts units that passed the four-occupant check. CreateUnit compares it, rounded up,
        /// against ExpectedSpawnTotal.
        /// </summary>
        public static float TotalSpawned = 0;
        public static float ExpectedSpawnTotal = 0;
        /// <summary>
        /// Set when a CreateUnit call ends with fewer successes than expected, so the next call
        /// does not raise ExpectedSpawnTotal again and gets a chance to catch up.
        /// </summary>
        public static bool HasMissedSpawns = false;
        public static int SpawnChance;

        /// <summary>
        /// Stat baseline: accuracy and armor bonuses are 4 and 8 per dispatch stage above this
        /// value, and they become penalties below it.
        /// </summary>
        public static int AuthorizeStage = 4;
        public static int DeauthorizeStage = -1;

        /// <summary>
        /// Mean of a per-model native result over every land and coast vehicle model, computed once
        /// in OnTick.
        /// </summary>
        public static float SeatsAverage;

        public CIAClass()
        {
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        public void OnTick(object sender, EventArgs e)
        {

            if (!Game.IsLoading)
            {


                if (!loadedClass)
                {
                    loadedClass = true;
                }

                if (Main.loadedNotification)
                {
                    // Runs only once, and only after the main script reports it has loaded, so
                    // that the ini values it reads are set.
                    if (!updatedIniVariables)
                    {
                        agentModels = FormatIniInput(iaaAgentModels);
                        default_vehicles = FormatIniInput(iaaLandVehicleModels);
                        coast_vehicles = FormatIniInput(iaaCoastVehicleModels);
                        shotgun_models = FormatIniInput(iaaShotgunModels);
                        outside_weapon_models = FormatIniInput(iaaOutsideWeaponModels);
                        HandgunModels = FormatIniInput(iaaHandgunModels);

                        // Kept as a float so that the division below yields a fractional mean. For
                        // example, models returning 4, 4 and 2 give 10 / 3 = 3.33.
                        float vehicleModelArrCount = default_vehicles.Length + coast_vehicles.Length;
                        string[] vehicleModelArr = default_vehicles.Concat(coast_vehicles).ToArray();
                        float totalAverageSeatCount = 0;
                        foreach (string model_name in vehicleModelArr)
                        {
                            // Each model name is turned into a game hash before the native is
                            // queried, and the results are summed across both lists.
                            uint modelHash = CallNative<uint>(Hash.GET_HASH_KEY, new InputArgument[] { model_name });
                            totalAverageSeatCount += CallNative<int>((Hash)0x2AD93716F184EDA4, new InputArgument[] { modelHash });
                        }
                        SeatsAverage = totalAverageSeatCount / vehicleModelArrCount;
                        updatedIniVariables = true;
                    }
                }


            }
        }

        public void OnKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {

        }

        public void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

        }

        /// <summary>
        /// Builds one unit. With isWaterSpawn it picks from the coast list and searches water
        /// nodes, otherwise ground nodes, in both cases 250 to 350 units from
        /// MiscClass.lastknownLocation. A car is created only if a nonzero location is found.
        /// </summary>
        public void CreateUnit(bool isWaterSpawn)
        {

            // While a previous miss is still outstanding, the expected total is not raised, so
            // retries only make up the earlier shortfall.
            if (!HasMissedSpawns)
            {
                ExpectedSpawnTotal += 1;
            }

            Vehicle car = null;

            //This part is here because IAA can be spawned outside of jurisdiction.
            Vector3 spawnlocation;
            float heading;
            int iaaVehicleIndex;
            string iaaVehicle_model;
            if (isWaterSpawn)
            {
                iaaVehicleIndex = GenerateInclusiveRandom(0, coast_vehicles.Length - 1);
                iaaVehicle_model = coast_vehicles[iaaVehicleIndex];

                (spawnlocation, heading) =
                    FindSpawnLocation(MiscClass.lastknownLocation, iaaVehicle_model, 250.0f, 350.0f, NodeType.Water);
            }
            else
            {
                iaaVehicleIndex = GenerateInclusiveRandom(0, default_vehicles.Length - 1);
                iaaVehicle_model = default_vehicles[iaaVehicleIndex];

                (spawnlocation, heading) =
                    FindSpawnLocation(MiscClass.lastknownLocation, iaaVehicle_model, 250.0f, 350.0f, NodeType.Ground);
            }

            // A zero vector means no location was found; car then stays null and the unit is
            // skipped, which the final check counts as a miss.
            if (spawnlocation != Vector3.Zero)
            {
                car = World.CreateVehicle(RequestModel(iaaVehicle_model), spawnlocation, heading);
            }
            if (car != null && car.Exists())
            {
                // One agent model is drawn per car, so all four agents in a unit look alike.
                int agentModelsIndex = GenerateInclusiveRandom(0, agentModels.Length - 1);
                string randomPedModel = agentModels[agentModelsIndex];

                // Seats -1 (the driver) to 2 make four seats. Creation stops at the first failed
                // ped, leaving fewer than four occupants.
                for (int i = -1; i < 3; i++)
                {
                    Ped newPed = car.CreatePedOnSeat((VehicleSeat)i, RequestModel(randomPedModel));
                    if (newPed == null || !newPed.Exists()) break;
                }

                // Only a full crew of four is kept; any other count deletes the occupants and the
                // car in the else branch.
                if (car.Occupants.Length == 4)
                {
                    PedGroup group = new PedGroup();
                    // Drawn once outside the loop, so every agent in the unit gets the same
                    // handgun model.
                    int randomHandgunModelIndex = GenerateInclusiveRandom(0, HandgunModels.Length - 1);
                    foreach (Ped ped in car.Occupants)
                    {
                        //Setting government ID for IAA
                        CallNative(Hash.SET_PED_AS_COP, new InputArgument[] { ped, true });

                        if (ped.IsPersistent)
                        {
                            // Releases the script's hold on each agent so the game can clean it up
                            // later.
                            ped.MarkAsNoLongerNeeded();
                        }

                        int randomShotgunModelIndex = GenerateInclusiveRandom(0, shotgun_models.Length - 1);
                        int int_random;
                        int randomOutsideWeaponModelIndex = GenerateInclusiveRandom(0, outside_weapon_models.Length - 1);
                        int int_ns;
                        int randomLoadoutType = GenerateInclusiveRandom(1, 2);

                        int randomNumber = GenerateInclusiveRandom(1, 100);

                        // Spreads a 40-point drop across the passenger seats. With 3 passenger
                        // seats this is 13.33 per seat.
                        float EliteUnitPercent = 40.0f / car.PassengerSeats;

                        // Shifts the seat index so the driver (-1) becomes 0 and the last rear
                        // seat (2) becomes 3.
                        int SeatIndex = (int)ped.SeatIndex + 1;


                        // int_random is the percent chance of the shotgun loadout. Outside, with 3
                        // passenger seats, the driver gets 45 and seat 2 gets 45 - 40 = 5;
                        // otherwise the same seats get 70 and 30.
                        if (MiscClass.isOutside)
                        {
                            int_random = 45 - (int)(SeatIndex * EliteUnitPercent);
                            int_ns = 100 - int_random;
                        }
                        else
                        {
                            int_random = 70 - (int)(SeatIndex * EliteUnitPercent);
                            int_ns = 100 - int_random;

                        }

                        const WeaponHash NightstickWeapon = WeaponHash.Nightstick;

                        //Unfortunately the game's code makes agents able to spawn with horrible accuracy and armor.
                        //"swat" is actually better for agents because it means agents will have decent armor in a unit
                        //and it will make them much more accurate.
                        if (randomNumber <= int_random)
                        {

                            ped.Weapons.Give(shotgun_models[randomShotgunModelIndex], 250, true, true);
                            ped.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);
                            AdaptWeaponAttachments(ped, 66, WeaponComponent.AtArFlsh, WeaponComponent.AtArSupp02);

                            // At dispatch stage 6 this gives 80 + 4 * 2 = 88 accuracy; at stage 4
                            // it is exactly 80.
                            ped.Accuracy = 80 + 4 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                            ped.MaxHealth = 200;
                            ped.Health = 200;

                            // At stage 6 armor is 90 to 120 plus 16, so 106 to 136.
                            ped.Armor = GenerateInclusiveRandom(90, 120) + 8 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                            ped.ShootRate = 300;

                            CallNative(Hash.SET_PED_COMBAT_MOVEMENT, new InputArgument[] { ped, 2 });
                            CallNative(Hash.SET_PED_COMBAT_ABILITY, new InputArgument[] { ped, 2 });
                            CallNative(Hash.SET_PED_COMBAT_RANGE, new InputArgument[] { ped, 0 });
                            CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, new InputArgument[] { ped, 2 });
                            SetPedCombatBehaviors(ped, CombatInfoType.Swat, LoadoutType.Shotgun, true, true);
                            ped.FiringPattern = FiringPattern.FullAuto;
                        }
                        else
                        {
                            ped.Weapons.Give(outside_weapon_models[randomOutsideWeaponModelIndex], 500, true, true);
                            ped.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);
                            AdaptWeaponAttachments(ped, 66, WeaponComponent.AtArFlsh, WeaponComponent.AtArSupp);
                            // The weapon group of the drawn outside weapon picks the profile: SMGs
                            // get 60 to 90 base armor, medium range and the SMG behaviours, and
                            // all others get 35 to 65 armor, the far range setting and the rifle
                            // behaviours.
                            if (ped.Weapons.Current.Group == WeaponGroup.SMG)
                            {
                                ped.Accuracy = 60 + 4 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                                ped.MaxHealth = 200;
                                ped.Health = 200;

                                ped.Armor = GenerateInclusiveRandom(60, 90) + 8 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                                ped.ShootRate = 300;

                                CallNative(Hash.SET_PED_COMBAT_MOVEMENT, new InputArgument[] { ped, 2 });
                                CallNative(Hash.SET_PED_COMBAT_ABILITY, new InputArgument[] { ped, 2 });
                                CallNative(Hash.SET_PED_COMBAT_RANGE, new InputArgument[] { ped, 1 });
                                CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, new InputArgument[] { ped, 2 });
                                SetPedCombatBehaviors(ped, CombatInfoType.Swat, LoadoutType.SMG, true, true);
                                ped.FiringPattern = FiringPattern.BurstFire;
                            } else
                            {
                                ped.Accuracy = 60 + 4 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                                ped.MaxHealth = 200;
                                ped.Health = 200;

                                ped.Armor = GenerateInclusiveRandom(35, 65) + 8 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                                ped.ShootRate = 300;

                                CallNative(Hash.SET_PED_COMBAT_MOVEMENT, new InputArgument[] { ped, 2 });
                                CallNative(Hash.SET_PED_COMBAT_ABILITY, new InputArgument[] { ped, 2 });
                                CallNative(Hash.SET_PED_COMBAT_RANGE, new InputArgument[] { ped, 2 });
                                CallNative(Hash.SET_PED_TARGET_LOSS_RESPONSE, new InputArgument[] { ped, 2 });
                                SetPedCombatBehaviors(ped, CombatInfoType.Swat, LoadoutType.Rifle, true, true);
                                ped.FiringPattern = FiringPattern.BurstFire;
                            }
                        }
                        // Every agent also gets the unit's handgun and a nightstick, plus a
                        // flashlight at night. Weapon switching is enabled first so these extras
                        // can be used alongside the main weapon.
                        ped.CanSwitchWeapons = true;
                        ped.Weapons.Give(HandgunModels[randomHandgunModelIndex], 200, true, true);
                        AdaptWeaponAttachments(ped, 66, WeaponComponent.AtPiFlsh, WeaponComponent.AtPiSupp);

                        ped.Weapons.Give(NightstickWeapon, 1, false, true);
                        if (MiscClass.isNight)
                        {
                            const WeaponHash FlashlightWeapon = WeaponHash.Flashlight;
                            ped.Weapons.Give(FlashlightWeapon, 1, false, true);
                        }
                        // Run after all weapons are given, so the equipped weapon is the best of
                        // the full set rather than the last one handed out.
                        ped.Weapons.Select(ped.Weapons.BestWeapon.Hash, true);


                        // The check avoids adding a ped twice and re-setting its leader.
                        if (ped.CurrentPedGroup != group)
                        {

                            // The driver is added as the group leader and sets a line formation;
                            // the other agents join as plain members.
                            if ((int)ped.SeatIndex == -1)
                            {
                                group.Add(ped, true);
                                group.FormationType = FormationType.Line;
                            }
                            else
                            {
                                group.Add(ped, false);
                            }

                            ped.NeverLeavesGroup = true;
                        }

                        CallNative(unchecked((Hash)(-3987576718521648088L)), new InputArgument[] { ped, 0 });
                        CallNative(unchecked((Hash)(-4302450214485519674L)), new InputArgument[] { ped });
                        CallNative(Hash.SET_PED_HEARING_RANGE, new InputArgument[] { ped, 75.0f });
                        CallNative(Hash.SET_PED_ID_RANGE, new InputArgument[] { ped, 75.0f });
                        CallNative(unchecked((Hash)(-5650329060376590909L)), new InputArgument[] { ped, 1.0f });
                        CallNative(unchecked((Hash)(-2389811225922588009L)), new InputArgument[] { ped, 0.5f });

                        ped.DiesInstantlyInWater = false;
                        // Land and water units pass different values (12 and 25) to the same
                        // native, and water units also get an extra native call and are kept from
                        // drowning.
                        if (!isWaterSpawn)
                        {
                            CallNative((Hash)7177440587069411037L, new InputArgument[] { ped, 12 });
                        }
                        else
                        {
                            CallNative((Hash)7177440587069411037L, new InputArgument[] { ped, 25 });
                            CallNative(unchecked((Hash)(-459540883752823546L)), new InputArgument[] { ped, true });
                            ped.DrownsInWater = false;
                        }

                        // A custom yellow blip is added only when the cop blip option is off.
                        if (!UtilClass.iaaUseCopBlip)
                        {

                            ped.AddBlip();
                            ped.CurrentBlip.Scale = 0.7f;
                            ped.CurrentBlip.IsFriendly = false;
                            ped.CurrentBlip.Sprite = BlipSprite.PoliceStation;
                            ped.CurrentBlip.Color = BlipColor.Yellow;
                            ped.CurrentBlip.Name = "IAA Agent";
                        }

                        // Joins the cop relationship group and is recorded in both the police and
                        // agent lists that UpdateStatusClass keeps.
                        ped.RelationshipGroup = Main.cop_hash_key;
                        UpdateStatusClass.policeArr.Add(ped);
                        UpdateStatusClass.ciaArr.Add(ped);


                    }
                    if (!isWaterSpawn)
                    {
                        // Only land cars are placed on the ground; boats are left where they
                        // spawned on the water.
                        car.PlaceOnGround();
                    }
                    car.Repair();
                    car.Wash();

                    CallNative((Hash)2681469048992354070L, new InputArgument[] { car, true });

                    car.InstallModKit();
                    car.SetMod(VehicleMod.Armor, 4, true);
                    car.SetMod(VehicleMod.Brakes, 2, true);
                    car.SetMod(VehicleMod.Engine, 3, true);
                    car.SetMod(VehicleMod.Transmission, 2, true);

                    car.ToggleMod(VehicleToggleMod.Turbo, true);
                    car.NumberPlateType = NumberPlateType.BlueOnWhite3;
                    car.WindowTint = VehicleWindowTint.LightSmoke;
                    car.FreezePosition = true;
                    car.EngineRunning = true;
                    car.FreezePosition = false;
                    if (car.HasSiren)
                    {
                        car.SirenActive = true;
                    }
                    if (!car.LightsOn)
                    {
                        car.LightsOn = true;
                    }

                    // The game time is stored with the car as its spawn time.
                    UpdateStatusClass.vehicleArr.Add((car, Game.GameTime));


                    // Counted only here, after a full crew of four was equipped, so failed units
                    // never raise the success total.
                    TotalSpawned += 1;
                    UnitCreationClass.amountSpawned++;

                    // The first successful unit shows the authorization notice if it is enabled;
                    // later units report only in debugging mode.
                    if (firstCIA)
                    {
                        if (UtilClass.notifyAuthorizationOfIAA)
                        {
                            UI.Notify(UtilClass.iaaAuthorizeNotification);
                        }
                        firstCIA = false;
                    }
                    else
                    {
                        if (UtilClass.isDebuggingMode)
                        {
                            UI.Notify("~g~1 IAA unit with " + car.Occupants.Length + " agents has been successfully deployed.");
                        }
                    }


                }
                else
                {
                    UtilClass.Log("[ERROR] Unfortunately, an IAA unit has not spawned properly with only " + car.Occupants.Length + " agents.");
                    if (car.Occupants.Length > 0)
                    {
                        // Iterates over a copy of the occupant array while each ped is deleted.
                        foreach (Ped cop in car.Occupants.ToArray()) { cop.Delete(); };
                    }
                    car.Delete();


                }




            }

            // Rounded up before comparing. For example, with 3 expected and 2 spawned, 2 < 3 sets
            // the miss flag and forces the next spawn chance to 100; once a later success brings
            // the total to 3, the flag clears.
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

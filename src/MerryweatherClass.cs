/*
 * Spawns Merryweather units of armed operatives in vehicles, as a script driven by the game's
 * tick. Once the game has stopped loading and Main.loadedNotification is set, OnTick reads the
 * operative, vehicle and weapon lists from UtilClass's ini strings one time and stores a mean seat
 * count per vehicle model in SeatsAverage. CreateUnit picks a land or coast vehicle near
 * MiscClass.lastknownLocation, fills every seat with one operative model, arms each occupant by
 * seat and dispatch stage, and registers peds and vehicle in UpdateStatusClass lists. Static
 * counters compare expected and actual spawns so that a missed unit sets SpawnChance to 100.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Police_Snipers_
{
    public class MerryweatherClass : Script 
    {
        #region Variables
        /// <summary>
        /// Set to true on the first tick after loading ends and never reset in this class.
        /// </summary>
        public static bool loadedClass = false;
        /// <summary>
        /// Stays true until the first unit spawns with a full crew; it decides whether CreateUnit
        /// shows the authorization notification or only the debug message.
        /// </summary>
        public static bool firstMerryweather = true;
        /// <summary>
        /// Instance guard so the ini lists and SeatsAverage are built only once, on the first tick
        /// where Main.loadedNotification is true.
        /// </summary>
        private bool updatedIniVariables = false;

        public static int MaxTeams;
        public static int SpawnChance;
        /// <summary>
        /// Mean of the per-model seat values over all land and coast models, for example models
        /// giving 4, 4 and 2 produce 10 / 3 ≈ 3.33.
        /// </summary>
        public static float SeatsAverage;
        /// <summary>
        /// TotalSpawned counts units spawned with a full crew, ExpectedSpawnTotal counts CreateUnit
        /// calls made while no spawn was missed, and HasMissedSpawns records whether the first has
        /// fallen behind the second.
        /// </summary>
        public static float TotalSpawned = 0f;
        public static float ExpectedSpawnTotal = 0f;
        public static bool HasMissedSpawns = false;
        /// <summary>
        /// Baseline stage for operative stats: each dispatch stage above it adds 4 accuracy and 8
        /// armor, and each stage below it takes the same away.
        /// </summary>
        public static int AuthorizeStage = 4;
        public static int DeauthorizeStage = -1;

        /// <summary>
        /// These arrays stay null until OnTick loads them, and CreateUnit reads their Length and
        /// indexes them directly, so a call made before that throws a NullReferenceException.
        /// </summary>
        private static string[] operativeModels;
        private static string[] default_vehicles;
        private static string[] coast_vehicles;
        private static string[] shotgun_models;
        private static string[] outside_weapon_models;
        private static string[] HandgunModels;
        #endregion
        public MerryweatherClass()
        {
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }
        #region Events
        public void OnTick(object sender, EventArgs e)
        {
            if (!Game.IsLoading)
            {
                //If conditions are right, this class will load.
                if (!loadedClass)
                {
                    loadedClass = true;
                }
                // Waits for Main.loadedNotification so the UtilClass ini strings are read only
                // after that flag is set, and runs only once because of updatedIniVariables.
                if (Main.loadedNotification && !updatedIniVariables)
                {
                    operativeModels = UtilClass.FormatIniInput(UtilClass.merryweatherOperativeModels);
                    default_vehicles = UtilClass.FormatIniInput(UtilClass.merryweatherLandVehicleModels);
                    coast_vehicles = UtilClass.FormatIniInput(UtilClass.merryweatherCoastVehicleModels);
                    shotgun_models = UtilClass.FormatIniInput(UtilClass.merryweatherShotgunModels);
                    outside_weapon_models = UtilClass.FormatIniInput(UtilClass.merryweatherOutsideWeaponModels);
                    HandgunModels = UtilClass.FormatIniInput(UtilClass.merryweatherHandgunModels);

                    // Held as a float so the division into SeatsAverage keeps its fraction instead
                    // of truncating.
                    float vehicleCnt = default_vehicles.Length + coast_vehicles.Length;
                    var full_list = default_vehicles.Concat(coast_vehicles).ToArray();
                    float seat_total_cnt = 0f;

                    foreach (var list in full_list)
                    {
                        // The first native turns the model name into a uint that is passed to the
                        // second native, whose int result is added to seat_total_cnt for every
                        // land and coast model.
                        var hash = UtilClass.CallNative<uint>((Hash)0xD24D37CC275948CC, new InputArgument[] { list });
                        seat_total_cnt += UtilClass.CallNative<int>((Hash)0x2AD93716F184EDA4, new InputArgument[] { hash });
                    }

                    SeatsAverage = (seat_total_cnt / vehicleCnt);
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
        #endregion
        public void CreateUnit(bool isWaterSpawn)
        {

            // ExpectedSpawnTotal only grows while no spawn is missed, so after a failure it stays
            // put until TotalSpawned catches up.
            if (!HasMissedSpawns)
            {
                ExpectedSpawnTotal++;
            }
            var vehicle = default(Vehicle);
            var spawnLocation = Vector3.Zero;
            float spawnLocationHeading;
            var random_vehicle = 0;
            var current_vehicle = "";

            if (isWaterSpawn)
            {
                random_vehicle = UtilClass.GenerateInclusiveRandom(0, coast_vehicles.Length - 1);
                current_vehicle = coast_vehicles[random_vehicle];
                // FindSpawnLocation searches 250 to 350 units from the last known location on
                // water nodes and returns a position and heading; a position of Vector3.Zero means
                // no spot was found.
                var result = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation, current_vehicle, 250f, 350f, NodeType.Water);
                spawnLocation = result.Item1;
                spawnLocationHeading = result.Item2;
            }
            else
            {
                random_vehicle = UtilClass.GenerateInclusiveRandom(0, default_vehicles.Length - 1);
                current_vehicle = default_vehicles[random_vehicle];
                var result = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation, current_vehicle, 250f, 350f, NodeType.Ground);
                spawnLocation = result.Item1;
                spawnLocationHeading = result.Item2;
            }
            // With no spot found the vehicle stays null, so the whole unit is skipped while
            // ExpectedSpawnTotal has already been raised.
            if (spawnLocation != Vector3.Zero)
            {
                vehicle = World.CreateVehicle(UtilClass.RequestModel(current_vehicle), spawnLocation, spawnLocationHeading);
            }
            if (vehicle != null && vehicle.Exists())
            {
                // One operative model is chosen per vehicle, so the whole crew shares it.
                var randompassenger_model = UtilClass.GenerateInclusiveRandom(0, operativeModels.Length - 1);
                var current_passenger = operativeModels[randompassenger_model];

                // Starts at -1 for the driver seat, so a vehicle with 3 passenger seats gets seats
                // -1, 0, 1 and 2, four peds in all; the first failed ped stops filling.
                for (var i = -1; i < vehicle.PassengerSeats; i++)
                {
                    var ped = vehicle.CreatePedOnSeat((VehicleSeat)i, UtilClass.RequestModel(current_passenger));

                    if (ped == null || !ped.Exists())
                    {
                        break;
                    }
                }

                // Only a fully crewed vehicle is kept, otherwise the partial crew and the vehicle
                // are deleted in the else branch below.
                if (vehicle.Occupants.Length == vehicle.PassengerSeats + 1)
                {
                    // A new group made before the loop, so every occupant is compared against
                    // and added to that same group.
                    var group = new PedGroup();
                    // The handgun index is drawn once per vehicle, so every operative in the unit
                    // carries the same handgun model.
                    var random_gun_index_0 = UtilClass.GenerateInclusiveRandom(0, HandgunModels.Length - 1);

                    foreach (Ped occupants in vehicle.Occupants)
                    {
                        UtilClass.CallNative((Hash)0xBB03C38DD3FB7FFD, new InputArgument[] { occupants, true });
                        if (occupants.IsPersistent)
                        {
                            occupants.MarkAsNoLongerNeeded();
                        }
                        // Shotgun and other-weapon indexes are drawn anew for each occupant, so
                        // crew members can differ in primary weapon.
                        var random_gun_index_input = UtilClass.GenerateInclusiveRandom(0, shotgun_models.Length - 1);
                        var random_gun_index_aux = UtilClass.GenerateInclusiveRandom(0, outside_weapon_models.Length - 1);
                        var random_weapon_index = random_gun_index_input;
                        var random_state = UtilClass.GenerateInclusiveRandom(1, 2);
                        var outside_weapons_vehicle_chance = UtilClass.GenerateInclusiveRandom(1, 100);
                        // Spreads 40 points across the seats: seat_index is 0 for the driver, and
                        // each later seat lowers the shotgun threshold further.
                        var outside_weapons_min_chance = 40f / vehicle.PassengerSeats;
                        var seat_index = (int)occupants.SeatIndex + 1;
                        var outside_weapons_chance_shotgun = 0f;
                        var outside_weapons_chance_nonshotgun = 0f;
                        // Worked example outside with 3 passenger seats: the step is 40 / 3 ≈
                        // 13.33, so the driver's threshold is 45 and seat index 2 gets 45 -
                        // (int)26.67 = 19; a roll from 1 to 100 at or below the threshold gives a
                        // shotgun. Inside the base is 70 instead of 45.
                        if (MiscClass.isOutside)
                        {
                            outside_weapons_chance_shotgun = (45 - (int)(seat_index * outside_weapons_min_chance));
                            outside_weapons_chance_nonshotgun = (100 - outside_weapons_chance_shotgun);
                        }
                        else
                        {
                            outside_weapons_chance_shotgun = (70 - (int)(seat_index * outside_weapons_min_chance));
                            outside_weapons_chance_nonshotgun = (100 - outside_weapons_chance_shotgun);
                        }

                        //If this is true, we give operative a shotgun else we assign a handgun/SMG/Rifle
                        if (!(outside_weapons_vehicle_chance > outside_weapons_chance_shotgun)) //shotgun
                        {
                            occupants.Weapons.Give(shotgun_models[random_weapon_index], 300, true, true);
                            occupants.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);
                            UtilClass.AdaptWeaponAttachments(occupants, 66, WeaponComponent.AtArFlsh, WeaponComponent.AtArSupp);
                            // At dispatch stage 4 accuracy is 75, and at stage 6 it is 75 + 4 * 2
                            // = 83.
                            occupants.Accuracy = (75 + (4 * (DispatchStageUtil.dispatchStage - AuthorizeStage)));
                            occupants.MaxHealth = 200;
                            occupants.Health = 200;
                            // Armor is a random base from 90 to 120 plus 8 per stage above
                            // AuthorizeStage, so at stage 6 it ranges from 106 to 136.
                            occupants.Armor = (UtilClass.GenerateInclusiveRandom(90, 120) + (8 * (DispatchStageUtil.dispatchStage - AuthorizeStage)));
                            occupants.ShootRate = 300;
                            UtilClass.CallNative((Hash)0x4D9CA1009AFBD057, new InputArgument[] { occupants, 2 });
                            UtilClass.CallNative((Hash)0xC7622C0D36B2FDA8, new InputArgument[] { occupants, (int)2 });
                            UtilClass.CallNative((Hash)0x3C606747B23E497B, new InputArgument[] { occupants, 0 });
                            UtilClass.CallNative((Hash)0x0703B9079823DA4A, new InputArgument[] { occupants, 2 });
                            UtilClass.SetPedCombatBehaviors(occupants, CombatInfoType.Army, LoadoutType.Shotgun, true, true);
                            occupants.FiringPattern = FiringPattern.FullAuto;
                        }
                        else
                        {
                            // Operatives without a shotgun get a weapon from the outside list, and
                            // the weapon group of the current weapon then picks SMG settings
                            // (armor 60 to 90, LoadoutType.SMG) or rifle settings (armor 35 to 65,
                            // LoadoutType.Rifle).
                            occupants.Weapons.Give(outside_weapon_models[random_gun_index_aux], 750, true, true);
                            occupants.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);
                            UtilClass.AdaptWeaponAttachments(occupants, 66, WeaponComponent.AtArFlsh, WeaponComponent.AtArSupp);

                            //SMG
                            if ((int)occupants.Weapons.Current.Group == -957766203)
                            {
                                occupants.Accuracy = (55 + (4 * (DispatchStageUtil.dispatchStage - AuthorizeStage)));
                                occupants.MaxHealth = 200;
                                occupants.Health = 200;
                                occupants.Armor = (UtilClass.GenerateInclusiveRandom(60, 90) + (8 * (DispatchStageUtil.dispatchStage - AuthorizeStage)));
                                occupants.ShootRate = 300;
                                UtilClass.CallNative((Hash)0x4D9CA1009AFBD057, new InputArgument[] { occupants, 2 });
                                UtilClass.CallNative((Hash)0xC7622C0D36B2FDA8, new InputArgument[] { occupants, (int)2 });
                                UtilClass.CallNative((Hash)0x3C606747B23E497B, new InputArgument[] { occupants, 1 });
                                UtilClass.CallNative((Hash)0x0703B9079823DA4A, new InputArgument[] { occupants, 2 });
                                UtilClass.SetPedCombatBehaviors(occupants, CombatInfoType.Army, LoadoutType.SMG, true, true);
                                occupants.FiringPattern = FiringPattern.BurstFire;
                            }
                            else
                            {
                                occupants.Accuracy = (55 + (4 * (DispatchStageUtil.dispatchStage - AuthorizeStage)));
                                occupants.MaxHealth = 200;
                                occupants.Health = 200;
                                occupants.Armor = (UtilClass.GenerateInclusiveRandom(35, 65) + (8 * (DispatchStageUtil.dispatchStage - AuthorizeStage)));
                                occupants.ShootRate = 300;
                                UtilClass.CallNative((Hash)0x4D9CA1009AFBD057, new InputArgument[] { occupants, 2 });
                                UtilClass.CallNative((Hash)0xC7622C0D36B2FDA8, new InputArgument[] { occupants, (int)2 });
                                UtilClass.CallNative((Hash)0x3C606747B23E497B, new InputArgument[] { occupants, 2 });
                                UtilClass.CallNative((Hash)0x0703B9079823DA4A, new InputArgument[] { occupants, 2 });
                                UtilClass.SetPedCombatBehaviors(occupants, CombatInfoType.Army, LoadoutType.Rifle, true, true);
                                occupants.FiringPattern = FiringPattern.BurstFire;
                            }
                        }

                        occupants.CanSwitchWeapons = true;
                        // The handgun, knife and flashlight are added after the primary weapon,
                        // and the Select call below switches back to whichever weapon counts as
                        // best.
                        occupants.Weapons.Give(HandgunModels[random_gun_index_0], 300, true, true);
                        UtilClass.AdaptWeaponAttachments(occupants, 66, WeaponComponent.AtPiFlsh, WeaponComponent.AtPiSupp02);

                        occupants.Weapons.Give(WeaponHash.Knife, 1, false, true);
                        if (MiscClass.isNight)
                        {
                            occupants.Weapons.Give(WeaponHash.Flashlight, 1, false, true);
                        }

                        occupants.Weapons.Select(occupants.Weapons.BestWeapon.Hash, true);
                        //How I fixed the shooting.
                        if (occupants.CurrentPedGroup != group)
                        {
                            // The driver, seat index -1, is added as the group leader, and the
                            // formation is set at that point; passengers join as members.
                            if ((int)occupants.SeatIndex == -1)
                            {
                                group.Add(occupants, true);
                                group.FormationType = FormationType.Line;
                            }
                            else
                                group.Add(occupants, false);

                            // NeverLeavesGroup keeps each operative bound to this vehicle's group
                            // after it is set.
                            occupants.NeverLeavesGroup = true;
                        }
                        UtilClass.CallNative((Hash)0xC8A9481A01E63C28, new InputArgument[] { occupants, 0 });
                        UtilClass.CallNative((Hash)0xC44AA05345C992C6, new InputArgument[] { occupants });

                        UtilClass.CallNative((Hash)0x33A8F7F7D5F7F33C, new InputArgument[] { occupants, 60.0f });
                        UtilClass.CallNative((Hash)0xF107E836A70DCE05, new InputArgument[] { occupants, 60.0f });
                        UtilClass.CallNative((Hash)0xB195FFA8042FC5C3, new InputArgument[] { occupants, 1f });
                        UtilClass.CallNative((Hash)0xDED5AF5A0EA4B297, new InputArgument[] { occupants, 0.5f });

                        occupants.DiesInstantlyInWater = false;

                        // The same native gets 12 for land units and 25 for water units, and water
                        // units also get an extra native flag and have drowning turned off.
                        if (!isWaterSpawn)
                        {
                            UtilClass.CallNative((Hash)0x639B642FACBE4EDD, new InputArgument[] { occupants, 12 });
                        }
                        else
                        {
                            UtilClass.CallNative((Hash)0x639B642FACBE4EDD, new InputArgument[] { occupants, 25 });
                            UtilClass.CallNative((Hash)0xF99F62004024D506, new InputArgument[] { occupants, true });
                            occupants.DrownsInWater = false;
                        }
                        

                        //Adds blips if they dont use police blips.
                        if (!UtilClass.merryweatherUseCopBlip)
                        {
                            occupants.AddBlip();
                            occupants.CurrentBlip.Scale = 0.7f;
                            occupants.CurrentBlip.IsFriendly = false;
                            occupants.CurrentBlip.Sprite = BlipSprite.BountyHit;
                            occupants.CurrentBlip.Color = BlipColor.Red;
                            occupants.CurrentBlip.Name = "Merryweather Operative";
                        }
                        // Operatives share Main.cop_hash_key with police and are added to both
                        // policeArr and merryweatherArr, so they are tracked both as police and as
                        // Merryweather.
                        occupants.RelationshipGroup = Main.cop_hash_key;
                        UpdateStatusClass.policeArr.Add(occupants);
                        UpdateStatusClass.merryweatherArr.Add(occupants);
                    }
                    // Only land vehicles are placed on the ground; boats are left at the water
                    // spawn position.
                    if (!isWaterSpawn)
                    {
                        vehicle.PlaceOnGround();
                    }

                    if (current_vehicle == "caracara" || current_vehicle == "caracara2")
                    {
                        vehicle.PrimaryColor = VehicleColor.MatteBlack;
                    }
                    vehicle.Repair();
                    vehicle.Wash();
                    UtilClass.CallNative((Hash)0x25367DE49D64CF16, new InputArgument[] { vehicle, true });

                    vehicle.InstallModKit();
                    vehicle.SetMod(VehicleMod.Armor, 4, true);
                    vehicle.SetMod(VehicleMod.Brakes, 2, true);
                    vehicle.SetMod(VehicleMod.Engine, 3, true);
                    vehicle.SetMod(VehicleMod.Transmission, 2, true);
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
                    // The game time is stored next to the vehicle so UpdateStatusClass has the
                    // spawn time for each tracked vehicle.
                    UpdateStatusClass.vehicleArr.Add((vehicle, Game.GameTime));
                    // TotalSpawned and UnitCreationClass.amountSpawned rise only for units with a
                    // full crew.
                    TotalSpawned++;

                    UnitCreationClass.amountSpawned++;
                    // The first successful unit shows the authorization notification when
                    // UtilClass.notifyMerryweatherAuthorization is set; later units show a message
                    // only in debugging mode.
                    if (firstMerryweather) //first merryweather has spawned.
                    {
                        if (UtilClass.notifyMerryweatherAuthorization)
                        {
                            UI.Notify(UtilClass.merryweatherAuthorizeNotification);
                        }
                        firstMerryweather = false;
                    }
                    else //another operative unit has spawned.
                    {
                        if (UtilClass.isDebuggingMode)
                        {
                            UI.Notify("~g~1 Merryweather unit with " + vehicle.Occupants.Length + " operatives has been successfully deployed.");
                        }
                    }
                }
                else
                {
                    // Reached when some seats could not be filled; the peds that were created are
                    // deleted before the vehicle so that no partial crew is left behind.
                    UtilClass.Log($"[ERROR] Unfortunately, a Merryweather unit has not spawned properly with only {vehicle.Occupants.Length} operatives.");
                    if (vehicle.Occupants.Length != 0)
                    {
                        foreach (var occupants in vehicle.Occupants.ToArray())
                        {
                            occupants.Delete();
                        }
                    }
                    vehicle.Delete();
                }
            }

            // Example: after 3 counted calls with only 2 full units, ceiling(2) < 3 marks a miss
            // and sets SpawnChance to 100; the next call leaves ExpectedSpawnTotal at 3, and one
            // success brings TotalSpawned to 3 and clears the flag.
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

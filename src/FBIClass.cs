/*
 * Builds and equips FIB agent units as part of a police dispatch script that runs on the game's
 * script API. Each tick, OnTick waits until the game has finished loading and
 * Main.loadedNotification is set. It then reads the configured agent, vehicle and weapon lists
 * once into static arrays and averages a per-model value across all vehicle models. CreateUnit
 * reads those arrays, so it needs that setup to have run first: before then they are null. Each
 * CreateUnit call tries to place one four-agent vehicle near MiscClass.lastknownLocation,
 * registers it with UpdateStatusClass, and updates static counters that flag missed spawns.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Color = System.Drawing.Color;

namespace Police_Snipers_
{
    public class FBIClass : Script
    {
        /// <summary>
        /// Set on the first tick that runs while the game is not loading, and never cleared here.
        /// </summary>
        public static bool loadedClass = false;
        public static bool firstFBI = true;
        /// <summary>
        /// Counts successful units only; it is compared against ExpectedSpawnTotal at the end of
        /// every CreateUnit call.
        /// </summary>
        public static float TotalSpawned = 0;
        public static float ExpectedSpawnTotal = 0;
        /// <summary>
        /// While true, CreateUnit stops raising ExpectedSpawnTotal, so the target stays fixed until
        /// successful spawns catch up.
        /// </summary>
        public static bool HasMissedSpawns = false;
        public static int MaxTeams;
        /// <summary>
        /// The only write here is to 100, made whenever a spawn has been missed.
        /// </summary>
        public static int SpawnChance;
        /// <summary>
        /// Base dispatch stage for the accuracy and armor scaling in CreateUnit; each stage above
        /// it adds 4 accuracy and 8 armor.
        /// </summary>
        public static int AuthorizeStage = 4;

        public static int DeauthorizeStage = -1;
        /// <summary>
        /// Mean of the per-model values summed in OnTick over the land and coast vehicle lists
        /// together.
        /// </summary>
        public static float SeatsAverage;
        private static string[] agentModels;
        private static string[] default_vehicles;
        private static string[] coast_vehicles;
        private static string[] shotgun_models;
        private static string[] outside_weapon_models;
        private static string[] HandgunModels;
        /// <summary>
        /// Per-instance flag, while the arrays it guards are static; it makes the list parsing run
        /// only once for this script instance.
        /// </summary>
        private bool updatedIniVariables = false;

        public FBIClass()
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

                if (Main.loadedNotification && !updatedIniVariables)
                {
                    // Each list is parsed from its UtilClass setting with FormatIniInput. The
                    // parsing happens only once Main.loadedNotification is true, so it runs after
                    // the main script is up.
                    agentModels = UtilClass.FormatIniInput(UtilClass.fibAgentModels);
                    default_vehicles = UtilClass.FormatIniInput(UtilClass.fibLandVehicleModels);
                    coast_vehicles = UtilClass.FormatIniInput(UtilClass.fibCoastVehicleModels);
                    shotgun_models = UtilClass.FormatIniInput(UtilClass.fibShotgunModels);
                    outside_weapon_models = UtilClass.FormatIniInput(UtilClass.fibOutsideWeaponModels);
                    HandgunModels = UtilClass.FormatIniInput(UtilClass.fibHandgunModels);

                    // Held as a float so the later division is floating-point. If both lists are
                    // empty, 0f/0f gives NaN instead of throwing.
                    float vehicleTotal = default_vehicles.Length + coast_vehicles.Length;

                    string[] totalVehThen = default_vehicles.Concat(coast_vehicles).ToArray();

                    float totalVehSeatAmt = 0;

                    // For each model name, the first native turns the name into a uint, and the
                    // second native returns an int for that uint, which is added to the total. For
                    // example, land values 4 and 4 and a coast value of 2 give 10 / 3 ≈ 3.33.
                    foreach (string item in totalVehThen)
                    {
                        uint vehHashType = UtilClass.CallNative<uint>((Hash)15153829671144605900, item);

                        totalVehSeatAmt += UtilClass.CallNative<int>((Hash)3087559591220014500, vehHashType);
                    }

                    SeatsAverage = totalVehSeatAmt / vehicleTotal;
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

        public void CreateUnit(bool isWaterSpawn)
        {
            // The expected count only grows while no spawn is outstanding. After a failure, the
            // next calls leave it unchanged until TotalSpawned reaches it again.
            if (!HasMissedSpawns)
            {
                ExpectedSpawnTotal++;
            }

            Vehicle veh = null;

            Vector3 spawnpoint;
            float h; // spawn heading

            int randomVehIndex2;

            string agency_model;

            // Water and land spawns differ in their model list and in the node type passed to
            // FindSpawnLocation. Both search 250 to 350 units from the last known location.
            if (isWaterSpawn)
            {
                randomVehIndex2 = UtilClass.GenerateInclusiveRandom(0, coast_vehicles.Length - 1);

                agency_model = coast_vehicles[randomVehIndex2];

                // trying to spawn the vehicle on water
                (spawnpoint, h) = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation, agency_model, 250f, 350f, NodeType.Water);
            }
            else
            {
                randomVehIndex2 = UtilClass.GenerateInclusiveRandom(0, default_vehicles.Length - 1);

                agency_model = default_vehicles[randomVehIndex2];

                // trying to spawn the vehicle on road
                (spawnpoint, h) = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation, agency_model, 250f, 350f, NodeType.Ground);
            }

            // A zero vector from FindSpawnLocation means no point was found. In that case veh
            // stays null, and only the counter check at the end runs.
            if (spawnpoint != Vector3.Zero)
            {
                veh = World.CreateVehicle(UtilClass.RequestModel(agency_model), spawnpoint, h);
            }

            if (veh != null && veh.Exists())
            {
                int randomAgentIndex = UtilClass.GenerateInclusiveRandom(0, agentModels.Length - 1);

                string agency_ped = agentModels[randomAgentIndex];

                // Fills seats -1 to 2, the driver seat plus three more, all with the same randomly
                // chosen agent model. The loop stops at the first ped that fails to appear, which
                // then makes the occupant check below fail.
                for (int i = -1; i < 3; i++)
                {
                    Ped agency_Unit = veh.CreatePedOnSeat((VehicleSeat)i, UtilClass.RequestModel(agency_ped));

                    if (agency_Unit == null || !agency_Unit.Exists())
                    {
                        break;
                    }
                }

                // Anything but exactly four occupants sends the unit to the else branch, where the
                // vehicle and any peds already placed are deleted.
                if (veh.Occupants.Length == 4)
                {
                    // Everyone joins a new group. The driver is added as the leader and the
                    // formation is set to Line.
                    PedGroup agencyGroup = new PedGroup();

                    // One handgun model is chosen per vehicle, so every agent in the unit gets the
                    // same sidearm. Long guns are re-rolled for each agent.
                    int randomHand = UtilClass.GenerateInclusiveRandom(0, HandgunModels.Length - 1);

                    foreach (Ped unit in veh.Occupants)
                    {
                        UtilClass.CallNative((Hash)13475829523936935933, unit, true);

                        // Releases persistence on the ped. The agent stays tracked through
                        // policeArr and FBIArr.
                        if (unit.IsPersistent)
                        {
                            unit.MarkAsNoLongerNeeded();
                        }

                        int randomShotty = UtilClass.GenerateInclusiveRandom(0, shotgun_models.Length - 1);
                        int randomOutside = UtilClass.GenerateInclusiveRandom(0, outside_weapon_models.Length - 1);

                        int Shotcalc;
                        int Outcalc;
                        int randompercent = UtilClass.GenerateInclusiveRandom(1, 2);
                        int randomdist = UtilClass.GenerateInclusiveRandom(1, 100);
                        // Spreads 40 percentage points across the passenger seats. The driver
                        // (seat -1) gets 0, and later seats lose more shotgun chance. With 3
                        // passenger seats the step is about 13.33.
                        float increments = (40f / veh.PassengerSeats);
                        int unitseats = (int)unit.SeatIndex + 1;

                        // Outside with 3 passenger seats, the shotgun thresholds are 45, 32, 19
                        // and 5 from the driver back. Otherwise they are 70, 57, 44 and 30. A roll
                        // of 1 to 100 at or below the threshold gives a shotgun.
                        if (MiscClass.isOutside)
                        {
                            Shotcalc = 45 - (int)(unitseats * increments);
                            Outcalc = 100 - Shotcalc;
                        }
                        else
                        {
                            Shotcalc = 70 - (int)(unitseats * increments);
                            Outcalc = 100 - Shotcalc;
                        }

                        if ((randomdist <= Shotcalc))
                        {
                            unit.Weapons.Give(shotgun_models[randomShotty], 250, true, true);

                            UtilClass.AdaptWeaponAttachments(unit, 66, WeaponComponent.AtArFlsh, WeaponComponent.AtArSupp);

                            // At dispatch stage 4 this gives accuracy 70 and armor 90 to 120. At
                            // stage 6 it gives 78 and 106 to 136. Stages below AuthorizeStage
                            // lower both values.
                            unit.Accuracy = 70 + (4 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                            unit.MaxHealth = 200;
                            unit.Health = 200;
                            unit.Armor = UtilClass.GenerateInclusiveRandom(90, 120) + (8 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                            unit.ShootRate = 300;

                            UtilClass.CallNative((Hash)5592521861259579479, unit, 2);
                            UtilClass.CallNative((Hash)14367094196529200552, unit, 2);
                            UtilClass.CallNative((Hash)4350590797670664571, unit, 0);
                            UtilClass.CallNative((Hash)505451025464023626, unit, 2);

                            UtilClass.SetPedCombatBehaviors(unit, CombatInfoType.Swat, LoadoutType.Shotgun, true, true);

                            unit.FiringPattern = FiringPattern.FullAuto;

                        }
                        else
                        {
                            unit.Weapons.Give(outside_weapon_models[randomOutside], 500, true, true);

                            UtilClass.AdaptWeaponAttachments(unit, 66, WeaponComponent.AtArFlsh, WeaponComponent.AtArSupp);

                            // The group of the weapon just given decides the tier: SMGs get armor
                            // 60 to 90, and other weapons get 35 to 65. Both tiers use base
                            // accuracy 50.
                            if (unit.Weapons.Current.Group == WeaponGroup.SMG)
                            {
                                unit.Accuracy = 50 + (4 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                                unit.MaxHealth = 200;
                                unit.Health = 200;
                                unit.Armor = UtilClass.GenerateInclusiveRandom(60, 90) + (8 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                                unit.ShootRate = 300;

                                UtilClass.CallNative((Hash)5592521861259579479, unit, 2);
                                UtilClass.CallNative((Hash)14367094196529200552, unit, 2);
                                UtilClass.CallNative((Hash)4350590797670664571, unit, 1);
                                UtilClass.CallNative((Hash)505451025464023626, unit, 2);

                                UtilClass.SetPedCombatBehaviors(unit, CombatInfoType.Swat, LoadoutType.SMG, true, true);

                                unit.FiringPattern = FiringPattern.BurstFire;
                            }
                            else
                            {
                                unit.Accuracy = 50 + (4 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                                unit.MaxHealth = 200;
                                unit.Health = 200;
                                unit.Armor = UtilClass.GenerateInclusiveRandom(35, 65) + (8 * (DispatchStageUtil.dispatchStage - AuthorizeStage));
                                unit.ShootRate = 300;

                                UtilClass.CallNative((Hash)5592521861259579479, unit, 2);
                                UtilClass.CallNative((Hash)14367094196529200552, unit, 2);
                                UtilClass.CallNative((Hash)4350590797670664571, unit, 2);
                                UtilClass.CallNative((Hash)505451025464023626, unit, 2);

                                UtilClass.SetPedCombatBehaviors(unit, CombatInfoType.Swat, LoadoutType.Rifle, true, true);

                                unit.FiringPattern = FiringPattern.BurstFire;
                            }
                        }

                        unit.CanSwitchWeapons = true;

                        // Every agent also gets the shared handgun and a nightstick. A flashlight
                        // is added only at night.
                        unit.Weapons.Give(HandgunModels[randomHand], 200, true, true);

                        UtilClass.AdaptWeaponAttachments(unit, 66, WeaponComponent.AtPiFlsh, WeaponComponent.AtPiSupp);

                        unit.Weapons.Give(WeaponHash.Nightstick, 1, false, true);

                        if (MiscClass.isNight)
                        {
                            unit.Weapons.Give(WeaponHash.Flashlight, 1, false, true);
                        }

                        // Runs after every weapon has been given, so the agent ends up holding the
                        // best of all its weapons.
                        unit.Weapons.Select(unit.Weapons.BestWeapon.Hash, true);

                        // The driver joins as leader and sets the Line formation. Other occupants
                        // join as plain members, and every agent is kept from leaving the group.
                        if (unit.CurrentPedGroup != agencyGroup)
                        {
                            if (unit.SeatIndex == VehicleSeat.Driver)
                            {
                                agencyGroup.Add(unit, true);
                                agencyGroup.FormationType = FormationType.Line;
                            }
                            else
                            {
                                agencyGroup.Add(unit, false);
                            }

                            unit.NeverLeavesGroup = true;
                        }

                        UtilClass.CallNative((Hash)14459167355187903528, unit, 0);
                        UtilClass.CallNative((Hash)14144293859224031942, unit);
                        UtilClass.CallNative((Hash)3722497735840494396, unit, 75f);
                        UtilClass.CallNative((Hash)17368105809406184965, unit, 75f);
                        UtilClass.CallNative((Hash)12796415013332960707, unit, 1f);
                        UtilClass.CallNative((Hash)16056932847786963607, unit, 0.5f);

                        unit.DiesInstantlyInWater = false;

                        // Water units get different native arguments and cannot drown. Every
                        // agent, land or water, has instant death in water turned off just above.
                        if (isWaterSpawn)
                        {
                            UtilClass.CallNative((Hash)7177440587069411037, unit, 25);
                            UtilClass.CallNative((Hash)17987203189956728070, unit, true);
                            unit.DrownsInWater = false;
                        }
                        else
                        {
                            UtilClass.CallNative((Hash)7177440587069411037, unit, 12);
                        }

                        // A custom blip is added only when fibUseCopBlip is off.
                        if (!UtilClass.fibUseCopBlip)
                        {
                            unit.AddBlip();

                            unit.CurrentBlip.Scale = 0.7f;
                            unit.CurrentBlip.IsFriendly = false;
                            unit.CurrentBlip.Sprite = BlipSprite.PoliceStation;
                            unit.CurrentBlip.Color = (BlipColor)53;
                            unit.CurrentBlip.Name = "FIB Agent";
                        }

                        // Agents share the cop relationship group and are registered in both the
                        // general police list and the FIB list.
                        unit.RelationshipGroup = Main.cop_hash_key;

                        UpdateStatusClass.policeArr.Add(unit);
                        UpdateStatusClass.FBIArr.Add(unit);
                    }

                    // Only land vehicles are settled onto the ground; boats keep the position
                    // FindSpawnLocation chose.
                    if (!isWaterSpawn)
                    {
                        veh.PlaceOnGround();
                    }

                    if (veh.IsPersistent)
                    {
                    }

                    veh.Repair();
                    veh.Wash();

                    UtilClass.CallNative((Hash)2681469048992354070, veh, true);
                    veh.InstallModKit();

                    // Mods are applied after InstallModKit, which comes first in this sequence.
                    veh.SetMod(VehicleMod.Armor, 4, true); // armor
                    veh.SetMod(VehicleMod.Brakes, 2, true); // upgraded brakes
                    veh.SetMod(VehicleMod.Engine, 3, true); // upgraded engine
                    veh.SetMod(VehicleMod.Transmission, 2, true); // upgraded transmission
                    veh.ToggleMod(VehicleToggleMod.Turbo, true); // turbo
                    veh.NumberPlateType = NumberPlateType.BlueOnWhite3; // plate type
                    veh.WindowTint = VehicleWindowTint.LightSmoke; // tint windows

                    veh.FreezePosition = true;
                    veh.EngineRunning = true; // start the car

                    veh.FreezePosition = false;

                    if (veh.HasSiren)
                    {
                        veh.SirenActive = true;
                    }

                    if (!veh.LightsOn)
                    {
                        veh.LightsOn = true;
                    }

                    // The vehicle is stored with the game time at which it spawned.
                    UpdateStatusClass.vehicleArr.Add((veh, Game.GameTime));

                    TotalSpawned++;

                    UnitCreationClass.amountSpawned++;

                    // The first successful unit posts the authorization notice, if that notice is
                    // enabled. Later units post a success message only in debugging mode.
                    if (firstFBI)
                    {
                        if (UtilClass.notifyFIBAuthorization)
                        {
                            UI.Notify(UtilClass.fibAuthorizeNotification); // FIB have been authorized.
                        }

                        firstFBI = false;
                    }
                    else
                    {
                        if (UtilClass.isDebuggingMode)
                        {
                            UI.Notify($"~g~1 FIB unit with {veh.Occupants.Length} agents has been successfully deployed.");
                        }
                    }
                }
                else
                {
                    UtilClass.Log($"[ERROR] Unfortunately, a FIB unit has not spawned properly with only {veh.Occupants.Length} agents.");

                    if (veh.Occupants.Length != 0)
                    {
                        foreach (Ped ped in veh.Occupants.ToArray())
                        {
                            ped.Delete();
                        }
                    }

                    veh.Delete();
                }
            }

            // Runs on every call, including ones where nothing spawned. For example, with an
            // expected total of 3 and only 2 spawned, the flag is set and SpawnChance goes to 100.
            // A later success that brings TotalSpawned to 3 clears the flag.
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

/*
 * Spawns an armored land or coastal vehicle with a full squad of soldiers and tracks expected and
 * actual spawns in static fields shared with other scripts. OnTick waits until loading is over
 * and, once Main.loadedNotification is set, parses six configured model lists one time; CreateUnit
 * indexes those arrays directly, so it relies on that tick having run. CreateUnit takes a water
 * flag that decides both the vehicle list and the node type searched, fills every seat with one
 * soldier model, gives each soldier a seat-weighted random loadout, joins all soldiers into one
 * group led by the driver, equips and registers the vehicle, and ends by updating the missed-spawn
 * state.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Media;

namespace Police_Snipers_
{
    public class SANGArmoredVehicleClass : Script
    {
        /// <summary>
        /// Hooks the per-frame handler, which performs the one-time list parsing, and the key
        /// handlers into the script host.
        /// </summary>
        public SANGArmoredVehicleClass()
        {
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        /// <summary>
        /// Set on the first tick that runs outside a loading screen.
        /// </summary>
        public static bool loadedClass = false;
        /// <summary>
        /// The first successful spawn shows the authorization notice, if that notice is enabled,
        /// and clears this flag; later spawns notify only in debugging mode.
        /// </summary>
        public static bool firstArmoredVehicle = true;
        /// <summary>
        /// Receives Game.GameTime on each successful spawn.
        /// </summary>
        public static int timeStorage; //^ used for some tasking

        /// <summary>
        /// Counts successful spawns; rounded up with Math.Ceiling and compared with
        /// ExpectedSpawnTotal at the end of CreateUnit.
        /// </summary>
        public static float TotalSpawned = 0;

        public static int MaxVehicles;
        public static int MinVehicles;

        /// <summary>
        /// Rises by one per call only while no spawn is flagged as missed, so a failed spawn is
        /// retried without raising the target.
        /// </summary>
        public static float ExpectedSpawnTotal = 0;
        public static float SeatsAverage;
        /// <summary>
        /// True while TotalSpawned trails ExpectedSpawnTotal; it freezes the expected total until a
        /// retry succeeds.
        /// </summary>
        public static bool HasMissedSpawns = false;
        public static int RespawnTime = 45; //default respawn time

        public static int AuthorizeStage = 7; //default authorization stage = 7
        public static int DeauthorizeStage = -1; // default deauthorization stage = -1

        /// <summary>
        /// Forced to 100 whenever spawns fall behind the expected total.
        /// </summary>
        public static int SpawnChance;
        /// <summary>
        /// Ensures the six model lists are parsed once per script instance.
        /// </summary>
        private bool updatedIniVariables = false;


        public void OnTick(object sender, EventArgs e)
        {


            if (Game.IsLoading)
            {
                return;
            }

            if (!loadedClass)
            {
                loadedClass = true;
            }

            // The arrays below stay null until this block runs, once Main.loadedNotification is
            // set.
            if (Main.loadedNotification && !updatedIniVariables)
            {
                soldier_models = UtilClass.FormatIniInput(UtilClass.sangArmoredVehiclePedModels);
                default_vehicles = UtilClass.FormatIniInput(UtilClass.sangArmoredVehicleLandModels);
                coast_vehicles = UtilClass.FormatIniInput(UtilClass.sangArmoredVehicleCoastModels);
                outside_weapon_models = UtilClass.FormatIniInput(UtilClass.sangArmoredVehicleOutsideWeaponModels);
                shotgun_models = UtilClass.FormatIniInput(UtilClass.sangArmoredVehicleShotgunModels);
                HandgunModels = UtilClass.FormatIniInput(UtilClass.sangArmoredVehicleHandgunModels);

                updatedIniVariables = true;
            }
        }

        public void OnKeyUp(object sender, KeyEventArgs e)
        {




        }

        public void OnKeyDown(object sender, KeyEventArgs e)
        {

        }
        /// <summary>
        /// Soldier models; one entry is chosen per vehicle and used for every seat.
        /// </summary>
        private static string[] soldier_models;
        private static string[] default_vehicles;
        /// <summary>
        /// Vehicle models used only for water spawns; land spawns use default_vehicles.
        /// </summary>
        private static string[] coast_vehicles;
        private static string[] outside_weapon_models;
        /// <summary>
        /// Shotgun list, used by soldiers whose seat roll falls under the gunner percentage;
        /// outside_weapon_models arms the rest.
        /// </summary>
        private static string[] shotgun_models;
        /// <summary>
        /// Each soldier also gets a sidearm from this list; one index is drawn per vehicle, so the
        /// whole squad carries the same sidearm.
        /// </summary>
        private static string[] HandgunModels;
        /// <summary>
        /// Spawns one armored vehicle and squad, on water nodes when isWaterSpawn is true and on
        /// ground nodes otherwise, or deletes a partly built one; a call that finds no location
        /// creates nothing but still counts toward the expected total.
        /// </summary>
        public void CreateUnit(bool isWaterSpawn)
        {
            // Example: if the first call fails, expected stays at 1 for the next call instead of
            // rising to 2.
            if (!HasMissedSpawns)
            {
                ExpectedSpawnTotal += 1;
            }

            Vehicle vehicle = null;

            Vector3 pos;
            float hd;
            int vehIndex;
            string randomHash;
            // The water flag picks both the vehicle list and the node type; both searches look
            // between 275 and 375 units from the last known location.
            if (isWaterSpawn)
            {
                vehIndex = UtilClass.GenerateInclusiveRandom(0, coast_vehicles.Length - 1);
                randomHash = coast_vehicles[vehIndex];
                (pos, hd) = UtilClass.FindSpawnLocation(
                MiscClass.lastknownLocation,
                randomHash,
                275f,
                375f,
                NodeType.Water
            );
            }
            else
            {
                vehIndex = UtilClass.GenerateInclusiveRandom(0, default_vehicles.Length - 1);
                randomHash = default_vehicles[vehIndex];
                (pos, hd) = UtilClass.FindSpawnLocation(
                MiscClass.lastknownLocation,
                randomHash,
                275f,
                375f,
                NodeType.Ground
            );
            }


            // A zero position is treated as "no location found"; the vehicle then stays null and
            // only the bookkeeping at the end runs.
            if (pos != Vector3.Zero)
            {
                vehicle = World.CreateVehicle(UtilClass.RequestModel(randomHash), pos, hd);
            }

            if (vehicle != null && vehicle.Exists())
            {
                int unitHashesIndex = UtilClass.GenerateInclusiveRandom(0, soldier_models.Length - 1);
                string unitModel = soldier_models[unitHashesIndex];

                // Seat -1 is the driver, so a vehicle with 3 passenger seats gets 4 soldiers.
                for (int i = -1; i < vehicle.PassengerSeats; i++)
                {
                    Ped cop = vehicle.CreatePedOnSeat((VehicleSeat)i, UtilClass.RequestModel(unitModel));

                    // Stops at the first seat that fails; the full-crew check below then rejects
                    // the vehicle.
                    if (cop == null || !cop.Exists())
                    {
                        break;
                    }

                }

                // Requires every seat filled, driver included; otherwise the else branch deletes
                // the squad and the vehicle.
                if (vehicle.Occupants.Length == vehicle.PassengerSeats + 1)
                {
                    // A new group becomes the squad that every occupant joins below.
                    PedGroup pedGroup = new PedGroup();

                    // Drawn once outside the loop, so all occupants share one sidearm; it indexes
                    // HandgunModels despite its name.
                    int weaponShotgunHashIndex = UtilClass.GenerateInclusiveRandom(0, HandgunModels.Length - 1);


                    foreach (Ped cop in vehicle.Occupants)
                    {
                        UtilClass.CallNative((Hash)0xBB03C38DD3FB7FFD, cop, true);

                        // No soldier in this squad stays persistent; each one that is persistent
                        // is released to the game's cleanup.
                        if (cop.IsPersistent)
                        {
                            cop.MarkAsNoLongerNeeded();
                        }

                        int shotgunIndex = UtilClass.GenerateInclusiveRandom(0, shotgun_models.Length - 1);

                        int outsideIndex = UtilClass.GenerateInclusiveRandom(0, outside_weapon_models.Length - 1);

                        int primaryWeaponAttachMentIndex = UtilClass.GenerateInclusiveRandom(1, 2);
                        // This 1 to 100 roll is compared with gunner_percent to pick between the
                        // shotgun and the outside-weapon loadout.
                        int secondaryWeaponAttachMentIndex = UtilClass.GenerateInclusiveRandom(1, 100);

                        // Spreads 40 percentage points over the passenger seats; with 4 passenger
                        // seats each seat step is 10.
                        float pilot_gap = 40f / vehicle.PassengerSeats;
                        // Shifts seat numbers up by one so the driver (-1) becomes 0 and the first
                        // passenger becomes 1.
                        int pilot_seat_index = (int)cop.SeatIndex + 1;

                        int gunner_percent = 0;
                        int rifle_percent;

                        // With 4 passenger seats outdoors, the driver gets 45, the first passenger
                        // 35 and the last passenger 5; indoors the same seats get 70, 60 and 30,
                        // so drivers and indoor squads more often get shotguns.
                        if (MiscClass.isOutside)
                        {
                            gunner_percent = 45 - ((int)(pilot_seat_index * pilot_gap));
                            rifle_percent = 100 - gunner_percent;
                        }
                        else
                        {
                            gunner_percent = 70 - ((int)(pilot_seat_index * pilot_gap));
                            rifle_percent = 100 - gunner_percent;
                        }



                        // Example: an outdoor driver rolling 40 gets a shotgun because 40 <= 45; a
                        // roll of 46 gives the outside weapon.
                        if (secondaryWeaponAttachMentIndex <= gunner_percent)
                        {
                            cop.Weapons.Give(shotgun_models[shotgunIndex], 500, true, true);

                            // The loadout is chosen by exact, case-sensitive comparison of the
                            // model string, so the configured name must match exactly for these
                            // components to apply.
                            if (shotgun_models[shotgunIndex] == "WEAPON_ASSAULTSHOTGUN")
                            {
                                cop.Weapons.Current.SetComponent((WeaponComponent)0x0C164F53, true);
                                cop.Weapons.Current.SetComponent((WeaponComponent)0x86BD7F72, true);

                                UtilClass.AdaptWeaponAttachments(cop, 66, (WeaponComponent)0x837445AA, (WeaponComponent)0x7BC4CDDC);
                            }
                            else if (shotgun_models[shotgunIndex] == "WEAPON_HEAVYSHOTGUN")
                            {
                                cop.Weapons.Current.SetComponent((WeaponComponent)0x0C164F53, true);
                                UtilClass.CallNative((Hash)0xD966D51AA5B28BB9, cop, (uint)cop.Weapons.Current.Hash, 0x88C7DA53u);

                                // The second component is added only when the check on the current
                                // weapon reports the first component active.
                                if (cop.Weapons.Current.IsComponentActive((WeaponComponent)0x324F2D5F))
                                {
                                    cop.Weapons.Current.SetComponent((WeaponComponent)0x971CF6FD, true);

                                }

                                UtilClass.AdaptWeaponAttachments(cop, 66, (WeaponComponent)0xA73D4664, (WeaponComponent)0x7BC4CDDC);
                            }
                            else
                            {
                                UtilClass.AdaptWeaponAttachments(cop, 66, (WeaponComponent)0x7BC4CDDC, (WeaponComponent)0x837445AA);
                            }



                            // Shotgun soldiers get the highest accuracy in this class, 85, and
                            // fire full auto.
                            cop.Accuracy = 85;
                            cop.MaxHealth = 200;
                            cop.Health = 200;
                            // Armor scales by 25 per dispatch stage above AuthorizeStage; at stage
                            // 8 with AuthorizeStage 7 it is a random 80 to 120 plus 25, which
                            // gives 105 to 145.
                            cop.Armor = UtilClass.GenerateInclusiveRandom(80, 120) + 25 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                            cop.ShootRate = 300;
                            UtilClass.CallNative((Hash)0x4D9CA1009AFBD057, cop, 2);
                            UtilClass.CallNative((Hash)0xC7622C0D36B2FDA8, cop, 2);
                            UtilClass.CallNative((Hash)0x3C606747B23E497B, cop, 0);
                            UtilClass.CallNative((Hash)0x0703B9079823DA4A, cop, 2);



                            UtilClass.SetPedCombatBehaviors(cop, CombatInfoType.Army, LoadoutType.Shotgun, true, true);

                            cop.FiringPattern = FiringPattern.FullAuto;
                        }
                        else
                        {
                            cop.Weapons.Give(outside_weapon_models[outsideIndex], 1000, true, true);
                            UtilClass.AdaptWeaponAttachments(cop, 66, (WeaponComponent)0x7BC4CDDC, (WeaponComponent)0x837445AA);

                            // SMG and rifle soldiers share accuracy 65 and full-auto fire; rifle
                            // soldiers get the lower armor roll of 70 to 110 before the stage
                            // bonus.
                            if (cop.Weapons.Current.Group == WeaponGroup.SMG)
                            {
                                cop.Accuracy = 65;
                                cop.MaxHealth = 200;
                                cop.Health = 200;
                                cop.Armor = UtilClass.GenerateInclusiveRandom(80, 120) + 25 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                                cop.ShootRate = 300;

                                UtilClass.CallNative((Hash)0x4D9CA1009AFBD057, cop, 2);
                                UtilClass.CallNative((Hash)0xC7622C0D36B2FDA8, cop, 2);
                                UtilClass.CallNative((Hash)0x3C606747B23E497B, cop, 1);
                                UtilClass.CallNative((Hash)0x0703B9079823DA4A, cop, 2);

                                UtilClass.SetPedCombatBehaviors(cop, CombatInfoType.Army, LoadoutType.SMG, true, true);


                                cop.FiringPattern = FiringPattern.FullAuto;
                            }
                            else
                            {
                                cop.Accuracy = 65;
                                cop.MaxHealth = 200;
                                cop.Health = 200;
                                cop.Armor = UtilClass.GenerateInclusiveRandom(70, 110) + 25 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                                cop.ShootRate = 300;

                                UtilClass.CallNative((Hash)0x4D9CA1009AFBD057, cop, 2);
                                UtilClass.CallNative((Hash)0xC7622C0D36B2FDA8, cop, 2);
                                UtilClass.CallNative((Hash)0x3C606747B23E497B, cop, 2);
                                UtilClass.CallNative((Hash)0x0703B9079823DA4A, cop, 2);

                                UtilClass.SetPedCombatBehaviors(cop, CombatInfoType.Army, LoadoutType.Rifle, true, true);
                                cop.FiringPattern = FiringPattern.FullAuto;
                            }
                        }

                        // Every soldier, whatever the primary weapon, also gets the sidearm, a
                        // knife, and a flashlight at night, and then the best weapon is selected
                        // again so that it is the one held.
                        cop.CanSwitchWeapons = true;

                        cop.Weapons.Give(HandgunModels[weaponShotgunHashIndex], 300, true, true);
                        UtilClass.AdaptWeaponAttachments(cop, 66, (WeaponComponent)0x359B7AAE, (WeaponComponent)0xC304849A);
                        cop.Weapons.Give(WeaponHash.Knife, 1, false, true);
                        if (MiscClass.isNight)
                        {
                            cop.Weapons.Give(WeaponHash.Flashlight, 1, false, true);
                        }
                        cop.Weapons.Select(cop.Weapons.BestWeapon.Hash, true);

                        

                        // The driver joins as group leader and sets a line formation; every other
                        // occupant joins as a member, and NeverLeavesGroup keeps each one in the
                        // squad.
                        if (cop.CurrentPedGroup != pedGroup)
                        {
                            if (cop.SeatIndex == VehicleSeat.Driver)
                            {
                                pedGroup.Add(cop, true);
                                pedGroup.FormationType = FormationType.Line;
                            }
                            else
                            {
                                pedGroup.Add(cop, false);
                            }

                            cop.NeverLeavesGroup = true;
                        }

                        UtilClass.CallNative((Hash)0xC8A9481A01E63C28, cop, 0);
                        UtilClass.CallNative((Hash)0xC44AA05345C992C6, cop);

                        UtilClass.CallNative((Hash)0x33A8F7F7D5F7F33C, cop, 85f);
                        UtilClass.CallNative((Hash)0xF107E836A70DCE05, cop, 85f);
                        UtilClass.CallNative((Hash)0xB195FFA8042FC5C3, cop, 1f);
                        UtilClass.CallNative((Hash)0xDED59D2971BF7297, cop, .5f);

                        UtilClass.CallNative((Hash)0x9F7794730795E019, cop, 3, false);
                        cop.DiesInstantlyInWater = false;

                        // Land and water squads get different values from this call; water squads
                        // also get a further native call and do not drown.
                        if (!isWaterSpawn)
                        {
                            UtilClass.CallNative((Hash)0x639B642FACBE4EDD, cop, 12);
                        }
                        else
                        {
                            UtilClass.CallNative((Hash)0x639B642FACBE4EDD, cop, 25);
                            UtilClass.CallNative((Hash)0xF99F62004024D506, cop, true);
                            cop.DrownsInWater = false;

                        }


                        cop.RelationshipGroup = Main.cop_hash_key; //set cop relationship group (hash)    

                        UpdateStatusClass.policeArr.Add(cop);
                    }

                    // Only land vehicles are placed on the ground; water vehicles stay where the
                    // water node placed them.
                    if (!isWaterSpawn)
                    {
                        vehicle.PlaceOnGround();
                    }




                    vehicle.AddBlip();
                    vehicle.CurrentBlip.IsFriendly = false;
                    // Land vehicles use the tank sprite; water vehicles use a numbered sprite.
                    if (!isWaterSpawn)
                    {
                        vehicle.CurrentBlip.Sprite = BlipSprite.Tank;
                    }
                    else
                    {
                        vehicle.CurrentBlip.Sprite = (BlipSprite)558;
                    }
                    vehicle.CurrentBlip.Color = BlipColor.Red;
                    vehicle.CurrentBlip.Name = vehicle.DisplayName;

                    // Only these two exact model strings make the vehicle bulletproof; any other
                    // spelling or letter case does not.
                    if (randomHash == "RHINO")
                    {
                        vehicle.IsBulletProof = true;
                    }
                    if (randomHash == "khanjali")
                    {
                        vehicle.IsBulletProof = true;
                    }


                    vehicle.Repair();
                    vehicle.Wash();

                    UtilClass.CallNative((Hash)0x25367DE49D64CF16, vehicle, true);
                    // Vehicle tuning follows the crew setup and matches the aircraft setup: armor,
                    // brakes, engine, transmission and turbo, and the tires cannot burst.
                    vehicle.InstallModKit(); //mandatory for modifying vehicles

                    vehicle.SetMod(VehicleMod.Armor, 4, true);
                    vehicle.SetMod(VehicleMod.Brakes, 2, true);
                    vehicle.SetMod(VehicleMod.Engine, 3, true);
                    vehicle.SetMod(VehicleMod.Transmission, 2, true);
                    vehicle.CanTiresBurst = false; //police tires don't explode


                    vehicle.ToggleMod(VehicleToggleMod.Turbo, true);

                    // The engine is started while the position is held, then the vehicle is
                    // released.
                    vehicle.FreezePosition = true;
                    vehicle.EngineRunning = true;
                    vehicle.FreezePosition = false;


                    if (vehicle.HasSiren)
                    {
                        vehicle.SirenActive = true; //pd lights
                    }
                    if (!vehicle.LightsOn)
                    {
                        vehicle.LightsOn = true; //pd lights
                    }

                    // The spawn time is stored with the vehicle in vehicleArr, and the vehicle is
                    // also added to armoredVehicleArr.
                    UpdateStatusClass.vehicleArr.Add((vehicle, Game.GameTime));
                    UpdateStatusClass.armoredVehicleArr.Add(vehicle);
                    TotalSpawned += 1;
                    timeStorage = Game.GameTime;
                    UnitCreationClass.amountSpawned++;
                    // The authorization notice appears at most once per session, and only if it is
                    // enabled.
                    if (firstArmoredVehicle)
                    {
                        if (UtilClass.notifySangArmoredVehicleAuthorization)
                        {
                            UI.Notify(UtilClass.sangArmoredVehicleAuthorizeNotification);
                        }
                        firstArmoredVehicle = false;
                    }
                    else
                    {
                        if (UtilClass.isDebuggingMode)
                        {
                            UI.Notify("~g~An armored vehicle has been successfully deployed to the scene of the crime.");
                        }
                    }
                }
                else
                {
                    // Failure path: the partial squad is logged, and its members are deleted
                    // before the vehicle.
                    UtilClass.Log($"[ERROR] Unfortunately, an armored vehicle unit has not spawned properly with only {vehicle.Occupants.Length} soldiers.");
                    if (vehicle.Occupants.Length != 0)
                    {
                        // ToArray copies the occupants, so deleting peds does not change the
                        // collection being looped over.
                        foreach (Ped ped in vehicle.Occupants.ToArray())
                        {
                            ped.Delete();
                        }
                    }
                    vehicle.Delete();
                }
            }

            // Example: expected 3 and spawned 2 gives ceiling 2 < 3, so the next call is forced
            // with chance 100 and does not raise the expected total; one success brings both to 3
            // and clears the flag.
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

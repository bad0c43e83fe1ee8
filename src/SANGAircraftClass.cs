/*
 * Spawns an aircraft crew for the police response and keeps spawn bookkeeping in static fields
 * that other scripts read. OnTick waits until loading is over and, once Main.loadedNotification is
 * set, parses the configured pilot, aircraft and weapon model lists one time into the private
 * arrays that CreateUnit draws from, so CreateUnit depends on that step having run first.
 * CreateUnit picks a random aircraft, places it above a ground node near the last known location,
 * fills every seat with one pilot model, arms and tunes each crew member, equips the aircraft and
 * registers it all in the UpdateStatusClass lists. Each call ends by comparing spawned and
 * expected totals to flag missed spawns.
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
    public class SANGAircraftClass : Script
    {
        
        /// <summary>
        /// Hooks the per-frame handler, which does the one-time model list loading, and the key
        /// handlers into the script host.
        /// </summary>
        public SANGAircraftClass()
        {
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        /// <summary>
        /// Set on the first tick that runs outside a loading screen; static so other scripts can
        /// check it.
        /// </summary>
        public static bool loadedClass = false;
        /// <summary>
        /// The first successful spawn shows the authorization notice, if that notice is enabled,
        /// and clears this flag; later spawns notify only in debugging mode.
        /// </summary>
        public static bool firstAircraft = true;
        /// <summary>
        /// Receives Game.GameTime on each successful spawn.
        /// </summary>
        public static int timeStorage; //^ used for some tasking

        /// <summary>
        /// Counts successful spawns only; the end of CreateUnit rounds it up with Math.Ceiling and
        /// compares it with ExpectedSpawnTotal.
        /// </summary>
        public static float TotalSpawnAmount = 0;

        public static int MaxAircraft;
        public static int MinAircraft;
        /// <summary>
        /// Rises by one per CreateUnit call only while no spawn is flagged as missed, so a retry
        /// after a failure does not raise the target again.
        /// </summary>
        public static int ExpectedSpawnTotal = 0;
        /// <summary>
        /// True while TotalSpawnAmount trails ExpectedSpawnTotal; it freezes ExpectedSpawnTotal
        /// until a retry succeeds.
        /// </summary>
        public static bool HasMissedSpawns = false;
        public static int RespawnTime = 120; //default respawn time

        public static int AuthorizeStage = 7; //default authorization stage = 7
        public static int DeauthorizeStage = -1; // default deauthorization stage = -1

        /// <summary>
        /// Forced to 100 whenever spawns fall behind the expected total.
        /// </summary>
        public static int SpawnChance;
        /// <summary>
        /// Per-instance guard so the model lists are parsed only once, on the first tick after
        /// Main.loadedNotification is set.
        /// </summary>
        private bool updatedIniVariables = false;


        public void OnTick(object sender, EventArgs e)
        {
            // Nothing runs during loading screens, so the class is not marked loaded and the lists
            // are not read until play resumes.
            if (Game.IsLoading)
            {
                return;
            }

            if (!loadedClass)
            {
                loadedClass = true;
            }

            // The ini strings are read only after Main.loadedNotification is set; until then the
            // three arrays below stay null.
            if (Main.loadedNotification && !updatedIniVariables)
            {
                pilotHashes = UtilClass.FormatIniInput(UtilClass.sangAircraftPilotModels);
                aircraftHashes = UtilClass.FormatIniInput(UtilClass.sangAircraftVehicleModels);
                weaponHashes = UtilClass.FormatIniInput(UtilClass.sangAircraftWeaponModels);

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
        /// Null until OnTick parses them; CreateUnit indexes them directly, so it must not run
        /// before that tick.
        /// </summary>
        private static string[] pilotHashes;
        private static string[] aircraftHashes;
        private static string[] weaponHashes;
        /// <summary>
        /// Spawns one aircraft with a full crew, or deletes a partly built one, and then updates
        /// the missed-spawn state; a call that finds no location creates nothing but still counts
        /// toward the expected total.
        /// </summary>
        public void CreateUnit()
        {
            // Example: first call sets expected to 1; if it fails, HasMissedSpawns becomes true
            // and the next call keeps expected at 1.
            if (!HasMissedSpawns)
            {
                ExpectedSpawnTotal += 1;
            }

            Vehicle vehicle = null;

            // The lift is added to the ground position found below, so a modifier of 1.5 places
            // the aircraft 150 units above the node.
            var heightmod = new Vector3(0, 0, 100 * MiscClass.airHeightModifier);
            // The bounds are inclusive, so 0 to Length - 1 can pick any entry.
            int vehIndex = UtilClass.GenerateInclusiveRandom(0, aircraftHashes.Length - 1);
            string randomHash = aircraftHashes[vehIndex];
            (Vector3 pos, float hd) = UtilClass.FindSpawnLocation(
                MiscClass.lastknownLocation,
                randomHash,
                350f,
                500f,
                NodeType.Ground
            );

            // The location search looks for a ground node between 350 and 500 units from the last
            // known location for the chosen model.
            Vector3 newpos = pos + heightmod;
            // This equals testing pos against Vector3.Zero, which the code treats as "no location
            // found"; the vehicle then stays null and only the bookkeeping at the end runs.
            if (newpos != Vector3.Zero + heightmod)
            {
                vehicle = World.CreateVehicle(UtilClass.RequestModel(randomHash), newpos, hd);
            }

            if (vehicle != null && vehicle.Exists())
            {
                // One pilot model is chosen for the whole crew.
                int pilotHashesIndex = UtilClass.GenerateInclusiveRandom(0, pilotHashes.Length - 1);
                string pilotModel = pilotHashes[pilotHashesIndex];

                // Seat -1 is the driver, so with 3 passenger seats the loop fills seats -1, 0, 1
                // and 2, which makes 4 peds.
                for (int i = -1; i < vehicle.PassengerSeats; i++)
                {
                    Ped pilot = vehicle.CreatePedOnSeat((VehicleSeat)i, UtilClass.RequestModel(pilotModel));

                    // Stops at the first seat that fails; the occupant check below then rejects
                    // the partial crew.
                    if ((pilot == null || !pilot.Exists()))
                    {
                        break;
                    }

                }

                // Requires every seat filled, driver included; otherwise the else branch deletes
                // the crew and the aircraft.
                if (vehicle.Occupants.Length == vehicle.PassengerSeats + 1)
                {
                    foreach (Ped cop in vehicle.Occupants)
                    {
                        UtilClass.CallNative((Hash)0xBB03C38DD3FB7FFD, cop, true);

                        // Only the driver is kept persistent; other crew members are released to
                        // the game's cleanup if they were persistent.
                        if (cop.SeatIndex == VehicleSeat.Driver)
                        {
                            if (!cop.IsPersistent)
                            {
                                cop.IsPersistent = true;
                            }
                        }
                        else
                        {
                            if (cop.IsPersistent)
                            {
                                cop.MarkAsNoLongerNeeded();
                            }
                        }
                        // Each crew member rolls its own weapon from the configured list.
                        int weaponHashIndex = UtilClass.GenerateInclusiveRandom(0, weaponHashes.Length - 1);
                        int weaponAttachmentIndex = UtilClass.GenerateInclusiveRandom(1, 2);

                        cop.Weapons.Give(weaponHashes[weaponHashIndex], 1000, true, true);
                        // Give was called with equip set, so Current is the weapon just given and
                        // receives these components.
                        cop.Weapons.Current.SetComponent((WeaponComponent)0x0C164F53, true);
                        cop.Weapons.Current.SetComponent((WeaponComponent)0xA0D89C42, true);

                        UtilClass.AdaptWeaponAttachments(cop, 66, (WeaponComponent)0x837445AA, (WeaponComponent)0x7BC4CDDC);

                        // Accuracy grows by 5 per dispatch stage above AuthorizeStage; at stage 9
                        // with AuthorizeStage 7 this gives 70 + 10 = 80.
                        cop.Accuracy = 70 + 5 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                        cop.MaxHealth = 200;
                        cop.Health = 200;
                        // At stage 9 with AuthorizeStage 7, armor is a random 105 to 145 plus 50,
                        // which gives 155 to 195.
                        cop.Armor = UtilClass.GenerateInclusiveRandom(105, 145) + 25 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                        cop.ShootRate = 300;

                        UtilClass.CallNative((Hash)0x4D9CA1009AFBD057, cop, 2);
                        UtilClass.CallNative((Hash)0xC7622C0D36B2FDA8, cop, 2);
                        UtilClass.CallNative((Hash)0x3C606747B23E497B, cop, 3);
                        UtilClass.CallNative((Hash)0x0703B9079823DA4A, cop, 2);

                        // The combat loadout follows the group of the equipped weapon: SMG when it
                        // is an SMG, rifle in every other case.
                        if (cop.Weapons.Current.Group == WeaponGroup.SMG)
                        {
                            UtilClass.SetPedCombatBehaviors(cop, CombatInfoType.Army, LoadoutType.SMG, true, true);
                        }
                        else
                        {
                            UtilClass.SetPedCombatBehaviors(cop, CombatInfoType.Army, LoadoutType.Rifle, true, true);
                        }

                        UtilClass.CallNative((Hash)0x9F7794730795E019, cop, 52, true);
                        cop.FiringPattern = FiringPattern.BurstFire;
                        // The parachute is given without equipping it, and the best weapon is then
                        // selected again so that it is the one held.
                        cop.Weapons.Give(WeaponHash.Parachute, 1, false, true);
                        cop.Weapons.Select(cop.Weapons.BestWeapon.Hash, true);

                        UtilClass.CallNative((Hash)0xC8A9481A01E63C28, cop, 0);
                        UtilClass.CallNative((Hash)0xC44AA05345C992C6, cop);

                        UtilClass.CallNative((Hash)0xC7622C0D36B2FDA8, cop, 2);
                        UtilClass.CallNative((Hash)0x4D9CA1009AFBD057, cop, 2);
                        UtilClass.CallNative((Hash)0x3C606747B23E497B, cop, 3);

                        UtilClass.CallNative((Hash)0x33A8F7F7D5F7F33C, cop, 85f);
                        UtilClass.CallNative((Hash)0xF107E836A70DCE05, cop, 85f);
                        UtilClass.CallNative((Hash)0xB195FFA8042FC5C3, cop, 1f);
                        UtilClass.CallNative((Hash)0xDED59D2971BF7297, cop, .5f);

                        UtilClass.CallNative((Hash)0x639B642FACBE4EDD, cop, 65f);

                        UtilClass.CallNative((Hash)0x9F7794730795E019, cop, 3, false);
                        UtilClass.CallNative((Hash)0xB604A2942ADED0EE, cop, Main.army_hash_key); //army
                        cop.RelationshipGroup = Main.cop_hash_key; //set cop relationship group (hash)

                        // Each crew member is added to the shared police list as it is configured.
                        UpdateStatusClass.policeArr.Add(cop);
                    }

                    // Vehicle setup runs only after the whole crew has been configured.
                    vehicle.Repair();
                    vehicle.Wash();

                    UtilClass.CallNative((Hash)0x25367DE49D64CF16, vehicle, true);
                    vehicle.InstallModKit(); //mandatory for modifying vehicles

                    vehicle.SetMod(VehicleMod.Armor, 4, true);
                    vehicle.SetMod(VehicleMod.Brakes, 2, true);
                    vehicle.SetMod(VehicleMod.Engine, 3, true);
                    vehicle.SetMod(VehicleMod.Transmission, 2, true);
                    vehicle.CanTiresBurst = false; //police tires don't explode

                    vehicle.NumberPlateType = NumberPlateType.BlueOnWhite3;
                    vehicle.WindowTint = VehicleWindowTint.LightSmoke;

                    vehicle.ToggleMod(VehicleToggleMod.Turbo, true);

                    // At night a further native call is made, but only when the check on the
                    // vehicle returns true.
                    if (MiscClass.isNight)
                    {
                        if (UtilClass.CallNative<bool>((Hash)0x99015ED7DBEA5113, vehicle))
                        {
                            UtilClass.CallNative((Hash)0x14E85C5EE7A4D542, vehicle, true, true);
                        }
                    }
                    // The engine is started while the position is held, then the vehicle is
                    // released before the forward speed of 40 is applied.
                    vehicle.FreezePosition = true;
                    vehicle.EngineRunning = true;
                    UtilClass.CallNative((Hash)0xA178472EBB8AE60D, vehicle);
                    vehicle.FreezePosition = false;

                    UtilClass.CallNative((Hash)0xAB54A438726D25D5, vehicle, 40f); //setvehicleforwardspeed
                    vehicle.LandingGear = (VehicleLandingGear)4;

                    if (vehicle.HasSiren)
                    {
                        vehicle.SirenActive = true; //pd lights
                    }
                    if (!vehicle.LightsOn)
                    {
                        vehicle.LightsOn = true; //pd lights
                    }

                    // The blip uses the jet sprite and red colour and takes the vehicle's display
                    // name.
                    vehicle.AddBlip();
                    vehicle.CurrentBlip.IsFriendly = false;
                    vehicle.CurrentBlip.Sprite = BlipSprite.Jet;
                    vehicle.CurrentBlip.Color = BlipColor.Red;
                    vehicle.CurrentBlip.Name = vehicle.DisplayName;

                    // The spawn time is stored with the vehicle in vehicleArr, and the vehicle is
                    // also added to aircraftArr.
                    UpdateStatusClass.vehicleArr.Add((vehicle, Game.GameTime));
                    UpdateStatusClass.aircraftArr.Add(vehicle);
                    TotalSpawnAmount += 1;
                    timeStorage = Game.GameTime;
                    UnitCreationClass.amountSpawned++;
                    // The authorization notice appears at most once per session, and only if it is
                    // enabled.
                    if (firstAircraft)
                    {
                        if (UtilClass.notifySangAircraftAuthorization)
                        {
                            UI.Notify(UtilClass.sangAircraftAuthorizeNotification);
                        }
                        firstAircraft = false;
                    }
                    else
                    { 
                        if (UtilClass.isDebuggingMode)
                        {
                            UI.Notify("~g~1 SANG Aircraft has been successfully deployed to the scene of the crime.");
                        }
                    }

                }
                else
                {
                    // Failure path: the partial crew is logged, and its members are deleted before
                    // the aircraft.
                    UtilClass.Log($"[ERROR] Unfortunately, a aircraft unit has not spawned properly with only {vehicle.Occupants.Length} pilots.");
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

            // Example: expected 2 and total 1 gives ceiling 1 < 2, so the spawn is flagged as
            // missed and the next call is forced to spawn with chance 100; if that call succeeds,
            // the total reaches 2 and the flag clears.
            if (Math.Ceiling(TotalSpawnAmount) < ExpectedSpawnTotal)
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

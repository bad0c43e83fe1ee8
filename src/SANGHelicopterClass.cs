/*
 * Spawns armed helicopter units near the player's last known location, fills every seat with
 * soldiers, and registers crew and aircraft in shared lists. OnTick waits until the game has
 * loaded and the notification flag is set, then parses four ini strings once into model and weapon
 * arrays; CreateUnit indexes those arrays, so it must not run before that parse. CreateUnit picks
 * a regular or attack model from the dispatch stage and armored-vehicle state, creates and crews
 * the helicopter, tunes each soldier and the vehicle, and deletes the unit if the crew is
 * incomplete. Static counters compare expected and actual spawns so that a failed spawn is
 * flagged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using GTA;
using GTA.Math;
using GTA.Native;
using System.Windows.Forms;

namespace Police_Snipers_
{
    using System.Runtime;

    using static UtilClass;
    using static UpdateStatusClass;
    using static Main;

    public class SANGHelicopterClass : Script
    {
        /// <summary>
        /// Game time of the most recent successful spawn, set at the end of CreateUnit.
        /// </summary>
        public static int timeStorage = 0;
        public static int MaxHelis = 4;
        public static int SpawnChance = 0;

        public static bool loadedClass = false;
        public static bool firstSANGHelicopter = true;
        /// <summary>
        /// Counts only fully crewed spawns, while ExpectedSpawnTotal counts attempts; the gap
        /// between them drives HasMissedSpawns.
        /// </summary>
        public static float SpawnTotal = 0;
        public static int ExpectedSpawnTotal = 0;
        public static bool HasMissedSpawns = false;
        public static int RespawnTime = 60;
        /// <summary>
        /// Baseline stage for crew scaling: each dispatch stage above this adds 5 accuracy and 25
        /// armor to every soldier.
        /// </summary>
        public static int AuthorizeStage = 6;
        public static int DeauthorizeStage = -1;

        // Private
        bool updatedIniVariables = false;

        /// <summary>
        /// Filled once from the ini strings in OnTick; these stay null until then.
        /// </summary>
        static string[] heli_officer_models;
        static string[] regularHeliModels;
        static string[] attackHeliModels;
        static string[] weaponModels;

        public SANGHelicopterClass()
        {
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        public void OnTick(object sender, EventArgs e)
        {
            if (!GTA.Game.IsLoading)
            {
                if (!loadedClass)
                {
                    // Actions to start/setup berfore Init
                    // The map has to load
                    loadedClass = true;
                }

                // Update the static variables defined in the .ini file
                if (loadedNotification && !updatedIniVariables)
                {
                    // The updatedIniVariables guard makes this parse run once per script instance,
                    // and only after the loaded notification.
                    heli_officer_models = FormatIniInput(sangHeliSoldierModels);
                    regularHeliModels = FormatIniInput(sangHeliRegularVehicleModels);
                    attackHeliModels = FormatIniInput(sangHeliAttackVehicleModels);
                    weaponModels = FormatIniInput(sangHeliWeaponModels);
                    updatedIniVariables = true;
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
        /// Creates one helicopter unit per call; a unit is kept only when every seat holds a
        /// soldier.
        /// </summary>
        public void CreateUnit()
        {
            // Create a SANGHeli at a location
            if (!HasMissedSpawns)
            {
                ExpectedSpawnTotal++;
            }

            // Offset added to the ground spawn point so the helicopter appears in the air, scaled
            // by the shared height modifier.
            Vector3 v0 = new Vector3(0f, 0f, 75f * MiscClass.airHeightModifier);
            Vehicle heli = null;
            int spawnIndex;
            string modelName;

            // Determine chances
            int rand = GenerateInclusiveRandom(1, 100);
            float spawnThreshold = 95;

            // At stage 7 the regular-model share shrinks with severity. For example,
            // wantedSeverity 500 and stage7KillThreshold 20 give 95 - (500 - 100) / 10 = 55, which
            // is raised to the floor of 65.
            if (DispatchStageUtil.dispatchStage == 7)
            {
                spawnThreshold = Math.Max(65, 95 - (Main.wantedSeverity - stage7KillThreshold * 5) / 10);
            }

            if (MiscClass.isInArmoredVehicle)
            {
                // Being in an armored vehicle adds 10 points of attack-model chance on top of the
                // stage rule, so the threshold can fall to 55.
                spawnThreshold -= 10;
            }

            // rand runs 1 to 100, so a threshold of 95 gives a 95% chance of a regular model and
            // 5% of an attack model.
            if (rand <= spawnThreshold)
            {
                spawnIndex = GenerateInclusiveRandom(0, regularHeliModels.Length - 1);
                modelName = regularHeliModels[spawnIndex];
            }
            else
            {
                spawnIndex = GenerateInclusiveRandom(0, attackHeliModels.Length - 1);
                modelName = attackHeliModels[spawnIndex];
            }

            var spawnTuple = FindSpawnLocation(MiscClass.lastknownLocation, modelName, 290, 390);
            var spawn = spawnTuple.Item1 + v0;

            // Adding v0 to both sides means this only rejects a zero position from
            // FindSpawnLocation, which counts as no location found.
            if (spawn != Vector3.Zero + v0)
            {
                heli = World.CreateVehicle(RequestModel(modelName), spawn, spawnTuple.Item2);
            }

            if (heli != null && heli.Exists())
            {
                // One model is chosen for the whole crew, not one per seat.
                int officerIndex = GenerateInclusiveRandom(0, heli_officer_models.Length - 1);
                string officerModel = heli_officer_models[officerIndex];

                // Seat -1 is the driver, so the loop fills PassengerSeats + 1 seats and stops at
                // the first seat whose ped fails to appear.
                for (int i = -1; i < heli.PassengerSeats; i++)
                {
                    Ped passenger = heli.CreatePedOnSeat((VehicleSeat)i, RequestModel(officerModel));
                    if (passenger == null || !passenger.Exists())
                    {
                        break;
                    }
                }

                // A full crew equals passenger seats plus the driver; anything less goes to the
                // cleanup branch below.
                if (heli.Occupants.Length == heli.PassengerSeats + 1)
                {
                    int wepIndex = GenerateInclusiveRandom(0, SANGInfantryClass.HandgunModels.Length - 1);

                    foreach (var guard in heli.Occupants)
                    {
                        CallNative((Hash)0xBB03C38DD3FB7FFD, new InputArgument[] { guard, true });
                        if (!guard.IsPersistent) guard.IsPersistent = true;

                        // Each soldier rolls a separate weapon from the ini list.
                        int weaponIndex = GenerateInclusiveRandom(0, weaponModels.Length - 1);
                        int attachType = GenerateInclusiveRandom(1, 2);
                        guard.Weapons.Give(weaponModels[weaponIndex], 1000, true, true);

                        guard.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);
                        guard.Weapons.Current.SetComponent(WeaponComponent.AtScopeMedium, true);
                        AdaptWeaponAttachments(guard, 66, WeaponComponent.AtArSupp, WeaponComponent.AtArFlsh);

                        // At stage 7 this gives 75 accuracy and armor of 115 to 155; at stage 6 it
                        // is 70 and 90 to 130.
                        guard.Accuracy = 70 + 5 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                        guard.MaxHealth = 250;
                        guard.Health = 250;
                        guard.Armor = GenerateInclusiveRandom(90, 130) + 25 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                        guard.ShootRate = 300;
                        CallNative((Hash)0x4D9CA1009AFBD057, new InputArgument[] { guard, 2 });
                        CallNative((Hash)0xC7622C0D36B2FDA8, new InputArgument[] { guard, 2 });
                        CallNative((Hash)0x3C606747B23E497B, new InputArgument[] { guard, 3 });
                        CallNative((Hash)0x0703B9079823DA4A, new InputArgument[] { guard, 2 });

                        // Soldiers whose current weapon is in this group get SMG combat behavior;
                        // all others get rifle behavior.
                        if ((int)guard.Weapons.Current.Group == -957766203)
                        {
                            SetPedCombatBehaviors(guard, CombatInfoType.Army, LoadoutType.SMG);
                        }
                        else
                        {
                            SetPedCombatBehaviors(guard, CombatInfoType.Army, LoadoutType.Rifle);
                        }

                        CallNative((Hash)0x9F7794730795E019, new InputArgument[] { guard, 0x34, true });
                        guard.FiringPattern = (FiringPattern)0xD6FF6D61;

                        // After unarmed is added, the best weapon is reselected so the soldier
                        // holds the issued weapon.
                        guard.Weapons.Give(WeaponHash.Unarmed, 1, false, true);
                        guard.Weapons.Select(guard.Weapons.BestWeapon.Hash, true);
                        CallNative((Hash)0xC8A9481A01E63C28, new InputArgument[] { guard, 0 });
                        CallNative((Hash)0xC44AA05345C992C6, new InputArgument[] { guard });
                        CallNative((Hash)0x33A8F7F7D5F7F33C, new InputArgument[] { guard, 60.0f });
                        CallNative((Hash)0xF107E836A70DCE05, new InputArgument[] { guard, 60.0f });
                        CallNative((Hash)0xB195FFA8042FC5C3, new InputArgument[] { guard, 1.0f });
                        CallNative((Hash)0xDED5AF5A0EA4B297, new InputArgument[] { guard, 0.5f });
                        CallNative((Hash)0x639B642FACBE4EDD, new InputArgument[] { guard, 45.0f });

                        if (guard.CurrentBlip.Exists())
                        {
                            guard.CurrentBlip.IsShortRange = true;
                            CallNative((Hash)0x9029B2F3DA924928, new InputArgument[] { guard.CurrentBlip, 0 });
                        }

                        // Joining the cop relationship group and policeArr hands the soldier to
                        // the same tracking as other police units.
                        guard.RelationshipGroup = cop_hash_key;
                        policeArr.Add(guard);
                    }

                    // Any existing blip is removed so the single red helicopter blip added below
                    // is the only marker.
                    if (heli.CurrentBlip.Exists())
                    {
                        heli.CurrentBlip.Alpha = 0;
                        heli.CurrentBlip.Remove();
                    }

                    heli.Repair();
                    heli.Wash();
                    CallNative((Hash)0x25367DE49D64CF16, new InputArgument[] { heli, true });
                    heli.InstallModKit();
                    heli.SetMod(VehicleMod.Armor, 4, true);
                    heli.SetMod(VehicleMod.Brakes, 2, true);
                    heli.SetMod(VehicleMod.Engine, 3, true);
                    heli.SetMod(VehicleMod.Transmission, 2, true);
                    heli.CanTiresBurst = false;
                    heli.ToggleMod(VehicleToggleMod.Turbo, true);

                    if (heli.Model == "Cargobob" || heli.Model == "Cargobob4")
                    {
                        CallNative((Hash)0x4E20D2A627011E8E, new InputArgument[] { heli, 0.55f });
                    }

                    heli.NumberPlateType = NumberPlateType.BlueOnWhite3;
                    heli.WindowTint = VehicleWindowTint.LightSmoke;

                    if (MiscClass.isNight)
                    {
                        if (CallNative<bool>((Hash)0x99015ED7DBEA5113, new InputArgument[] { heli }))
                        {
                            CallNative((Hash)0x14E85C5EE7A4D542, new InputArgument[] { heli, true, true });
                        }
                    }

                    // The helicopter is held in place while its engine is started and this native
                    // runs, then released.
                    heli.FreezePosition = true;
                    heli.EngineRunning = true;
                    CallNative((Hash)0xA178472EBB8AE60D, new InputArgument[] { heli });
                    heli.FreezePosition = false;
                    CallNative((Hash)0xAB54A438726D25D5, new InputArgument[] { heli, 25.0f }); // _SET_HELI_MAIN_ROTOR_HEALTH
                    heli.LandingGear = VehicleLandingGear.Retracted;

                    if (heli.HasSiren)
                    {
                        heli.SirenActive = true;
                    }

                    if (!heli.LightsOn)
                    {
                        heli.LightsOn = true;
                    }

                    heli.AddBlip();
                    heli.CurrentBlip.Sprite = BlipSprite.PoliceHelicopter;
                    heli.CurrentBlip.IsFriendly = false;
                    heli.CurrentBlip.Color = BlipColor.Red;
                    heli.CurrentBlip.Name = heli.DisplayName;

                    // vehicleArr keeps the spawn time with the vehicle; sangHelicopterArr holds
                    // only these helicopters.
                    vehicleArr.Add((heli, Game.GameTime));
                    sangHelicopterArr.Add(heli);
                    SpawnTotal++;
                    timeStorage = Game.GameTime;
                    UnitCreationClass.amountSpawned++;

                    // Only the first successful spawn shows the authorization notice, if enabled;
                    // later spawns notify only in debug mode.
                    if (firstSANGHelicopter)
                    {
                        if (notifySangHeliAuthorization)
                        {
                            UI.Notify(sangHeliAuthorizeNotification);
                        }
                        firstSANGHelicopter = false;
                    }
                    else
                    {
                        if (isDebuggingMode) UI.Notify("~g~1 SANG helicopter unit has been successfully deployed to the scene of the crime.");
                    }
                }
                else
                {
                    // The cleanup branch deletes each occupant and then the helicopter, so an
                    // incompletely crewed unit leaves nothing in the world and is not counted.
                    Log("[ERROR] Unfortunately, a SANG Heli unit has not spawned properly with only " + heli.Occupants.Length + " soldiers.");
                    if (heli.Occupants.Length > 0)
                    {
                        foreach (var pass in heli.Occupants.ToArray()) { pass.Delete(); }
                    }

                    heli.Delete();
                }
            }

            // Example: expected 3 and SpawnTotal 2 after a failure set the miss flag and
            // SpawnChance to 100; on the next call expected stays 3, and one success brings
            // SpawnTotal to 3, which clears the flag.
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

/*
 * Spawns an armed NOOSE helicopter crew in the air near the last known location, using the same
 * expected-versus-spawned counters as the sniper class. The tick handler fills the officer,
 * vehicle and weapon model arrays once, after Main.loadedNotification is set, and CreateUnit reads
 * them. CreateUnit creates the vehicle and fills each seat. It keeps the helicopter only if the
 * crew count matches the seat count; otherwise it deletes the occupants and the vehicle. A kept
 * helicopter is armed, modded, launched moving and recorded in the UpdateStatusClass lists with
 * its spawn time.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

namespace Police_Snipers_
{
    public class SwatHelicopterClass : Script
    {
        public static bool loadedClass = false;

        /// <summary>
        /// Cleared after the first successful spawn, so the authorization notice is shown once.
        /// </summary>
        public static bool firstSwatHelicopter = true;
        /// <summary>
        /// Successful and requested spawn counts; CreateUnit compares them at the end of each call
        /// to decide whether the next call is a retry.
        /// </summary>
        public static float TotalSpawned = 0;
        public static float ExpectedSpawnTotal = 0;
        public static int SpawnChance;
        public static bool HasMissedSpawns = false;
        public static int RespawnTime = 60;
        /// <summary>
        /// Game time of the most recent successful spawn, set in CreateUnit.
        /// </summary>
        public static int timeStorage;

        /// <summary>
        /// Besides naming the authorizing stage, this is the base of the crew stat formulas: each
        /// stage above 4 adds 4 accuracy and 8 armor.
        /// </summary>
        public static int AuthorizeStage = 4;
        public static int DeauthorizeStage = -1;

        public static int MaxHelis;

        private bool updatedIniVariables = false; // if true, the non-static filter arrays have been converted to their max random length equivalents to save a ton of processing power
        /// <summary>
        /// Filled once by OnTick from the ini settings; CreateUnit picks one heli model, one
        /// officer model for the whole crew, and a weapon for each crew member.
        /// </summary>
        private static string[] heli_officer_models;
        private static string[] heli_models;
        private static string[] weaponModels;

        /// <summary>
        /// Registers the handlers only; the arrays stay unset until a tick runs after
        /// Main.loadedNotification becomes true.
        /// </summary>
        public SwatHelicopterClass()
        {
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        public void OnTick(object sender, EventArgs e)
        {
            // Skips all work during loading screens.
            if (!Game.IsLoading)
            {
                if (!loadedClass)
                {
                    loadedClass = true;
                }

                if (Main.loadedNotification)
                {
                    if (!updatedIniVariables) // performs the above optimizations ONCE, rather than multiple times.
                    {
                        // Each raw ini setting becomes a string array that CreateUnit indexes at
                        // random.
                        heli_officer_models = UtilClass.FormatIniInput(UtilClass.nooseHeliOfficerModels);
                        heli_models = UtilClass.FormatIniInput(UtilClass.nooseHeliVehicleModels);
                        weaponModels = UtilClass.FormatIniInput(UtilClass.nooseHeliWeaponModels);

                        updatedIniVariables = true; // important line to be able to ensure this does not repeat
                    }
                }
            }
        }

        public void OnKeyUp(Object sender, KeyEventArgs e)
        {

        }

        public void OnKeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Y)
            {

            }
        }

        /// <summary>
        /// Makes one helicopter spawn attempt; the counter check at the end runs even when no
        /// vehicle was created.
        /// </summary>
        public void CreateUnit()
        {
            #region Create heli unit

            // While a previous miss is pending, this call retries that unit instead of adding
            // another expected spawn.
            if (!HasMissedSpawns)
            {
                ExpectedSpawnTotal += 1;
            }

            Vehicle helicopter = null;

            // make heli externally generated 75ft above target location
            Vector3 heliHeightModifier = new Vector3(0f, 0f, 75 * MiscClass.airHeightModifier);

            // create heli using heli models defined in the ini file
            int randomHeliIndex = UtilClass.GenerateInclusiveRandom(0, heli_models.Length - 1); // picks a value from 0 to the maximum value of the heli_models array (amount of elements - 1)
            string heliHash = heli_models[randomHeliIndex]; // grabs element at that value

            // The search uses ground nodes with 290 and 390 as range arguments, farther out than
            // the sniper search. The height offset of 75 times MiscClass.airHeightModifier is then
            // added, so a modifier of 1 puts the helicopter 75 units above the node.
            var (helicopterLocation, heading) = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation, heliHash, 290, 390, NodeType.Ground);

            Vector3 heliSpawnLocation = helicopterLocation + heliHeightModifier;

            // FindSpawnLocation returns Vector3.Zero on failure; since the height offset was
            // already added, a failure shows up as exactly that offset, so the comparison
            // includes the offset.
            if (heliSpawnLocation != Vector3.Zero + heliHeightModifier)
            {
                // If the search failed, helicopter stays null and the setup block is skipped,
                // which leaves TotalSpawned unchanged, so the final check records a missed spawn.
                helicopter = World.CreateVehicle(UtilClass.RequestModel(heliHash), heliSpawnLocation, heading);
            }

                // make sure it created properly

                if (helicopter != null && helicopter.Exists())
                {
                    // officers to create in the vehicle
                    int randomOfficerModelIndex = UtilClass.GenerateInclusiveRandom(0, heli_officer_models.Length - 1); // picks a value from 0 to the maximum value of the heli_officer_models array (amount of elements - 1)
                    string officerModel = heli_officer_models[randomOfficerModelIndex]; // grabs element at that value

                    // Seat indexes start at -1, the driver seat, so the loop covers PassengerSeats
                    // + 1 seats; with 3 passenger seats it fills seats -1, 0, 1 and 2.
                    for (int i = -1; i < (int)helicopter.PassengerSeats; i++)
                    {
                        Ped enforcer = helicopter.CreatePedOnSeat((VehicleSeat)i, UtilClass.RequestModel(officerModel));

                        if (enforcer == null || !enforcer.Exists())
                        {
                            break; // stop looping by breaking if break is met (prevents ped pool overloading a la OIV, fixes lag when spawning)
                        }
                    }
                    // The crew is all-or-nothing: one failed seat leaves fewer occupants than
                    // PassengerSeats + 1 and sends the vehicle to the cleanup branch.
                    if (helicopter.Occupants.Length == helicopter.PassengerSeats + 1)
                    {
                        foreach (Ped heliUnit in helicopter.Occupants)
                        {
                            UtilClass.CallNative(Hash.SET_PED_AS_COP, heliUnit, true);
                            if (!heliUnit.IsPersistent)
                            {
                                heliUnit.IsPersistent = true;
                            }

                            int randomWeaponIndex = UtilClass.GenerateInclusiveRandom(0, weaponModels.Length - 1);
                            // A value from 1 to 4; only 3 takes the alternative attachment path
                            // for the two carbine types.
                            int randomUnitFrequency = UtilClass.GenerateInclusiveRandom(1, 4);

                            // The weapon gets 750 rounds and is equipped at once, so both
                            // SetComponent calls act on the weapon just given, whatever its model.
                            heliUnit.Weapons.Give(weaponModels[randomWeaponIndex], 750, true, true);
                            heliUnit.Weapons.Current.SetComponent((WeaponComponent)0x0C164F53, true);
                            heliUnit.Weapons.Current.SetComponent((WeaponComponent)0xA0D89C42, true);
                            
                            if(weaponModels[randomWeaponIndex] == "WEAPON_CARBINERIFLE")
                            {
                                if (randomUnitFrequency == 3)
                                {
                                    // For value 3, a component is given through the native using
                                    // the current weapon hash, and a further component is set only
                                    // if another one then reads as active; any other value sets
                                    // that further component directly.
                                    UtilClass.CallNative(Hash.GIVE_WEAPON_COMPONENT_TO_PED, heliUnit, (uint)heliUnit.Weapons.Current.Hash, 0xBA62E935);

                                    if(heliUnit.Weapons.Current.IsComponentActive((WeaponComponent)0x9FBE33EC))
                                    {
                                        heliUnit.Weapons.Current.SetComponent((WeaponComponent)0x91109691, true);
                                    }
                                }
                                else
                                {
                                    heliUnit.Weapons.Current.SetComponent((WeaponComponent)0x91109691, true);
                                }

                                UtilClass.AdaptWeaponAttachments(heliUnit, 0x42, (WeaponComponent)0x837445AA, (WeaponComponent)0x7BC4CDDC);
                            }
                            else if (weaponModels[randomWeaponIndex] == "WEAPON_SPECIALCARBINE")
                            {
                                if (randomUnitFrequency == 3)
                                {
                                    UtilClass.CallNative(Hash.GIVE_WEAPON_COMPONENT_TO_PED, heliUnit, (uint)heliUnit.Weapons.Current.Hash, 0x6B59AEAA);

                                    if (heliUnit.Weapons.Current.IsComponentActive((WeaponComponent)0xC6C7E581))
                                    {
                                        heliUnit.Weapons.Current.SetComponent((WeaponComponent)0x7C8BD10E, true);
                                    }
                                }
                                else
                                {
                                    heliUnit.Weapons.Current.SetComponent((WeaponComponent)0x7C8BD10E, true);
                                }

                                UtilClass.AdaptWeaponAttachments(heliUnit, 0x42, (WeaponComponent)0xA73D4664, (WeaponComponent)0x7BC4CDDC);
                            }

                            // The parachute is added without being equipped, and the selection
                            // call afterwards equips whatever Weapons.BestWeapon reports.
                            heliUnit.Weapons.Give(WeaponHash.Parachute, 1, false, true);
                            heliUnit.Weapons.Select(heliUnit.Weapons.BestWeapon.Hash, true);

                            // unit stats that get stronger with each stronger dispatch response level
                            heliUnit.Accuracy = 65 + 4 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                            heliUnit.MaxHealth = 200;
                            heliUnit.Health = 200;
                            // Armor is a random 35 to 65 plus 8 per stage above AuthorizeStage; at
                            // stage 5 this is 43 to 73.
                            heliUnit.Armor = (int)UtilClass.GenerateInclusiveRandom(35, 65) + 8 * (DispatchStageUtil.dispatchStage - AuthorizeStage);
                            heliUnit.ShootRate = 300;

                            UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, heliUnit, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, heliUnit, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, heliUnit, 3);

                            UtilClass.SetPedCombatBehaviors(heliUnit, CombatInfoType.Swat, LoadoutType.Rifle);
                            UtilClass.CallNative(Hash.SET_PED_CONFIG_FLAG, heliUnit, 52, true);
                            heliUnit.FiringPattern = FiringPattern.BurstFire;

                            UtilClass.CallNative(Hash.SET_PED_PROP_INDEX, heliUnit, 0, 0, 0, true);
                            // The random value from 0 to 2 is the texture of component 0, with
                            // palette 1.
                            int randomTextureIndex = UtilClass.GenerateInclusiveRandom(0, 2);
                            UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, heliUnit, 0, 0, randomTextureIndex, 1);
                            // From stage 5 upward, component 10 also gets texture 1.
                            if (DispatchStageUtil.dispatchStage >= 5)
                            {
                                UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, heliUnit, 10, 0, 1, 0);
                            }
                            
                            UtilClass.CallNative(Hash.SET_PED_HEARING_RANGE, heliUnit, 75.0f);
                            UtilClass.CallNative(Hash.SET_PED_ID_RANGE, heliUnit, 75f);
                            UtilClass.CallNative((Hash)0xB195FFA8042FC5C3, heliUnit, 1f);
                            UtilClass.CallNative((Hash)0xDED5AF5A0EA4B297, heliUnit, 0.5f);
                            UtilClass.CallNative((Hash)0x639B642FACBE4EDD, heliUnit, 45f);

                            // A blip is added only if the ped has none, then it is made short
                            // range and given display mode 0 through the native.
                            if (!heliUnit.CurrentBlip.Exists())
                            {
                                heliUnit.AddBlip();
                            }
                            heliUnit.CurrentBlip.IsShortRange = true;
                            UtilClass.CallNative(Hash.SET_BLIP_DISPLAY, heliUnit.CurrentBlip, 0);

                            heliUnit.RelationshipGroup = Main.cop_hash_key;
                            UpdateStatusClass.policeArr.Add(heliUnit);
                        }
                        // The vehicle's existing blip is hidden and removed; a new helicopter blip
                        // is added after launch.
                        if (helicopter.CurrentBlip.Exists())
                        {
                            helicopter.CurrentBlip.Alpha = 0;
                            helicopter.CurrentBlip.Remove();
                        }
                        helicopter.Repair();
                        helicopter.Wash();
                        UtilClass.CallNative((Hash)0x25367DE49D64CF16, helicopter, true);
                        // The mod kit is installed before the SetMod calls, which need a kit on
                        // the vehicle to take effect.
                        helicopter.InstallModKit();
                        // Only this model gets livery 0.
                        if (heli_models[randomHeliIndex] == "frogger2") // NOOSE SWAT
                        {
                            helicopter.Livery = 0;
                        }
                        helicopter.SetMod(VehicleMod.Armor, 4, true);
                        helicopter.SetMod(VehicleMod.Brakes, 2, true);
                        helicopter.SetMod(VehicleMod.Engine, 3, true);
                        helicopter.SetMod(VehicleMod.Transmission, 2, true);
                        helicopter.CanTiresBurst = false;
                        helicopter.ToggleMod(VehicleToggleMod.Turbo, true);
                        helicopter.NumberPlateType = NumberPlateType.BlueOnWhite3;
                        helicopter.WindowTint = VehicleWindowTint.LightSmoke;

                        // The searchlight is switched on only at night, and only if the model has
                        // one.
                        if (MiscClass.isNight)
                        {
                            if (UtilClass.CallNative<bool>(Hash.DOES_VEHICLE_HAVE_SEARCHLIGHT, helicopter))
                            {
                                UtilClass.CallNative(Hash.SET_VEHICLE_SEARCHLIGHT, helicopter, true, true);
                            }
                        }

                        // The blades spin up while the position is frozen, which holds the
                        // helicopter at its spawn point. After release it gets a forward speed of
                        // 20, so it starts out moving.
                        helicopter.FreezePosition = true;
                        helicopter.EngineRunning = true;
                        UtilClass.CallNative(Hash.SET_HELI_BLADES_FULL_SPEED, helicopter);
                        helicopter.FreezePosition = false;
                        UtilClass.CallNative(Hash.SET_VEHICLE_FORWARD_SPEED, helicopter, 20f);
                        helicopter.LandingGear = (VehicleLandingGear)4;

                    if (helicopter.HasSiren)
                        {
                            helicopter.SirenActive = true;
                        }
                        if (!helicopter.LightsOn)
                        {
                            helicopter.LightsOn = true;
                        }
                        // The replacement blip uses the animated police helicopter sprite and the
                        // name NOOSE Helicopter.
                        helicopter.AddBlip();
                        helicopter.CurrentBlip.IsFriendly = false;
                        helicopter.CurrentBlip.Sprite = BlipSprite.PoliceHelicopterAnimated;
                        helicopter.CurrentBlip.Name = "NOOSE Helicopter";

                        // vehicleArr stores the helicopter with its spawn game time, and
                        // timeStorage keeps that same time.
                        UpdateStatusClass.vehicleArr.Add((helicopter, Game.GameTime));
                        UpdateStatusClass.swatHelicopterArr.Add(helicopter);

                        TotalSpawned += 1;
                        timeStorage = Game.GameTime;

                        UnitCreationClass.amountSpawned++;
                        // Only the first successful spawn can show the authorization notice; later
                        // spawns post a message in debug mode.
                        if (firstSwatHelicopter)
                        {
                            if (UtilClass.notifyNooseHeliAuthorization)
                            {
                                UI.Notify(UtilClass.nooseHeliAuthorizeNotification);
                            }
                            firstSwatHelicopter = false;
                        }
                        else
                        {
                            if (UtilClass.isDebuggingMode)
                            {
                                UI.Notify("~g~1 Noose helicopter unit has been successfully deployed to the scene of the crime.");
                            }
                        }
                    }                   
                    else
                    {
                        // The crew count is logged, then each occupant is deleted from a copied
                        // array and finally the vehicle is deleted. TotalSpawned is not increased,
                        // so the final check treats this call as a miss.
                        UtilClass.Log($"[ERROR] Unfortunately, a Swat Heli unit has not spawned properly with only {helicopter.Occupants.Length} operatives.");
                        if (helicopter.Occupants.Length > 0)
                        {
                            foreach (Ped ped in helicopter.Occupants.ToArray())
                            {
                                ped.Delete();
                            }
                        }
                        helicopter.Delete();
                    }
                }
                #endregion

            // Same rule as the sniper class: while the rounded-up successful count is below the
            // expected count, HasMissedSpawns is set and SpawnChance becomes 100; equal counts
            // clear the flag.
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

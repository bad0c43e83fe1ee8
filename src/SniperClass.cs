/*
 * Spawns one police sniper ped near the last known location and tracks how many spawns were
 * expected against how many succeeded. The tick handler fills the static model arrays from the ini
 * settings once, after Main.loadedNotification is set. CreateUnit reads those arrays, so it
 * depends on that tick having run first. CreateUnit picks a ped model by dispatch stage and tries
 * up to five spawn points. It then arms and tunes the ped for its tier, adds it to the shared
 * UpdateStatusClass lists and updates the counters that decide whether the next call counts as a
 * retry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

namespace Police_Snipers_
{
    public class SniperClass : Script
    {
        public static bool loadedClass = false;
        public static List<CombatBehaviorFlag> CombatBehaviorFlags = new List<CombatBehaviorFlag>()
        {
            CombatBehaviorFlag.DisableBulletReactions,
            CombatBehaviorFlag.DisablePinnedDown,
            CombatBehaviorFlag.DisableReactToBuddyShot,
            CombatBehaviorFlag.PerfectAccuracy,
            CombatBehaviorFlag.SwitchToAdvanceIfCantFindCover,
            CombatBehaviorFlag.SwitchToDefensiveIfInCover,
            CombatBehaviorFlag.CanChaseTargetOnFoot,
            CombatBehaviorFlag.UseProximityFiringRate,
            CombatBehaviorFlag.CanInvestigate,
            CombatBehaviorFlag.CanBust,
            CombatBehaviorFlag.CanFlank,
            CombatBehaviorFlag.CanUseCover,
            CombatBehaviorFlag.CanUseDynamicStrafeDecisions,
            CombatBehaviorFlag.CanUsePeekingVariations,
            CombatBehaviorFlag.HasRadio
        };
        public static List<(CombatBehaviorFloat, float)> CombatFloats = new List<(CombatBehaviorFloat, float)>()
        {
            (CombatBehaviorFloat.TimeBetweenBurstsInCover, 5f),
            (CombatBehaviorFloat.BurstDurationInCover, 3f),
            (CombatBehaviorFloat.TimeBetweenPeeks, 5f),
            (CombatBehaviorFloat.StrafeWhenMovingChance, 0f),
            (CombatBehaviorFloat.WalkWhenStrafingChance, 1f),
            (CombatBehaviorFloat.AttackWindowDistanceForCover, 125f),
            (CombatBehaviorFloat.TimeToInvalidateInjuredTarget, 10f),
            (CombatBehaviorFloat.OptimalCoverDistance, 90f),
            (CombatBehaviorFloat.BlindFireChance, 0.45f)
        };
        /// <summary>
        /// Cleared after the first successful spawn, so the authorization notice appears once;
        /// later successful spawns only post a message in debug mode.
        /// </summary>
        public static bool firstSniper = true;

        public static int MaxTeams;
        /// <summary>
        /// TotalSpawned counts successful spawns and ExpectedSpawnTotal counts requested ones;
        /// CreateUnit compares them after every attempt to set HasMissedSpawns, and in this file
        /// both only ever grow by 1.
        /// </summary>
        public static float TotalSpawned = 0;
        public static float ExpectedSpawnTotal = 0;
        /// <summary>
        /// Set to 100 whenever a spawn attempt leaves TotalSpawned behind ExpectedSpawnTotal.
        /// </summary>
        public static int SpawnChance;
        public static bool HasMissedSpawns = false;

        public static int AuthorizeStage = 3;
        public static int DeauthorizeStage = 5;

        private bool updatedIniVariables = false; // if true, the non-static filter arrays have been converted to their max random length equivalents to save a ton of processing power
        /// <summary>
        /// Ped and weapon lists for the local, federal and military tiers, filled once by OnTick
        /// and indexed at random by CreateUnit.
        /// </summary>
        private static string[] localPedModels;
        private static string[] localSniperModels;
        private static string[] federalPedModels;
        private static string[] federalSniperModels;
        private static string[] militaryPedModels;
        private static string[] militarySniperModels;

        /// <summary>
        /// Registers the handlers only; the model arrays stay unset until a tick runs after
        /// Main.loadedNotification becomes true.
        /// </summary>
        public SniperClass()
        {
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        public void OnTick(object sender, EventArgs e)
        {
            // Nothing runs during loading screens, so the arrays are only filled once the game has
            // finished loading.
            if (!Game.IsLoading)
            {
                // Marks that this script has ticked outside a loading screen; it is never reset
                // here.
                if (!loadedClass)
                {
                    loadedClass = true;
                }

                if (Main.loadedNotification)
                {
                    if (!updatedIniVariables) // performs the above optimizations ONCE, rather than multiple times.
                    {
                        // FormatIniInput turns each raw ini setting into a string array that
                        // CreateUnit picks from by random index.
                        localPedModels = UtilClass.FormatIniInput(UtilClass.localSniperPedModels);
                        localSniperModels = UtilClass.FormatIniInput(UtilClass.localSniperWeaponModels);
                        federalPedModels = UtilClass.FormatIniInput(UtilClass.federalSniperPedModels);
                        federalSniperModels = UtilClass.FormatIniInput(UtilClass.federalSniperWeaponModels);
                        militaryPedModels = UtilClass.FormatIniInput(UtilClass.militarySniperPedModels);
                        militarySniperModels = UtilClass.FormatIniInput(UtilClass.militarySniperWeaponModels);                        
                     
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
        /// Makes one spawn attempt. Only a created ped is armed, configured and registered, but the
        /// counter comparison at the end runs whether or not the spawn worked.
        /// </summary>
        public void CreateUnit()
        {
            #region Create sniper unit

            // While a missed spawn is pending, the expected count is not raised again, so this
            // call acts as a retry of the missing unit. Example: expected 1, spawned 0 after a
            // failure; the next call keeps expected at 1, and a success makes spawned 1 and clears
            // the flag.
            if (!HasMissedSpawns)
            {
                ExpectedSpawnTotal += 1;
            }

            // create ped using unit models defined in the ini file
            string selectedPedModel; // Ped Model (picked randomly from a list later)
            // The ped model tier follows the dispatch stage: below 4 uses local models, 4 and 5
            // use federal models, and 6 and above use military models.
            if (DispatchStageUtil.dispatchStage < 4)
            {
                int localPedIndex = UtilClass.GenerateInclusiveRandom(0, localPedModels.Length - 1); // picks a value from 0 to the maximum value of the localPedModels array (amount of elements - 1)
                selectedPedModel = localPedModels[localPedIndex]; // grabs element at that value
            }
            else if (DispatchStageUtil.dispatchStage < 6)
            {
                int federalPedIndex = UtilClass.GenerateInclusiveRandom(0, federalPedModels.Length - 1);
                selectedPedModel = federalPedModels[federalPedIndex];
            }
            else
            {
                int militaryPedIndex = UtilClass.GenerateInclusiveRandom(0, militaryPedModels.Length - 1);
                selectedPedModel = militaryPedModels[militaryPedIndex];
            }

            Ped sniperPed = null;
            for (int i = 0; i < 5; i++) // 5 attempts to find a unit spawn point
            {
                // find a unit spawn point
                var (unitSpawnLocation, heading) = UtilClass.FindSpawnLocation(MiscClass.lastknownLocation, selectedPedModel, 100, 175, NodeType.Sidewalk);
                // The search asks for a sidewalk node around MiscClass.lastknownLocation, with 100
                // and 175 as its range arguments; a Vector3.Zero result means no point was found,
                // and the loop tries again.
                Vector3 sgtSpawnLocation = unitSpawnLocation;
                if (sgtSpawnLocation != Vector3.Zero)
                {
                    // The loop stops at the first created ped; if all five attempts return
                    // Vector3.Zero, sniperPed stays null.
                    sniperPed = World.CreatePed(UtilClass.RequestModel(selectedPedModel), sgtSpawnLocation, heading);
                    break;
                }
            }


            // A failed spawn skips all of this and goes straight to the counter comparison, so
            // TotalSpawned is not increased.
            if (sniperPed != null && sniperPed.Exists()) // ped properly created
            {
                UtilClass.CallNative(Hash.SET_PED_AS_COP, sniperPed, true);

                // Either 1 or 2; only the military branch reads it, to choose between scope
                // components.
                int randomUnitFrequency = UtilClass.GenerateInclusiveRandom(1, 2);                

                // Assign weapon and appearance depending on the dispatch stage.
                BlipColor sniperBlipColor;
                string sniperBlipName;
                // Weapon and stats use their own stage test: stages 3 and 4 get local gear; 5, 6
                // or a set SANGInfantryClass.firstSANGInfantry get federal gear; any other case
                // gets military gear.
                if (DispatchStageUtil.dispatchStage == 3 || DispatchStageUtil.dispatchStage == 4) //local cops
                {
                    // Provide weapon
                    int localWeaponIndex = UtilClass.GenerateInclusiveRandom(0, localSniperModels.Length - 1);
                    sniperPed.Weapons.Give(localSniperModels[localWeaponIndex], 200, true, true);
                    // The extra attachment call is made only for the standard sniper rifle; other
                    // local weapons keep their defaults.
                    if (localSniperModels[localWeaponIndex] == "WEAPON_SNIPERRIFLE")
                    {
                        UtilClass.AdaptWeaponAttachments(sniperPed, 0x42, (WeaponComponent)0x1, (WeaponComponent)0xA73D4664);
                    }
                    
                    // Local tier: 200 health, accuracy 70 and armor 75, the lowest values of the
                    // three tiers.
                    sniperPed.MaxHealth = 200;
                    sniperPed.Health = 200;
                    sniperPed.Accuracy = 70;
                    sniperPed.Armor = 75;
                    // Sets prop slot 0, then passes the random value from 0 to 2 as the texture
                    // index of component 0, so local snipers vary in appearance.
                    UtilClass.CallNative(Hash.SET_PED_PROP_INDEX, sniperPed, 0, 0, 0, true);
                    int localAccuracyModifier = UtilClass.GenerateInclusiveRandom(0, 2);
                    UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, sniperPed, 0, 0, localAccuracyModifier, 0);

                    // Colour and name are held for the blip section, which uses them only when the
                    // cop blip option is off.
                    sniperBlipColor = BlipColor.Blue;
                    sniperBlipName = "Police Sniper";
                }
                else if (DispatchStageUtil.dispatchStage == 5 || DispatchStageUtil.dispatchStage == 6 || SANGInfantryClass.firstSANGInfantry) //federal
                {
                    // Provide weapon
                    int federalWeaponIndex = UtilClass.GenerateInclusiveRandom(0, federalSniperModels.Length - 1);
                    // The weapon is equipped as it is given, so Weapons.Current in the
                    // SetComponent calls below is this marksman rifle.
                    sniperPed.Weapons.Give(federalSniperModels[federalWeaponIndex], 300, true, true);
                    if (federalSniperModels[federalWeaponIndex] == "WEAPON_MARKSMANRIFLE")
                    {
                        sniperPed.Weapons.Current.SetComponent((WeaponComponent)0xCCFD2AC5, true);
                        sniperPed.Weapons.Current.SetComponent((WeaponComponent)0x0C164F53, true);
                    }
                    UtilClass.AdaptWeaponAttachments(sniperPed, 0x42, (WeaponComponent)0x837445AA, (WeaponComponent)0x7BC4CDDC);

                    sniperPed.MaxHealth = 200;
                    sniperPed.Health = 200;
                    // Federal tier: 200 health, accuracy 80 and armor 100.
                    sniperPed.Accuracy = 80;
                    sniperPed.Armor = 100;
                    UtilClass.CallNative(Hash.SET_PED_PROP_INDEX, sniperPed, 0, 0, 0, true);
                    int federalAccuracyModifier = UtilClass.GenerateInclusiveRandom(0, 2);
                    UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, sniperPed, 0, 0, federalAccuracyModifier, 0);
                    
                    // For this ped model only, component 10 also gets texture 1.
                    if (selectedPedModel == "S_M_Y_Swat_01")
                    {
                        UtilClass.CallNative(Hash.SET_PED_COMPONENT_VARIATION, sniperPed, 10, 0, 1, 0);
                    }
                    
                    sniperBlipColor = (BlipColor)53;
                    sniperBlipName = "Federal Sniper";
                }
                else //military
                {
                    // Provide weapon
                    int militaryWeaponIndex = UtilClass.GenerateInclusiveRandom(0, militarySniperModels.Length - 1);
                    sniperPed.Weapons.Give(militarySniperModels[militaryWeaponIndex], 300, true, true);
                    // Heavy sniper scope choice: with MiscClass.isInArmoredVehicle set, one fixed
                    // component is used; otherwise randomUnitFrequency picks between two.
                    if (militarySniperModels[militaryWeaponIndex] == "WEAPON_HEAVYSNIPER_MK2")
                    {
                        if (MiscClass.isInArmoredVehicle)
                        {
                            sniperPed.Weapons.Current.SetComponent((WeaponComponent)0x89EBDAA7, true);
                        }
                        else
                        {
                            if (randomUnitFrequency == 1)
                            {
                                sniperPed.Weapons.Current.SetComponent((WeaponComponent)0x3BE948F6, true);
                            }
                            else
                            {
                                sniperPed.Weapons.Current.SetComponent((WeaponComponent)0xF835D6D4, true);
                            }
                        }                        
                        UtilClass.AdaptWeaponAttachments(sniperPed, 0x42, (WeaponComponent)0xAC42DF71, (WeaponComponent)0x1);
                    }
                    else if (militarySniperModels[militaryWeaponIndex] == "WEAPON_MARKSMANRIFLE_MK2")
                    {
                        // For the Mk II marksman rifle, a value of 1 or the armored-vehicle flag
                        // selects the first component; otherwise the second is used. Any other
                        // military weapon gets no extra components.
                        if (randomUnitFrequency == 1 || MiscClass.isInArmoredVehicle)
                        {
                            sniperPed.Weapons.Current.SetComponent((WeaponComponent)0xE14A9ED3, true);
                        }
                        else
                        {
                            sniperPed.Weapons.Current.SetComponent((WeaponComponent)0xF46FD079, true);
                        }
                        UtilClass.AdaptWeaponAttachments(sniperPed, 0x42, (WeaponComponent)0x837445AA, (WeaponComponent)0x7BC4CDDC);
                    }
                                        
                    // other stats
                    sniperPed.MaxHealth = 200;
                    sniperPed.Health = 200;
                    sniperPed.Accuracy = 90;
                    sniperPed.Armor = 125;

                    sniperBlipColor = BlipColor.Red; // red
                    sniperBlipName = "Military Sniper";
                }                              

                // fire rate and fire pattern
                sniperPed.ShootRate = 150;
                sniperPed.FiringPattern = FiringPattern.BurstFire;
                // Hearing and identification ranges are both set to 75.
                UtilClass.CallNative(Hash.SET_PED_HEARING_RANGE, sniperPed, 75.0f);
                UtilClass.CallNative(Hash.SET_PED_ID_RANGE, sniperPed, 75.0f);

                UtilClass.CallNative(Hash.SET_PED_COMBAT_MOVEMENT, sniperPed, 2);
                UtilClass.CallNative(Hash.SET_PED_COMBAT_ABILITY, sniperPed, 2);
                UtilClass.CallNative(Hash.SET_PED_COMBAT_RANGE, sniperPed, 3);

                UtilClass.SetPedCombatBehaviors(sniperPed, CombatInfoType.Sniper, LoadoutType.Any);
                UtilClass.CallNative((Hash)0xB604A2942ADED0EE, sniperPed, Main.noose_hash_key); //noose

                // Prevent Drowning
                sniperPed.DiesInstantlyInWater = false;

                // Blips
                if (!UtilClass.sniperUseCopBlip)
                {
                    // The custom blip uses the tier colour and name chosen above, sprite 432 and
                    // half scale.
                    sniperPed.AddBlip();
                    sniperPed.CurrentBlip.Scale = 0.5f;
                    sniperPed.CurrentBlip.IsFriendly = false;
                    sniperPed.CurrentBlip.Sprite = (BlipSprite)432;
                    sniperPed.CurrentBlip.Color = sniperBlipColor;
                    sniperPed.CurrentBlip.Name = sniperBlipName;
                }

                // A spawn counts as a success only here, after the ped exists and has been
                // configured.
                TotalSpawned += 1;

                UnitCreationClass.amountSpawned++;
                // The ped joins the cop relationship group and is added to both the general police
                // list and the sniper list held by UpdateStatusClass.
                sniperPed.RelationshipGroup = Main.cop_hash_key;
                UpdateStatusClass.policeArr.Add(sniperPed);
                UpdateStatusClass.sniperArr.Add(sniperPed);

                if (firstSniper)
                {
                    if (UtilClass.notifySniperAuthorization)
                    {
                        UI.Notify(UtilClass.sniperAuthorizeNotification);
                    }
                    firstSniper = false;
                }
                else
                {
                    if (UtilClass.isDebuggingMode)
                    {
                        UI.Notify("~g~1 Police Sniper unit has been successfully deployed.");
                    }
                }
            }

            // Ceiling is taken because TotalSpawned is a float. Example: expected 2 and spawned 1
            // after a failure gives 1 < 2, so the flag is set and SpawnChance becomes 100; equal
            // counts clear the flag.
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
        #endregion
    }
}

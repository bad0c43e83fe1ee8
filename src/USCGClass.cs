/*
 * Spawns crews of armed peds in a random vehicle when a 1–100 roll falls within a configurable
 * percentage. The vehicle comes from the default list when MiscClass reports water jurisdiction
 * and from the ground list otherwise. CreateUSCG puts a ped in every seat, starting with the
 * driver. Only when every seat is filled does it arm, tune and mark each occupant, then add it to
 * the shared police and USCG lists in UpdateStatusClass. Counters and flags are public statics, so
 * other classes can read and set them.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

namespace Police_Snipers_
{
    public class USCGClass : Script
    {
        public static bool loadedClass;
        public static int maxUSCGTeams;
        public static int uscgchanceInt;
        public static bool firstUSCG = true;
        public static int totalUSCGSpawned;
        /// <summary>
        /// Raised by one on each CreateUSCG call while missedUSCGSpawns is false, whether or not
        /// the vehicle and crew are actually created.
        /// </summary>
        public static int uscgExpectedSpawnTotal;
        public static bool missedUSCGSpawns;
        public static int AuthorizeStage;
        public static int DeauthorizeStage;

        /// <summary>
        /// One model is drawn uniformly from this array for each seat, so a crew can mix both
        /// models.
        /// </summary>
        private static PedHash[] USCGPeds =
        {
               PedHash.CiaSec01SMM, PedHash.CiaSec01SMY
           };
        private static Random USCGpedRandom = new Random();


        /// <summary>
        /// Used only while MiscClass.inWaterJurisdiction is true; any other case draws from
        /// ground_vehicles.
        /// </summary>
        private static VehicleHash[] default_vehicles =
        {
                   VehicleHash.Buzzard2, VehicleHash.Maverick, VehicleHash.Police3
               };

        private static VehicleHash[] ground_vehicles = {
                   VehicleHash.Dukes3, VehicleHash.Virgo, VehicleHash.Blista, VehicleHash.Blista2, VehicleHash.Blista3, VehicleHash.Dilettante, VehicleHash.Issi2, VehicleHash.Khamelion, VehicleHash.Premier, VehicleHash.Asea, VehicleHash.Asterope,
                   VehicleHash.Cog55, VehicleHash.Cognoscenti,VehicleHash.Cog552, VehicleHash.Cognoscenti2, VehicleHash.Glendale, VehicleHash.Ingot, VehicleHash.Intruder,VehicleHash.Comet3, VehicleHash.Schafter2, VehicleHash.Schafter5,
                   VehicleHash.Stanier, VehicleHash.Stratum, VehicleHash.Stratum, VehicleHash.Surge, VehicleHash.Washington, VehicleHash.Zion2, VehicleHash.Jester4, VehicleHash.Tailgater2, VehicleHash.Warrener,VehicleHash.Warrener2,
                   VehicleHash.Blista2, VehicleHash.Schafter6, VehicleHash.Primo, VehicleHash.Primo2,VehicleHash.Asterope3, VehicleHash.Schafter3
               };
        private static Random vehicle_random = new Random();
        #region Weapon data
        private static string[] localAgencyPistols = {
               "weapon_pistol50", //Pistol .50
               "weapon_heavypistol", //Heavy Pistol
               "weapon_navyrevolver" //Navy Revolver
           };

        private static WeaponHash[] lowWantedLevelWeps =
        {
               WeaponHash.SMGMk2,WeaponHash.CarbineRifleMk2,WeaponHash.BullpupRifleMk2,WeaponHash.AdvancedRifle, WeaponHash.AssaultRifle, WeaponHash.SpecialCarbine, WeaponHash.CarbineRifle,
               WeaponHash.CombatMG, WeaponHash.MicroSMG, WeaponHash.MiniSMG
           };

        /// <summary>
        /// Every outdoor crew member draws a primary from this list, whatever the dispatch stage.
        /// </summary>
        private static string[] threeStarWeps =
        {
               "weapon_permpistol",
               "weapon_microsmg",
               "weapon_SMG2",
               "weapon_minismg",
               "weapon_microsmgtacops",
               "weapon_advanced_rifle"
           };

        private static string[] fourStarWeps =
        {
               "weapon_advanced_rifle",
               "weapon_combatmg_mk2",
               "weapon_combatpdw",
               "weapon_gusenberg",
               "weapon_microsmgtacops",
           };

        private static string[] fiveStarWeps =
        {
               "weapon_machinepistol",
               "weapon_minismg",
               "weapon_gusenberg",
               "weapon_combatpdw",
           };
        #endregion
        #region Eventhandler stuff
        /// <summary>
        /// Hooks the three handlers to the script's tick and key events; none of them does any work
        /// yet.
        /// </summary>
        public USCGClass()
        {
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        /// <summary>
        /// Empty while the game is loading and empty otherwise, so each tick does nothing.
        /// </summary>
        public void OnTick(object sender, EventArgs e)
        {
            if (!Game.IsLoading)
            {
            }
        }

        public void OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        public void OnKeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Spawns a crew when a roll of 1 to 100 is at most uscgchanceInt. For example, a value of
        /// 30 spawns on 30 of the 100 outcomes, 0 or less never spawns and 100 or more always
        /// spawns.
        /// </summary>
        public void DecideIfSpawnUSCG()
        {
            int random1 = UtilClass.GenerateInclusiveRandom(1, 100);

            if (random1 <= uscgchanceInt)
            {
                CreateUSCG();
            }
        }

        public void CreateUSCG()
        {
            // The expected total is only counted while no missed spawn is flagged, so the flag
            // freezes this counter.
            if (!missedUSCGSpawns)
            {
                uscgExpectedSpawnTotal += 1;
            }

            int random1;
            VehicleHash vehicle_hash;

            if (MiscClass.inWaterJurisdiction)
            {
                // The inclusive range 0 to Length-1 covers the same indices as Next(0, Length)
                // below; both pick any entry of their list.
                random1 = UtilClass.GenerateInclusiveRandom(0, default_vehicles.Length - 1);
                vehicle_hash = default_vehicles[random1];
            }

            else
            {
                random1 = vehicle_random.Next(0, ground_vehicles.Length);
                vehicle_hash = ground_vehicles[random1];
            }

            // The vehicle is created at the world origin and is not moved anywhere in this method.
            Vehicle vehicle = World.CreateVehicle(vehicle_hash, Vector3.Zero);
            if (vehicle != null && vehicle.Exists())
            {
                // Seat -1 is the driver, so the loop fills PassengerSeats + 1 seats. A car with 3
                // passenger seats runs i = -1, 0, 1, 2. The first failed ped creation stops
                // filling.
                for (int i = -1; i < vehicle.PassengerSeats; i++)
                {
                    PedHash peds = USCGPeds[USCGpedRandom.Next(0, USCGPeds.Length)];

                    Ped coppeds = vehicle.CreatePedOnSeat((VehicleSeat)i, peds);
                    if (coppeds == null || !coppeds.Exists())
                        break;
                }

                // Equipment, blips and list registration happen only for a full crew. If a seat
                // stayed empty, the peds already created keep their defaults and are not tracked.
                if (vehicle.Occupants.Length == vehicle.PassengerSeats + 1)
                {
                    foreach (Ped cop in vehicle.Occupants)
                    {
                        UtilClass.CallNative(unchecked((Hash)(-4970914549772615683L)), new InputArgument[] { cop, true });
                        // Persistent peds are released so the game may remove them later.
                        if (cop.IsPersistent)
                        {
                            cop.MarkAsNoLongerNeeded();
                        }
                        // Drawn per cop, so each occupant can carry a different primary;
                        // randomAccName1 is not read afterwards.
                        int pistolrandom1 = UtilClass.GenerateInclusiveRandom(0, threeStarWeps.Length - 1);
                        int randomAccName1 = UtilClass.GenerateInclusiveRandom(1, 2);

                        #region PRIMARIES
                        if (MiscClass.isOutside)
                        {
                            // Give is called with the equip flag set, so Weapons.Current on the
                            // next lines is the weapon just given and the components go onto it.
                            cop.Weapons.Give(threeStarWeps[pistolrandom1], 500, true, true);
                            cop.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);
                            cop.Weapons.Current.SetComponent(unchecked((WeaponComponent)(-1596416958)), true);
                            UtilClass.AdaptWeaponAttachments(cop, 66, WeaponComponent.AtArSupp, WeaponComponent.AtArFlsh);
                        }
                        else
                        {
                            // Indoors every cop gets the same shotgun with less ammo than the
                            // outdoor primary, plus a full-auto firing pattern.
                            cop.Weapons.Give(WeaponHash.BullpupShotgun, 200, true, true);
                            cop.Weapons.Current.SetComponent(WeaponComponent.AtArAfGrip, true);
                            UtilClass.AdaptWeaponAttachments(cop, 66, WeaponComponent.AtArSupp02, WeaponComponent.AtArFlsh);
                            cop.FiringPattern = FiringPattern.FullAuto;
                        }
                        #endregion

                        cop.CanSwitchWeapons = true;

                        #region SECONDARIES
                        // The pistol is also equipped on receipt, so the clip component below goes
                        // onto the pistol, and the pistol ends up as the held weapon.
                        cop.Weapons.Give("WEAPON_COMBATPISTOL", 200, true, true);
                        UtilClass.AdaptWeaponAttachments(cop, 66, WeaponComponent.AtPiSupp, WeaponComponent.AtPiFlsh);
                        cop.Weapons.Current.SetComponent(WeaponComponent.CombatPistolClip02, true);
                        #endregion

                        // Accuracy and armor scale by 5 per dispatch stage around stage 4. Stage 4
                        // gives accuracy 60 and armor 45, stage 5 gives 65 and 50, and stage 2
                        // gives 50 and 35.
                        cop.Accuracy = 60 + (5 * (DispatchStageUtil.dispatchStage - 4));
                        cop.MaxHealth = 165;
                        cop.Health = 165;
                        cop.Armor = 45 + (5 * (DispatchStageUtil.dispatchStage - 4));
                        cop.ShootRate = 300;
                        UtilClass.CallNative(unchecked((Hash)(-3987576718521648088L)), new InputArgument[] { cop, 0 });
                        UtilClass.CallNative(unchecked((Hash)(-4302450214485519674L)), new InputArgument[] { cop });
                        UtilClass.CallNative((Hash)5592521861259579479L, new InputArgument[] { cop, 2 });
                        UtilClass.CallNative(unchecked((Hash)(-4079649877180351064L)), new InputArgument[] { cop, 2 });
                        UtilClass.CallNative((Hash)4350590797670664571L, new InputArgument[] { cop, 3 });
                        cop.ShootRate = 300;

                        // SWAT combat info is applied after the stats and natives above.
                        UtilClass.SetPedCombatBehaviors(cop, CombatInfoType.Swat, LoadoutType.Any, true, true);
                        UtilClass.CallNative(unchecked((Hash)(-5330957301641719570L)), new InputArgument[] { cop, Main.noose_hash_key });

                        // Each cop gets its own small unfriendly blip with a police station sprite
                        // and the operative label.
                        cop.AddBlip();
                        cop.CurrentBlip.Scale = 0.7f;
                        cop.CurrentBlip.IsFriendly = false;
                        cop.CurrentBlip.Sprite = BlipSprite.PoliceStation;
                        cop.CurrentBlip.Color = (BlipColor)51;
                        cop.CurrentBlip.Name = "USCG Operative";
                        // The peds join the cop relationship group, so they are treated as police
                        // alongside the other police units.
                        cop.RelationshipGroup = Main.cop_hash_key;
                        // Each cop goes into both the general police list and the USCG list, so
                        // code reading either list sees it.
                        UpdateStatusClass.policeArr.Add(cop);
                        UpdateStatusClass.uscgArr.Add(cop); // Add to USCG array
                    }
                }
            }
        }
    }
}

/*
 * Builds one police K9 unit near the last known location: a vehicle with an officer driving and a
 * dog in the passenger seat. The tick handler fills the dog, shotgun and handgun model arrays once
 * from configuration strings, and only after Main reports it has loaded. CreateUnit reads those
 * arrays, so it depends on that tick having run. CreateUnit picks vehicle and officer models by
 * jurisdiction, arms and tunes both peds, puts them in one group, and adds the car and peds to the
 * UpdateStatusClass lists. Static counters compare expected spawns with completed ones, and when
 * completed spawns fall behind, SpawnChance is raised so the missing units are retried.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using static Police_Snipers_.UtilClass;
using static Police_Snipers_.JurisdictionClass;


namespace Police_Snipers_
{
    /// <summary>
    /// A script whose constructor subscribes to the host's Tick, KeyDown and KeyUp events. Most of
    /// its state is static, so every instance shares the spawn counters, the model tables and the
    /// first-unit flag.
    /// </summary>
    public class K9Class : Script
    {
        //Classes
        public static bool loadedClass = false;
        /// <summary>
        /// Dog combat flags. Compared with the cop list, this list drops investigating, busting,
        /// cover, vehicle use, drive-bys and radio, and adds DisableFleeFromCombat and Aggressive.
        /// </summary>
        public static List<CombatBehaviorFlag> K9CombatBehaviorFlags = new List<CombatBehaviorFlag>
        {
            CombatBehaviorFlag.DisableFleeFromCombat,
            CombatBehaviorFlag.WillDragInjuredPedsToSafety,
            CombatBehaviorFlag.CanFlank,
            CombatBehaviorFlag.CanCharge,
            CombatBehaviorFlag.UseProximityFiringRate,
            CombatBehaviorFlag.CanUseFrustratedAdvance,
            CombatBehaviorFlag.CanUseDynamicStrafeDecisions,
            CombatBehaviorFlag.CanUsePeekingVariations,
            CombatBehaviorFlag.MaintainMinDistanceToTarget,
            CombatBehaviorFlag.UseProximityAccuracy,
            CombatBehaviorFlag.CanChaseTargetOnFoot,
            CombatBehaviorFlag.Aggressive
        };

        /// <summary>
        /// Pairs of combat attribute and value for the dog. Every value is 0 except
        /// AttackWindowDistanceForCover, which is 120 as in the cop table, and there is no
        /// OptimalCoverDistance entry.
        /// </summary>
        public static List<(CombatBehaviorFloat, float)> K9CombatFloats = new List<(CombatBehaviorFloat, float)>
        {
            (CombatBehaviorFloat.TimeBetweenBurstsInCover, 0f),
            (CombatBehaviorFloat.BurstDurationInCover, 0f),
            (CombatBehaviorFloat.TimeBetweenPeeks, 0f),
            (CombatBehaviorFloat.StrafeWhenMovingChance, 0f),
            (CombatBehaviorFloat.WalkWhenStrafingChance, 0f),
            (CombatBehaviorFloat.AttackWindowDistanceForCover, 120f),
            (CombatBehaviorFloat.TimeToInvalidateInjuredTarget, 0f),
            (CombatBehaviorFloat.BlindFireChance, 0f)
        };

        /// <summary>
        /// Officer combat flags. Unlike the dog list, this one includes cover, vehicle, drive-by
        /// and radio behaviour.
        /// </summary>
        public static List<CombatBehaviorFlag> CopCombatBehaviorFlags = new List<CombatBehaviorFlag>
        {
            CombatBehaviorFlag.WillDragInjuredPedsToSafety,
            CombatBehaviorFlag.CanChaseTargetOnFoot,
            CombatBehaviorFlag.CanInvestigate,
            CombatBehaviorFlag.CanBust,
            CombatBehaviorFlag.CanUseCover,
            CombatBehaviorFlag.CanUseVehicles,
            CombatBehaviorFlag.CanDoDrivebys,
            CombatBehaviorFlag.CanLeaveVehicle,
            CombatBehaviorFlag.UseProximityFiringRate,
            CombatBehaviorFlag.UseProximityAccuracy,
            CombatBehaviorFlag.CanUseFrustratedAdvance,
            CombatBehaviorFlag.CanUseDynamicStrafeDecisions,
            CombatBehaviorFlag.CanUsePeekingVariations,
            CombatBehaviorFlag.CanCharge,
            CombatBehaviorFlag.CanFlank,
            CombatBehaviorFlag.MaintainMinDistanceToTarget,
            CombatBehaviorFlag.HasRadio
        };

        /// <summary>
        /// Pairs of combat attribute and value for officers. These are nonzero counterparts of the
        /// dog table, plus an OptimalCoverDistance of 50 that the dog table does not have.
        /// </summary>
        public static List<(CombatBehaviorFloat, float)> CopCombatFloats = new List<(CombatBehaviorFloat, float)>
        {
            (CombatBehaviorFloat.TimeBetweenBurstsInCover, 4.35f),
            (CombatBehaviorFloat.BurstDurationInCover, 2f),
            (CombatBehaviorFloat.TimeBetweenPeeks, 5f),
            (CombatBehaviorFloat.StrafeWhenMovingChance, 0.8f),
            (CombatBehaviorFloat.WalkWhenStrafingChance, 0.5f),
            (CombatBehaviorFloat.AttackWindowDistanceForCover, 120f),
            (CombatBehaviorFloat.TimeToInvalidateInjuredTarget, 9f),
            (CombatBehaviorFloat.OptimalCoverDistance, 50f),
            (CombatBehaviorFloat.BlindFireChance, 0.45f)
        };

        //General
        bool updatedIniVariables = false;
        /// <summary>
        /// Stays true until the first unit finishes spawning. CreateUnit then shows the
        /// authorization notification once and clears this flag.
        /// </summary>
        public static bool firstK9 = true;
        /// <summary>
        /// Counts units that reached the end of the two-occupant setup. It goes up by exactly 1
        /// each time and is compared with ExpectedSpawnTotal through Math.Ceiling.
        /// </summary>
        public static float TotalSpawned = 0;
        /// <summary>
        /// Target number of units. CreateUnit raises it by one only when no missed spawns are
        /// pending, so a retry call does not push the target further ahead of TotalSpawned.
        /// </summary>
        public static int ExpectedSpawnTotal = 0;
        /// <summary>
        /// Set when TotalSpawned lags behind ExpectedSpawnTotal at the end of CreateUnit, and
        /// cleared once the two match again.
        /// </summary>
        public static bool HasMissedSpawns = false;
        public static int SpawnDelay = 10000;

        public static int AuthorizeStage = 1;
        public static int DeauthorizeStage = 2;

        //Timing
        public static int MaxTeams = 0;
        /// <summary>
        /// CreateUnit sets this to 100 whenever spawns are behind. Nothing else in this file
        /// assigns it.
        /// </summary>
        public static int SpawnChance = 0;
        public static int timeStorage = 0;
        public static float DogSpeed = 0;



        //SPAWNING
        private static string[] dogModels;

        /// <summary>
        /// Repeated entries weight the random pick: "policet" fills 3 of the 6 slots, so the
        /// uniform index in CreateUnit picks it half the time.
        /// </summary>
        private static string[] lspdVehicles = new string[]{"policet", "policet", "policet", "police", "police2", "police3"};
        /// <summary>
        /// "policet" takes 2 of the 4 slots here, so it is picked half the time.
        /// </summary>
        private static string[] lssdVehicles = new string[]{"policet", "policet", "SHERIFF", "sheriff2"};
        private static string[] bscoVehicles = new string[]{"policet", "SHERIFF", "sheriff2"};
        /// <summary>
        /// Single-entry tables always give the same vehicle.
        /// </summary>
        private static string[] saprVehicles = new string[]{"pRanger"};
        private static string[] sahpVehicles = new string[]{"policet", "police", "police2", "police3"};
        private static string[] oceanVehicles = new string[]{"lguard"};
        private static string[] alamoVehicles = new string[]{"SHERIFF", "sheriff2"};
        private static string[] boilingbrokeVehicles = new string[]{"policet"};
        private static string[] nooseVehicles = new string[]{"FBI", "FBI2"};
        private static string[] sangVehicles = new string[]{"policet", "SHERIFF", "sheriff2"};
        private static string[] merryweatherVehicles = new string[]{"policet", "police", "police2", "police3"};
        private static string[] airportVehicles = new string[]{"policet", "policet", "police", "police2", "police3"};

        /// <summary>
        /// Two of the ten entries are the female model, so about 20% of drivers get it and 80% get
        /// the male model.
        /// </summary>
        private static string[] lspdOfficerModels = new string[]{"S_F_Y_Cop_01", "S_F_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01"};
        private static string[] lssdOfficerModels = new string[]{"S_F_Y_Sheriff_01", "S_F_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01"};
        private static string[] bscoOfficerModels = new string[]{"S_F_Y_Sheriff_01", "S_F_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01"};
        private static string[] saprOfficerModels = new string[]{"S_F_Y_Ranger_01", "S_F_Y_Ranger_01", "S_M_Y_Ranger_01", "S_M_Y_Ranger_01", "S_M_Y_Ranger_01", "S_M_Y_Ranger_01", "S_M_Y_Ranger_01", "S_M_Y_Ranger_01", "S_M_Y_Ranger_01", "S_M_Y_Ranger_01"};
        /// <summary>
        /// A one-element officer table gives every unit in that jurisdiction the same driver model.
        /// </summary>
        private static string[] sahpOfficerModels = new string[]{"S_M_Y_HwayCop_01"};
        private static string[] oceanOfficerModels = new string[]{"S_M_Y_USCG_01"};
        private static string[] alamoOfficerModels = new string[]{"S_F_Y_Sheriff_01", "S_F_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01"};
        private static string[] boilingbrokeOfficerModels = new string[]{"S_M_M_PrisGuard_01"};
        /// <summary>
        /// This table merges the cop and sheriff pools, 20 entries in all. Each female model fills
        /// 2 slots (10%) and each male model fills 8 (40%).
        /// </summary>
        private static string[] nooseOfficerModels = new string[]{"S_F_Y_Cop_01", "S_F_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_F_Y_Sheriff_01", "S_F_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01"};
        private static string[] sangOfficerModels = new string[]{"S_F_Y_Sheriff_01", "S_F_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01", "S_M_Y_Sheriff_01"};
        private static string[] merryweatherOfficerModels = new string[]{"S_F_Y_Cop_01", "S_F_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01"};
        private static string[] airportOfficerModels = new string[]{"S_F_Y_Cop_01", "S_F_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01", "S_M_Y_Cop_01"};

        /// <summary>
        /// Null until OnTick fills it from configuration. CreateUnit indexes it, so it needs OnTick
        /// to have run first.
        /// </summary>
        private static string[] shotgun_models;
        private static string[] handgun_models;
        /// <summary>
        /// Only wires up the event handlers. The model arrays stay null until a later tick.
        /// </summary>
        public K9Class()
        {
            this.Tick += OnTick;
            this.KeyDown += OnKeyDown;
            this.KeyUp += OnKeyUp;
        }
        /// <summary>
        /// Runs every frame but does nothing while the game is loading. The configuration strings
        /// are parsed only after Main.loadedNotification turns true, and only once per instance.
        /// </summary>
        public void OnTick(object sender, EventArgs e)
        {
            if (Game.IsLoading){ return; }

            // Set on the first tick after loading ends. The field is static, so other code can
            // check it to see that this script has started.
            if (!loadedClass)
            {
                loadedClass = true;
            }
            if (Main.loadedNotification && !updatedIniVariables)
            {
                // FormatIniInput converts each configured string into an array of model names.
                // These three arrays feed the random dog, shotgun and handgun picks.
                dogModels = FormatIniInput(k9DogModels);
                shotgun_models = FormatIniInput(k9OfficerShotgunModels);
                handgun_models = FormatIniInput(k9OfficerHandgunModels);

                // Stops the arrays from being rebuilt on later ticks.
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
        /// Creates one K9 unit. It picks vehicle and officer tables by jurisdiction, spawns the car
        /// on a found ground location, and seats an officer and a dog. If both are present it
        /// configures them and the car; if not, it deletes everything it created. It always
        /// finishes by updating the missed-spawn state.
        /// </summary>
        public void CreateUnit()
        {
            // While a shortfall is pending, this call counts as a retry and does not add to the
            // target. Example: with expected 3, spawned 2 and the flag set, the target stays 3.
            if (!HasMissedSpawns){ ExpectedSpawnTotal = ExpectedSpawnTotal+1; }
            string[] k_Vehicles;
            string[] k_Models;

            //Does our jurisdiction have a specialized list of models and vehicles?
            if (lawEnforcementJurisdiction.SequenceEqual(SAHPJurisdiction))
            {
                // Jurisdictions are compared with SequenceEqual, so a match needs the same
                // elements in the same order. For SAHP, a native query at the last known position
                // that returns this exact value switches the vehicles to the BSCO list, while the
                // officers stay SAHP.
                if ((int)CallNative<int>((Hash)0x7EE64D51E8498728, new InputArgument[] { MiscClass.lastknownLocation.X, MiscClass.lastknownLocation.Y, MiscClass.lastknownLocation.Z }) == 2072609373){
                    k_Vehicles = bscoVehicles.ToArray();
                } else{
                    k_Vehicles = sahpVehicles.ToArray();
                }
                // SAHP officers come from the SAHP table whichever vehicle list was chosen above.
                k_Models = sahpOfficerModels.ToArray();
            }
            else if (lawEnforcementJurisdiction.SequenceEqual(alamoJurisdiction))
            {
                k_Vehicles = alamoVehicles.ToArray();
                k_Models = alamoOfficerModels.ToArray();
            }
            else if (lawEnforcementJurisdiction.SequenceEqual(oceanJurisdiction))
            {
                k_Vehicles = oceanVehicles.ToArray();
                k_Models = oceanOfficerModels.ToArray();
            }
            else if (lawEnforcementJurisdiction.SequenceEqual(boilingBrokeJurisdiction))
            {
                k_Vehicles = boilingbrokeVehicles.ToArray();
                k_Models = boilingbrokeOfficerModels.ToArray();
            }
            else if (lawEnforcementJurisdiction.SequenceEqual(SAPRJurisdiction))
            {
                k_Vehicles = saprVehicles.ToArray();

                k_Models = saprOfficerModels.ToArray();
            }
            else if (lawEnforcementJurisdiction.SequenceEqual(SANGJurisdiction))
            {
                k_Vehicles = sangVehicles.ToArray();
                k_Models = sangOfficerModels.ToArray();
            }
            else if (lawEnforcementJurisdiction.SequenceEqual(NOOSEJurisdiction))
            {
                k_Vehicles = nooseVehicles.ToArray();
                k_Models = nooseOfficerModels.ToArray();
            }
            else if (lawEnforcementJurisdiction.SequenceEqual(BSCOJurisdiction))
            {
                k_Vehicles = bscoVehicles.ToArray();
                k_Models = bscoOfficerModels.ToArray();
            }
            else if (lawEnforcementJurisdiction.SequenceEqual(merryweatherJurisdiction))
            {
                k_Vehicles = merryweatherVehicles.ToArray();
                k_Models = merryweatherOfficerModels.ToArray();
            }
            else if (lawEnforcementJurisdiction.SequenceEqual(airportJurisdiction))
            {
                k_Vehicles = airportVehicles.ToArray();
                k_Models = airportOfficerModels.ToArray();
            }
            else if (lawEnforcementJurisdiction.SequenceEqual(LSSDJurisdiction))
            {
                k_Vehicles = lssdVehicles.ToArray();
                k_Models = lssdOfficerModels.ToArray();
            }
            else if (lawEnforcementJurisdiction.SequenceEqual(LSPDJurisdiction))
            {
                k_Vehicles = lspdVehicles.ToArray();
                k_Models = lspdOfficerModels.ToArray();
            }
            else
            {
                //We're in an unsupported jurisdiction.
                //So we must find out which state we're in to set a default list of models and vehicles.
                if ((int)CallNative<int>((Hash)0x7EE64D51E8498728, new InputArgument[] { MiscClass.lastknownLocation.X, MiscClass.lastknownLocation.Y, MiscClass.lastknownLocation.Z }) == 2072609373){
                    // No jurisdiction matched. The same native query and value as in the SAHP
                    // branch choose between the BSCO and LSPD defaults, for vehicles and officers
                    // alike.
                    k_Vehicles = bscoVehicles.ToArray();
                    k_Models = bscoOfficerModels.ToArray();
                } else{
                    k_Vehicles = lspdVehicles.ToArray();
                    k_Models = lspdOfficerModels.ToArray();
                }
            }

            //Let's grab a random model from the list of approved models.
            int vehicleTotal = k_Vehicles.Length;
            // The upper bound is inclusive, so the last index is Length - 1. For the six-entry
            // LSPD list the index runs from 0 to 5.
            int vehRandom = GenerateInclusiveRandom(0, vehicleTotal - 1);

            //Find a road.
            Vehicle car = null;
            // The chosen model name is used both to find a spawn spot and to create the vehicle,
            // so both steps deal with the same vehicle.
            string vehicleName = k_Vehicles[vehRandom];
            (Vector3, float) foundSpawnLocation = FindSpawnLocation(MiscClass.lastknownLocation, vehicleName, 250, 350, NodeType.Ground);
            // Item1 is the spawn position and Item2 is passed to CreateVehicle as the heading.
            Vector3 foundSpawnPosition = foundSpawnLocation.Item1; 
            // A zero vector means no location was found. The car stays null, the setup block is
            // skipped, and the counter check at the end records a missed spawn.
            if (!foundSpawnPosition.Equals(Vector3.Zero)) 
            {
                //Spawn our unit.
                car = World.CreateVehicle(RequestModel(vehicleName), foundSpawnPosition, foundSpawnLocation.Item2);
            }
            // Guards against both a skipped creation and a vehicle that failed to appear in the
            // world.
            if (car != null && car.Exists())
            {
                //Get us a model for the driver.
                int modelTotal = k_Models.Length;
                // Same inclusive range as for the vehicle: an index from 0 to Length - 1 into the
                // jurisdiction's officer table.
                int modelRandom = GenerateInclusiveRandom(0, modelTotal - 1);
                string driverName = k_Models[modelRandom];

                //Create our cop driver.
                Ped cop = car.CreatePedOnSeat(VehicleSeat.Driver, RequestModel(driverName));

                //Get us a model for the k9.
                int k9Total = dogModels.Length;
                // The dog model comes from the configured list, not the jurisdiction, so every
                // jurisdiction uses the same dog pool.
                int k9Random = GenerateInclusiveRandom(0, k9Total - 1);
                string k9Name = dogModels[k9Random];

                //Create our dog.
                Ped dog = car.CreatePedOnSeat(VehicleSeat.Passenger, RequestModel(k9Name));

                // Setup goes ahead only when both the driver and the dog are in the car. Any other
                // count goes to the else branch, which deletes the occupants and the vehicle.
                if (car.Occupants.Length == 2)
                {
                    //We're ready to make some changes to the cop.
                    if (cop != null && cop.Exists())
                    {
                        // A new group for the unit. The checks below only add the officer or dog
                        // when their current group differs.
                        PedGroup copGroup = new PedGroup();

                        CallNative((Hash)0xBB03C38DD3FB7FFD, new InputArgument[] { cop, true });
                        // If the officer came out persistent, MarkAsNoLongerNeeded hands it back
                        // to the game's normal cleanup.
                        if (cop.IsPersistent){ cop.MarkAsNoLongerNeeded(); }

                        //Prepare our cop's shotgun.
                        int shotgun_total = shotgun_models.Length;
                        // Picked now but used only if the shotgun roll below succeeds.
                        int shotgun_random = GenerateInclusiveRandom(0, shotgun_total - 1);

                        //Prepare our cop's handgun.
                        int handgun_total = handgun_models.Length;
                        // The handgun index is always used, because every officer gets a handgun.
                        int handgun_random = GenerateInclusiveRandom(0, handgun_total - 1);
                        
                        //Prepare a multiplier based on first or second/third person bag unit.
                        int multiplier = GenerateInclusiveRandom(1, 2);

                        //Determine percent to give shotgun based on whether we're outside.
                        int shotgun_percent = GenerateInclusiveRandom(1, 100);
                        // The roll runs from 1 to 100 and succeeds when it is at or below the
                        // threshold. Outside the threshold is 5, so 5% of officers get a shotgun;
                        // otherwise it is 15, or 15%.
                        int shotgun_dayThreshold;
                        if (MiscClass.isOutside){ shotgun_dayThreshold = 5; } else { shotgun_dayThreshold = 15; }
                        if (shotgun_percent <= shotgun_dayThreshold)
                        {
                            // Gives 50 rounds and equips the shotgun at once.
                            cop.Weapons.Give(shotgun_models[shotgun_random], 50, true, true);
                            // Only the pump shotgun model gets its flashlight and suppressor
                            // components passed to AdaptWeaponAttachments.
                            if (shotgun_models[shotgun_random] == "WEAPON_PUMPSHOTGUN"){ AdaptWeaponAttachments(cop, 66, WeaponComponent.AtArFlsh, WeaponComponent.AtSrSupp); }
                            // The full-auto firing pattern is set only for officers who got the
                            // shotgun.
                            cop.FiringPattern = FiringPattern.FullAuto;
                        }
                        cop.CanSwitchWeapons = true;
                        // Every officer gets the handgun with 150 rounds, and it is equipped on
                        // receipt.
                        cop.Weapons.Give(handgun_models[handgun_random], 150, true, true);
                        // Current is the combat pistol at this point because Give has just
                        // equipped it, so the lowrider finish goes onto that pistol.
                        if (handgun_models[handgun_random] == "WEAPON_COMBATPISTOL"){ cop.Weapons.Current.SetComponent(WeaponComponent.CombatPistolVarmodLowrider, true); AdaptWeaponAttachments(cop, 66, WeaponComponent.AtPiFlsh, WeaponComponent.AtPiSupp); }
                        // The nightstick is given without equipping it, so it does not replace the
                        // firearm.
                        cop.Weapons.Give(WeaponHash.Nightstick, 1, false, true);
                        // The flashlight is added only at night, also without equipping it.
                        if (MiscClass.isNight){ cop.Weapons.Give(WeaponHash.Flashlight, 1, false, true); }
                        // The final weapon choice is left to BestWeapon and overrides whichever
                        // weapon was equipped last above.
                        cop.Weapons.Select(cop.Weapons.BestWeapon.Hash, true);

                        //Add him to the same group as the driver if they're not in the same group.
                        if (cop.CurrentPedGroup != copGroup)
                        {
                            //Is this the driver?
                            if (cop.SeatIndex == VehicleSeat.Driver)
                            {
                                //Add driver to the group.
                                copGroup.Add(cop, true);
                                // The line formation is set only when the officer is the driver,
                                // that is, the group leader.
                                copGroup.FormationType = FormationType.Line;
                            } else
                            {
                                //If the vehicle doesn't support reached utility slots, just put him back with the group.
                                copGroup.Add(cop, false);
                            }
                            //Make sure they never leave group.
                            cop.NeverLeavesGroup = true;
                        }

                        //Set cop's accuracy, health and armor.
                        cop.Accuracy = 35;
                        // MaxHealth is raised before Health, so the Health value of 200 fits
                        // inside the maximum.
                        cop.MaxHealth = 200;
                        cop.Health = 200;
                        cop.Armor = 15;

                        //Set cop peripherals.
                        CallNative((Hash)0xC8A9481A01E63C28, new InputArgument[] { cop, 0 });
                        CallNative((Hash)0xC44AA05345C992C6, new InputArgument[] { cop });

                        // These three calls are repeated for the dog below. For the third call the
                        // dog gets 1 where the officer gets 2.
                        CallNative((Hash)0x4D9CA1009AFBD057, new InputArgument[] { cop, 2 });
                        CallNative((Hash)0xC7622C0D36B2FDA8, new InputArgument[] { cop, 2 });
                        CallNative((Hash)0x3C606747B23E497B, new InputArgument[] { cop, 2 });

                        // Set together with the accuracy of 35 above and the combat profile
                        // applied below.
                        cop.ShootRate = 150;
                        CallNative((Hash)0x639B642FACBE4EDD, new InputArgument[] { cop, 12 });
                        CallNative((Hash)0xB195FFA8042FC5C3, new InputArgument[] { cop, 1.0F });
                        CallNative((Hash)0xDED5AF5A0EA4B297, new InputArgument[] { cop, 0.5F });
                        
                        // Applies the cop combat profile. The dog gets the K9 profile through the
                        // same helper.
                        SetPedCombatBehaviors(cop, CombatInfoType.Cop, LoadoutType.Any, true, true);
                        
                        // With this off, the officer is not killed at once on entering water.
                        cop.DiesInstantlyInWater = false;

                        // When the config flag is off, the officer gets a custom half-scale blip
                        // instead of the standard cop blip.
                        if (!k9OfficerUseCopBlip)
                        {
                            cop.AddBlip();
                            cop.CurrentBlip.Scale = 0.5f;
                            cop.CurrentBlip.IsFriendly = false;
                            cop.CurrentBlip.Sprite = (BlipSprite)188;
                            cop.CurrentBlip.Color = (BlipColor)43;
                            cop.CurrentBlip.Name = "K9 Officer";
                        }
                        // The officer and the dog share the cop relationship group, so they treat
                        // other peds the same way as other police.
                        cop.RelationshipGroup = Main.cop_hash_key;
                        // The officer is added to the general police list and to the K9 officer
                        // list, so code that works on either list includes them.
                        UpdateStatusClass.policeArr.Add(cop);
                        UpdateStatusClass.k9Cops.Add(cop);

                        //We're ready to make some changes to the dog.
                        CallNative((Hash)0xBB03C38DD3FB7FFD, new InputArgument[] { dog, true });
                        if (dog.IsPersistent){ }

                        if (dog != null && dog.Exists())
                        {
                            //Add dog to the same group as the cop if they're not in the same group.
                            if (dog.CurrentPedGroup != copGroup)
                            {
                                //Is this the driver?
                                if (dog.SeatIndex == VehicleSeat.Driver)
                                {
                                    //Add driver to the group.
                                    copGroup.Add(dog, true);
                                } else
                                {
                                    //If the vehicle doesn't support reached utility slots, just put him back with the group.
                                    copGroup.Add(dog, false);
                                }
                                //Make sure dog never leaves group.
                                dog.NeverLeavesGroup = true;
                            }

                            //Set dog's health and armor.
                            dog.MaxHealth = 200;
                            // MaxHealth is raised before Health here too, so the 200 is not capped
                            // by a lower maximum.
                            dog.Health = 200;
                            dog.Armor = 15;

                            //Set dog peripherals.
                            CallNative((Hash)0xC8A9481A01E63C28, new InputArgument[] { dog, 0 });
                            CallNative((Hash)0xC44AA05345C992C6, new InputArgument[] { dog });
                            
                            CallNative((Hash)0x4D9CA1009AFBD057, new InputArgument[] { dog, 2 });
                            CallNative((Hash)0xC7622C0D36B2FDA8, new InputArgument[] { dog, 2 });
                            CallNative((Hash)0x3C606747B23E497B, new InputArgument[] { dog, 1 });

                            // The dog gets these two calls with 125 each; the officer gets
                            // neither.
                            CallNative((Hash)0x33A8F7F7D5F7F33C, new InputArgument[] { dog, 125f });
                            CallNative((Hash)0xF107E836A70DCE05, new InputArgument[] { dog, 125f });
                            
                            // The K9 profile is applied last, after the health and other calls
                            // above.
                            SetPedCombatBehaviors(dog, CombatInfoType.K9, LoadoutType.Any, true, true);

                            dog.DiesInstantlyInWater = false;
                            // Both water options are off, so the dog survives in water like the
                            // officer, and it also does not drown.
                            dog.DrownsInWater = false;

                            // A slightly larger blip (0.7) with its own sprite marks the dog when
                            // the config flag is off.
                            if (!k9DogUseCopBlip)
                            {
                                dog.AddBlip();
                                dog.CurrentBlip.Scale = 0.7f;
                                dog.CurrentBlip.IsFriendly = false;
                                dog.CurrentBlip.Sprite = (BlipSprite)442;
                                dog.CurrentBlip.Color = (BlipColor)43;
                                dog.CurrentBlip.Name = "K9 Dog";
                            }
                            dog.RelationshipGroup = Main.cop_hash_key;
                            // The dog is added to the general police list and to the K9 dog list,
                            // just as the officer was added to theirs.
                            UpdateStatusClass.policeArr.Add(dog);
                            UpdateStatusClass.k9Dogs.Add(dog);
                            
                        }
                    }

                    if (car.IsPersistent){ }

                    //Set car behavior options.
                    if (!MiscClass.inWaterJurisdiction){ car.PlaceOnGround(); }
                    // Repair and Wash reset damage and dirt on the new vehicle.
                    car.Repair();
                    car.Wash();
                    CallNative((Hash)0x25367DE49D64CF16, new InputArgument[] { car, true });

                    //Install modkits.
                    car.InstallModKit();

                    //Set modkits.
                    car.SetMod(VehicleMod.Armor, 4, true); //Set car armor.
                    // These SetMod calls come after InstallModKit, which must run before vehicle
                    // mods can be applied.
                    car.SetMod(VehicleMod.Brakes, 2, true); //Set car brakes.
                    car.SetMod(VehicleMod.Engine, 3, true); //Set car engine.
                    car.SetMod(VehicleMod.Transmission, 2, true); //Set car transmission.
                    car.ToggleMod(VehicleToggleMod.Turbo, true);
                    
                    // The plate type and window tint give every K9 car the same look.
                    car.NumberPlateType = NumberPlateType.BlueOnWhite3;
                    car.WindowTint = VehicleWindowTint.LightSmoke;
                    
                    //Make sure our car's engine is running before trying to enable siren and lights on it.
                    car.FreezePosition = true;
                    car.EngineRunning = true;
                    car.FreezePosition = false;
                    
                    // The siren is turned on only for vehicles that have one. The lights are
                    // switched on only if they are off.
                    if (car.HasSiren){ car.SirenActive = true; }
                    if (!car.LightsOn) { car.LightsOn = true; }

                    // Each vehicle is stored with the game time of its creation, giving later code
                    // a timestamp for it.
                    UpdateStatusClass.vehicleArr.Add((car, Game.GameTime));
                    // Only fully set-up units count, so an early failure shows up as a shortfall
                    // in the check at the end.
                    TotalSpawned = TotalSpawned + 1;
                    UnitCreationClass.amountSpawned++;

                    if (firstK9)
                    {
				        // The authorization notification appears only for the first unit, and only
				        // if enabled. Every later unit shows the debug message instead, when
				        // debugging is on.
				        if (notifyK9Authorization){ UI.Notify(k9AuthorizeNotification);}
                        firstK9 = false;
                    } else
                    {
                        if (isDebuggingMode){ UI.Notify("~g~1 K9 unit has been successfully deployed."); }
                    }

                } else
                {
                    // Setup failed because the occupant count was not 2. The unit is removed so
                    // that a partly filled vehicle is not left in the world.
                    Log("[ERROR] Unfortunately, a K9 unit has not spawned properly.");
                    if (car.Occupants.Length > 0){
                        foreach (Ped p in car.Occupants.ToArray()){ p.Delete(); } //Delete occupants.
                    }
                    car.Delete(); //Delete car.
                }
            }

            // Example: expected 2 and spawned 1 gives 1 < 2, so the flag is set and SpawnChance
            // becomes 100. After a successful retry the values are 2 and 2, and the flag clears.
            if (Math.Ceiling(TotalSpawned) < ExpectedSpawnTotal)
            {
                //We missed our spawns. Add back to the batch and spawn them later.
                HasMissedSpawns = true;
                // Raising the chance to 100 makes the missed unit get spawned again later.
                SpawnChance = 100;
            } else
            {
                // Spawns have caught up with the target, so the next call raises
                // ExpectedSpawnTotal again.
                HasMissedSpawns = false;
            }
        }
		
        
    }
}

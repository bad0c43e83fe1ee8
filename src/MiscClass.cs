/*
 * Tracks the player's world state in public static fields that other classes read, and adds to
 * Main.wantedSeverity when qualifying peds die. ManageMiscChecks is the entry point: it throttles
 * two passes by game time, running ShortTimeChecks about every 250 ms and MediumTimeChecks about
 * every 3500 ms. The short pass sets lastknownLocation, the greyed-out flag and isOutside, and
 * ends the dispatch delay. The medium pass reads those fields to derive speed, night, water, air,
 * road and despawn values. PedKillChecker runs at the start of each medium pass and marks each ped
 * it counts so that the ped adds severity only once.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Collections.Generic;

namespace Police_Snipers_
{
    public class MiscClass : Script
    {
        //Misc Class Variables
        public static bool loadedClass = false;
        /// <summary>
        /// Game time in milliseconds at which each pass last ran. Both start at 0, so the first
        /// short pass runs once GameTime passes 250 and the first medium pass once it passes 3500.
        /// </summary>
        private static int shortTime;
        private static int mediumTime;
        private int fleeAmount = 0;
        public static List<float> distanceRatios = new List<float>() { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };

        //Ped Checker Variables
        private const int copKillSeverity = 5;
        private const int otheremergencyserviceKillSeverity = 8;
        /// <summary>
        /// Upper value passed to GenerateInclusiveRandom for a civilian kill; unlike the two
        /// constants above it, this is a static field.
        /// </summary>
        private static int civilianKillSeverity = 2;

        //Public Variables
        public static bool STARS_GREYED_OUT = false;
        /// <summary>
        /// Position used by every location check. While the player is wanted and the stars are
        /// greyed out it stops updating and keeps the last position recorded.
        /// </summary>
        public static Vector3 lastknownLocation;
        /// <summary>
        /// Speed in mph (metres per second times 2.237), refreshed only while the stars are not
        /// greyed out.
        /// </summary>
        public static float playerCurrentSpeed = 0;
        public static bool isNight = false;
        public static bool isOutside = false;
        public static bool inWaterJurisdiction = false;
        public static bool inAirVehicle = false;
        public static bool isSlowRoad = false;
        public static bool isInArmoredVehicle = false;
        public static bool usingExplosiveWeapondary = false;
        /// <summary>
        /// distanceFromClosestRoadNode keeps its previous value when no node is found;
        /// distanceFromShore is -1 outside a water jurisdiction.
        /// </summary>
        public static float distanceFromClosestRoadNode = 0;
        public static float distanceFromShore = 0;
        public static float despawnDistance = 0;
        public static float airHeightModifier = 0;
        public static float distanceRatioAverage = 0;

        public MiscClass()
        {
            Tick += OnTick; //start the Tick event running
            KeyDown += OnKeyDown; //event listener
            KeyUp += OnKeyUp;
        }

        /// <summary>
        /// Only sets loadedClass once the game has finished loading; no other work happens here.
        /// </summary>
        public void OnTick(object sender, EventArgs e)
        {
            if (!Game.IsLoading)
            {
                if (!loadedClass) //when the player loads, RUN ONCE!
                {
                    loadedClass = true;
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
        /// Each check runs only when more than its interval has passed since the stored time. For
        /// example, with shortTime at 9700 a call at GameTime 9950 does nothing, while one at 9951
        /// stores 9951 and then runs ShortTimeChecks.
        /// </summary>
        public static void ManageMiscChecks()
        {
            if (Game.GameTime > shortTime + 250)
            {
                shortTime = Game.GameTime;
                ShortTimeChecks();
            }
            if (Game.GameTime > mediumTime + 3500)
            {
                mediumTime = Game.GameTime;
                MediumTimeChecks();
            }
        }

        public static void ShortTimeChecks()
        {
            if (UtilClass.CallNative<bool>(Hash.ARE_PLAYER_STARS_GREYED_OUT, Game.Player))
            {
                STARS_GREYED_OUT = true;
            }
            else
            {
                STARS_GREYED_OUT = false;
            }

            // With no wanted level, or with a wanted level whose stars are not greyed out, the
            // location follows the player; only the greyed-out wanted case holds it fixed.
            if (Game.Player.WantedLevel == 0)
            {
                lastknownLocation = Game.Player.Character.Position;
            }
            else
            {
                if (!STARS_GREYED_OUT)
                    lastknownLocation = Game.Player.Character.Position;
            }

            // Counts as outside when there is no interior at the location (interior id 0) or when
            // the point lies on a road, so a road inside an interior still counts as outside.
            if (UtilClass.CallNative<int>(Hash.GET_INTERIOR_AT_COORDS, lastknownLocation.X, lastknownLocation.Y, lastknownLocation.Z) == 0 ||
                UtilClass.CallNative<bool>(Hash.IS_POINT_ON_ROAD, lastknownLocation.X, lastknownLocation.Y, lastknownLocation.Z))
            {
                isOutside = true;
            }
            else
            {
                isOutside = false;
            }

            // While still inside the Timeout window that starts at JurisdictionClass.timeStorage,
            // the delay ends early as soon as the native returns a count above zero for any
            // DispatchType value. Once the window has passed, it ends on this pass regardless. In
            // both cases K9Class.timeStorage records the game time at which the delay ended, and
            // nothing in this class clears dispatchDelayOver again.
            if (!DispatchStageUtil.dispatchDelayOver)
            {
                //bypass delay code if dispatch timeout over
                if (Game.GameTime < JurisdictionClass.timeStorage + JurisdictionClass.Timeout)
                {
                    //get number of units responding to player
                    foreach (DispatchType dt in Enum.GetValues(typeof(DispatchType)))
                        if (UtilClass.CallNative<int>((Hash)0xEB4A0C2D56441717, (int)dt) > 0)
                        {
                            // The break stops at the first responding type, so the stamp is taken
                            // only once.
                            DispatchStageUtil.dispatchDelayOver = true;
                            K9Class.timeStorage = Game.GameTime;
                            break;
                        }
                }
                else
                {
                    DispatchStageUtil.dispatchDelayOver = true;
                    K9Class.timeStorage = Game.GameTime;
                }
            }
        }

        /// <summary>
        /// PedKillChecker runs first. The water and air flags are set before the node lookup
        /// because the node type and isSlowRoad depend on inWaterJurisdiction. The despawn figure
        /// at the end combines distanceFromClosestRoadNode, playerCurrentSpeed, STARS_GREYED_OUT
        /// and isSlowRoad.
        /// </summary>
        public static void MediumTimeChecks()
        {
            PedKillChecker();

            if (!STARS_GREYED_OUT)
            {
                // For example, an entity speed of 20 m/s gives 44.74 mph.
                if (Game.Player.Character.CurrentVehicle != null && Game.Player.Character.CurrentVehicle.Exists())
                    playerCurrentSpeed = UtilClass.CallNative<float>(Hash.GET_ENTITY_SPEED, Game.Player.Character) * 2.237f;
                else
                    playerCurrentSpeed = UtilClass.CallNative<float>(Hash.GET_ENTITY_SPEED, Game.Player.Character) * 2.237f;
            }

            // Night covers clock hours 0 to 5 and 20 to 23; hours 6 through 19 count as day.
            if (UtilClass.CallNative<int>(Hash.GET_CLOCK_HOURS) < 6 || UtilClass.CallNative<int>(Hash.GET_CLOCK_HOURS) > 19)
            {
                isNight = true;
            }
            else
            {
                isNight = false;
            }

            if (!STARS_GREYED_OUT)
            {
                // The two output arguments receive the water surface height and the ground height
                // at lastknownLocation.
                OutputArgument groundHeightResult = new OutputArgument();
                OutputArgument closestWaterPosResult = new OutputArgument();
                UtilClass.CallNative(Hash.GET_WATER_HEIGHT, lastknownLocation.X, lastknownLocation.Y, lastknownLocation.Z, closestWaterPosResult);
                UtilClass.CallNative(Hash.GET_GROUND_Z_FOR_3D_COORD, lastknownLocation.X, lastknownLocation.Y, lastknownLocation.Z, groundHeightResult, true);
                float closestWaterPos = closestWaterPosResult.GetResult<float>();
                float groundHeight = groundHeightResult.GetResult<float>();

                // Counts as a water jurisdiction when the water surface lies above the ground but
                // less than 250 units above it. For example, ground at 10 with water at 100
                // qualifies, but water at 300 does not. Being in a boat or sub, swimming, or being
                // in either of the two named jurisdictions also qualifies.
                if (((closestWaterPos < (250f + groundHeight)) && (closestWaterPos > groundHeight)) || Game.Player.Character.IsInBoat || Game.Player.Character.IsInSub || Game.Player.Character.IsSwimming || Game.Player.Character.IsSwimmingUnderWater || JurisdictionClass.jurisdictionName == "Alamo Jurisdiction" || JurisdictionClass.jurisdictionName == "Ocean Jurisdiction")
                {
                    inWaterJurisdiction = true;
                }
                else
                {
                    inWaterJurisdiction = false;
                }

                if (Game.Player.Character.IsInFlyingVehicle)
                {
                    inAirVehicle = true;
                }
                else
                {
                    inAirVehicle = false;
                }
            }

            if (!STARS_GREYED_OUT)
            {
                // The search uses water nodes in a water jurisdiction and ground nodes otherwise.
                NodeType getNthNodeType = NodeType.Ground;
                if (inWaterJurisdiction)
                {
                    getNthNodeType = NodeType.Water;
                }
                int nodeId = UtilClass.CallNative<int>(Hash.GET_NTH_CLOSEST_VEHICLE_NODE_ID, lastknownLocation.X, lastknownLocation.Y, lastknownLocation.Z, 1, (int)getNthNodeType, 1077936128, 0);
                // isSlowRoad is forced true indoors and false on water; otherwise it comes from a
                // native that receives nodeId as found, including 0.
                if (!isOutside)
                {
                    isSlowRoad = true;
                }
                else if (!inWaterJurisdiction)
                {
                    isSlowRoad = UtilClass.CallNative<bool>((Hash)0x4F5070AA58F69279, nodeId);
                }
                else
                {
                    isSlowRoad = false;
                }

                // A node id of 0 means no node was found; airHeightModifier and
                // distanceFromClosestRoadNode then keep their values from the previous pass.
                if (nodeId != 0)
                {
                    OutputArgument getClosestNodePos = new OutputArgument();
                    UtilClass.CallNative(Hash.GET_VEHICLE_NODE_POSITION, nodeId, getClosestNodePos);
                    Vector3 getClosestNodePosResult = getClosestNodePos.GetResult<Vector3>();

                    float heightDifferenceFromClosestNode = lastknownLocation.Z - getClosestNodePosResult.Z;
                    // A height up to 60 above the node gives 1. Above that the modifier rises
                    // linearly and caps at 2 from 270 up; for example, 165 gives 1 + 105/210 =
                    // 1.5. Flying or being in the SAPR jurisdiction multiplies it by 1.25, so the
                    // cap becomes 2.5.
                    if (heightDifferenceFromClosestNode < 60f)
                        airHeightModifier = 1f;
                    else
                        airHeightModifier = 1f + Math.Min((heightDifferenceFromClosestNode - 60f) / 210f, 1f);

                    if (inAirVehicle || JurisdictionClass.jurisdictionName == "SAPR Jurisdiction")
                        airHeightModifier *= 1.25f;

                    distanceFromClosestRoadNode = getClosestNodePosResult.DistanceTo(lastknownLocation);
                }
            }

            // The shore distance uses a second node lookup with a fixed node-type argument of 1
            // instead of the water type; when no node is found, the previous value stays.
            if (inWaterJurisdiction)
            {
                //get distance from closest shore
                int shorenodeId = UtilClass.CallNative<int>(Hash.GET_NTH_CLOSEST_VEHICLE_NODE_ID, lastknownLocation.X, lastknownLocation.Y, lastknownLocation.Z, 1, 1, 1077936128, 0);
                if (shorenodeId != 0)
                {
                    OutputArgument getClosestNodePos = new OutputArgument();
                    UtilClass.CallNative(Hash.GET_VEHICLE_NODE_POSITION, shorenodeId, getClosestNodePos);
                    Vector3 getClosestNodePosResult = getClosestNodePos.GetResult<Vector3>();
                    distanceFromShore = getClosestNodePosResult.DistanceTo(lastknownLocation);
                }
            }
            else
            {
                distanceFromShore = -1;
            }

            // The base reduction is the road-node distance divided by 1.4; for example, 140 gives
            // 100, and with the cap below that leaves a constant of 500.
            float despawnCalculation = (distanceFromClosestRoadNode / 1.4f);

            // In the SAPR jurisdiction the reduction becomes four times the distance to the node
            // found with type argument 1, so a distance of 75 already reaches the 300 cap.
            if (JurisdictionClass.jurisdictionName == "SAPR Jurisdiction")
            {
                int jurisdictionNode = UtilClass.CallNative<int>(Hash.GET_NTH_CLOSEST_VEHICLE_NODE_ID, lastknownLocation.X, lastknownLocation.Y, lastknownLocation.Z, 1, 1, 1077936128, 0);
                if (jurisdictionNode != 0)
                {
                    OutputArgument getClosestNodePos = new OutputArgument();
                    UtilClass.CallNative(Hash.GET_VEHICLE_NODE_POSITION, jurisdictionNode, getClosestNodePos);
                    Vector3 getClosestNodePosResult = getClosestNodePos.GetResult<Vector3>();
                    despawnCalculation = lastknownLocation.DistanceTo(getClosestNodePosResult) * 4f;
                }
            }

            // despawnCalculation takes at most half of the base, so a player far from any road,
            // or high above it, keeps a despawn distance that units can spawn within.
            float despawnConstant = 600f - Math.Min(despawnCalculation, 300f);
            // Speed scales the distance up from the base. At 0 mph it equals despawnConstant; at
            // 50 mph it is 175/125 = 1.4 times that, so 500 becomes 700.
            despawnDistance = despawnConstant * ((playerCurrentSpeed + 125f) / 125f);

            // Greyed stars then shrink it (700 becomes about 592.3), and a slow road enlarges it
            // by about 8 percent; both can apply in the same pass.
            if (STARS_GREYED_OUT) despawnDistance *= 0.84615386f;
            if (isSlowRoad) despawnDistance *= 1.08026f;
        }

        /// <summary>
        /// Counts kills only while the player is wanted and the stars are not greyed out. Setting
        /// Money to 1 marks a counted ped, so that ped, or any ped whose Money already equals 1, is
        /// skipped on later passes.
        /// </summary>
        private static void PedKillChecker()
        {
            if (Game.Player.WantedLevel > 0)
            {
                if (!STARS_GREYED_OUT)
                {
                    Ped[] ped_list = World.GetAllPeds();

                    if (ped_list.Length > 0)
                    {
                        foreach (Ped p in ped_list)
                        {
                            if (p.Money != 1) //is virgin
                            {
                                if (p != null && p.Exists() && p.IsDead)
                                {
                                    if (p.GetKiller() != null && p.GetKiller().Exists())
                                    {
                                        PedGroup getPlayerGroup = Game.Player.Character.CurrentPedGroup;
                                        bool hostile_killer = false;
                                        Ped killer = null;

                                        // A ped killer is used directly. A vehicle killer resolves
                                        // to its driver, and a vehicle with no existing driver
                                        // leaves killer null.
                                        if (p.GetKiller() is Ped killer_ped)
                                        {
                                            killer = killer_ped;

                                            Relationship playerRelationshipWithKiller = World.GetRelationshipBetweenGroups(killer.RelationshipGroup, Game.Player.Character.RelationshipGroup);

                                            // hostile_killer is set when the killer shares the
                                            // player's ped group or relationship group, or when
                                            // the killer's group regards the player's group with
                                            // Respect or Companion.
                                            if (((killer.CurrentPedGroup == getPlayerGroup) ||
                                                (killer.RelationshipGroup == Game.Player.Character.RelationshipGroup) ||
                                                playerRelationshipWithKiller == Relationship.Respect) ||
                                                playerRelationshipWithKiller == Relationship.Companion)
                                            {
                                                hostile_killer = true;
                                            }
                                        }
                                        else if (p.GetKiller() is Vehicle killer_vehicle)
                                        {
                                            if (killer_vehicle.Driver != null && killer_vehicle.Driver.Exists())
                                            {
                                                killer = killer_vehicle.Driver;

                                                Relationship playerRelationshipWithKiller = World.GetRelationshipBetweenGroups(killer.RelationshipGroup, Game.Player.Character.RelationshipGroup);

                                                if (((killer.CurrentPedGroup == getPlayerGroup) ||
                                                    (killer.RelationshipGroup == Game.Player.Character.RelationshipGroup) ||
                                                    playerRelationshipWithKiller == Relationship.Respect) ||
                                                    playerRelationshipWithKiller == Relationship.Companion)
                                                {
                                                    hostile_killer = true;
                                                }
                                            }
                                        }

                                        // A kill by the player's vehicle counts whoever drives it.
                                        if (killer == Game.Player.Character || (Game.Player.Character.CurrentVehicle != null && Game.Player.Character.CurrentVehicle.Exists() && p.GetKiller() == Game.Player.Character.CurrentVehicle) || hostile_killer)
                                        {
                                            p.Money = 1; //is not virgin

                                            // The ped type picks the increment: types 6, 27 and 29
                                            // add copKillSeverity (5), types 20 and 21 add
                                            // otheremergencyserviceKillSeverity (8), and every
                                            // other type goes to the civilian branch.
                                            int dictionaryKey = UtilClass.CallNative<int>(Hash.GET_PED_TYPE, p);

                                            if (dictionaryKey == 6 || dictionaryKey == 27 || dictionaryKey == 29)
                                            {
                                                Main.wantedSeverity += copKillSeverity;
                                            }
                                            else if (dictionaryKey == 20 || dictionaryKey == 21)
                                            {
                                                Main.wantedSeverity += otheremergencyserviceKillSeverity;
                                            }
                                            else
                                            {
                                                // The civilian increment is a value from
                                                // GenerateInclusiveRandom(1, civilianKillSeverity),
                                                // plus 1 when the group in Main.cop_hash_key regards
                                                // the victim's group with Respect, or plus 2 for
                                                // Companion.
                                                int civilianSeverity = UtilClass.GenerateInclusiveRandom(1, civilianKillSeverity);
                                                int civilianRelationshipSeverity = 0;

                                                Relationship ppR = World.GetRelationshipBetweenGroups(Main.cop_hash_key, p.RelationshipGroup);

                                                if (ppR == Relationship.Respect)
                                                {
                                                    civilianRelationshipSeverity = 1;
                                                }
                                                else if (ppR == Relationship.Companion)
                                                {
                                                    civilianRelationshipSeverity = 2;
                                                }

                                                Main.wantedSeverity += civilianSeverity + civilianRelationshipSeverity;
                                            }

                                            // Stage 2 triggers at the stage-2 kill threshold times
                                            // 5, counted in cop-kill units; it raises the stage
                                            // to at least 2 here and never lowers it.
                                            if (Main.wantedSeverity >= (UtilClass.stage2KillThreshold * copKillSeverity))
                                            {
                                                // For example, with stage2KillThreshold at 3 the bar
                                                // is 15, which three kills adding 5 each reach.
                                                DispatchStageUtil.dispatchStage = Math.Max(DispatchStageUtil.dispatchStage, 2);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

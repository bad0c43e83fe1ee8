/*
 * Decides, at a randomized interval, whether to add a unit during a wanted level and which type it
 * should be. The constructor hooks the tick and key events and creates one creator object per unit
 * type. These objects are kept in static fields so the static DispatchUnits and
 * TestUnitCreationFunction can reach them. DispatchUnits waits until spawnInterval has passed and
 * recomputes the next interval, then calls TestUnitCreationFunction when the player is wanted,
 * alive and past the dispatch delay. That function makes up to three random draws of a unit id,
 * and each id's case runs a chain of gates before calling that type's CreateUnit.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Police_Snipers_
{
	public class UnitCreationClass : GTA.Script
    {
        /// <summary>
        /// Creator objects are static so the static dispatch methods can call CreateUnit on them
        /// without a script instance; each construction of this script replaces all of them.
        /// </summary>
        private static SniperClass sniperClassInstance;
        private static K9Class k9ClassInstance;
        private static NooseClass nooseClassInstance;
        private static FBIClass fbiClassInstance;
        private static CIAClass ciaClassInstance;
        private static MerryweatherClass merryweatherClassInstance;
        public static SwatHelicopterClass swatHelicopterClassInstance;
        private static SANGInfantryClass sangInfantryClassInstance;
        public static SANGHelicopterClass sangHelicopterClassInstance;
        private static SANGJuggernautClass sangJuggernautClassInstance;
        private static SANGArmoredVehicleClass sangArmoredVehicleClassInstance;
        private static SANGAircraftClass sangAircraftClassInstance;
        private static USCGClass uscgClassInstance;
        /// <summary>
        /// Becomes true on the first tick when the game is not loading, and nothing in this class
        /// sets it back to false.
        /// </summary>
        public static bool loadedClass = false;
        //unit type ids picked at random when dispatching
        public static int[] unitInts = new int[] { 2, //noose
        8, //sang infantry
        5, //cia
        4, //fbi
        3, //snipers
        10, 12, 7, 6,//juggernaut, sang aircraft, noose heli, merryweather
        1, 9, 11};//k9, sang heli, sang armored vehicle


        /// <summary>
        /// Subscribes the handlers first, then builds every unit creator, so all thirteen static
        /// instance fields are filled before any dispatch can use them.
        /// </summary>
        public UnitCreationClass()
        {
            //create tick event
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;

            //create instances of all unit classes
            k9ClassInstance = new K9Class();
            sniperClassInstance = new SniperClass();
            nooseClassInstance = new NooseClass();
            fbiClassInstance = new FBIClass();
            ciaClassInstance = new CIAClass();
            merryweatherClassInstance = new MerryweatherClass();
            swatHelicopterClassInstance = new SwatHelicopterClass();
            sangInfantryClassInstance = new SANGInfantryClass();
            sangHelicopterClassInstance = new SANGHelicopterClass();
            sangJuggernautClassInstance = new SANGJuggernautClass();
            sangArmoredVehicleClassInstance = new SANGArmoredVehicleClass();
            sangAircraftClassInstance = new SANGAircraftClass();
            uscgClassInstance = new USCGClass();
            
        }


        /// <summary>
        /// Game time of the last dispatch pass that got past the interval gate; it starts at 0, so
        /// the first pass happens once GameTime exceeds the initial 3000.
        /// </summary>
        static int time;
        /// <summary>
        /// Floor for spawnInterval before unitModifier is applied, so dispatch passes never come
        /// closer than roughly 1250 game-time units apart.
        /// </summary>
        static int lowestInterval = 1250;
        /// <summary>
        /// Wait between dispatch passes; each pass that gets through the gate overwrites it.
        /// </summary>
        public static float spawnInterval = 3000;
        /// <summary>
        /// TestUnitCreationFunction reads this to stop its loop early, and clamps it at the end so
        /// a positive value never carries over to the next call.
        /// </summary>
        public static int amountSpawned = 0;

        /// <summary>
        /// Only records that loading has finished; no dispatch work happens on the tick here.
        /// </summary>
        public void OnTick(object sender, EventArgs e)
        {
            if (!GTA.Game.IsLoading)
            {
                if (!loadedClass)
                {
                    loadedClass = true;
                }
            }
        }



        public void OnKeyUp(object sender, KeyEventArgs e)
        {

        }

        public void OnKeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Throttles unit creation. The next interval is computed before the spawn attempt, from
        /// the current unit count, so the wait adapts to how full the police pool is at this
        /// moment.
        /// </summary>
        public static void DispatchUnits()
        {
            if (GTA.Game.GameTime > (time+spawnInterval))
            {
                // Resetting the timestamp before the checks below means the interval restarts even
                // when no spawn attempt is made, for example at wanted level 0.
                time = GTA.Game.GameTime;

                float nextDispatchModifier;

                // This is the fraction of the dispatch cap already used. For example, 6 units
                // against a cap of 12 gives 0.5, and an empty pool gives 0, which pushes the
                // interval down to its floor.
                if (DispatchStageUtil.maxDispatch > 0)
                {
                    nextDispatchModifier = (float)UpdateStatusClass.policeArr.Count / (float)DispatchStageUtil.maxDispatch;
                }
                else
                {
                    // A cap of zero or less would make the division meaningless, so the modifier
                    // stays neutral instead.
                    nextDispatchModifier = 1;
                }

                float wantedModifier;
                if (Game.Player.WantedLevel == 0)
                {
                    wantedModifier = 1;
                }
                else
                {
                    // Higher wanted levels shorten the wait: level 1 gives 1.0, level 3 gives 0.6
                    // and level 5 gives 0.2.
                    wantedModifier = 1.2f - (Game.Player.WantedLevel * 0.2f);
                }

                float unitModifier = 1f;
                if (MiscClass.STARS_GREYED_OUT)
                {
                    // The greyed-out star state shortens every interval by the factor 11/13.
                    unitModifier *= 0.84615385f; //11/13
                }
                if (MiscClass.isSlowRoad)
                {
                    // The slow-road flag lengthens the interval by about 8%.
                    unitModifier *= 1.08026f;
                }

                // The random base interval falls between 8000 and 11500 inclusive.
                int random = UtilClass.GenerateInclusiveRandom(8000, 11500);

                // Worked example: 0.5 pool use, wanted level 3, random 10000 and no flags give
                // 0.5*0.6*10000 = 3000. With an empty pool the product is 0, so the floor of 1250
                // times unitModifier wins.
                spawnInterval =  Math.Max(lowestInterval*unitModifier, nextDispatchModifier*wantedModifier*random*unitModifier);

                // The interval is still recomputed at wanted level 0, but units are only requested
                // while wanted, alive and past the stage's dispatch delay.
                if (Game.Player.WantedLevel > 0 && DispatchStageUtil.dispatchDelayOver)
                {
                    if (Game.Player.IsAlive)
                    {
                        TestUnitCreationFunction();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the spawn attempts for one dispatch pass. Nothing is attempted once policeArr
        /// already holds maxDispatch units.
        /// </summary>
        public static void TestUnitCreationFunction()
        {
            // The not-wanted flag is cleared whenever an attempt is made, so the next time the
            // player is not wanted it reads as a fresh transition.
            if (UpdateTasksClass.firstNotWanted)
            {
                UpdateTasksClass.firstNotWanted = false;
            }

            //don't run if there are too many active units
            if (UpdateStatusClass.policeArr.Count < DispatchStageUtil.maxDispatch)
            {

                int GameTime = GTA.Game.GameTime;

                //if too much cops in helis, don't send more helis
                var copHelis = UtilClass.CallNative<int>((Hash)0xEDB91CE39492697F, new InputArgument[] { (2) }) +
                    UtilClass.CallNative<int>((Hash)0xEDB91CE39492697F, new InputArgument[] { (12) }) +
                    UpdateStatusClass.swatHelicopterArr.Count + UpdateStatusClass.sangHelicopterArr.Count;

                // Stages 1 and 2 allow a single draw per pass; later stages allow up to three.
                int maxSpawns = 3;
                if(DispatchStageUtil.dispatchStage <= 2)
                {
                    maxSpawns = 1;
                }

                // Each iteration draws an id from unitInts, where every id appears once. A draw
                // that fails its gates simply uses up that attempt, and the loop ends early once
                // amountSpawned turns positive.
                for (int i = 0; i < maxSpawns; i++)
                {
                    //pick random unit type int
                    int randIndex = unitInts[UtilClass.GenerateInclusiveRandom(0, unitInts.Length - 1)];
                    // This percentage roll is shared by whichever case is chosen and is passed to
                    // ShouldSpawnUnit along with the type's chance.
                    int randomPercent = UtilClass.GenerateInclusiveRandom(1, 100);
                    // This roll, between 1 and 175, is compared with the distance from shore to
                    // decide onFoot.
                    int randomFoot = UtilClass.GenerateInclusiveRandom(1, 175);

                    // At stages 4 to 7, the first draw can be narrowed to the front of unitInts,
                    // from index 0 through the stage's FirstSpawns value. Stage 3 keeps the full
                    // draw.
                    if(i == 0 && DispatchStageUtil.dispatchStage > 2)
                    {
                        if(DispatchStageUtil.dispatchStage == 4)
                        {
                            if(DispatchStageUtil.stage4FirstSpawns > 0)
                            {
                                // The range is inclusive of stage4FirstSpawns, so it must be 11 or
                                // less to stay inside unitInts. For example, a value of 2 limits
                                // the first draw to ids 2, 8 and 5.
                                randIndex = unitInts[UtilClass.GenerateInclusiveRandom(0, DispatchStageUtil.stage4FirstSpawns)];
                            }
                        }
                        else if (DispatchStageUtil.dispatchStage == 5)
                        {
                            if (DispatchStageUtil.stage5FirstSpawns > 0)
                            {
                                randIndex = unitInts[UtilClass.GenerateInclusiveRandom(0, DispatchStageUtil.stage5FirstSpawns)];
                            }
                        }
                        else if (DispatchStageUtil.dispatchStage == 6)
                        {
                            if (DispatchStageUtil.stage6FirstSpawns > 0)
                            {
                                randIndex = unitInts[UtilClass.GenerateInclusiveRandom(0, DispatchStageUtil.stage6FirstSpawns)];
                            }
                        }
                        else if (DispatchStageUtil.dispatchStage == 7)
                        {
                            if (DispatchStageUtil.stage7FirstSpawns > 0)
                            {
                                randIndex = unitInts[UtilClass.GenerateInclusiveRandom(0, DispatchStageUtil.stage7FirstSpawns)];
                            }
                        }
                    }

                    if (!MiscClass.inWaterJurisdiction)
                    {
                        // Outside water jurisdiction, the roll is pushed above the shore distance
                        // so that onFoot below comes out false.
                        randomFoot = (int)MiscClass.distanceFromShore + 6969;
                    }

                    // In water jurisdiction, the chance of onFoot grows with distance. At 50 the
                    // rolls 1 through 49 qualify, which is 49 of 175, and from 175 on every roll
                    // qualifies. Only some CreateUnit calls take this flag.
                    bool onFoot = randomFoot < MiscClass.distanceFromShore;

					// Every case follows the same order of gates: the enable setting, a positive
					// SpawnChance and an authorized stage, a timer or headcount cap, prerequisite
					// first-spawn flags, and finally the ShouldSpawnUnit roll.
					switch (randIndex)
					{
						// regular k9s
						case 1:
							if (UtilClass.k9UnitSpawnsEnabled)
							{
								// Checking to see if K9s are ready to be spawned
								if (K9Class.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= K9Class.AuthorizeStage)
								{
									// K9 needs its own spawn delay since timeStorage to have
									// passed, and a wanted severity above 10.
									if (Game.GameTime > K9Class.timeStorage + K9Class.SpawnDelay && Main.wantedSeverity > 10)
									{
										// Cops and dogs are counted together against twice
										// MaxTeams. For example, MaxTeams 2 allows a new team
										// while the combined count is 3 or less.
										if (UpdateStatusClass.k9Cops.Count + UpdateStatusClass.k9Dogs.Count < K9Class.MaxTeams * 2)
										{
											// Rolling the dice to see if K9s can spawn
											if (UtilClass.ShouldSpawnUnit(K9Class.SpawnChance, K9Class.firstK9, K9Class.AuthorizeStage, randomPercent))
											{
												k9ClassInstance.CreateUnit();
											}
										}
									}
								}
							}
							break;

						// regular noose
						case 2:
							if (UtilClass.nooseUnitSpawnsEnabled)
							{
								// Checking to see if noose is ready to be spawned
								if (NooseClass.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= NooseClass.AuthorizeStage)
								{
									// The cap counts peds, not teams: MaxTeams times the average
									// seats per vehicle.
									if (UpdateStatusClass.nooseArr.Count < (NooseClass.MaxTeams * NooseClass.SeatsAverage))
									{
										// Rolling the dice to see if noose can spawn
										if (UtilClass.ShouldSpawnUnit(NooseClass.SpawnChance, NooseClass.firstNoose, NooseClass.AuthorizeStage, randomPercent))
										{
											nooseClassInstance.CreateUnit(onFoot);
										}
									}
								}
							}
							break;

						// regular sniper
						case 3:
							if (UtilClass.sniperUnitSpawnsEnabled)
							{
								if (SniperClass.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= SniperClass.AuthorizeStage)
								{
									if (UpdateStatusClass.sniperArr.Count < SniperClass.MaxTeams)
									{
										// Snipers wait until NooseClass.firstNoose has been
										// cleared.
										if (!NooseClass.firstNoose)
										{
											// The chance drops by the shore distance divided by
											// 3.3, so a distance of 33 removes 10. Negative
											// results are clamped to 0, and the reduced value is
											// stored back into SpawnChance before the roll.
											SniperClass.SpawnChance -= Math.Max((int)(MiscClass.distanceFromShore / 3.3f), 0);
											if (UtilClass.ShouldSpawnUnit(SniperClass.SpawnChance, SniperClass.firstSniper, SniperClass.AuthorizeStage, randomPercent))
											{
												sniperClassInstance.CreateUnit();
											}
										}
									}
								}
							}
							break;

						// fbi
						case 4:
							if (UtilClass.fibUnitSpawnsEnabled)
							{
								//fbi
								if (FBIClass.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= FBIClass.AuthorizeStage)
								{
									// As with NOOSE, the cap is the team count multiplied by the
									// average seats, measured against current FBI peds.
									if (UpdateStatusClass.FBIArr.Count < (FBIClass.MaxTeams*FBIClass.SeatsAverage))
									{
										//don't spawn if noose hasn't spawned yet
										if (!NooseClass.firstNoose && (NooseClass.TotalSpawned > 2 || !FBIClass.firstFBI))
										{
											//fib
											if (UtilClass.ShouldSpawnUnit(FBIClass.SpawnChance, FBIClass.firstFBI, FBIClass.AuthorizeStage, randomPercent))
											{
												fbiClassInstance.CreateUnit(onFoot);
											}
										}
									}
								}
							}
							break;

						// cia
						case 5:
							if (UtilClass.iaaUnitSpawnsEnabled)
							{

								if (CIAClass.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= CIAClass.AuthorizeStage)
								{
									// The cap is the CIA team count multiplied by the average
									// seats, measured against current CIA peds.
									if (UpdateStatusClass.ciaArr.Count < (CIAClass.MaxTeams*CIAClass.SeatsAverage))
									{
										//don't spawn if noose hasn't spawned yet
										if (!NooseClass.firstNoose && (NooseClass.TotalSpawned > 3 || !CIAClass.firstCIA))
										{
											//cia
											if (UtilClass.ShouldSpawnUnit(CIAClass.SpawnChance, CIAClass.firstCIA, CIAClass.AuthorizeStage, randomPercent))
											{
												ciaClassInstance.CreateUnit(onFoot);
											}
										}

									}
								}
							}
							break;

						// merryweather
						case 6:
							if (UtilClass.merryweatherUnitSpawnsEnabled)
							{

								if (MerryweatherClass.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= MerryweatherClass.AuthorizeStage)
								{
									// Unlike the other ground units, Merryweather is capped at
									// four teams' worth of seats rather than at a MaxTeams value.
									if (UpdateStatusClass.merryweatherArr.Count < (MerryweatherClass.SeatsAverage*4))
									{
										//don't spawn if noose hasn't spawned yet
										if (!NooseClass.firstNoose && (NooseClass.TotalSpawned > 3 || !MerryweatherClass.firstMerryweather))
										{
											if (UtilClass.ShouldSpawnUnit(MerryweatherClass.SpawnChance, MerryweatherClass.firstMerryweather, MerryweatherClass.AuthorizeStage, randomPercent))
											{
												merryweatherClassInstance.CreateUnit(onFoot);
											}
										}
									}
								}
							}
							break;

						// noose heli
						case 7:
							if (UtilClass.nooseHeliUnitSpawnsEnabled)
							{
								// Checking to see if swat helis are ready to be spawned
								if (SwatHelicopterClass.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= SwatHelicopterClass.AuthorizeStage)
								{
									// The respawn wait is RespawnTime times 1000, divided by
									// airHeightModifier. For example, 60 with a modifier of 2
									// gives 30000.
									if (Game.GameTime > SwatHelicopterClass.timeStorage + (SwatHelicopterClass.RespawnTime * 1000 / MiscClass.airHeightModifier))
									{
										// copHelis sums two native counts with both tracked
										// helicopter lists. It must stay below the stage minus 1,
										// so at stage 4 a new helicopter is allowed only while
										// copHelis is 2 or less.
										if (UpdateStatusClass.swatHelicopterArr.Count < SwatHelicopterClass.MaxHelis && copHelis < DispatchStageUtil.dispatchStage - 1)
										{
											// Rolling the dice to see if helis can spawn
											if (!NooseClass.firstNoose)
											{
												if (UtilClass.ShouldSpawnUnit(SwatHelicopterClass.SpawnChance, SwatHelicopterClass.firstSwatHelicopter, SwatHelicopterClass.AuthorizeStage, randomPercent))
												{
													swatHelicopterClassInstance.CreateUnit();
												}
											}
										}
									}
								}

							}
							break;

						// regular sang
						case 8:
							if (UtilClass.regularSangInfantryUnitSpawnsEnabled)
							{
								// Checking to see if sang are ready to be spawned
								if (SANGInfantryClass.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= SANGInfantryClass.AuthorizeStage)
								{
									if (UpdateStatusClass.basicInfantryArr.Count < (SANGInfantryClass.MaxTeams * SANGInfantryClass.SeatsAverage))
									{
										// don't spawn unless noose and fib have spawned, always allowed at stage 7
										if (!NooseClass.firstNoose && !FBIClass.firstFBI && 
											(((NooseClass.TotalSpawned + FBIClass.TotalSpawned > 10 || !SANGInfantryClass.firstSANGInfantry) || DispatchStageUtil.dispatchStage == 7)))
										{
											if (UtilClass.ShouldSpawnUnit(SANGInfantryClass.SpawnChance, SANGInfantryClass.firstSANGInfantry, SANGInfantryClass.AuthorizeStage, randomPercent))
											{
												sangInfantryClassInstance.CreateUnit(onFoot);
											}
										}
									}
								}
							}
							break;

						// sang heli
						case 9:
							if (UtilClass.sangHeliSpawnsEnabled)
							{
								// Checking to see if sang helis are ready to be spawned
								if (SANGHelicopterClass.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= SANGHelicopterClass.AuthorizeStage)
								{
									// This uses the same air respawn formula as the NOOSE
									// helicopter, but with SANG's own timestamp and RespawnTime.
									if (Game.GameTime > SANGHelicopterClass.timeStorage + (SANGHelicopterClass.RespawnTime * 1000 / MiscClass.airHeightModifier))
									{
										if (UpdateStatusClass.sangHelicopterArr.Count < SANGHelicopterClass.MaxHelis && copHelis < DispatchStageUtil.dispatchStage - 1)
										{
											// Rolling the dice to see if sang helis can spawn
											if (!NooseClass.firstNoose && !FBIClass.firstFBI && !SwatHelicopterClass.firstSwatHelicopter
												&& !SANGInfantryClass.firstSANGInfantry &&
												Main.wantedSeverity > (SANGInfantryClass.BeginningSeverity + 30f*(55f/UtilClass.stage6KillThreshold)))
											{
												if (UtilClass.ShouldSpawnUnit(SANGHelicopterClass.SpawnChance, SANGHelicopterClass.firstSANGHelicopter, SANGHelicopterClass.AuthorizeStage, randomPercent))
												{
													sangHelicopterClassInstance.CreateUnit();
												}
											}
										}
									}
								}
							}
							break;

						// sang juggernaut
						case 10:
							if (UtilClass.sangJuggernautSpawnsEnabled)
							{
								// Checking to see if sang juggernaut is ready to be spawned
								if (SANGJuggernautClass.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= SANGJuggernautClass.AuthorizeStage)
								{
									if (UpdateStatusClass.juggernautArr.Count < (SANGJuggernautClass.MaxTeams * SANGJuggernautClass.SeatsAverage))
									{
										//don't spawn unless noose, fbi and sang infantry have spawned
										if (!NooseClass.firstNoose && !FBIClass.firstFBI &&
											!SANGInfantryClass.firstSANGInfantry && (SANGInfantryClass.SpawnTotal > 3 || !SANGJuggernautClass.firstJuggernaut) && 
											Main.wantedSeverity > (SANGInfantryClass.BeginningSeverity + 100f * (55f / UtilClass.stage6KillThreshold)))
										{
											if (UtilClass.ShouldSpawnUnit(SANGJuggernautClass.SpawnChance, SANGJuggernautClass.firstJuggernaut, SANGJuggernautClass.AuthorizeStage, randomPercent))
											{
												sangJuggernautClassInstance.CreateUnit(onFoot);
											}
										}
									}
								}
							}
							break;
						
						//sang armored vehicle
						case 11:
							if (UtilClass.sangArmoredVehicleSpawnsEnabled)
							{
								// Checking to see if SANG Armored Vehicle is ready to be spawned
								if (SANGArmoredVehicleClass.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= SANGArmoredVehicleClass.AuthorizeStage)
								{
									// The armored vehicle timer is not divided by
									// airHeightModifier, unlike the air units.
									if (Game.GameTime > SANGArmoredVehicleClass.timeStorage + (SANGArmoredVehicleClass.RespawnTime * 1000))
									{
										if (UpdateStatusClass.armoredVehicleArr.Count < SANGArmoredVehicleClass.MaxVehicles)
										{
											// Rolling the dice to see if Armored Vehicles can spawn
											//don't spawn unless noose, fbi and more than 3 sang infantry have spawned
											if (!NooseClass.firstNoose && !FBIClass.firstFBI &&
												!SANGInfantryClass.firstSANGInfantry && SANGInfantryClass.SpawnTotal > 3 && 
												Main.wantedSeverity > (SANGInfantryClass.BeginningSeverity + 170f * (55f / UtilClass.stage6KillThreshold)))
											{
												if (UtilClass.ShouldSpawnUnit(SANGArmoredVehicleClass.SpawnChance, SANGArmoredVehicleClass.firstArmoredVehicle, SANGArmoredVehicleClass.AuthorizeStage, randomPercent))
												{
													sangArmoredVehicleClassInstance.CreateUnit(onFoot);
												}
											}
										}
									}
								}
							}
							break;

						//sang aircraft
						case 12:
							if (UtilClass.sangAircraftSpawnsEnabled)
							{
								// Checking to see if SANG aircraft is ready to be spawned
								if (SANGAircraftClass.SpawnChance > 0 && DispatchStageUtil.dispatchStage >= SANGAircraftClass.AuthorizeStage)
								{
									if (Game.GameTime > SANGAircraftClass.timeStorage + (SANGAircraftClass.RespawnTime * 1000 / MiscClass.airHeightModifier))
									{
										// Aircraft have their own cap and do not take part in the
										// copHelis limit.
										if (UpdateStatusClass.aircraftArr.Count < SANGAircraftClass.MaxAircraft)
										{
											// Rolling the dice to see if SANG aircraft can spawn
											if (!NooseClass.firstNoose && !FBIClass.firstFBI && !SwatHelicopterClass.firstSwatHelicopter
												&& !SANGInfantryClass.firstSANGInfantry && !SANGHelicopterClass.firstSANGHelicopter && !SANGJuggernautClass.firstJuggernaut
												&& Main.wantedSeverity > (SANGInfantryClass.BeginningSeverity + 180f * (55f / UtilClass.stage6KillThreshold)))
											{
												if (UtilClass.ShouldSpawnUnit(SANGAircraftClass.SpawnChance, SANGAircraftClass.firstAircraft, SANGAircraftClass.AuthorizeStage, randomPercent))
												{
													sangAircraftClassInstance.CreateUnit();
												}
											}
										}
									}
								}
							}
							break;

                    }

                    // A single successful creation ends this pass's remaining attempts.
                    if (amountSpawned > 0)
                    {
                        break;
                    }
                }
			}

            // A positive count is reset to 0 while a negative count is kept, so each pass starts
            // its early-exit check from zero or below.
            amountSpawned = Math.Min(amountSpawned, 0);
		}
	}
}

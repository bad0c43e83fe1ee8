/*
 * Runs as a game script that waits until every listed dispatch class reports it has loaded, then
 * performs a one-time setup and afterwards drives a repeating dispatch pass. The setup removes
 * disabled unit types from the stage creation-order lists, lowers each stage's first-spawn count
 * by how many of those types sat in its first slots, and raises the shared dispatch scaler to make
 * up for them. Once setup sets loadedNotification, each later tick instead checks a game-time
 * timer and runs the misc, jurisdiction, status, task, stage and creation steps in a fixed order.
 * The timer gap shortens while the player is wanted, and a debug key shows a readout of the shared
 * dispatch state.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using GTA;
using GTA.Native;
using GTA.Math;

namespace Police_Snipers_
{
    public class Main : Script
    {

        /// <summary>
        /// Stays false until the one-time setup finishes; while false, OnTick keeps retrying the
        /// readiness test each tick and OnKeyDown ignores every key.
        /// </summary>
        public static bool loadedNotification = false;
        /// <summary>
        /// Game time, in milliseconds, at the start of the last dispatch pass; because it starts at
        /// 0, the first pass runs once game time exceeds the initial 2000 ms interval.
        /// </summary>
        private int timeStorage;
        /// <summary>
        /// Set to true inside OnTick right before the readiness test, so in practice the test
        /// depends only on the other classes' flags.
        /// </summary>
        private bool loadedClass = false;
        /// <summary>
        /// Hashes of the names COP, SWAT and ARMY, computed by the game's hash native when the type
        /// is initialised; setup passes each of the three to the same native call with the argument
        /// 56.
        /// </summary>
        public static int cop_hash_key = UtilClass.CallNative<int>(Hash.GET_HASH_KEY, "COP");
        public static int noose_hash_key = UtilClass.CallNative<int>(Hash.GET_HASH_KEY, "SWAT");
        public static int army_hash_key = UtilClass.CallNative<int>(Hash.GET_HASH_KEY, "ARMY");
        private int pressTimes = 0;
        /// <summary>
        /// Shown by the debug readout in OnKeyDown.
        /// </summary>
        public static int wantedSeverity = 0;
        // In-Game Dispatch
        // PLEASE CHANGE DISPATCH DELAY AS YOU SEE FIT! DON'T SKIP THE CODE FOR SOME GOOD GAMEPLAY!
        private int mainInterval = 2000; // 2 seconds
        /// <summary>
        /// Gaps in milliseconds that replace the initial 2000 ms interval after the first pass
        /// runs: 250 while the player has no wanted level, 100 while wanted.
        /// </summary>
        private int normalTickRate = 250;
        private int wantedTickRate = 100;



        /// <summary>
        /// Hooks the tick and key handlers and sets a 20 ms wait between ticks, so the timer in
        /// OnTick, not the tick rate, decides how often the dispatch pass runs.
        /// </summary>
        public Main() : base()
        {

            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
            Interval = 20;

        }

        /// <summary>
        /// Each tick does one of two jobs: before setup it attempts the readiness test and setup,
        /// after setup it decides whether a dispatch pass is due.
        /// </summary>
        public void OnTick(object sender, EventArgs e)
        {
            // Nothing runs during a load screen, so neither setup nor a dispatch pass can start
            // while the game is loading.
            if (!Game.IsLoading)
            {
                if (!loadedNotification)
                {
                    // Test if we have already loaded all the classes.
                    loadedClass = true;
                    // Setup waits until every listed loaded flag, plus UtilClass.loadedIniItems,
                    // is true; until then this test fails and is simply retried on the next tick,
                    // with no timeout.
                    if (loadedClass && 
                        K9Class.loadedClass && NooseClass.loadedClass && SniperClass.loadedClass 
                        && FBIClass.loadedClass && CIAClass.loadedClass 
                        && MerryweatherClass.loadedClass && SwatHelicopterClass.loadedClass 
                        && SANGInfantryClass.loadedClass && SANGHelicopterClass.loadedClass 
                        && SANGArmoredVehicleClass.loadedClass && SANGAircraftClass.loadedClass 
                        && UtilClass.loadedClass && UtilClass.loadedIniItems && DispatchStageUtil.loadedClass 
                        && JurisdictionClass.loadedClass && UnitCreationClass.loadedClass 
                        && MiscClass.loadedClass && UpdateTasksClass.loadedClass 
                        && UpdateStatusClass.loadedClass)
                    {
                        // Everything in this branch runs once: the notification, the log entry,
                        // the native calls and all list and scaler edits happen only in the tick
                        // where the readiness test first passes.
                        UI.Notify("~g~Dispatch Reworked has successfully loaded.");
                        UtilClass.Log("Log file created! (DispatchReworked+.dll)");
                        // The same hashed native is invoked once per name hash with the argument
                        // 56; the cast is wrapped in unchecked so the negative long constant
                        // converts to the Hash enum without a compile-time overflow error.
                        UtilClass.CallNative(unchecked((Hash)(-2004156822406981897L)), cop_hash_key, 56);
                        UtilClass.CallNative(unchecked((Hash)(-2004156822406981897L)), noose_hash_key, 56);
                        UtilClass.CallNative(unchecked((Hash)(-2004156822406981897L)), army_hash_key, 56);
                        // Decreasing the total dispatch scaler so that the
                        // decimal amount doesn't multiply over the whole queue spawning.
                        DispatchStageUtil.dispatchScaler = ((0.60f) * UtilClass.ScalingRatio);
                        // Drop dead units - efficiency is the key.
                        var stage4Copy = DispatchStageUtil.stage4CreationOrder.GetRange(0, DispatchStageUtil.stage4FirstSpawns);
                        // GetRange returns a new list holding each stage's first N entries, taken
                        // before any RemoveAll below, so every disabled type is counted against
                        // the original first spawns even after earlier blocks shrink the real
                        // lists; each stageNFirstSpawns must not exceed its list's length or
                        // GetRange throws.
                        var stage5Copy = DispatchStageUtil.stage5CreationOrder.GetRange(0, DispatchStageUtil.stage5FirstSpawns);
                        var stage6Copy = DispatchStageUtil.stage6CreationOrder.GetRange(0, DispatchStageUtil.stage6FirstSpawns);
                        var stage7Copy = DispatchStageUtil.stage7CreationOrder.GetRange(0, DispatchStageUtil.stage7FirstSpawns);
                        // Spawn units based on what we are allowing.
                        // STAGE 2
                        if (!UtilClass.k9UnitSpawnsEnabled)
                        {
                            // The multipliers in these blocks compound on the 0.60 × ScalingRatio
                            // base; with a ratio of 1 and only K9 and SWAT disabled, the scaler
                            // ends at 0.6 × 1.07 × 1.25 = 0.8025.
                            K9Class.firstK9 = false;
                            // Remove the K9 units from the first spawns
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 1);
                            // Each stage's first-spawn count loses one for every matching entry in
                            // its copied prefix; for example, a stage4 prefix of 1, 2, 1, 3, 4
                            // with stage4FirstSpawns 5 leaves 3 after this block, and the K9
                            // entries are removed only from stage3CreationOrder, so the later
                            // stage lists keep theirs.
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 1);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 1);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 1);
                            // Remove the K9 units from then units list, drops dead anyway.
                            DispatchStageUtil.stage3CreationOrder.RemoveAll(s => s == 1);
                            // Increase the value so that we can keep up with missing k9 unit.
                            DispatchStageUtil.dispatchScaler *= 1.070f;
                        }
                        // STAGE 3
                        if (!UtilClass.nooseUnitSpawnsEnabled)
                        {
                            // Unlike most blocks, this one sets ExpectedSpawnTotal and
                            // TotalSpawned to 7 rather than 0, and removes entries equal to 2 from
                            // stage lists 3 to 6 but leaves stage 7 untouched.
                            NooseClass.firstNoose = false;
                            // Reset min 
                            NooseClass.ExpectedSpawnTotal = 7f;
                            // Reset total
                            NooseClass.TotalSpawned = 7f;
                            // SWAT
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 2);
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 2);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 2);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 2);
                            // Drop dead units
                            DispatchStageUtil.stage3CreationOrder.RemoveAll(s => s == 2);
                            DispatchStageUtil.stage4CreationOrder.RemoveAll(s => s == 2);
                            DispatchStageUtil.stage5CreationOrder.RemoveAll(s => s == 2);
                            DispatchStageUtil.stage6CreationOrder.RemoveAll(s => s == 2);
                            // Increase the value so that we can keep up with missing swat units.
                            DispatchStageUtil.dispatchScaler *= 1.25f;
                        }
                        // STAGE 4
                        if (!UtilClass.sniperUnitSpawnsEnabled)
                        {
                            // Entries equal to 3 are removed from all five creation-order lists,
                            // stages 3 to 7, and this block resets no spawn totals, only the
                            // first-sniper flag.
                            SniperClass.firstSniper = false;
                            // Snipers
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 3);
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 3);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 3);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 3);
                            // Drop dead units
                            DispatchStageUtil.stage3CreationOrder.RemoveAll(s => s == 3);
                            DispatchStageUtil.stage4CreationOrder.RemoveAll(s => s == 3);
                            DispatchStageUtil.stage5CreationOrder.RemoveAll(s => s == 3);
                            DispatchStageUtil.stage6CreationOrder.RemoveAll(s => s == 3);
                            DispatchStageUtil.stage7CreationOrder.RemoveAll(s => s == 3);
                            // Increase the value so that we can keep up with missing snipers.
                            DispatchStageUtil.dispatchScaler *= 1.08f;
                        }
                        // STAGE 5
                        if (!UtilClass.fibUnitSpawnsEnabled)
                        {
                            // The FBI totals are set to 6 rather than 0, and entries equal to 4
                            // are removed from stages 4 to 6 only.
                            FBIClass.firstFBI = false;
                            FBIClass.ExpectedSpawnTotal = 6f;
                            FBIClass.TotalSpawned = 6f;
                            // FIB
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 4);
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 4);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 4);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 4);
                            // Drop dead units
                            DispatchStageUtil.stage4CreationOrder.RemoveAll(s => s == 4);
                            DispatchStageUtil.stage5CreationOrder.RemoveAll(s => s == 4);
                            DispatchStageUtil.stage6CreationOrder.RemoveAll(s => s == 4);
                            // Increase the value so that we can keep up with missing fib.
                            DispatchStageUtil.dispatchScaler *= 1.18f;
                        }
                        // STAGE 6
                        if (!UtilClass.iaaUnitSpawnsEnabled)
                        {
                            // Entries equal to 5 are removed from stages 4 and 5 only, while the
                            // first-spawn counts for all four stages 4 to 7 are still lowered.
                            CIAClass.firstCIA = false;
                            CIAClass.ExpectedSpawnTotal = 0f;
                            CIAClass.TotalSpawned = 0f;
                            // CIA
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 5);
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 5);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 5);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 5);
                            // Drop dead units
                            DispatchStageUtil.stage4CreationOrder.RemoveAll(s => s == 5);
                            DispatchStageUtil.stage5CreationOrder.RemoveAll(s => s == 5);
                            // Increase the value so that we can keep up with missing iaa.
                            DispatchStageUtil.dispatchScaler *= 1.135f;
                        }
                        // STAGE 7
                        if (!UtilClass.merryweatherUnitSpawnsEnabled)
                        {
                            // Same pattern as the previous block, for entries equal to 6, with
                            // both totals zeroed and removal limited to stages 4 and 5.
                            MerryweatherClass.firstMerryweather = false;
                            MerryweatherClass.ExpectedSpawnTotal = 0f;
                            MerryweatherClass.TotalSpawned = 0f;
                            // Mercenaries Inc
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 6);
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 6);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 6);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 6);
                            // Drop dead units
                            DispatchStageUtil.stage4CreationOrder.RemoveAll(s => s == 6);
                            DispatchStageUtil.stage5CreationOrder.RemoveAll(s => s == 6);
                            // Increase the value so that we can keep up with missing M.I.
                            DispatchStageUtil.dispatchScaler *= 1.128f;
                        }
                        // STAGE 8
                        if (!UtilClass.nooseHeliUnitSpawnsEnabled)
                        {
                            // Entries equal to 7 are removed from stages 4 to 6, and both
                            // helicopter totals are zeroed.
                            SwatHelicopterClass.firstSwatHelicopter = false;
                            SwatHelicopterClass.ExpectedSpawnTotal = 0f;
                            SwatHelicopterClass.TotalSpawned = 0f;
                            // SWAT Helicopters
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 7);
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 7);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 7);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 7);
                            // Drop dead units
                            DispatchStageUtil.stage4CreationOrder.RemoveAll(s => s == 7);
                            DispatchStageUtil.stage5CreationOrder.RemoveAll(s => s == 7);
                            DispatchStageUtil.stage6CreationOrder.RemoveAll(s => s == 7);
                            // Increase the value so that we can keep up with missing swat heli.
                            DispatchStageUtil.dispatchScaler *= 1.155f;
                        }
                        // STAGE 9
                        if (!UtilClass.regularSangInfantryUnitSpawnsEnabled)
                        {
                            // Besides zeroing the totals, this block zeroes BeginningSeverity;
                            // entries equal to 8 are removed only from stages 6 and 7, and this
                            // class's total field is SpawnTotal rather than TotalSpawned.
                            SANGInfantryClass.firstSANGInfantry = false;
                            SANGInfantryClass.ExpectedSpawnTotal = 0;
                            SANGInfantryClass.SpawnTotal = 0f;
                            SANGInfantryClass.BeginningSeverity = 0;
                            // SANG Infantry (Regular)
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 8);
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 8);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 8);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 8);
                            // Drop dead units
                            DispatchStageUtil.stage6CreationOrder.RemoveAll(s => s == 8);
                            DispatchStageUtil.stage7CreationOrder.RemoveAll(s => s == 8);
                            // Increase the value so that we can keep up with missing sang infantry.
                            DispatchStageUtil.dispatchScaler *= 1.285f;
                        }
                        // STAGE 10
                        if (!UtilClass.sangHeliSpawnsEnabled)
                        {
                            SANGHelicopterClass.firstSANGHelicopter = false;
                            SANGHelicopterClass.ExpectedSpawnTotal = 0;
                            SANGHelicopterClass.SpawnTotal = 0f;
                            // SANG Helicopter
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 9);
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 9);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 9);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 9);
                            // Drop dead units
                            DispatchStageUtil.stage6CreationOrder.RemoveAll(s => s == 9);
                            DispatchStageUtil.stage7CreationOrder.RemoveAll(s => s == 9);
                            // Increase the value so that we can keep up with missing sang helicopter.
                            DispatchStageUtil.dispatchScaler *= 1.155f;
                        }
                        // STAGE 11
                        if (!UtilClass.sangJuggernautSpawnsEnabled)
                        {
                            // For this block and the two after it, each disabled type is removed
                            // only from stage7CreationOrder, while first-spawn counts for stages 4
                            // to 7 are still lowered from the copied prefixes.
                            SANGJuggernautClass.firstJuggernaut = false;
                            SANGJuggernautClass.ExpectedSpawnTotal = 0f;
                            SANGJuggernautClass.TotalSpawned = 0f;
                            // Juggernaut
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 10);
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 10);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 10);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 10);
                            // Drop dead units
                            DispatchStageUtil.stage7CreationOrder.RemoveAll(s => s == 10);
                            // Increase the value so that we can keep up with missing juggernauts.
                            DispatchStageUtil.dispatchScaler *= 1.14f;
                        }
                        // STAGE 12
                        if (!UtilClass.sangArmoredVehicleSpawnsEnabled)
                        {
                            SANGArmoredVehicleClass.firstArmoredVehicle = false;
                            SANGArmoredVehicleClass.ExpectedSpawnTotal = 0f;
                            SANGArmoredVehicleClass.TotalSpawned = 0f;
                            // Armored Vehicles
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 11);
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 11);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 11);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 11);
                            // Drop dead units
                            DispatchStageUtil.stage7CreationOrder.RemoveAll(s => s == 11);
                            // Increase the value so that we can keep up with missing s.a.v.
                            DispatchStageUtil.dispatchScaler *= 1.127f;
                        }
                        // STAGE 13
                        if (!UtilClass.sangAircraftSpawnsEnabled)
                        {
                            SANGAircraftClass.firstAircraft = false;
                            SANGAircraftClass.ExpectedSpawnTotal = 0;
                            SANGAircraftClass.TotalSpawnAmount = 0f;
                            // Aircraft
                            DispatchStageUtil.stage4FirstSpawns -= stage4Copy.Count(s => s == 12);
                            DispatchStageUtil.stage5FirstSpawns -= stage5Copy.Count(s => s == 12);
                            DispatchStageUtil.stage6FirstSpawns -= stage6Copy.Count(s => s == 12);
                            DispatchStageUtil.stage7FirstSpawns -= stage7Copy.Count(s => s == 12);
                            // Drop dead units
                            DispatchStageUtil.stage7CreationOrder.RemoveAll(s => s == 12);
                            // Increase the value so that we can keep up with missing sang aircraft.
                            DispatchStageUtil.dispatchScaler *= 1.1f;
                        }
                        // Set only after the readiness test passes and every toggle has been
                        // applied, so a failed test leaves setup to run in full on a later tick.
                        loadedNotification = true;
                    }
                }
                else
                {
                    // The try covers the dispatch pass only; an exception is written to the log
                    // and reported on screen, and because timeStorage is reset before the steps
                    // run, the next pass still waits a full interval.
                    try
                    {
                        // Check if it's time to do our dispatch checks.
                        if (Game.GameTime > timeStorage + mainInterval)
                        {
                            // Resetting Timer
                            timeStorage = Game.GameTime;
                            // timeStorage is reset before the steps, so the gap is measured from
                            // the start of a pass; with timeStorage 1000 and a 250 ms interval,
                            // the next pass needs a game time above 1250.
                            MiscClass.ManageMiscChecks();
                            // Check for what kind of jurisdiction we are on and set.
                            JurisdictionClass.UpdateJurisdiction();
                            // Manage Police Checks | Police Table Checks
                            UpdateStatusClass.ManageUnitChecks();
                            // The steps run in this fixed order on every pass, so stage setting
                            // and unit creation come after the status and task updates made
                            // earlier in the same pass.
                            UpdateTasksClass.ManageUnitTasks();
                            // Set Dispatch Stage
                            DispatchStageUtil.SetDispatchStage();
                            // Check for any dispatch checks that are not blank first.
                            DispatchStageUtil.DispatchStageChecks();
                            // Create units at the exact time of it being added.
                            UnitCreationClass.DispatchUnits();
                            /* WantedLevel Tick Update Rate (for performance) */
                            if(Game.Player.WantedLevel == 0)
                            {
                                // The new interval applies from the next comparison onward, so the
                                // switch between 250 and 100 ms takes effect one pass after the
                                // wanted level changes.
                                mainInterval = normalTickRate;
                            }
                            else if(Game.Player.WantedLevel > 0)
                            {
                                mainInterval = wantedTickRate;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception details go to the log file.
                        UtilClass.Log("[ERROR] " + ex);
                        // The notification shows on every failed pass, so repeated failures repeat
                        // it at each timer expiry.
                        GTA.UI.Notify("~r~Unknown error with DispatchReworked.dll! Join the discord server for help on fixing the issue!");
                    }
                }
            }
        }

        public void OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// The readout appears only after setup, and only when the pressed key matches
        /// UtilClass.debugKey and debugging mode is on; all three conditions must hold.
        /// </summary>
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (!Game.IsLoading)
            {
                if (loadedNotification == true)
                {
                    if (e.KeyCode == UtilClass.debugKey)
                    {
                        if (UtilClass.isDebuggingMode)
                        {
                            // The readout joins the unit ints with commas and reads
                            // soldierModels[0], so that array must hold at least one entry when
                            // the debug key is pressed.
                            GTA.UI.Notify("~r~wantedSeverity == " + wantedSeverity 
                                        + "  ~g~dispatchStage == " + DispatchStageUtil.dispatchStage
                                        + "  ~b~Total Active Law Enforcement == " + UpdateStatusClass.policeArr.Count
                                        + "  ~o~maxDispatch == " + DispatchStageUtil.maxDispatch 
                                        + " ~y~dispatchScaler == " + DispatchStageUtil.dispatchScaler
                                        + " ~p~Unit Ints == " + string.Join(", ", UnitCreationClass.unitInts)
                                        + "~w~inWaterJurisdiction == " + MiscClass.inWaterJurisdiction.ToString()
                                        + " ~h~Soldier Models (Infantry) == " + SANGInfantryClass.soldierModels[0]
                                        );
                        }
                    }
                }
            }
        }
    }
}

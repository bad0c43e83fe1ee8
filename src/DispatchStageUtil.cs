/*
 * Turns the player's wanted level and a running severity score into a dispatch stage from 0 to 7.
 * For each stage it sets how many teams of each unit kind may exist, how likely each kind is to
 * spawn, and which game dispatch service ids stay on. SetDispatchStage reads the wanted level,
 * raises the stage floor, sets search radius and evasion time, and pushes wanted-level settings to
 * the game. DispatchStageChecks then acts on the stored stage: it promotes the stage once
 * Main.wantedSeverity reaches the next kill threshold times five, and calls the matching private
 * setup. The setups write into static fields of the unit classes, into maxDispatch and into
 * UnitCreationClass.unitInts, so all of this state is shared program-wide. The Script instance
 * itself only marks loadedClass once loading ends.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Police_Snipers_
{
    /// <summary>
    /// Derives from the ScriptHookVDotNet Script base so the host constructs it and raises Tick and
    /// key events, while all dispatch members are static and used without an instance.
    /// </summary>
    public class DispatchStageUtil : Script
    {
        /// <summary>
        /// Becomes true on the first tick where the game is not loading; nothing in this class
        /// resets it.
        /// </summary>
        public static bool loadedClass = false;
        public const int dispatchTimeOut = 17;

        /// <summary>
        /// Current stage, 0 to 7. It rises through SetDispatchStage's Math.Max floors and through
        /// promotions in DispatchStageChecks; in this class only wanted levels 0 and 1 put it back
        /// to 0.
        /// </summary>
        public static int dispatchStage = 0;
        /// <summary>
        /// Overall unit cap written by the setup of the current stage and reset to 0 when the
        /// wanted level reaches 0.
        /// </summary>
        public static int maxDispatch = 0;

        /// <summary>
        /// Cleared whenever the wanted level drops to 0.
        /// </summary>
        public static bool dispatchDelayOver = false;

        /// <summary>
        /// Base caps per stage. Setup N takes stage N's cap scaled by dispatchScaler / 0.45 and
        /// adds a share of the gap to stage N+1's cap that grows with severity.
        /// </summary>
        private static int stage1MaxDispatch = 2;
        private static int stage2MaxDispatch = 4;
        private static int stage3MaxDispatch = 11;
        private static int stage4MaxDispatch = 17;
        private static int stage5MaxDispatch = 26;

        /// <summary>
        /// Stage 6 interpolates from this cap towards stage7StartMaxDispatch rather than towards a
        /// stage 7 cap of its own.
        /// </summary>
        private static int stage6MaxDispatch = 35;

        /// <summary>
        /// At stage 7 the cap starts at 45 and gains one per five severity points above the stage 7
        /// floor, clamped to 60 before the dispatchScaler scaling is applied.
        /// </summary>
        private static int stage7StartMaxDispatch = 45;
        private static int stage7EndMaxDispatch = 60;

        /// <summary>
        /// Unit-type sequences per stage. DispatchStageChecks copies the current stage's list into
        /// UnitCreationClass.unitInts with ToArray on every call, so a change to a list here shows
        /// up on the next call, while changes made to unitInts never flow back. Stages 4 and 5 hold
        /// equal contents but are separate lists.
        /// </summary>
        public static List<int> stage1CreationOrder = new List<int>() { 1 };
        public static List<int> stage2CreationOrder = new List<int>() { 1 };
        public static List<int> stage3CreationOrder = new List<int>() { 2, 2, 2, 3, 3, 1, 1 };
        public static List<int> stage4CreationOrder = new List<int>() { 2, 2, 3, 7, 7, 2, 3, 4, 4, 5, 6 };
        public static List<int> stage5CreationOrder = new List<int>() { 2, 2, 3, 7, 7, 2, 3, 4, 4, 5, 6 };
        public static List<int> stage6CreationOrder = new List<int>() { 2, 8, 8, 8, 3, 9, 10, 2, 3, 4, 7, 7, 9, 10 };
        public static List<int> stage7CreationOrder = new List<int>() { 8, 8, 8, 3, 9, 10, 3, 9, 10, 11, 12 };

        public static int stage4FirstSpawns = 4;
        public static int stage5FirstSpawns = 4;
        public static int stage6FirstSpawns = 6;
        public static int stage7FirstSpawns = 5;

        /// <summary>
        /// Set from the wanted level in SetDispatchStage. At five stars the distance check reads it
        /// before it is reassigned, so that check sees the value from an earlier call.
        /// </summary>
        public static int searchRadius;
        /// <summary>
        /// Handed to the first native call at the end of SetDispatchStage together with the current
        /// wanted level; every value here is an integer built from 60000.
        /// </summary>
        public static int evasionTime;
        public const float baselineRatio = 0.6f;
        /// <summary>
        /// Multiplies every team cap and maxDispatch. The setups divide it by 0.45, so a value of
        /// 0.45 leaves the base caps as written. It is not assigned in this class.
        /// </summary>
        public static float dispatchScaler;
        
        /// <summary>
        /// Sent to SET_WANTED_LEVEL_DIFFICULTY and SET_WANTED_LEVEL_MULTIPLIER at the end of each
        /// SetDispatchStage; wanted levels 0 and 1 restore 0 and 1.
        /// </summary>
        public static float wantedDifficulty = 0f;
        public static float wantedMultiplier = 1f;

        /// <summary>
        /// Only registers the three handlers with the Script base; no dispatch state is touched
        /// here.
        /// </summary>
        public DispatchStageUtil()
        {

            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;

        }

        /// <summary>
        /// Its only effect is flipping loadedClass once the game is not loading; dispatch logic
        /// lives in the static methods rather than in this tick.
        /// </summary>
        public void OnTick(object sender, EventArgs e)
        {


            if (!Game.IsLoading)
            {

                //SCRIPT LOADER-----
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
        /// Maps the wanted level to a stage floor, search radius, evasion time, difficulty and
        /// multiplier, then pushes them to the game. For levels 2 to 5 the stage is only raised,
        /// never lowered, so a stage reached through severity promotions survives star changes
        /// until the level falls to 1 or 0.
        /// </summary>
        public static void SetDispatchStage()
        {

            // Reasserted on every call so the level can reach five stars, which the stage 6 and 7
            // checks set directly.
            Game.MaxWantedLevel = 5;

            // Each case stores its values in the static fields, and the three native calls after
            // the switch read them, so a case that skips a field leaves the old value in place.
            switch (Game.Player.WantedLevel)
            {


                case 0:

                    // Losing the wanted level resets the stage, the cap and the severity score.
                    // The value -1 sits below every floor, and the stage 1 check later lifts it to
                    // 0 with Math.Max.
                    dispatchDelayOver = false;

                    dispatchStage = 0;
                    Main.wantedSeverity = -1;
                    maxDispatch = 0;

                    MiscClass.usingExplosiveWeapondary = false;

                    // Each of the twelve unit classes follows one pattern: the missed-spawn flag
                    // and spawn chance are cleared unconditionally, while the first-spawn flag and
                    // running totals are reset only when that type is enabled in UtilClass, so a
                    // disabled type keeps its old counters.
                    K9Class.HasMissedSpawns = false;
                    K9Class.SpawnChance = 0;
                    if (UtilClass.k9UnitSpawnsEnabled)
                    {
                        K9Class.firstK9 = true;

                        K9Class.ExpectedSpawnTotal = 0;
                        K9Class.TotalSpawned = 0f;


                    }

                    NooseClass.HasMissedSpawns = false;
                    NooseClass.SpawnChance = 0;
                    if (UtilClass.nooseUnitSpawnsEnabled)
                    {
                        NooseClass.firstNoose = true;

                        NooseClass.ExpectedSpawnTotal = 0;
                        NooseClass.TotalSpawned = 0f;


                    }

                    // Snipers have no running totals to clear, so only the first-spawn flag is
                    // re-armed.
                    SniperClass.HasMissedSpawns = false;
                    SniperClass.SpawnChance = 0;
                    if (UtilClass.sniperUnitSpawnsEnabled)
                    {
                        SniperClass.firstSniper = true;


                    }

                    FBIClass.HasMissedSpawns = false;
                    FBIClass.SpawnChance = 0;
                    if (UtilClass.fibUnitSpawnsEnabled)
                    {
                        FBIClass.firstFBI = true;

                        FBIClass.ExpectedSpawnTotal = 0;
                        FBIClass.TotalSpawned = 0f;


                    }



                    CIAClass.HasMissedSpawns = false;
                    CIAClass.SpawnChance = 0;
                    if (UtilClass.iaaUnitSpawnsEnabled)
                    {
                        CIAClass.firstCIA = true;

                        CIAClass.ExpectedSpawnTotal = 0;
                        CIAClass.TotalSpawned = 0f;



                    }

                    MerryweatherClass.HasMissedSpawns = false;
                    MerryweatherClass.SpawnChance = 0;
                    if (UtilClass.merryweatherUnitSpawnsEnabled)
                    {
                        MerryweatherClass.firstMerryweather = true;

                        MerryweatherClass.ExpectedSpawnTotal = 0;
                        MerryweatherClass.TotalSpawned = 0f;
                   

                    }

                    SwatHelicopterClass.HasMissedSpawns = false;
                    SwatHelicopterClass.SpawnChance = 0;
                    if (UtilClass.nooseHeliUnitSpawnsEnabled)
                    {
                        SwatHelicopterClass.firstSwatHelicopter = true;

                        SwatHelicopterClass.ExpectedSpawnTotal = 0;
                        SwatHelicopterClass.TotalSpawned = 0f;


                    }

                    // SANG infantry and SANG helicopters keep their running count in SpawnTotal
                    // instead of TotalSpawned.
                    SANGInfantryClass.HasMissedSpawns = false;
                    SANGInfantryClass.SpawnChance = 0;
                    if (UtilClass.regularSangInfantryUnitSpawnsEnabled)
                    {
                        SANGInfantryClass.firstSANGInfantry = true;

                        SANGInfantryClass.ExpectedSpawnTotal = 0;
                        SANGInfantryClass.SpawnTotal = 0f;
                    
                    }

                    SANGHelicopterClass.HasMissedSpawns = false;
                    SANGHelicopterClass.SpawnChance = 0;
                    if (UtilClass.sangHeliSpawnsEnabled)
                    {
                        SANGHelicopterClass.firstSANGHelicopter = true;

                        SANGHelicopterClass.ExpectedSpawnTotal = 0;
                        SANGHelicopterClass.SpawnTotal = 0f;

                    
                    }

                    SANGJuggernautClass.HasMissedSpawns = false;
                    SANGJuggernautClass.SpawnChance = 0;
                    if (UtilClass.sangJuggernautSpawnsEnabled)
                    {
                        SANGJuggernautClass.firstJuggernaut = true;

                        SANGJuggernautClass.ExpectedSpawnTotal = 0;
                        SANGJuggernautClass.TotalSpawned = 0f;
                  
                    }


                    SANGArmoredVehicleClass.HasMissedSpawns = false;
                    SANGArmoredVehicleClass.SpawnChance = 0;
                    if (UtilClass.sangArmoredVehicleSpawnsEnabled)
                    {
                        SANGArmoredVehicleClass.firstArmoredVehicle = true;

                        SANGArmoredVehicleClass.ExpectedSpawnTotal = 0;
                        SANGArmoredVehicleClass.TotalSpawned = 0f;

                  
                    }

                    // SANG aircraft reset an integer TotalSpawnAmount instead of a float total.
                    SANGAircraftClass.HasMissedSpawns = false;
                    SANGAircraftClass.SpawnChance = 0;
                    if (UtilClass.sangAircraftSpawnsEnabled)
                    {
                        SANGAircraftClass.firstAircraft = true;

                        SANGAircraftClass.ExpectedSpawnTotal = 0;
                        SANGAircraftClass.TotalSpawnAmount = 0;


                    }



                    // Restores the neutral difficulty and multiplier that the natives below then
                    // receive.
                    wantedDifficulty = 0f;
                    wantedMultiplier = 1f;

                    break;

                case 1:

                    // Level 1 assigns stage 0 outright instead of taking a maximum, so dropping to
                    // one star sends DispatchStageChecks back to its stage 0 branch, which only
                    // switches services on.
                    dispatchStage = 0;
                    searchRadius = 250;

                    evasionTime = 60000 * 1;


                    wantedDifficulty = 0f;
                    wantedMultiplier = 1f;

                    break;

                case 2:

                    // Math.Max keeps any higher stage already reached, so falling from three stars
                    // to two does not lower the stage.
                    dispatchStage = Math.Max(dispatchStage, 1);
                    searchRadius = 500;

                    // Staying within the search radius of the last known location gives the longer
                    // time. 60000 * 3 / 2 is evaluated left to right as 180000 / 2 = 90000, so no
                    // integer truncation occurs.
                    if (MiscClass.lastknownLocation.DistanceTo(Game.Player.Character.Position) <= searchRadius)
                    {
                        evasionTime = 60000 * 3 /2;
                    }
                    else
                    {
                        evasionTime = 60000 * 1;
                    }

                    // The difficulty steps by 0.25 per star from two stars up to 1 at five stars.
                    wantedDifficulty = 0.25f;
                    wantedMultiplier = 1f;


                    break;

                case 3:

                    // Three stars give a floor of stage 2, with a radius of 750 and two minutes
                    // inside it.
                    dispatchStage = Math.Max(dispatchStage, 2);
                    searchRadius = 750;

                    if (MiscClass.lastknownLocation.DistanceTo(Game.Player.Character.Position) <= searchRadius)
                    {
                        evasionTime = 60000 * 2;
                    }
                    else
                    {
                        evasionTime = 60000 * 1;
                    }

                    wantedDifficulty = 0.5f;
                    wantedMultiplier = 1f;


                    break;

                case 4:

                    // Four stars raise the stage straight to at least 4, so a stored stage of 2 or
                    // 3 jumps past stage 3.
                    dispatchStage = Math.Max(dispatchStage, 4);
                    // 750 + 375 = 1125, half again the three-star radius.
                    searchRadius = 750 + 375;

                    if (MiscClass.lastknownLocation.DistanceTo(Game.Player.Character.Position) <= searchRadius)
                    {
                        evasionTime = 60000 * 3;
                    }
                    else
                    {
                        evasionTime = 60000 * 1;
                    }

                    wantedDifficulty = 0.75f;
                    wantedMultiplier = 1f;

                    break;

                case 5:

                    // Five stars give a floor of stage 6; a stage 7 reached by promotion is kept.
                    dispatchStage = Math.Max(dispatchStage, 6);


                    // searchRadius is not assigned before this comparison at five stars, so it
                    // uses the radius from the previous call, for example 1125 after four stars or
                    // the grown stage 7 radius.
                    if (MiscClass.lastknownLocation.DistanceTo(Game.Player.Character.Position) <= searchRadius)
                    {
                        // Stage 6 uses a fixed 1500 radius and 300000 evasion time.
                        if (dispatchStage == 6)
                        {
                            searchRadius = 750 * 2;

                            evasionTime = 300000;
                        }
                        else
                        {
                            // Above stage 6 both values grow with the severity excess over the
                            // stage 7 floor. With an excess of 100 the radius is (int)(1500 + 150)
                            // = 1650 and the evasion time is 300000 + 25000 = 325000.
                            searchRadius = (int)(750 * 2 + 1.5 * (Main.wantedSeverity - UtilClass.stage7KillThreshold * 5));
                            evasionTime = 300000 + 250 * (Main.wantedSeverity - UtilClass.stage7KillThreshold * 5);
                        }
                    }
                    else
                    {
                        // Outside the radius the time is 60000 plus 50 per excess point, for
                        // example 65000 at an excess of 100. This branch leaves searchRadius as it
                        // was.
                        evasionTime = 60000 * 1 + 50 * (Main.wantedSeverity - UtilClass.stage7KillThreshold * 5);
                    }

                    // Only stage 7 and above raise the multiplier to 1.25; the difficulty is 1 at
                    // both stage 6 and stage 7.
                    if (dispatchStage == 6)
                    {
                        wantedDifficulty = 1f;

                        wantedMultiplier = 1f;
                    }
                    else
                    {
                        wantedDifficulty = 1f;

                        wantedMultiplier = 1.25f;
                    }


                    break;


                // A wanted level outside 0 to 5 changes nothing here, but the natives below still
                // run with the stored values.
                default:

                    break;
            }


            // Runs on every call, including level 0, where evasionTime still holds whatever an
            // earlier case set.
            UtilClass.CallNative((Hash)0x49B856B1360C47C7, Game.Player, Game.Player.WantedLevel, evasionTime);
            UtilClass.CallNative(Hash.SET_WANTED_LEVEL_DIFFICULTY, Game.Player, wantedDifficulty);
            UtilClass.CallNative(Hash.SET_WANTED_LEVEL_MULTIPLIER, wantedMultiplier);




        }

        /// <summary>
        /// Each stage from 1 to 6 first lifts Main.wantedSeverity to that stage's floor (its kill
        /// threshold times five) and publishes its creation order. It then either reapplies its own
        /// setup and re-holds the wanted level, or, once severity reaches the next floor, sets the
        /// next stage and applies that setup in the same call. On a promotion call unitInts still
        /// holds the old stage's order, and the wanted level is not pushed until the next call.
        /// </summary>
        public static void DispatchStageChecks()
        {
            switch (dispatchStage)
            {

                case 0:


                    // Stage 0 switches on all six service ids this class manages and leaves caps,
                    // chances and maxDispatch untouched.
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, true);
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, true);
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 2, true);
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);

                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 12, true);
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, true);


                    break;

                case 1:

                    // Turns the -1 left by a wanted-level reset into 0, so the interpolation in
                    // dispatchSetup1 never starts from a negative score.
                    Main.wantedSeverity = Math.Max(Main.wantedSeverity, 0);

                    // ToArray makes a new array on each call, so unitInts never aliases the list.
                    UnitCreationClass.unitInts = stage1CreationOrder.ToArray();

                    // For example, with stage2KillThreshold at 2 the floor is 10: severity 9 stays
                    // at stage 1, and severity 10 promotes to stage 2.
                    if (Main.wantedSeverity < UtilClass.stage2KillThreshold * 5)
                    {
                        dispatchSetup1();
                    }
                    else
                    {
                        dispatchStage = 2;
                        dispatchSetup2();
                    }

                    break;


                case 2:

                    // Lifting severity to the stage floor matters when a stage is entered by stars
                    // instead of kills: four stars set stage 4, and this line in stage 4 then
                    // raises severity to the stage 4 floor, so maxDispatch starts from there.
                    Main.wantedSeverity = Math.Max(Main.wantedSeverity, UtilClass.stage2KillThreshold * 5);

                    UnitCreationClass.unitInts = stage2CreationOrder.ToArray();

                    if (Main.wantedSeverity < UtilClass.stage3KillThreshold * 5)
                    {

                        dispatchSetup2();


                        // The wanted level is held only while the stars are not greyed out. Stages
                        // 2 and 3 hold three stars, 4 and 5 hold four, and 6 and 7 hold five; each
                        // matches a wanted-level case that keeps at least the current stage.
                        if (!UtilClass.CallNative<bool>(Hash.ARE_PLAYER_STARS_GREYED_OUT, Game.Player))
                        {
                            Game.Player.WantedLevel = 3;
                        }


                    }
                    else
                    {
                        // The promoted stage is stored first, so the next SetDispatchStage and
                        // DispatchStageChecks calls see stage 3.
                        dispatchStage = 3;
                        dispatchSetup3();
                    }




                    break;

                case 3:


                    // From stage 3 on, each floor comes from the previous stage's threshold, so
                    // severity can only move upwards while the stage holds.
                    Main.wantedSeverity = Math.Max(Main.wantedSeverity, UtilClass.stage3KillThreshold * 5);


                    UnitCreationClass.unitInts = stage3CreationOrder.ToArray();

                    if (Main.wantedSeverity < UtilClass.stage4KillThreshold * 5)
                    {
                        dispatchSetup3();


                        if (!UtilClass.CallNative<bool>(Hash.ARE_PLAYER_STARS_GREYED_OUT, Game.Player))
                        {
                            Game.Player.WantedLevel = 3;
                        }


                    }
                    else
                    {
                        dispatchStage = 4;
                        dispatchSetup4();
                    }

                    break;

                case 4:

                    // Same pattern at stage 4, whose setup is the first to switch off service ids
                    // 1, 7 and 2 outside SANG Jurisdiction.
                    Main.wantedSeverity = Math.Max(Main.wantedSeverity, UtilClass.stage4KillThreshold * 5);

                    UnitCreationClass.unitInts = stage4CreationOrder.ToArray();

                    if (Main.wantedSeverity < UtilClass.stage5KillThreshold * 5)
                    {
                        dispatchSetup4();


                        if (!UtilClass.CallNative<bool>(Hash.ARE_PLAYER_STARS_GREYED_OUT, Game.Player))
                        {
                            // Stages 4 and 5 hold four stars.
                            Game.Player.WantedLevel = 4;
                        }


                    }
                    else
                    {
                        dispatchStage = 5;
                        dispatchSetup5();
                    }

                    break;

                case 5:

                    Main.wantedSeverity = Math.Max(Main.wantedSeverity, UtilClass.stage5KillThreshold * 5);

                    UnitCreationClass.unitInts = stage5CreationOrder.ToArray();

                    if (Main.wantedSeverity < UtilClass.stage6KillThreshold * 5)
                    {
                        dispatchSetup5();


                        if (!UtilClass.CallNative<bool>(Hash.ARE_PLAYER_STARS_GREYED_OUT, Game.Player))
                        {
                            Game.Player.WantedLevel = 4;
                        }


                    }
                    else
                    {
                        dispatchStage = 6;
                        dispatchSetup6();
                    }

                    break;

                case 6:

                    // Stage 6 is the first stage whose setup configures SANG infantry, helicopters
                    // and juggernauts.
                    Main.wantedSeverity = Math.Max(Main.wantedSeverity, UtilClass.stage6KillThreshold * 5);

                    UnitCreationClass.unitInts = stage6CreationOrder.ToArray();

                    if (Main.wantedSeverity < UtilClass.stage7KillThreshold * 5)
                    {
                        dispatchSetup6();


                        if (!UtilClass.CallNative<bool>(Hash.ARE_PLAYER_STARS_GREYED_OUT, Game.Player))
                        {
                            // Stages 6 and 7 hold five stars, the maximum set in SetDispatchStage.
                            Game.Player.WantedLevel = 5;
                        }


                    }
                    else
                    {
                        dispatchStage = 7;
                        dispatchSetup7();
                    }

                    break;

                case 7:

                    Main.wantedSeverity = Math.Max(Main.wantedSeverity, UtilClass.stage7KillThreshold * 5);

                    // Stage 7 has no higher stage, so it always reapplies dispatchSetup7 and holds
                    // five stars; the bare braces only group these statements.
                    UnitCreationClass.unitInts = stage7CreationOrder.ToArray();

                    {
                        
                        dispatchSetup7();

                        if (!UtilClass.CallNative<bool>(Hash.ARE_PLAYER_STARS_GREYED_OUT, Game.Player))
                        {
                            Game.Player.WantedLevel = 5;
                        }

                    }



                    break;

                // Stored stages outside 0 to 7 do nothing.
                default:


                    break;


            }
        }


        //-----------------

        private static void dispatchSetup1()
        {
            // Ground team caps scale with dispatchScaler, shrink as MiscClass.airHeightModifier
            // grows, and round up. With a scaler of 0.45 and a modifier of 1, ceil(0.45) = 1 team.
            K9Class.MaxTeams = (int)Math.Ceiling((1f * dispatchScaler) / MiscClass.airHeightModifier);

            // While a class has missed spawns its chance is left as it was, so these per-stage
            // chances only replace a value when the flag is clear. The team cap above is set
            // either way.
            if (!K9Class.HasMissedSpawns)
            {
                // In water jurisdiction K9 units get no chance, and firstK9 is cleared as well.
                if (MiscClass.inWaterJurisdiction)
                {
                    K9Class.SpawnChance = 0;
                    K9Class.firstK9 = false;
                }
                else
                {

                    K9Class.SpawnChance = 30;
                }


            }





            // Stage 1 keeps all six managed service ids switched on.
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, true);
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, true);
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, true);

            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 2, true);
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);

            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 12, true);


            // t divides severity by the whole next floor, not by the distance from this stage's
            // floor, so t can only reach 1 at the moment promotion happens.
            var t = (float)Main.wantedSeverity / (float)(UtilClass.stage2KillThreshold * 5);
            var d = stage2MaxDispatch - stage1MaxDispatch;

            // Only the base cap is scaled; the added share d * t is not, and the int cast
            // truncates. With a scaler of 0.45, a stage 2 floor of 10 and severity 5: t = 0.5, d =
            // 2, and 2 + 1 = 3.
            maxDispatch = (int)((dispatchScaler / 0.45f) * stage1MaxDispatch + d * t);
        }

        private static void dispatchSetup2()
        {
            // Stage 2 doubles the K9 cap to ceil(2 * 0.45) = 1 at a scaler of 0.45 and raises the
            // chance to 45.
            K9Class.MaxTeams = (int)Math.Ceiling((2f * dispatchScaler) / MiscClass.airHeightModifier);


            if (!K9Class.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    K9Class.SpawnChance = 0;
                    K9Class.firstK9 = false;
                }
                else
                {

                    K9Class.SpawnChance = 45;
                }


            }


            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, true);
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, true);
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, true);

            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 2, true);
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);

            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 12, true);

            // For example, with a stage 3 floor of 20 and severity 15: t = 0.75, d = 7, and 4 +
            // 5.25 = 9.25 truncates to 9 at a scaler of 0.45.
            var t = (float)Main.wantedSeverity / (float)(UtilClass.stage3KillThreshold * 5);
            var d = stage3MaxDispatch - stage2MaxDispatch;

            maxDispatch = (int)((dispatchScaler / 0.45f) * stage2MaxDispatch + d * t);
        }

        private static void dispatchSetup3()
        {
            // Stage 3 keeps K9 at two teams with a chance of 50, and adds snipers and NOOSE.
            K9Class.MaxTeams = (int)Math.Ceiling((2f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!K9Class.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    K9Class.SpawnChance = 0;
                    K9Class.firstK9 = false;
                }
                else
                {

                    K9Class.SpawnChance = 50;
                }


            }



            // One sniper team per unit of scaler, divided by the air-height modifier and rounded
            // up.
            SniperClass.MaxTeams = (int)Math.Ceiling((1f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!SniperClass.HasMissedSpawns)
            {

                // Snipers are ruled out in water only when more than 175 from shore; near the
                // shore they keep their chance.
                if (MiscClass.inWaterJurisdiction && MiscClass.distanceFromShore > 175)
                {
                    SniperClass.SpawnChance = 0;
                    SniperClass.firstSniper = false;

                }
                else
                {
                    SniperClass.SpawnChance = (int)50;

					// Only at stage 3 do greyed-out stars cancel the sniper chance; later stages
					// ignore that flag.
					if (MiscClass.STARS_GREYED_OUT)
					{
                        SniperClass.SpawnChance = 0;
                    }
                    
                }

            }




            // NOOSE gets three teams at this stage and a higher chance in water (80) than on land
            // (70).
            NooseClass.MaxTeams = (int)Math.Ceiling((3f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!NooseClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    NooseClass.SpawnChance = 80;
                }
                else
                {

                    NooseClass.SpawnChance = 70;
                }

            }




            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, true);
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, true);
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, true);

			// The name is compared exactly. Outside SANG Jurisdiction service 4 is off while NOOSE
			// spawns are enabled and on otherwise; inside it service 4 stays on.
			if (JurisdictionClass.jurisdictionName != "SANG Jurisdiction")
			{

                if (UtilClass.nooseUnitSpawnsEnabled)
                {
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, false);
                }
                else
				{
					UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);

				}


            }
			else
			{
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);

			}


			UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 12, true);

            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 2, true);

            // Same interpolation towards the stage 4 cap of 17 from a base of 11.
            var t = (float)Main.wantedSeverity / (float)(UtilClass.stage4KillThreshold * 5);
            var d = stage4MaxDispatch - stage3MaxDispatch;

            maxDispatch = (int)((dispatchScaler / 0.45f) * stage3MaxDispatch + t * d);
        }

        private static void dispatchSetup4()
        {
            // From stage 4 K9 keeps a team cap but its chance is 0 on land too; only the water
            // branch clears firstK9.
            K9Class.MaxTeams = (int)Math.Ceiling((3f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!K9Class.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    K9Class.SpawnChance = 0;
                    K9Class.firstK9 = false;
                }
                else
                {

                    K9Class.SpawnChance = 0;
                }

            }



            // Snipers double to two teams with a flat 50 chance.
            SniperClass.MaxTeams = (int)Math.Ceiling((2f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!SniperClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction && MiscClass.distanceFromShore > 175)
                {
                    SniperClass.SpawnChance = 0;
                    SniperClass.firstSniper = false;

                }
                else
                {
                    SniperClass.SpawnChance = 50;
                }

            }




            // With a scaler of 0.45 and a modifier of 1, ceil(4.5 * 0.45) = ceil(2.025) = 3 NOOSE
            // teams.
            NooseClass.MaxTeams = (int)Math.Ceiling((4.5f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!NooseClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    NooseClass.SpawnChance = 75;
                }
                else
                {

                    NooseClass.SpawnChance = 65;
                }

            }


            // FBI, CIA and Merryweather appear from stage 4, each with chances ten points higher
            // in water.
            FBIClass.MaxTeams = (int)Math.Ceiling((2.5f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!FBIClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    FBIClass.SpawnChance = 65;
                }
                else
                {

                    FBIClass.SpawnChance = 55;
                }

            }




            CIAClass.MaxTeams = (int)Math.Ceiling((2f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!CIAClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    CIAClass.SpawnChance = 55;
                }
                else
                {

                    CIAClass.SpawnChance = 45;
                }

            }



            MerryweatherClass.MaxTeams = (int)Math.Ceiling((1.5f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!MerryweatherClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    MerryweatherClass.SpawnChance = 45;
                }
                else
                {

                    MerryweatherClass.SpawnChance = 35;
                }

            }





            // Helicopter caps multiply by airHeightModifier instead of dividing, so a change in
            // that modifier moves helicopter and ground caps in opposite directions. For example,
            // ceil(1.75 * 0.45 * 1) = 1.
            SwatHelicopterClass.MaxHelis = (int)Math.Ceiling((1.75f * dispatchScaler) * MiscClass.airHeightModifier);

            if (!SwatHelicopterClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    SwatHelicopterClass.SpawnChance = 65;
                }
                else
                {

                    SwatHelicopterClass.SpawnChance = 55;
                }

                // The chance is then scaled by the same modifier and truncated, for example 55 *
                // 0.8 = 44.
                SwatHelicopterClass.SpawnChance = (int)(SwatHelicopterClass.SpawnChance * MiscClass.airHeightModifier);
            }

			// From stage 4, service ids 1 and 7 are also switched off outside SANG Jurisdiction;
			// inside it ids 1, 7 and 4 all stay on.
			if (JurisdictionClass.jurisdictionName != "SANG Jurisdiction")
			{
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, false);
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, false);

                if (UtilClass.nooseUnitSpawnsEnabled)
                {
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, false);
                }
                else
                {
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);

                }


            }
			else
			{
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, true);
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, true);
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);


			}

            // Service 13 stays on only when none of NOOSE, FBI, IAA or Merryweather spawns are
            // enabled.
            if (!UtilClass.nooseUnitSpawnsEnabled && !UtilClass.fibUnitSpawnsEnabled && !UtilClass.iaaUnitSpawnsEnabled && !UtilClass.merryweatherUnitSpawnsEnabled)
            {
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, true);
            }
            else
            {
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, false);


            }

            // Service 2 is off at stages 4 and 5 whatever the settings, while 12 stays on.
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 2, false);
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 12, true);

            // For example, with a stage 5 floor of 40 and severity 30: t = 0.75, d = 9, and 17 +
            // 6.75 = 23.75 truncates to 23 at a scaler of 0.45.
            var t = (float)Main.wantedSeverity / (float)(UtilClass.stage5KillThreshold * 5);
            var d = stage5MaxDispatch - stage4MaxDispatch;

            maxDispatch = (int)((dispatchScaler / 0.45f) * stage4MaxDispatch + t * d);
        }

        private static void dispatchSetup5()
        {
            // From stage 5 both K9 branches set the chance to 0 and clear firstK9.
            K9Class.MaxTeams = (int)Math.Ceiling((3f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!K9Class.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    K9Class.SpawnChance = 0;
                    K9Class.firstK9 = false;
                }
                else
                {

                    K9Class.SpawnChance = 0;
                    K9Class.firstK9 = false;
                }

            }



            // Snipers rise to three teams at 55.
            SniperClass.MaxTeams = (int)Math.Ceiling((3f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!SniperClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction && MiscClass.distanceFromShore > 175)
                {
                    SniperClass.SpawnChance = 0;
                    SniperClass.firstSniper = false;

                }
                else
                {
                    SniperClass.SpawnChance = 55;
                }


            }




            // At a scaler of 0.45, ceil(5.5 * 0.45) = ceil(2.475) = 3 NOOSE teams.
            NooseClass.MaxTeams = (int)Math.Ceiling((5.5f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!NooseClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    NooseClass.SpawnChance = 80;
                }
                else
                {

                    NooseClass.SpawnChance = 70;
                }

            }


            FBIClass.MaxTeams = (int)Math.Ceiling((3f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!FBIClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    FBIClass.SpawnChance = 70;
                }
                else
                {

                    FBIClass.SpawnChance = 60;
                }

            }


            CIAClass.MaxTeams = (int)Math.Ceiling((2.5f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!CIAClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    CIAClass.SpawnChance = 60;
                }
                else
                {

                    CIAClass.SpawnChance = 50;
                }

            }




            MerryweatherClass.MaxTeams = (int)Math.Ceiling((2f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!MerryweatherClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    MerryweatherClass.SpawnChance = 50;
                }
                else
                {

                    MerryweatherClass.SpawnChance = 40;
                }

            }




            // The SWAT helicopter cap rises to 2.5 times the scaler, and the chance is again
            // scaled by the air-height modifier.
            SwatHelicopterClass.MaxHelis = (int)Math.Ceiling((2.5f * dispatchScaler) * MiscClass.airHeightModifier);

            if (!SwatHelicopterClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    SwatHelicopterClass.SpawnChance = 70;
                }
                else
                {

                    SwatHelicopterClass.SpawnChance = 60;
                }

                SwatHelicopterClass.SpawnChance = (int)(SwatHelicopterClass.SpawnChance * MiscClass.airHeightModifier);
            }

			if (JurisdictionClass.jurisdictionName != "SANG Jurisdiction")
			{
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, false);
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, false);
                if (UtilClass.nooseUnitSpawnsEnabled)
                {
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, false);
                }
                else
                {
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);

                }


            }
			else
			{
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, true);
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, true);
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);


			}

            if (!UtilClass.nooseUnitSpawnsEnabled && !UtilClass.fibUnitSpawnsEnabled && !UtilClass.iaaUnitSpawnsEnabled && !UtilClass.merryweatherUnitSpawnsEnabled)
            {
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, true);
            }
            else
            {
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, false);


            }

            // Service ids 2 and 12 are set exactly as at stage 4.
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 2, false);
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 12, true);

            // Interpolates from 26 towards stage 6's 35.
            var t = (float)Main.wantedSeverity / (float)(UtilClass.stage6KillThreshold * 5);
            var d = stage6MaxDispatch - stage5MaxDispatch;

            maxDispatch = (int)((dispatchScaler / 0.45f) * stage5MaxDispatch + t * d);
        }

        private static void dispatchSetup6()
        {
            // K9 stays at three teams with no chance.
            K9Class.MaxTeams = (int)Math.Ceiling((3f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!K9Class.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    K9Class.SpawnChance = 0;
                    K9Class.firstK9 = false;
                }
                else
                {

                    K9Class.SpawnChance = 0;
                    K9Class.firstK9 = false;
                }

            }



            // Snipers jump to five teams at 60.
            SniperClass.MaxTeams = (int)Math.Ceiling((5f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!SniperClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction && MiscClass.distanceFromShore > 175)
                {
                    SniperClass.SpawnChance = 0;
                    SniperClass.firstSniper = false;

                }
                else
                {
                    SniperClass.SpawnChance = 60;

                }

            }


            // NOOSE drops to 4.5 teams and lower chances, while SANG units below take over.
            NooseClass.MaxTeams = (int)Math.Ceiling((4.5f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!NooseClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    NooseClass.SpawnChance = 70;
                }
                else
                {

                    NooseClass.SpawnChance = 60;
                }

            }

            FBIClass.MaxTeams = (int)Math.Ceiling((4f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!FBIClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    FBIClass.SpawnChance = 60;
                }
                else
                {

                    FBIClass.SpawnChance = 50;
                }
            }



            // From stage 6 CIA and Merryweather keep caps but get chance 0 and a cleared
            // first-spawn flag in both branches.
            CIAClass.MaxTeams = (int)Math.Ceiling((3f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!CIAClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    CIAClass.SpawnChance = 0;

                    CIAClass.firstCIA = false;
                }
                else
                {

                    CIAClass.SpawnChance = 0;
                    CIAClass.firstCIA = false;
                }

            }




            MerryweatherClass.MaxTeams = (int)Math.Ceiling((3f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!MerryweatherClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    MerryweatherClass.SpawnChance = 0;


                    MerryweatherClass.firstMerryweather = false;
                }
                else
                {

                    MerryweatherClass.SpawnChance = 0;

                    MerryweatherClass.firstMerryweather = false;

                }


            }



            // The SWAT helicopter cap falls back to twice the scaler, scaled by the air-height
            // modifier.
            SwatHelicopterClass.MaxHelis = (int)Math.Ceiling((2f * dispatchScaler) * MiscClass.airHeightModifier);

            if (!SwatHelicopterClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    SwatHelicopterClass.SpawnChance = 55;
                }
                else
                {

                    SwatHelicopterClass.SpawnChance = 45;
                }

                SwatHelicopterClass.SpawnChance = (int)(SwatHelicopterClass.SpawnChance * MiscClass.airHeightModifier);
            }


            // SANG infantry starts here with six teams and chances of 80 in water and 70 on land.
            SANGInfantryClass.MaxTeams = (int)Math.Ceiling((6f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!SANGInfantryClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    SANGInfantryClass.SpawnChance = 80;
                }
                else
                {

                    SANGInfantryClass.SpawnChance = 70;
                }
            }



            // SANG helicopters follow the helicopter rule: the cap and the chance are both
            // multiplied by the air-height modifier.
            SANGHelicopterClass.MaxHelis = (int)Math.Ceiling((2.5f * dispatchScaler) * MiscClass.airHeightModifier);

            if (!SANGHelicopterClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    SANGHelicopterClass.SpawnChance = 55;
                }
                else
                {

                    SANGHelicopterClass.SpawnChance = 45;
                }

                SANGHelicopterClass.SpawnChance = (int)(SANGHelicopterClass.SpawnChance * MiscClass.airHeightModifier);
            }


            // At a scaler of 0.45, ceil(3.69 * 0.45) = ceil(1.6605) = 2 juggernaut teams.
            SANGJuggernautClass.MaxTeams = (int)Math.Ceiling((3.69f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!SANGJuggernautClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    SANGJuggernautClass.SpawnChance = 40;
                }
                else
                {

                    SANGJuggernautClass.SpawnChance = 30;
                }
            }


            if (JurisdictionClass.jurisdictionName != "SANG Jurisdiction")
            {
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, false);
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, false);
                if (UtilClass.nooseUnitSpawnsEnabled)
                {
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, false);
                }
                else
                {
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);

                }


            }
            else
            {
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, true);
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, true);
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);


            }

            if (!UtilClass.nooseUnitSpawnsEnabled && !UtilClass.fibUnitSpawnsEnabled && !UtilClass.iaaUnitSpawnsEnabled && !UtilClass.merryweatherUnitSpawnsEnabled)
            {
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, true);
            }
            else
            {
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, false);


            }

            // Stage 6 turns service 2 back on, unlike stages 4 and 5.
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 2, true);
            UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 12, true);

            // Interpolates from 35 towards stage7StartMaxDispatch (45), the value where stage 7's
            // own formula begins.
            var t = (float)Main.wantedSeverity / (float)(UtilClass.stage7KillThreshold * 5);
            var d = stage7StartMaxDispatch - stage6MaxDispatch;

            maxDispatch = (int)((dispatchScaler / 0.45f) * stage6MaxDispatch + t * d);
        }

        private static void dispatchSetup7()
        {
			// K9 gets a six-team cap at stage 7 but a chance of 0.
			K9Class.MaxTeams = (int)Math.Ceiling((6f * dispatchScaler) / MiscClass.airHeightModifier);




			if (!K9Class.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    K9Class.SpawnChance = 0;
                    K9Class.firstK9 = false;
                }
                else
                {

                    K9Class.SpawnChance = 0;
                    K9Class.firstK9 = false;
                }

            }



            // Snipers share the six-team cap and keep 60.
            SniperClass.MaxTeams = (int)Math.Ceiling((6f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!SniperClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction && MiscClass.distanceFromShore > 175)
                {
                    SniperClass.SpawnChance = 0;
                    SniperClass.firstSniper = false;

                }
                else
                {
                    SniperClass.SpawnChance = 60;

                }

            }



            // At stage 7 NOOSE, FBI, CIA, Merryweather and SWAT helicopters all keep team caps,
            // but get chance 0 and cleared first-spawn flags in both branches.
            NooseClass.MaxTeams = (int)Math.Ceiling((4f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!NooseClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    NooseClass.SpawnChance = 0;

                    NooseClass.firstNoose = false;
                }
                else
                {
                    NooseClass.SpawnChance = 0;

                    NooseClass.firstNoose = false;


                }

            }



            FBIClass.MaxTeams = (int)Math.Ceiling((4f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!FBIClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    FBIClass.SpawnChance = 0;

                    FBIClass.firstFBI = false;
                }
                else
                {
                    FBIClass.SpawnChance = 0;

                    FBIClass.firstFBI = false;
                }

            }




            CIAClass.MaxTeams = (int)Math.Ceiling((4f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!CIAClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    CIAClass.SpawnChance = 0;

                    CIAClass.firstCIA = false;
                }
                else
                {

                    CIAClass.SpawnChance = 0;

                    CIAClass.firstCIA = false;
                }

            }




            MerryweatherClass.MaxTeams = (int)Math.Ceiling((4f * dispatchScaler) / MiscClass.airHeightModifier);

            if (!MerryweatherClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    MerryweatherClass.SpawnChance = 0;


                    MerryweatherClass.firstMerryweather = false;
                }
                else
                {

                    MerryweatherClass.SpawnChance = 0;

                    MerryweatherClass.firstMerryweather = false;

                }


            }


            SwatHelicopterClass.MaxHelis = (int)Math.Ceiling((2f * dispatchScaler) * MiscClass.airHeightModifier);

            if (!SwatHelicopterClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    SwatHelicopterClass.SpawnChance = 0;
                    SwatHelicopterClass.firstSwatHelicopter = false;
                }
                else
                {

                    SwatHelicopterClass.SpawnChance = 0;

                    SwatHelicopterClass.firstSwatHelicopter = false;
                }


            }


            // SANG infantry rises to 11 teams.
            SANGInfantryClass.MaxTeams = (int)Math.Ceiling((11f * dispatchScaler) / MiscClass.airHeightModifier);


            if (!SANGInfantryClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    SANGInfantryClass.SpawnChance = 75;
                }
                else
                {

                    SANGInfantryClass.SpawnChance = 65;
                }

				// The chance falls by 0.1 per excess point above the stage 7 floor but not below
				// 50. For example, a base of 65 with an excess of 200 gives 45, raised to 50.
				SANGInfantryClass.SpawnChance = (int)Math.Max(SANGInfantryClass.SpawnChance - (Main.wantedSeverity - UtilClass.stage7KillThreshold * 5) * 0.1f, 50);

                // These cuts apply after the 50 floor, so the chance can drop to 35 when both
                // flags hold.
                if (MiscClass.usingExplosiveWeapondary)
                {
					SANGInfantryClass.SpawnChance -= 10;

				}
				if (MiscClass.isInArmoredVehicle)
				{
					SANGInfantryClass.SpawnChance -= 5;

				}

			}




            // At stage 7 the SANG helicopter chance is not multiplied by the air-height modifier,
            // although the cap still is.
            SANGHelicopterClass.MaxHelis = (int)Math.Ceiling((5f * dispatchScaler) * MiscClass.airHeightModifier);

            if (!SANGHelicopterClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    SANGHelicopterClass.SpawnChance = 65;
                }
                else
                {

                    SANGHelicopterClass.SpawnChance = 55;
                }

            }


            // This is the cap before the severity factor. At a scaler of 0.45, ceil(5.75 * 0.45) =
            // 3.
            SANGJuggernautClass.MaxTeams = (int)Math.Ceiling((5.75f * dispatchScaler) / MiscClass.airHeightModifier);


            if (!SANGJuggernautClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    SANGJuggernautClass.SpawnChance = 55;
                }
                else
                {

                    SANGJuggernautClass.SpawnChance = 45;
                }

                // Math.Min caps the chance at 45, so both the 55 water base and the 45 land base
                // end at 45 once the excess is non-negative. The next statement scales the cap: at
                // an excess of 0 the factor is 0 and the cap becomes 0, and at 100 a cap of 3
                // becomes ceil(1.95) = 2.
                SANGJuggernautClass.SpawnChance = (int)Math.Min(SANGJuggernautClass.SpawnChance + (Main.wantedSeverity - UtilClass.stage7KillThreshold * 5) * 0.1f, 45);


                // The factor grows with the excess points up to 1.4, and the scaled cap is
                // rounded up.
                SANGJuggernautClass.MaxTeams = (int)Math.Ceiling(SANGJuggernautClass.MaxTeams * Math.Min((Main.wantedSeverity - UtilClass.stage7KillThreshold * 5) * 0.0065f, 1.4f));


                // Applied after the clamp, so the chance can fall to 30.
                if (MiscClass.usingExplosiveWeapondary)
                {
                    SANGJuggernautClass.SpawnChance -= 10;

                }
                if (MiscClass.isInArmoredVehicle)
                {
                    SANGJuggernautClass.SpawnChance -= 5;

                }

            }





            // Armored vehicles start at ceil(3 * 0.45) = 2 before the severity factor.
            SANGArmoredVehicleClass.MaxVehicles = (int)Math.Ceiling((3f * dispatchScaler) / MiscClass.airHeightModifier);


            if (!SANGArmoredVehicleClass.HasMissedSpawns)
            {

                if (MiscClass.inWaterJurisdiction)
                {
                    SANGArmoredVehicleClass.SpawnChance = 50;
                }
                else
                {

                    SANGArmoredVehicleClass.SpawnChance = 40;
                }

                // Both bases end at 40 or less once the excess is non-negative. The factor after
                // this reaches its 1.75 ceiling near an excess of 234; at an excess of 100 a cap
                // of 2 becomes ceil(1.5) = 2.
                SANGArmoredVehicleClass.SpawnChance = (int)Math.Min(SANGArmoredVehicleClass.SpawnChance + (Main.wantedSeverity - UtilClass.stage7KillThreshold * 5) * 0.2f, 40);


                // As with juggernauts, the factor grows up to 1.75 and the scaled cap is rounded
                // up.
                SANGArmoredVehicleClass.MaxVehicles = (int)Math.Ceiling(SANGArmoredVehicleClass.MaxVehicles * Math.Min((Main.wantedSeverity - UtilClass.stage7KillThreshold * 5) * 0.0075f, 1.75f));
                

                // Unlike infantry and juggernauts, these flags raise the chance, by up to 20 to a
                // maximum of 60.
                if (MiscClass.usingExplosiveWeapondary)
                {
                    SANGArmoredVehicleClass.SpawnChance += 10;

                }

                if (MiscClass.isInArmoredVehicle)
                {
                    SANGArmoredVehicleClass.SpawnChance += 10;

                }

            }






            // Computed in double arithmetic: ceil(2.75 * 0.45 * 1) = ceil(1.2375) = 2.
            SANGAircraftClass.MaxAircraft = (int)Math.Ceiling(2.75 * dispatchScaler * MiscClass.airHeightModifier);


            if (!SANGAircraftClass.HasMissedSpawns)
            {

                // Compares the current aircraft count with the MinAircraft stored by the previous
                // call; while fewer aircraft exist than that minimum, the chance is forced to 100.
                if (SANGAircraftClass.MinAircraft <= UpdateStatusClass.aircraftArr.Count)
                {

                    if (MiscClass.inWaterJurisdiction)
                    {
                        SANGAircraftClass.SpawnChance = 40;
                    }
                    else
                    {

                        SANGAircraftClass.SpawnChance = 30;
                    }

                    // For example, on land with an excess of 100: 30 + 20 = 50, under the cap of
                    // 69, multiplied by a modifier of 1 gives 50.
                    SANGAircraftClass.SpawnChance = (int)(Math.Min(SANGAircraftClass.SpawnChance + (Main.wantedSeverity - UtilClass.stage7KillThreshold * 5) * 0.2f, 69f) * MiscClass.airHeightModifier);



                }
                else
                {

                    SANGAircraftClass.SpawnChance = 100;
                }


                // Updated after the comparison above, so it only affects the next call. An excess
                // of 150 gives (int)1.5 = 1, and 200 or more gives 2 at a modifier of 1.
                SANGAircraftClass.MinAircraft = (int)(Math.Min((Main.wantedSeverity - UtilClass.stage7KillThreshold * 5) / 100f, 2f) * MiscClass.airHeightModifier);


            }














			// The SANG Jurisdiction handling of service ids 1, 7 and 4 is the same as at stages 4
			// to 6.
			if (JurisdictionClass.jurisdictionName != "SANG Jurisdiction")
			{
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, false);
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, false);

                if (UtilClass.nooseUnitSpawnsEnabled)
                {
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, false);
                }
                else
                {
                    UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);

                }


            }
			else
			{
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 1, true);
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 7, true);
				UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 4, true);


			}


            // At stage 7 service 13 depends only on whether regular SANG infantry spawns are
            // enabled.
            if (!UtilClass.regularSangInfantryUnitSpawnsEnabled)
            {
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, true);
            }
            else
            {
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 13, false);


            }

            // Service ids 2 and 12 stay on only when both NOOSE helicopter and SANG helicopter
            // spawns are disabled.
            if (!UtilClass.nooseHeliUnitSpawnsEnabled && !UtilClass.sangHeliSpawnsEnabled)
            {
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 2, true);
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 12, true);


            }
			else
			{
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 2, false);
                UtilClass.CallNative(Hash.ENABLE_DISPATCH_SERVICE, 12, false);


			}


            // The excess over the stage 7 floor adds one unit per five points, clamped at 60. An
            // excess of 50 gives 45 + 10 = 55, and an excess of 100 gives 65, clamped to 60.
            maxDispatch = Math.Min(stage7StartMaxDispatch + (int)((Main.wantedSeverity - UtilClass.stage7KillThreshold * 5) * 0.2f), stage7EndMaxDispatch);

            // The scaling comes after the clamp, so a scaler above 0.45 can lift the final cap
            // past 60, for example 60 * (0.6 / 0.45) = 80.
            maxDispatch = (int)(maxDispatch * (dispatchScaler / 0.45f));
        }




    }
}

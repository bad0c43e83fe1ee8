/*
 * Assigns behaviour to the police peds held in shared lists, once for each pass that
 * ManageUnitTasks lets through its 250 ms gate. GivePedTasks walks a snapshot of policeArr. For
 * each cop it first gathers facts: which rear seats hold living peds, and a weighted distance to
 * lastknownLocation. It then branches on the player's wanted level, on whether the cop is in a
 * vehicle, on which list holds the cop or its vehicle (snipers, K-9 dogs, infantry, SWAT, SANG or
 * aircraft lists) and on MiscClass.STARS_GREYED_OUT. With stars, vehicle crews get chase, seat,
 * fight or flee tasks and foot units hunt or search; without stars, one stand-down pass clears
 * tasks and later passes drop combat or send units away. ManageUnitTasks has to be called
 * repeatedly by other code for these tasks to stay current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GTA;
using GTA.Native;
using System.Windows.Forms;
using static Police_Snipers_.Main;
using static Police_Snipers_.UtilClass;
using static Police_Snipers_.MiscClass;
using static Police_Snipers_.UpdateStatusClass;

namespace Police_Snipers_
{
    // this component is responsible for giving police tasks.

    public class UpdateTasksClass : Script
    {

        // =========================== //
        // ---- GARBAGE COLLECTION --- //
        // =========================== //

        public static bool loadedClass = false;

        // =========================== //
        // ------ INTERVAL SETUP ----- //
        // =========================== //

        static int taskInterval = 250;

        /// <summary>
        /// Game time in milliseconds of the last pass that ManageUnitTasks allowed; it starts at 0,
        /// so the first call after GameTime exceeds 250 runs a pass.
        /// </summary>
        static int time1;

        // regular interval
        private const int regularInterval = 250;

        // replacement interval
        private const int replacementInterval = 3000;


        // =========================== //
        // ---- VEHICLE WEAPONS  ------ //
        // =========================== //

        static uint[] hydraVehicleWeapons = { 3800181289u, 4171469727u };

        /// <summary>
        /// Weapon hashes for Strikeforce drivers; the aircraft branch below picks one entry at
        /// random each pass, as it does for the Lazer and Hydra arrays.
        /// </summary>
        static uint[] strikeforceVehicleWeapons = { 955522731u, 519052682u, 968648323u };

        static uint[] lazerVehicleWeapons = { 3800181289u, 3473446624u };

        /// <summary>
        /// Hunter drivers always receive the entry at index 2 and other Hunter occupants the entry
        /// at index 0.
        /// </summary>
        static uint[] hunterVehicleWeapons = { 1119518887u, 153396725u, 785467445u };

        /// <summary>
        /// Savage drivers receive the first entry of this array.
        /// </summary>
        static uint[] savageVehicleWeapons = { 1638077257u, 4171469727u };

        // =========================== //
        // ---- CONTROLLER INPUT  ---- //
        // =========================== //

        // constructor
        public UpdateTasksClass()
        {
            // Hooks the three handlers to the Script base class events so the script host calls
            // them; the actual task work is driven through ManageUnitTasks instead.
            Tick += OnTick;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        /// <summary>
        /// Sets loadedClass to true on the first tick where the game is not loading; after that the
        /// tick changes nothing.
        /// </summary>
        public void OnTick(object sender, EventArgs e)
        {
            if (!Game.IsLoading)
            {
                if (!loadedClass) { loadedClass = true; }
            }
        }

        public void OnKeyUp(Object sender, KeyEventArgs e)
        {

        }

        public void OnKeyDown(Object sender, KeyEventArgs e)
        {

        }


        // =========================== //
        // --- TASK INITIALIZATION --- //
        // =========================== //

        public static void ManageUnitTasks()
        {
            // initialize interval (used by managing tasks)
            if (Game.GameTime > time1 + regularInterval)
            {
                // The time is stamped before the work, so the gap is measured from the start of
                // the last pass. Example: a pass at GameTime 1000 sets time1 to 1000; a call at
                // 1200 skips (1200 is not above 1250) and one at 1251 runs.
                time1 = Game.GameTime;

                // GivePedTasks runs at most once per interval, so every native call and task order
                // below is re-issued every 250 ms or so rather than on every call.
                GivePedTasks();
            }
        }


        // =========================== //
        // -------- PED TASKS -------- //
        // =========================== //

        private static int rangeInt;

        /// <summary>
        /// Starts false, so the first pass that finds no wanted level runs the stand-down block;
        /// that block sets it to true.
        /// </summary>
        public static bool firstNotWanted = false;

        /// <summary>
        /// Decisions are rebuilt from scratch for every cop on every pass; the only state carried
        /// between passes is firstNotWanted, rangeInt and whatever task or flag the game keeps on
        /// each ped.
        /// </summary>
        static void GivePedTasks()
        {
            // An empty police list skips the whole pass, stand-down included, so firstNotWanted is
            // left unchanged.
            if (policeArr.Count > 0)
            {
                // Read once a pass, so every cop in the first pass without stars stands down.
                bool standDown = !firstNotWanted;
                // Iterates an array copy, so the loop covers the cops that were in the list when
                // the pass began.
                foreach (Ped cop in policeArr.ToArray())
                {
                    // =========================== //
                    // -- Activity Tasks -- //
                    // =========================== //

                    bool copBusy = false;
                    // determines if the cop is busy
                    if (cop.IsGettingIntoAVehicle || CallNative<bool>((Hash)0xB0760331C7AA4155, cop, 152) || CallNative<bool>((Hash)0xB0760331C7AA4155, cop, 163) || CallNative<bool>((Hash)0xB0760331C7AA4155, cop, 161) || CallNative<bool>((Hash)0xB0760331C7AA4155, cop, 160))
                    {
                        // True when the cop is entering a vehicle or when the native query returns
                        // true for any of the four arguments 152, 163, 161 or 160.
                        copBusy = true;
                    }



                    // =========================== //
                    // ------ Status Tasks ------- //
                    // =========================== //

                    bool copIsInCombat = false;

                    // Only combat against the player ped counts; combat against anyone else leaves
                    // the flag false.
                    if (cop.IsInCombatAgainst(Game.Player.Character))
                    {
                        copIsInCombat = true;
                    }

                    // passengers present in vehicle are set to false by default
                    bool foundPassengerInSeat1 = false;
                    bool foundPassengerInSeat2 = false;
                    bool foundPassengerInSeat3 = false;

                    // if the cop has a vehicle, make sure it's valid.
                    if (cop.CurrentVehicle != null && cop.CurrentVehicle.Exists())
                    {
                        // Each flag turns true only for a living occupant: LeftRear sets the
                        // first, RightRear the second and ExtraSeat2 the third. A seat holding
                        // only a dead ped therefore reads as empty here, which the heading rule
                        // and the Cargobob seat moves below rely on.
                        if (cop.CurrentVehicle.Occupants.Length > 0)
                        {
                            foreach (Ped ped in cop.CurrentVehicle.Occupants.ToArray())
                            {
                                if (ped.IsAlive)
                                {
                                    if (ped.SeatIndex == VehicleSeat.LeftRear)
                                    {
                                        foundPassengerInSeat1 = true;
                                    }

                                    // if the seat index is on the right rear passenger...
                                    else if (ped.SeatIndex == VehicleSeat.RightRear)
                                    {
                                        foundPassengerInSeat2 = true;
                                    }
                                    else if (ped.SeatIndex == VehicleSeat.ExtraSeat2)
                                    {
                                        foundPassengerInSeat3 = true;
                                    }


                                }
                            }
                        }
                    }

                    // =========================== //
                    // ----- Distance Tasks ------ //
                    // =========================== //

                    float distanceRating = (World.CalculateTravelDistance(cop.Position, lastknownLocation) * 3) + (cop.Position.DistanceTo(lastknownLocation) * 1);
                    // A weighted mean in which the route distance counts three times and the
                    // straight-line distance once, divided by the total weight of 4. Example: a
                    // travel distance of 120 and a straight distance of 80 give (360 + 80) / 4 =
                    // 110. Only the sniper movement choice, with its threshold of 90, reads this
                    // value.
                    distanceRating = distanceRating / 4;

                    // Any wanted level above zero selects the pursuit branch; zero falls through
                    // to the stand-down branch at the end of the loop body.
                    if (Game.Player.WantedLevel > 0)
                    {

                        // =========================== //
                        // ----- Range Tasks ------ //
                        // =========================== //
                        // "rangeInt" usually stems from reports dependent on a range like "up to 60 meters away"
                        if (!sniperArr.Contains(cop))
                        {

                            // Mapping: 0 gives 20, 1 gives 40, and 2 or any other returned value
                            // gives 60. rangeInt is a static field that every non-sniper
                            // overwrites, so after a pass it holds the value of the last
                            // non-sniper examined.
                            switch (CallNative<int>((Hash)0xF9D9F7F2DB8E2FA0, cop))
                            {

                                case 0:
                                    rangeInt = 20;
                                    break;
                                case 1:
                                    rangeInt = 40;
                                    break;
                                case 2:
                                default:
                                    rangeInt = 60;
                                    break;
                            }

                        }

                        // =========================== //
                        // -------- Vehicle Tasks ------ //
                        // =========================== //
                        if (cop.CurrentVehicle != null && cop.CurrentVehicle.Exists())
                        {
                            // Counts the living occupants of the cop's vehicle, the driver and
                            // this cop included; the count drives the K-9 exit rule and the
                            // capacity checks below.
                            int aliveCops = 0;
                            foreach (Ped ped in cop.CurrentVehicle.Occupants.ToArray())
                            {
                                if (ped.IsAlive)
                                {
                                    aliveCops++;
                                }

                            }


                            // Boat drivers that are not fighting the player are given the chase
                            // again only when they are idle or the boat moves slower than 6, so a
                            // boat already moving fast keeps its current task.
                            if (cop.IsInBoat)
                            {
                                if (!cop.IsInCombatAgainst(Game.Player.Character) && cop.SeatIndex == VehicleSeat.Driver)
                                {
                                    if (cop.IsIdle || cop.CurrentVehicle.Speed < 6.0f)
                                    {
                                        cop.Task.VehicleChase(Game.Player.Character);
                                    }
                                }
                            }

                            // =========================== //
                            // -- K-9 Dog Tasks ------ //
                            // =========================== //

                            // if the cop to check is a k-9 dog
                            if (UpdateStatusClass.k9Dogs.Contains(cop))
                            {
                                // The driver is checked for presence first, so the IsDead test
                                // below never runs on a null driver.
                                bool copOccupiedVehicleDriverIt = false;
                                if (cop.CurrentVehicle.Driver != null && cop.CurrentVehicle.Driver.Exists())
                                {
                                    copOccupiedVehicleDriverIt = true;
                                }
                                // they will exit the vehicle if they are the only occupant,
                                // or if they are the secondary occupant and the driver is dead
                                if (aliveCops == 1 || (copOccupiedVehicleDriverIt == true && cop.CurrentVehicle.Driver.IsDead))
                                {
                                    // The same native is called with argument 3 and true just
                                    // before the exit order, and with 3 and false otherwise, so
                                    // its value follows whether the dog is sent out. Example: a
                                    // dog alone in a car gives aliveCops 1 and leaves; a dog next
                                    // to a living driver stays.
                                    CallNative((Hash)0x9F7794730795E019, cop, 3, true);
                                    cop.Task.LeaveVehicle(cop.CurrentVehicle, false);
                                }
                                else
                                {
                                    CallNative((Hash)0x9F7794730795E019, cop, 3, false);
                                }

                            }




                            // =========================== //
                            // ----- Vehicle Tasks ------ //
                            // =========================== //


                            // strikeforce helicopters use chainfight
                            if (swatHelicopterArr.Contains(cop.CurrentVehicle))
                            {
                                // When stars are greyed out, only the driver of a SWAT helicopter
                                // receives a task in this block; the other occupants get nothing
                                // from it on this pass.
                                if (MiscClass.STARS_GREYED_OUT)
                                {
                                    if (cop.SeatIndex == VehicleSeat.Driver)
                                    {
                                        // One native call with the vehicle, the player and fixed
                                        // arguments; no seat or capacity checks run in this mode.
                                        CallNative((Hash)0x9454528DF15D657A, cop, cop.CurrentVehicle, Game.Player.Character, 4, 20.0f, 1074529086, 0, 2.0f, true);
                                    }

                                }
                                else
                                {
                                    // sets how many spare seats there are (vehicle's passenger seat count + driver)
                                    int spareSeats = cop.CurrentVehicle.PassengerSeats + 1;

                                    // default spare seats set to one, and then incremented if the front passenger seat is taken
                                    int minimumSeat = 1;
                                    // minimumSeat starts at 1 and becomes 2 when the front
                                    // passenger seat is taken; for vehicles with two seats or
                                    // fewer it is replaced by spareSeats - 1. Example: 5 passenger
                                    // seats give spareSeats 6, and with the front passenger taken
                                    // minimumSeat is 2, so 3 living occupants pass aliveCops >
                                    // minimumSeat. A two-seater gives minimumSeat 1, so both seats
                                    // must hold living peds.
                                    if (!cop.CurrentVehicle.IsSeatFree(VehicleSeat.Passenger))
                                    {
                                        minimumSeat++;
                                    }




                                    // if the seat count is two or less
                                    if ((cop.CurrentVehicle.PassengerSeats + 1) <= 2)
                                    {
                                        // sets how many spare seats there are (vehicle's passenger seat count + driver)
                                        minimumSeat = (spareSeats - 1);
                                    }


                                    // if there is any room within the vehicle for additional passengers
                                    if (aliveCops > minimumSeat)
                                    {

                                        // heading stays 0 unless both checks report a vacancy.
                                        // sittingInSeat3 is true when there are fewer than 4 seats
                                        // or no living RightRear passenger, and sittingInSeat5
                                        // when there are fewer than 6 seats or no living
                                        // ExtraSeat2 passenger. Example: a 6-seat helicopter with
                                        // a living RightRear passenger gives 0; an empty rear
                                        // gives 180.
                                        float heading = 0;
                                        // if the vehicle does not have 2 or more seats, or if the particular seat is not filled
                                        bool sittingInSeat3 = false;
                                        if (!(spareSeats >= 4) || foundPassengerInSeat2 == false)
                                        {
                                            sittingInSeat3 = true;
                                        }
                                        // if the vehicle does not have 3 or more seats, or if the particular seat is not filled
                                        bool sittingInSeat5 = false;
                                        if (!(spareSeats >= 6) || foundPassengerInSeat3 == false)
                                        {
                                            sittingInSeat5 = true;
                                        }

                                        // if there are two vacant seats
                                        if (sittingInSeat3 && sittingInSeat5)
                                        {
                                            heading = 180;
                                        }

                                        if (cop.SeatIndex == VehicleSeat.Driver)
                                        {
                                            if (MiscClass.STARS_GREYED_OUT == false)
                                            {
                                                // The heading computed above (0 or 180) is passed
                                                // together with the player as the target; the native
                                                // that follows is given 8.0.
                                                CallNative((Hash)0xDAD029E187A2BEB4, cop, cop.CurrentVehicle, 0, Game.Player.Character, 0, 0, 0, 6, 60.0f, 50.0f, heading, -1, 35, 50.0f, 0);
                                                CallNative((Hash)0x5C9B84BD7D31D908, cop, 8.0f);
                                            }
                                            else
                                            {
                                                CallNative((Hash)0xDAD029E187A2BEB4, cop, cop.CurrentVehicle, 0, 0, lastknownLocation.X, lastknownLocation.Y, lastknownLocation.Z, 4, 45.0f, 75.0f, 270.0f, -1, 35, 50.0f, 16);
                                            }

                                        }


                                        else
                                        {
                                            // if not in combat, and not shooting, and not reloading, and not doing a driveby...
                                            if (!CallNative<bool>((Hash)0xB0760331C7AA4155, cop, 343) && cop.IsInCombat == false && cop.IsShooting == false && cop.IsReloading == false && cop.IsDoingDriveBy == false)
                                            {
                                                // if the ped has a turret seat, chase behavior will be to move to another seat
                                                if (CallNative<bool>((Hash)0xE33FFA906CE74880, cop.CurrentVehicle, (int)cop.SeatIndex))
                                                {
                                                    CallNative((Hash)0xDCFE42068FE0135A, cop);
                                                }

                                                // otherwise, leave it to seek out & destroy behavior to do its thing.
                                                else
                                                {
                                                    cop.Task.FightAgainst(Game.Player.Character);
                                                }
                                                // AlwaysKeepTask is set for both outcomes, but only
                                                // when the checks above found the cop free, so a cop
                                                // that is shooting, reloading or in combat is not
                                                // re-tasked.
                                                cop.AlwaysKeepTask = true;
                                            }
                                        }
                                    }
                                    // in this case, vehicle is full
                                    else
                                    {
                                        // When aliveCops does not exceed minimumSeat, only the
                                        // driver acts and flees from the player; passengers get no
                                        // task in this case.
                                        if (cop.SeatIndex == VehicleSeat.Driver)
                                        {
                                            cop.Task.FleeFrom(Game.Player.Character);
                                        }
                                    }
                                }

                            }


                            // k-9 units are either infantry or patrol cruiser drivers
                            if (basicInfantryArr.Contains(cop))
                            {
                                // Only infantry in a seat other than the driver's are handled
                                // here; an infantry cop who is driving gets no task from this
                                // block.
                                if (cop.SeatIndex != VehicleSeat.Driver)
                                {
                                    // makes sure the vehicle is driveable and the player is not in it
                                    if ((cop.CurrentVehicle.IsDriveable) && !cop.CurrentVehicle.Occupants.Contains(Game.Player.Character))
                                    {
                                        if (CallNative<bool>((Hash)0xE33FFA906CE74880, cop.CurrentVehicle, (int)cop.SeatIndex))
                                        {
                                            // Persistence is granted before the two seat-related
                                            // natives run. When the seat query is false, a
                                            // persistent cop is released with MarkAsNoLongerNeeded
                                            // so the game may clean it up.
                                            if (!cop.IsPersistent) { cop.IsPersistent = true; }

                                            CallNative((Hash)0x9F7794730795E019, cop, 3, false);

                                            CallNative((Hash)0xDCFE42068FE0135A, cop);
                                        }
                                        // otherwise, they don't need to be persistent anymore
                                        else
                                        {
                                            if (cop.IsPersistent) { cop.MarkAsNoLongerNeeded(); }
                                        }


                                    }
                                    // if the spawned ped is in one of those two situations, they are marked no longer needed.
                                    else
                                    {
                                        // If the vehicle can't be driven or carries the player, a
                                        // persistent cop has the native set with 3 and true and is
                                        // then released; cops that are not persistent are left
                                        // untouched.
                                        if (cop.IsPersistent)
                                        {
                                            CallNative((Hash)0x9F7794730795E019, cop, 3, true);
                                            cop.MarkAsNoLongerNeeded();
                                        }
                                    }
                                }
                            }

                            if (sangHelicopterArr.Contains(cop.CurrentVehicle))
                            {
                                // The native fills outputArg, which is then read back as an
                                // unsigned value.
                                OutputArgument outputArg = new OutputArgument();
                                CallNative((Hash)0x1017582BCD3832DC, cop, outputArg);
                                uint botHash = outputArg.GetResult<uint>();
                                // Three model cases follow: Hunter, Savage and every other model
                                // in the SANG helicopter list.
                                if ((VehicleHash)cop.CurrentVehicle.Model == VehicleHash.Hunter)
                                {
                                    if (cop.SeatIndex == VehicleSeat.Driver)
                                    {
                                        // The Hunter driver takes index 2 of its weapon list, then
                                        // gets a drive task aimed at the player or at
                                        // lastknownLocation depending on STARS_GREYED_OUT, and
                                        // then the native with 8.0 in either case.
                                        CallNative((Hash)0x75C55983C2C39DAA, cop, hunterVehicleWeapons[2]);
                                        if (MiscClass.STARS_GREYED_OUT == false)
                                        {
                                            CallNative((Hash)0xDAD029E187A2BEB4, cop, cop.CurrentVehicle, 0, Game.Player.Character, 0, 0, 0, 6, 60.0f, 55.0f, 270f, -1, 45, 50.0f, 0); // HUNTER
                                        }
                                        else
                                        {
                                            CallNative((Hash)0xDAD029E187A2BEB4, cop, cop.CurrentVehicle, 0, 0, lastknownLocation.X, lastknownLocation.Y, lastknownLocation.Z, 4, 45.0f, 75.0f, 270.0f, -1, 35, 50.0f, 16);
                                        }
                                        CallNative((Hash)0x5C9B84BD7D31D908, cop, 8.0f); // HUNTER



                                    }
                                    else
                                    {
                                        // Hunter occupants other than the driver only get index 0
                                        // of the weapon list and no movement task here.
                                        CallNative((Hash)0x75C55983C2C39DAA, cop, hunterVehicleWeapons[0]);
                                    }
                                }
                                else if ((VehicleHash)cop.CurrentVehicle.Model == VehicleHash.Savage)
                                {
                                    if (cop.SeatIndex == VehicleSeat.Driver)
                                    {
                                        // The Savage driver takes the first weapon entry, the
                                        // native with 8.0 and burst fire before the drive task,
                                        // where the Hunter driver gets the 8.0 native after its
                                        // task.
                                        CallNative((Hash)0x75C55983C2C39DAA, cop, savageVehicleWeapons[0]);
                                        CallNative((Hash)0x5C9B84BD7D31D908, cop, 8.0f);

                                        cop.FiringPattern = FiringPattern.BurstFire;
                                        if (MiscClass.STARS_GREYED_OUT == false)
                                        {
                                            CallNative((Hash)0xDAD029E187A2BEB4, cop, cop.CurrentVehicle, 0, Game.Player.Character, 0, 0, 0, 6, 60.0f, 55.0f, 270f, -1, 45, 50.0f, 0); // Savage
                                        }
                                        else
                                        {
                                            CallNative((Hash)0xDAD029E187A2BEB4, cop, cop.CurrentVehicle, 0, 0, lastknownLocation.X, lastknownLocation.Y, lastknownLocation.Z, 4, 45.0f, 75.0f, 270.0f, -1, 35, 50.0f, 16);
                                        }
                                    }
                                    else
                                    {
                                        // if not in combat, and not shooting, and not reloading, and not doing a driveby...
                                        if (!CallNative<bool>((Hash)0xB0760331C7AA4155, cop, 343) && cop.IsInCombat == false && cop.IsShooting == false && cop.IsReloading == false && cop.IsDoingDriveBy == false)
                                        {
                                            // if the ped has a turret seat, chase behavior will be to move to another seat
                                            if (CallNative<bool>((Hash)0xE33FFA906CE74880, cop.CurrentVehicle, (int)cop.SeatIndex))
                                            {
                                                CallNative((Hash)0xDCFE42068FE0135A, cop);
                                            }

                                            // otherwise, leave it to seek out & destroy behavior to do its thing.
                                            else
                                            {
                                                cop.Task.FightAgainst(Game.Player.Character);
                                            }
                                            cop.AlwaysKeepTask = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // seat index -1 is the driver.
                                    if (cop.SeatIndex == VehicleSeat.Driver)
                                    {
                                        // For the remaining SANG models the driver gets the native
                                        // with 8.5 and the same capacity and heading rules used
                                        // for the SWAT helicopters above.
                                        CallNative((Hash)0x5C9B84BD7D31D908, cop, 8.5f);

                                        int spareSeats = cop.CurrentVehicle.PassengerSeats + 1;

                                        // default spare seats set to one, and then incremented if the front passenger seat is taken
                                        int minimumSeat = 1;
                                        if (!cop.CurrentVehicle.IsSeatFree(VehicleSeat.Passenger))
                                        {
                                            minimumSeat++;
                                        }

                                        // if the seat count is two or less
                                        if (spareSeats <= 2)
                                        {
                                            // sets how many spare seats there are (vehicle's passenger seat count + driver)
                                            minimumSeat = (spareSeats - 1);
                                        }


                                        // if there is any room within the vehicle for additional passengers
                                        if (aliveCops > minimumSeat)
                                        {

                                            float heading = 0;
                                            // if the vehicle does not have 2 or more seats, or if the particular seat is not filled
                                            bool sittingInSeat3 = false;
                                            if (!(spareSeats >= 4) || foundPassengerInSeat2 == false)
                                            {
                                                sittingInSeat3 = true;
                                            }
                                            // if the vehicle does not have 3 or more seats, or if the particular seat is not filled
                                            bool sittingInSeat5 = false;
                                            if (!(spareSeats >= 6) || foundPassengerInSeat3 == false)
                                            {
                                                sittingInSeat5 = true;
                                            }

                                            // if there are two vacant seats
                                            if (sittingInSeat3 && sittingInSeat5)
                                            {
                                                heading = 180;
                                            }

                                            // The drive order is issued only while the native
                                            // query with argument 374 returns false.
                                            if (!CallNative<bool>((Hash)0xB0760331C7AA4155, cop, 374))
                                            {
                                                if (MiscClass.STARS_GREYED_OUT == false)
                                                {
                                                    CallNative((Hash)0xDAD029E187A2BEB4, cop, cop.CurrentVehicle, 0, Game.Player.Character, 0, 0, 0, 6, 60.0f, 55.0f, heading, -1, 35, 50.0f, 0);
                                                }
                                                else
                                                {
                                                    // In greyed-out mode the target is
                                                    // lastknownLocation, and the computed heading
                                                    // variable is passed where the Hunter and Savage
                                                    // greyed-out calls pass 270.
                                                    CallNative((Hash)0xDAD029E187A2BEB4, cop, cop.CurrentVehicle, 0, 0, lastknownLocation.X, lastknownLocation.Y, lastknownLocation.Z, 4, 45.0f, 75.0f, heading, -1, 35, 50.0f, 16);
                                                }
                                            }



                                        }
                                        // in this case, vehicle is full
                                        else
                                        {
                                            // With no room by the minimumSeat rule, this driver
                                            // flees from the player instead.
                                            cop.Task.FleeFrom(Game.Player.Character);

                                        }

                                    }
                                    else
                                    {
                                        // For Valkyrie front passengers, a roll from 1 to 100
                                        // chooses between a native call with a fixed weapon hash
                                        // (75 or less) and burst fire (above 75). This runs on
                                        // every pass, so the choice is rolled again each time.
                                        if ((VehicleHash)cop.CurrentVehicle.Model == VehicleHash.Valkyrie || (VehicleHash)cop.CurrentVehicle.Model == VehicleHash.Valkyrie2)
                                        {
                                            if (cop.SeatIndex == VehicleSeat.Passenger)
                                            {

                                                int randomValue = UtilClass.GenerateInclusiveRandom(1, 100);
                                                if (randomValue <= 75)
                                                {
                                                    CallNative((Hash)0x9AC577F5A12AD8A9, cop, 3804904049u);
                                                }
                                                else
                                                {
                                                    cop.FiringPattern = FiringPattern.BurstFire;
                                                }

                                            }
                                        }

                                        // Applies only to Cargobob and Cargobob4 occupants at seat
                                        // index 3 or higher. Odd indexes aim for LeftRear and even
                                        // ones for RightRear, and a move happens only when the
                                        // occupant scan found no living ped on that seat.
                                        if ((int)cop.SeatIndex >= 3 && ((VehicleHash)cop.CurrentVehicle.Model == VehicleHash.Cargobob || (VehicleHash)cop.CurrentVehicle.Model == VehicleHash.Cargobob4))
                                        {
                                            // for the left hand side, odd numbers.
                                            if (!foundPassengerInSeat1 && (int)cop.SeatIndex % 2 == 1)
                                            {
                                                // KICK PASSENGERS OUT IF THE SNIPER IS GETTING IN!
                                                if (cop.CurrentVehicle.GetPedOnSeat(VehicleSeat.LeftRear) != null && cop.CurrentVehicle.GetPedOnSeat(VehicleSeat.LeftRear).Exists())
                                                {
                                                    // The scan counts only living occupants, so a ped
                                                    // still found on this seat was not alive during the
                                                    // scan. It is removed with two natives, a bail-out
                                                    // order, damage, a native given the sniper rifle
                                                    // hash, and a kill, before the cop is moved in.
                                                    Ped ped = cop.CurrentVehicle.GetPedOnSeat(VehicleSeat.LeftRear);
                                                    CallNative((Hash)0xB8BEC0CA6F0EDB0F, ped);
                                                    CallNative((Hash)0x71BC8E838B9C6035, ped);
                                                    ped.Task.LeaveVehicle(LeaveVehicleFlags.BailOut);
                                                    // The weapon hash is looked up from its name on each
                                                    // removal and used after the damage is applied.
                                                    int oppHash = CallNative<int>((Hash)0xD24D37CC275948CC, "WEAPON_SNIPERRIFLE");
                                                    ped.ApplyDamage(500);
                                                    CallNative((Hash)0x2D05CED3A38D0F3A, ped, oppHash);
                                                    ped.Kill();
                                                }

                                                // SetIntoVehicle places the cop straight onto
                                                // LeftRear, whether or not a ped was removed first.
                                                cop.SetIntoVehicle(cop.CurrentVehicle, VehicleSeat.LeftRear);
                                            }
                                            // for the right hand side, even numbers
                                            else if (!foundPassengerInSeat2 && (int)cop.SeatIndex % 2 == 0)
                                            {
                                                if (cop.CurrentVehicle.GetPedOnSeat(VehicleSeat.RightRear) != null && cop.CurrentVehicle.GetPedOnSeat(VehicleSeat.RightRear).Exists())
                                                {
                                                    Ped ped = cop.CurrentVehicle.GetPedOnSeat(VehicleSeat.RightRear);
                                                    CallNative((Hash)0xB8BEC0CA6F0EDB0F, ped);
                                                    CallNative((Hash)0x71BC8E838B9C6035, ped);
                                                    ped.Task.LeaveVehicle(LeaveVehicleFlags.BailOut);
                                                    int oppHash = CallNative<int>((Hash)0xD24D37CC275948CC, "WEAPON_SNIPERRIFLE");
                                                    ped.ApplyDamage(500);
                                                    CallNative((Hash)0x2D05CED3A38D0F3A, ped, oppHash);
                                                    ped.Kill();
                                                }
                                                // Same move on the right side; a cop with an even
                                                // index only gets here when its left-side check did
                                                // not apply.
                                                cop.SetIntoVehicle(cop.CurrentVehicle, VehicleSeat.RightRear);
                                            }
                                        }


                                        // copIsNotFiring &&
                                        if (!CallNative<bool>((Hash)0xB0760331C7AA4155, cop, 343) && cop.IsInCombat == false && cop.IsShooting == false && cop.IsReloading == false && cop.IsDoingDriveBy == false)
                                        {
                                            // if the ped has a turret seat, chase behavior will be to move to another seat
                                            if (CallNative<bool>((Hash)0xE33FFA906CE74880, cop.CurrentVehicle, (int)cop.SeatIndex))
                                            {
                                                CallNative((Hash)0xDCFE42068FE0135A, cop);
                                            }

                                            // otherwise, leave it to seek out & destroy behavior to do its thing.
                                            else
                                            {
                                                cop.Task.FightAgainst(Game.Player.Character);
                                            }
                                            // Same free-cop check and turret-or-fight choice as
                                            // the SWAT and Savage passengers; it runs after any
                                            // Cargobob seat move above.
                                            cop.AlwaysKeepTask = true;
                                        }
                                    }
                                }
                            }

                            // In fixed-wing aircraft only the driver is tasked. Strikeforce, Lazer
                            // and Hydra drivers get a newly picked weapon each pass; any other
                            // model in aircraftArr keeps its current weapon but still gets burst
                            // fire and the fight check.
                            if (aircraftArr.Contains(cop.CurrentVehicle))
                            {
                                if (cop.SeatIndex == VehicleSeat.Driver)
                                {
                                    if ((VehicleHash)cop.CurrentVehicle.Model == VehicleHash.Strikeforce)
                                    {
                                        // The index runs from 0 to Length - 1: 0 to 2 for the
                                        // three Strikeforce entries, and 0 to 1 for the two Lazer
                                        // or Hydra entries.
                                        int randomWeap = UtilClass.GenerateInclusiveRandom(0, strikeforceVehicleWeapons.Length - 1);
                                        CallNative((Hash)0x75C55983C2C39DAA, cop, strikeforceVehicleWeapons[randomWeap]);
                                    }
                                    else if ((VehicleHash)cop.CurrentVehicle.Model == VehicleHash.Lazer)
                                    {
                                        int randomWeap = UtilClass.GenerateInclusiveRandom(0, lazerVehicleWeapons.Length - 1);
                                        CallNative((Hash)0x75C55983C2C39DAA, cop, lazerVehicleWeapons[randomWeap]);
                                    }
                                    else if ((VehicleHash)cop.CurrentVehicle.Model == VehicleHash.Hydra)
                                    {
                                        int randomWeap = UtilClass.GenerateInclusiveRandom(0, hydraVehicleWeapons.Length - 1);
                                        CallNative((Hash)0x75C55983C2C39DAA, cop, hydraVehicleWeapons[randomWeap]);
                                    }

                                    // Burst fire is set on every pass for every aircraft driver,
                                    // before the free-cop check, so it applies even to a driver
                                    // who is shooting.
                                    cop.FiringPattern = FiringPattern.BurstFire;

                                    // if not in combat, and not shooting, and not reloading, and not doing a driveby...
                                    if (!CallNative<bool>((Hash)0xB0760331C7AA4155, cop, 343) && cop.IsInCombat == false && cop.IsShooting == false && cop.IsReloading == false && cop.IsDoingDriveBy == false)
                                    {
                                        // A fight is ordered only when the driver is not in
                                        // combat, shooting, reloading or doing a drive-by, and the
                                        // native query with argument 343 is false.
                                        cop.Task.FightAgainst(Game.Player.Character);
                                        cop.AlwaysKeepTask = true;
                                    }
                                }
                            }
                        }
                        // otherwise, the cop doesn't have a vehicle.
                        else
                        {

                            // On foot, STARS_GREYED_OUT separates active pursuit (false) from
                            // searching around lastknownLocation (true). In the active case only
                            // K-9 dogs and snipers are tasked; other foot cops are left to the
                            // game.
                            if (!STARS_GREYED_OUT)
                            {

                                // =========================== //
                                // -- K-9 Non-Wanted Tasks ----- //
                                // =========================== //

                                // k9 under regular STARS mode
                                if (UpdateStatusClass.k9Dogs.Contains(cop))
                                {
                                    // if the player is in a vehicle, get out of her way.
                                    if (Game.Player.Character.CurrentVehicle != null && Game.Player.Character.CurrentVehicle.Exists())
                                    {
                                        // While the player is in a vehicle, the dog ignores events
                                        // and holds its spot. With the player on foot it becomes
                                        // persistent and is told to fight only when idle, so a
                                        // task already running is not restarted.
                                        cop.BlockPermanentEvents = true;
                                        cop.Task.GuardCurrentPosition();
                                    }
                                    else
                                    {
                                        cop.BlockPermanentEvents = false;
                                        if (!cop.IsPersistent) { cop.IsPersistent = true; }
                                        if (cop.IsIdle)
                                        {
                                            cop.Task.FightAgainst(Game.Player.Character);
                                        }
                                    }
                                }
                                else if (UpdateStatusClass.sniperArr.Contains(cop))
                                {
                                    // Snipers are made persistent on each pass if they are not
                                    // already.
                                    if (!cop.IsPersistent) { cop.IsPersistent = true; }

                                    // If a sniper is less than 90 units away, or the player is not outside...
                                    if (distanceRating < 90 || !isOutside)
                                    {
                                        // sets the sniper's combat movement to 1
                                        CallNative((Hash)0x4D9CA1009AFBD057, cop, 1);
                                    }
                                    else
                                    {
                                        // sets the sniper's combat movement to 2
                                        CallNative((Hash)0x4D9CA1009AFBD057, cop, 2);

                                    }

                                    // makes sure the sniper is fighting the player...
                                    if (!CallNative<bool>((Hash)0xB0760331C7AA4155, cop, 307) && !cop.IsInCombat)
                                    {
                                        // The fight order is given only when the native query with
                                        // argument 307 is false and the sniper is not in combat,
                                        // so an engagement under way is not reset every pass.
                                        cop.Task.FightAgainst(Game.Player.Character);
                                    }
                                }
                            }
                            else
                            {
                                // =========================== //
                                // - BROWSE THE STREETS/WATER- //
                                // =========================== //

                                // if the cop is unit type 1 (sniper) and not in combat
                                if (sniperArr.Contains(cop))
                                {
                                    // Snipers already in combat are left alone. Otherwise they go
                                    // toward lastknownLocation when more than 75 units away and
                                    // guard their spot within 75. Example: at 100 units the sniper
                                    // moves; at 50 it holds.
                                    if (!cop.IsInCombat)
                                    {
                                        if (cop.Position.DistanceTo(lastknownLocation) > 75)
                                        {
                                            cop.Task.GoTo(lastknownLocation);
                                        }
                                        else
                                        {
                                            cop.Task.GuardCurrentPosition();
                                        }
                                    }
                                }

                                // if the cop is standing still...
                                else if (cop.IsIdle && !cop.IsWalking && !cop.IsRunning && !cop.IsSprinting)
                                {

                                    // if the cop is not equipped with a weapon...
                                    if (cop.Weapons.Current.IsPresent == false)
                                    {
                                        // make sure the cop gets their best weapon.
                                        cop.Weapons.Select(cop.Weapons.BestWeapon.Hash);
                                    }

                                    // Example: a cop 30 units away walks to lastknownLocation and
                                    // one 120 units away runs. Only cops that are idle and not
                                    // walking, running or sprinting reach this point, so moving
                                    // cops keep their current task.
                                    if (cop.Position.DistanceTo(lastknownLocation) < 40)
                                    {
                                        cop.Task.GoTo(lastknownLocation);
                                    }
                                    else
                                    {
                                        cop.Task.RunTo(lastknownLocation);
                                    }


                                }
                            }
                        }
                    }

                    // if the player is not wanted....
                    else
                    {
                        // Used to avoid re-running this section - if the firstNotWanted has already been run, it doesn't run the script code

                        if (standDown)
                        {
                            // this code lets cops ignore you even if you break their line of sight
                            Game.Player.WantedLevel = 0;
                            // Within one call the block zeroes the wanted level, turns
                            // IgnoredByPolice on, resets distanceRatios, clears this cop's tasks
                            // and then turns IgnoredByPolice off again, so the flag ends the block
                            // false.
                            Game.Player.IgnoredByPolice = true;

                            MiscClass.distanceRatios.Clear();
                            // The old list is cleared before a new list of ten 1 values replaces
                            // it, so any other reference still holding the old list sees it empty.
                            MiscClass.distanceRatios = new List<float> { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };


                            // Tasks in this section run when the player loses their wanted level


                            // "cop" is the current police officer in policeArr
                            cop.AlwaysKeepTask = false;
                            // Dropping AlwaysKeepTask and clearing tasks lets the game assign this
                            // cop afresh; BlockPermanentEvents false lets it react to events
                            // again.
                            cop.Task.ClearAll();
                            cop.BlockPermanentEvents = false;

                            Game.Player.IgnoredByPolice = false;
                            // standDown is read from this field at the start of each pass, so
                            // later passes skip the block; no code in this class sets the field
                            // back to false.
                            firstNotWanted = true;
                        }

                        // ensures cops stop chasing if the player is not shooting...
                        if (cop.IsInCombatAgainst(Game.Player.Character) && Game.Player.Character.IsShooting == false && Game.Player.IsTargetting(cop) == false
                            && Game.Player.Character.IsTryingToEnterALockedVehicle == false && Game.Player.Character.IsJacking == false
                            && Game.Player.Character.IsPerformingStealthKill == false && Game.Player.Character.IsInCombat == false)
                        {
                            // "cop" is the current police officer in policeArr
                            cop.AlwaysKeepTask = false;
                            // Combat is dropped only when the player is doing none of the listed
                            // things: shooting, aiming at this cop, trying a locked vehicle,
                            // jacking, a stealth kill or being in combat. Any one of them keeps
                            // the cop fighting.
                            cop.Task.ClearAll();
                            cop.BlockPermanentEvents = false;

                            // resets the relationship between cops and the player if the player is not shooting...
                            if (World.GetRelationshipBetweenGroups(Main.cop_hash_key, Game.Player.Character.RelationshipGroup) > Relationship.Neutral)
                            {
                                // The check compares enum values, so any relationship ordered
                                // after Neutral is replaced with Pedestrians between the cop group
                                // from Main and the player's group.
                                World.SetRelationshipBetweenGroups(Relationship.Pedestrians, Main.cop_hash_key, Game.Player.Character.RelationshipGroup);
                            }
                        }

                        // =========================== //
                        // -- Vehicle Tasks -- //
                        // =========================== //
                        // if the cop being analyzed has a vehicle...
                        if (cop.CurrentVehicle != null && cop.CurrentVehicle.Exists())
                        {
                            // if the vehicle is a helicopter or aircraft
                            if (swatHelicopterArr.Contains(cop.CurrentVehicle) || sangHelicopterArr.Contains(cop.CurrentVehicle) || aircraftArr.Contains(cop.CurrentVehicle))
                            {
                                // seat index -1 is the driver.
                                if (cop.SeatIndex == VehicleSeat.Driver)
                                {
                                    // this pulls the driver away
                                    cop.Task.FleeFrom(Game.Player.Character);
                                }



                            }
                        }
                        // otherwise, the cop doesn't have a vehicle.
                        else
                        {

                            // =========================== //
                            // - BROWSE THE STREETS/WATER- //
                            // =========================== //


                            // if the cop is unit type 1 (sniper)
                            if (sniperArr.Contains(cop))
                            {

                                // if the cop is standing still...
                                if (cop.IsIdle && cop.IsStopped)
                                {
                                    // With no wanted level, snipers on foot wander only when idle
                                    // and stopped, K-9 dogs flee from the player when idle, and
                                    // other foot cops get no task in this block.
                                    cop.Task.WanderAround();
                                }
                            }
                            else if (UpdateStatusClass.k9Dogs.Contains(cop))
                            {

                                // if the cop is standing still...
                                if (cop.IsIdle)
                                {
                                    cop.Task.FleeFrom(Game.Player.Character);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

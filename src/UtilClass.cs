/*
 * Loads the dispatch settings from scripts/DispatchReworked.ini into static fields when the script
 * starts, and supplies the static helpers the unit classes share: model loading, inclusive random
 * numbers, parsing of comma-separated model lists, timestamped logging, logged native calls,
 * spawn-point search, ped combat setup and small weapon and chance utilities. The constructor must
 * run before any helper, because it creates the shared Random, opens the log writer and fills
 * every setting field. loadedIniItems turns true once the settings are in place, and loadedClass
 * turns true on the first tick outside a loading screen. Spawn search reads player speed,
 * jurisdiction, last known location and despawn distance from MiscClass and JurisdictionClass.
 * Combat setup takes its flag and float lists from the unit classes or from the static lists
 * declared here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

namespace Police_Snipers_ {
    /// <summary>
    /// The class is a Script subclass, so the script host constructs it. The constructor therefore
    /// does all settings loading, and every other member is static so other scripts can read it
    /// without holding an instance.
    /// </summary>
    public class UtilClass : Script {


        //This class, AKA "UtilClass", stores all of the optimizing methods and some general
        //class information for incoporating the script into other classes. 

        public static bool loadedClass = false;
        private static int errorAmount = 0;

        /// <summary>
        /// These lists come in flag/float pairs, one pair per unit category. SetPedCombatBehaviors
        /// switches on every flag in a list and applies every (float id, value) tuple for the
        /// matching CombatInfoType. The constructor does not assign them, so they must be filled
        /// before a ped of that category is configured; a foreach over a null list throws a
        /// NullReferenceException.
        /// </summary>
        public static List<CombatBehaviorFlag> DefaultCombatBehaviorFlags;
        public static List<(CombatBehaviorFloat, float)> DefaultCombatFloats;
        public static List<CombatBehaviorFlag> GangCombatBehaviorFlags;
        public static List<(CombatBehaviorFloat, float)> GangCombatFloats;
        public static List<CombatBehaviorFlag> SecurityCombatBehaviorFlags;
        public static List<(CombatBehaviorFloat, float)> SecurityCombatFloats;
        public static List<CombatBehaviorFlag> CaptainCombatBehaviorFlags;
        public static List<(CombatBehaviorFloat, float)> CaptainCombatFloats;

        /// <summary>
        /// Eight horizontal unit vectors, starting at +Y and stepping 45 degrees clockwise through
        /// +X. 0.70710677 is the square root of one half, which keeps the diagonal entries at
        /// length 1. The sidewalk branch of FindSpawnLocation scales each entry to probe points 15
        /// and 30 units from a road node.
        /// </summary>
        private static Vector3[] world_compass = {
            new Vector3(0f, 1f, 0f), new Vector3(0.70710677f, 0.70710677f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0.70710677f, -0.70710677f, 0f),
            new Vector3(0f, -1f, 0f), new Vector3(-0.70710677f, -0.70710677f, 0f), new Vector3(-1f, 0f, 0f), new Vector3(-0.70710677f, 0.70710677f, 0f)
        };

        public static WeaponComponent[] regularMagazines;
        public static WeaponComponent[] extendedMagazines;
        public static WeaponComponent[] drumMagazines;

        /// <summary>
        /// Set true as the constructor's last step, so a true value means every setting field below
        /// has been given either its ini value or its built-in default.
        /// </summary>
        public static bool loadedIniItems;
        /// <summary>
        /// Read from the "Dispatch Scaler" section with a default of 0.75, and forced back to 0.75
        /// whenever the constructor takes its fallback path.
        /// </summary>
        public static float ScalingRatio;

        /// <summary>
        /// Read from the "Dispatch Stage 2" to "Dispatch Stage 7" sections, with defaults 1, 9, 17,
        /// 32, 55 and 85. The values are stored exactly as read; nothing here checks that they rise
        /// from stage to stage.
        /// </summary>
        public static int stage2KillThreshold;
        public static int stage3KillThreshold;
        public static int stage4KillThreshold;
        public static int stage5KillThreshold;
        public static int stage6KillThreshold;
        public static int stage7KillThreshold;

        /// <summary>
        /// Each unit group repeats the same pattern: an EnableUnitSpawns switch, a flag for whether
        /// to notify on authorization, the notification text, an optional cop-blip switch, and
        /// comma-separated model and weapon name lists that FormatIniInput turns into arrays.
        /// Duplicate names in a list are kept as separate entries.
        /// </summary>
        public static bool k9UnitSpawnsEnabled;
        public static bool notifyK9Authorization;
        /// <summary>
        /// Notification texts use the game's ~letter~ tokens, such as ~b~, ~y~, ~r~ and ~w~, to
        /// switch text colour partway through the message.
        /// </summary>
        public static string k9AuthorizeNotification;
        public static bool k9OfficerUseCopBlip;
        public static bool k9DogUseCopBlip;
        public static string k9DogModels;
        public static string k9OfficerShotgunModels;
        public static string k9OfficerHandgunModels;

        public static bool sniperUnitSpawnsEnabled;
        public static bool notifySniperAuthorization;
        public static string sniperAuthorizeNotification;
        public static bool sniperUseCopBlip;
        public static string localSniperPedModels;
        public static string localSniperWeaponModels;
        public static string federalSniperPedModels;
        public static string federalSniperWeaponModels;
        public static string militarySniperPedModels;
        public static string militarySniperWeaponModels;

        public static bool nooseUnitSpawnsEnabled;
        public static bool notifyNooseAuthorization;
        public static string nooseAuthorizeNotification;
        public static string localNooseOfficerModels;
        public static string federalNooseOfficerModels;
        /// <summary>
        /// City and county vehicle lists are kept as separate settings, each with a one-model
        /// default: FBI2 for the city list and sheriff2 for the county list.
        /// </summary>
        public static string localCityNooseVehicleModels;
        public static string localCountyNooseVehicleModels;
        public static string federalNooseLandVehicleModels;
        public static string nooseCoastVehicleModels;
        public static string nooseShotgunModels;
        public static string nooseOutsideWeaponModels;
        public static string nooseHandgunModels;

        public static bool fibUnitSpawnsEnabled;
        public static bool notifyFIBAuthorization;
        public static string fibAuthorizeNotification;
        public static bool fibUseCopBlip;
        public static string fibAgentModels;
        public static string fibLandVehicleModels;
        public static string fibCoastVehicleModels;
        public static string fibShotgunModels;
        public static string fibOutsideWeaponModels;
        public static string fibHandgunModels;

        public static bool iaaUnitSpawnsEnabled;
        public static bool notifyAuthorizationOfIAA;
        public static string iaaAuthorizeNotification;
        public static bool iaaUseCopBlip;
        public static string iaaAgentModels;
        public static string iaaLandVehicleModels;
        public static string iaaCoastVehicleModels;
        public static string iaaShotgunModels;
        public static string iaaOutsideWeaponModels;
        public static string iaaHandgunModels;

        public static bool merryweatherUnitSpawnsEnabled;
        public static bool notifyMerryweatherAuthorization;
        public static string merryweatherAuthorizeNotification;
        public static bool merryweatherUseCopBlip;
        public static string merryweatherOperativeModels;
        public static string merryweatherLandVehicleModels;
        public static string merryweatherCoastVehicleModels;
        public static string merryweatherShotgunModels;
        public static string merryweatherOutsideWeaponModels;
        public static string merryweatherHandgunModels;

        public static bool nooseHeliUnitSpawnsEnabled;
        public static bool notifyNooseHeliAuthorization;
        public static string nooseHeliAuthorizeNotification;
        public static string nooseHeliOfficerModels;
        public static string nooseHeliVehicleModels;
        public static string nooseHeliWeaponModels;

        public static bool regularSangInfantryUnitSpawnsEnabled;
        public static bool notifyRegularSangInfantryAuthorization;
        public static string regularSangAuthorizeNotification;
        public static bool regularSangUseCopBlip;
        public static string regularSangInfantryPedModels;
        public static string regularSangInfantryLandVehicleModels;
        /// <summary>
        /// The infantry group keeps its own light armored vehicle list and a separate anti-armor
        /// weapon list alongside the regular land, coast and weapon lists.
        /// </summary>
        public static string regularSangInfantryLightArmoredVehicleModels;
        public static string regularSangInfantryCoastVehicleModels;
        public static string regularSangInfantryShotgunModels;
        public static string regularSangInfantryOutsideWeaponModels;
        public static string regularSangInfantryAntiArmorWeaponModels;
        public static string regularSangInfantryHandgunModels;

        public static bool sangHeliSpawnsEnabled;
        public static bool notifySangHeliAuthorization;
        public static string sangHeliAuthorizeNotification;
        public static string sangHeliSoldierModels;
        public static string sangHeliRegularVehicleModels;
        /// <summary>
        /// The helicopter group separates regular transport helicopters from attack helicopters,
        /// each read from its own ini key.
        /// </summary>
        public static string sangHeliAttackVehicleModels;
        public static string sangHeliWeaponModels;

        public static bool sangJuggernautSpawnsEnabled;
        public static bool notifySangJuggernautAuthorization;
        public static string sangJuggernautAuthorizeNotification;
        public static bool sangJuggernautUseCopBlip;
        public static string sangJuggernautLandVehicleModels;
        public static string sangJuggernautCoastVehicleModels;
        public static string sangJuggernautShotgunModels;
        public static string sangJuggernautOutsideWeaponModels;
        public static string sangJuggernautHandgunModels;

        public static bool sangArmoredVehicleSpawnsEnabled;
        public static bool notifySangArmoredVehicleAuthorization;
        public static string sangArmoredVehicleAuthorizeNotification;
        public static string sangArmoredVehiclePedModels;
        public static string sangArmoredVehicleLandModels;
        public static string sangArmoredVehicleCoastModels;
        public static string sangArmoredVehicleShotgunModels;
        public static string sangArmoredVehicleOutsideWeaponModels;
        public static string sangArmoredVehicleHandgunModels;

        public static bool sangAircraftSpawnsEnabled;
        public static bool notifySangAircraftAuthorization;
        public static string sangAircraftAuthorizeNotification;
        public static string sangAircraftPilotModels;
        public static string sangAircraftVehicleModels;
        public static string sangAircraftWeaponModels;

        /// <summary>
        /// When true, RequestModel logs load failures and both CallNative overloads write every
        /// native call with its arguments to the log before running it.
        /// </summary>
        public static bool isDebuggingMode;
        /// <summary>
        /// Parsed from the ini as a Keys enum value, with Keys.Y as the default.
        /// </summary>
        public static Keys debugKey;
        public static bool notifyWhenJurisdictionChanges;

        /// <summary>
        /// Assigned in the constructor. GenerateInclusiveRandom, and everything that calls it,
        /// throws a NullReferenceException if it runs before then.
        /// </summary>
        public static Random random;

        /// <summary>
        /// FindSpawnLocation multiplies both ends of its distance range by these factors.
        /// 0.84615386 shrinks the range by about 15 percent while the stars are greyed out, and
        /// 1.08026 widens it by about 8 percent on slow roads.
        /// </summary>
        public const float searchingDistanceDeflator = 0.84615386f;
        public const float slowRoadDistanceDeflator = 1.08026f;
        public const float solderToArmorRatio = 0.88067716f;

        /// <summary>
        /// Each string converts implicitly to a Model, which holds the hash of that model name.
        /// </summary>
        public static Model[] armored_vehicle_models = { "RHINO", "khanjali", "apc", "scarab", "scarab2", "insurgent", "insurgent2", "insurgent3", "barrage", "menacer" };
        /// <summary>
        /// Ten weapon hashes, covering launchers, the railgun, fireworks and thrown or placed
        /// explosives.
        /// </summary>
        public static WeaponHash[] explosive_weapon_hashes = {
            WeaponHash.RPG, WeaponHash.GrenadeLauncher, WeaponHash.CompactGrenadeLauncher, WeaponHash.HomingLauncher, WeaponHash.Firework, WeaponHash.Railgun,
            WeaponHash.Grenade, WeaponHash.StickyBomb, WeaponHash.PipeBomb, WeaponHash.ProximityMine
        };
        public static VehicleHash[] roadblock_vehicle_hashes;
        public static Model[] roadblock_related_props;

        /// <summary>
        /// The order in the constructor matters. The log writer and random must exist before any
        /// helper runs, and every setting must be assigned before loadedIniItems is set at the end.
        /// </summary>
        public UtilClass() {
            // The tick handler only flips loadedClass, and both key handlers have empty bodies.
            Tick += OnTick;

            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;

            // StreamWriter opened on a path replaces any existing log file, so each script start
            // begins a fresh log. AutoFlush pushes every write to disk straight away.
            debugLog = new StreamWriter(Path.Combine("scripts", "DispatchReworked.log")) { AutoFlush = true };
            // This single shared instance serves every random draw made through
            // GenerateInclusiveRandom.
            random = new Random();

            // NoError decides, for every setting below, whether the value is read from the ini or
            // taken straight from the same literal default.
            bool NoError = true;
            string iniPath = Path.Combine("scripts", "DispatchReworked.ini");
            // The settings object is loaded before the existence check. Every GetValue call passes
            // a default, so a missing file or a missing key yields that default either way.
            ScriptSettings whitelistIni = ScriptSettings.Load(iniPath);
            // ScalingRatio is read first because its value is part of the fallback test that
            // follows.
            ScalingRatio = whitelistIni.GetValue<float>("Dispatch Scaler", "ScalingRatio", 0.75f);
            // If the value read equals 69, or the ini file is absent, NoError is cleared,
            // ScalingRatio is reset to 0.75 and a red warning notification is shown. Every later
            // setting then uses its built-in default.
            if (ScalingRatio == 69f || !File.Exists(iniPath)) {
                NoError = false;
                ScalingRatio = 0.75f;
                UI.Notify("~r~WARNING. DispatchReworked.ini cannot be found. Check if you have the file and the right name.");
            }

            // Each threshold uses the same literal as the GetValue default and as the fallback
            // value. A key missing from the file and a missing file therefore give identical
            // results, for example 9 for stage 3.
            stage2KillThreshold = NoError ? whitelistIni.GetValue<int>("Dispatch Stage 2", "KillThreshold", 1) : 1;
            stage3KillThreshold = NoError ? whitelistIni.GetValue<int>("Dispatch Stage 3", "KillThreshold", 9) : 9;
            stage4KillThreshold = NoError ? whitelistIni.GetValue<int>("Dispatch Stage 4", "KillThreshold", 17) : 17;
            stage5KillThreshold = NoError ? whitelistIni.GetValue<int>("Dispatch Stage 5", "KillThreshold", 32) : 32;
            stage6KillThreshold = NoError ? whitelistIni.GetValue<int>("Dispatch Stage 6", "KillThreshold", 55) : 55;
            stage7KillThreshold = NoError ? whitelistIni.GetValue<int>("Dispatch Stage 7", "KillThreshold", 85) : 85;

            ////////////////////
            /* K9 Initialized */
            ////////////////////
            k9UnitSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("K9", "EnableUnitSpawns", true) : true;
            // The K9 group defaults differ from most other groups: no authorization notification,
            // and no cop blip for either the officer or the dog.
            notifyK9Authorization = NoError ? whitelistIni.GetValue<bool>("K9", "NotifyUnitAuthorization", false) : false;
            k9AuthorizeNotification = NoError ? whitelistIni.GetValue<string>("K9", "AuthorizeNotification", "~b~Attention All Units: ~y~K9 units have been authorized.") : "~b~Attention All Units: ~y~K9 units have been authorized.";
            k9OfficerUseCopBlip = NoError ? whitelistIni.GetValue<bool>("K9", "OfficerUseCopBlip", false) : false;
            k9DogUseCopBlip = NoError ? whitelistIni.GetValue<bool>("K9", "DogUseCopBlip", false) : false;
            // The default dog list names A_C_shepherd three times, A_C_Retriever and
            // A_C_Rottweiler twice each, and A_C_Husky once. FormatIniInput keeps those repeats as
            // separate entries.
            k9DogModels = NoError ? whitelistIni.GetValue<string>("K9", "DogModels", "A_C_shepherd, A_C_shepherd, A_C_shepherd, A_C_Retriever, A_C_Retriever, A_C_Rottweiler, A_C_Rottweiler, A_C_Husky") : "A_C_shepherd, A_C_shepherd, A_C_shepherd, A_C_Retriever, A_C_Retriever, A_C_Rottweiler, A_C_Rottweiler, A_C_Husky";
            k9OfficerShotgunModels = NoError ? whitelistIni.GetValue<string>("K9", "ShotgunModels", "WEAPON_PUMPSHOTGUN") : "WEAPON_PUMPSHOTGUN";
            k9OfficerHandgunModels = NoError ? whitelistIni.GetValue<string>("K9", "HandgunModels", "WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_SNSPISTOL, WEAPON_SNSPISTOL_MK2, WEAPON_HEAVYPISTOL, WEAPON_CERAMICPISTOL") : "WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_SNSPISTOL, WEAPON_SNSPISTOL_MK2, WEAPON_HEAVYPISTOL, WEAPON_CERAMICPISTOL";

            ////////////////////
            /* Sniper Init */
            ////////////////////
            sniperUnitSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("Snipers", "EnableUnitSpawns", true) : true;
            // Unlike K9, snipers notify on authorization by default.
            notifySniperAuthorization = NoError ? whitelistIni.GetValue<bool>("Snipers", "NotifyUnitAuthorization", true) : true;
            sniperAuthorizeNotification = NoError ? whitelistIni.GetValue<string>("Snipers", "AuthorizeNotification", "~b~Attention All Units: ~w~Suspect is considered ~r~dangerous. ~y~Sniper units have been called.") : "~b~Attention All Units: ~w~Suspect is considered ~r~dangerous. ~y~Sniper units have been called.";
            sniperUseCopBlip = NoError ? whitelistIni.GetValue<bool>("Snipers", "UseCopBlip", false) : false;
            // Snipers have three tiers, local, federal and military, each with its own ped model
            // string and sniper weapon string.
            localSniperPedModels = NoError ? whitelistIni.GetValue<string>("Snipers", "LocalPedModels", "S_M_Y_Swat_01") : "S_M_Y_Swat_01";
            localSniperWeaponModels = NoError ? whitelistIni.GetValue<string>("Snipers", "LocalSniperModels", "WEAPON_SNIPERRIFLE") : "WEAPON_SNIPERRIFLE";
            federalSniperPedModels = NoError ? whitelistIni.GetValue<string>("Snipers", "FederalPedModels", "S_M_Y_Swat_01") : "S_M_Y_Swat_01";
            federalSniperWeaponModels = NoError ? whitelistIni.GetValue<string>("Snipers", "FederalSniperModels", "WEAPON_HEAVYSNIPER, WEAPON_HEAVYSNIPER, WEAPON_MARKSMANRIFLE") : "WEAPON_HEAVYSNIPER, WEAPON_HEAVYSNIPER, WEAPON_MARKSMANRIFLE";
            militarySniperPedModels = NoError ? whitelistIni.GetValue<string>("Snipers", "MilitaryPedModels", "S_M_Y_Marine_03") : "S_M_Y_Marine_03";
            militarySniperWeaponModels = NoError ? whitelistIni.GetValue<string>("Snipers", "MilitarySniperModels", "WEAPON_HEAVYSNIPER_MK2, WEAPON_HEAVYSNIPER_MK2, WEAPON_MARKSMANRIFLE_MK2") : "WEAPON_HEAVYSNIPER_MK2, WEAPON_HEAVYSNIPER_MK2, WEAPON_MARKSMANRIFLE_MK2";

            /////////////////
            /* NOOSE Init */
            ////////////////
            nooseUnitSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("NOOSE", "EnableUnitSpawns", true) : true;
            notifyNooseAuthorization = NoError ? whitelistIni.GetValue<bool>("NOOSE", "NotifyUnitAuthorization", true) : true;
            nooseAuthorizeNotification = NoError ? whitelistIni.GetValue<string>("NOOSE", "AuthorizeNotification", "~b~Attention All Units: ~w~Suspect is acting ~r~dangerously~w~ and erratically. ~y~Tactical units are now responding to the scene of the crime.") : "~b~Attention All Units: ~w~Suspect is acting ~r~dangerously~w~ and erratically. ~y~Tactical units are now responding to the scene of the crime.";
            localNooseOfficerModels = NoError ? whitelistIni.GetValue<string>("NOOSE", "LocalOfficerModels", "S_M_Y_Swat_01") : "S_M_Y_Swat_01";
            federalNooseOfficerModels = NoError ? whitelistIni.GetValue<string>("NOOSE", "FederalOfficerModels", "S_M_Y_Swat_01") : "S_M_Y_Swat_01";
            localCityNooseVehicleModels = NoError ? whitelistIni.GetValue<string>("NOOSE", "LocalCityVehicleModels", "FBI2") : "FBI2";
            localCountyNooseVehicleModels = NoError ? whitelistIni.GetValue<string>("NOOSE", "LocalCountyVehicleModels", "sheriff2") : "sheriff2";
            federalNooseLandVehicleModels = NoError ? whitelistIni.GetValue<string>("NOOSE", "FederalLandVehicleModels", "RIOT, RIOT, riot2") : "RIOT, RIOT, riot2";
            // Coast lists hold boat models. In this default, Predator appears three times and
            // dinghy3 once.
            nooseCoastVehicleModels = NoError ? whitelistIni.GetValue<string>("NOOSE", "CoastVehicleModels", "Predator, Predator, Predator, dinghy3") : "Predator, Predator, Predator, dinghy3";
            nooseShotgunModels = NoError ? whitelistIni.GetValue<string>("NOOSE", "ShotgunModels", "WEAPON_PUMPSHOTGUN_MK2") : "WEAPON_PUMPSHOTGUN_MK2";
            nooseOutsideWeaponModels = NoError ? whitelistIni.GetValue<string>("NOOSE", "OutsideWeaponModels", "WEAPON_SMG, WEAPON_SMG, WEAPON_SMG, WEAPON_ASSAULTSMG, WEAPON_ASSAULTSMG, WEAPON_SPECIALCARBINE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE") : "WEAPON_SMG, WEAPON_SMG, WEAPON_SMG, WEAPON_ASSAULTSMG, WEAPON_ASSAULTSMG, WEAPON_SPECIALCARBINE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE";
            nooseHandgunModels = NoError ? whitelistIni.GetValue<string>("NOOSE", "HandgunModels", "WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL") : "WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL";

            ////////////////
            /* FIB Init */
            ////////////////
            fibUnitSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("FIB", "EnableUnitSpawns", true) : true;
            notifyFIBAuthorization = NoError ? whitelistIni.GetValue<bool>("FIB", "NotifyUnitAuthorization", true) : true;
            fibUseCopBlip = NoError ? whitelistIni.GetValue<bool>("FIB", "UseCopBlip", false) : false;
            fibAuthorizeNotification = NoError ? whitelistIni.GetValue<string>("FIB", "AuthorizeNotification", "~b~Attention All Units: ~w~The suspect is a very ~r~dangerous ~w~threat. ~y~Federal units have been called.") : "~b~Attention All Units: ~w~The suspect is a very ~r~dangerous ~w~threat. ~y~Federal units have been called.";
            fibAgentModels = NoError ? whitelistIni.GetValue<string>("FIB", "AgentModels", "S_M_M_FIBSec_01, MP_M_FIBSec_01") : "S_M_M_FIBSec_01, MP_M_FIBSec_01";
            fibLandVehicleModels = NoError ? whitelistIni.GetValue<string>("FIB", "LandVehicleModels", "FBI, FBI, FBI, FBI, FBI2") : "FBI, FBI, FBI, FBI, FBI2";
            fibCoastVehicleModels = NoError ? whitelistIni.GetValue<string>("FIB", "CoastVehicleModels", "Predator, Predator, dinghy2, dinghy3, dinghy4") : "Predator, Predator, dinghy2, dinghy3, dinghy4";
            fibShotgunModels = NoError ? whitelistIni.GetValue<string>("FIB", "ShotgunModels", "WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN, WEAPON_PUMPSHOTGUN, WEAPON_PUMPSHOTGUN, WEAPON_PUMPSHOTGUN_MK2, WEAPON_AUTOSHOTGUN") : "WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN, WEAPON_PUMPSHOTGUN, WEAPON_PUMPSHOTGUN, WEAPON_PUMPSHOTGUN_MK2, WEAPON_AUTOSHOTGUN";
            fibOutsideWeaponModels = NoError ? whitelistIni.GetValue<string>("FIB", "OutsideWeaponModels", "WEAPON_CARBINERIFLE_MK2, WEAPON_SMG, WEAPON_SMG, WEAPON_SMG_MK2, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_COMBATPDW, WEAPON_ASSAULTSMG") : "WEAPON_CARBINERIFLE_MK2, WEAPON_SMG, WEAPON_SMG, WEAPON_SMG_MK2, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_COMBATPDW, WEAPON_ASSAULTSMG";
            fibHandgunModels = NoError ? whitelistIni.GetValue<string>("FIB", "HandgunModels", "WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL") : "WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL";

            ////////////////
            /* IAA Init */
            ////////////////
            iaaUnitSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("IAA", "EnableUnitSpawns", true) : true;
            // This flag is named differently from the other groups' notify flags but is read from
            // the same "NotifyUnitAuthorization" key, with false as its default.
            notifyAuthorizationOfIAA = NoError ? whitelistIni.GetValue<bool>("IAA", "NotifyUnitAuthorization", false) : false;
            iaaAuthorizeNotification = NoError ? whitelistIni.GetValue<string>("IAA", "AuthorizeNotification", "~b~Attention All Units: ~w~The suspect is being very difficult and ~r~dangerous. ~y~Calling for all avaliable IAA units in the area.") : "~b~Attention All Units: ~w~The suspect is being very difficult and ~r~dangerous. ~y~Calling for all avaliable IAA units in the area.";
            iaaUseCopBlip = NoError ? whitelistIni.GetValue<bool>("IAA", "UseCopBlip", false) : false;
            iaaAgentModels = NoError ? whitelistIni.GetValue<string>("IAA", "AgentModels", "S_M_M_CIASec_01") : "S_M_M_CIASec_01";
            iaaLandVehicleModels = NoError ? whitelistIni.GetValue<string>("IAA", "LandVehicleModels", "police4") : "police4";
            iaaCoastVehicleModels = NoError ? whitelistIni.GetValue<string>("IAA", "CoastVehicleModels", "Predator, dinghy2, dinghy2, dinghy3, dinghy4") : "Predator, dinghy2, dinghy2, dinghy3, dinghy4";
            iaaShotgunModels = NoError ? whitelistIni.GetValue<string>("IAA", "ShotgunModels", "WEAPON_BULLPUPSHOTGUN, WEAPON_BULLPUPSHOTGUN, WEAPON_BULLPUPSHOTGUN, WEAPON_BULLPUPSHOTGUN, WEAPON_AUTOSHOTGUN, WEAPON_AUTOSHOTGUN, WEAPON_PUMPSHOTGUN_MK2, WEAPON_PUMPSHOTGUN_MK2, WEAPON_COMBATSHOTGUN") : "WEAPON_BULLPUPSHOTGUN, WEAPON_BULLPUPSHOTGUN, WEAPON_BULLPUPSHOTGUN, WEAPON_BULLPUPSHOTGUN, WEAPON_AUTOSHOTGUN, WEAPON_AUTOSHOTGUN, WEAPON_PUMPSHOTGUN_MK2, WEAPON_PUMPSHOTGUN_MK2, WEAPON_COMBATSHOTGUN";
            iaaOutsideWeaponModels = NoError ? whitelistIni.GetValue<string>("IAA", "OutsideWeaponModels", "WEAPON_ADVANCEDRIFLE, WEAPON_ADVANCEDRIFLE, WEAPON_COMBATPDW, WEAPON_COMBATPDW, WEAPON_COMBATPDW, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_SMG, WEAPON_ASSAULTSMG, WEAPON_ASSAULTSMG") : "WEAPON_ADVANCEDRIFLE, WEAPON_ADVANCEDRIFLE, WEAPON_COMBATPDW, WEAPON_COMBATPDW, WEAPON_COMBATPDW, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_SMG, WEAPON_ASSAULTSMG, WEAPON_ASSAULTSMG";
            iaaHandgunModels = NoError ? whitelistIni.GetValue<string>("IAA", "HandgunModels", "WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL") : "WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_COMBATPISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_PISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL";

            //////////////////////
            /* Merryweather Init */
            //////////////////////
            merryweatherUnitSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("Merryweather", "EnableUnitSpawns", true) : true;
            notifyMerryweatherAuthorization = NoError ? whitelistIni.GetValue<bool>("Merryweather", "NotifyUnitAuthorization", true) : true;
            merryweatherAuthorizeNotification = NoError ? whitelistIni.GetValue<string>("Merryweather", "AuthorizeNotification", "~b~Attention All Units: ~w~Law Enforcement has asked for private contractor help. ~y~Merryweather Operatives have been sanctioned.") : "~b~Attention All Units: ~w~Law Enforcement has asked for private contractor help. ~y~Merryweather Operatives have been sanctioned.";
            merryweatherUseCopBlip = NoError ? whitelistIni.GetValue<bool>("Merryweather", "UseCopBlip", false) : false;
            merryweatherOperativeModels = NoError ? whitelistIni.GetValue<string>("Merryweather", "OperativeModels", "S_M_M_ChemSec_01, S_M_M_ChemSec_01, S_M_Y_BlackOps_01, S_M_Y_BlackOps_01, S_M_Y_BlackOps_01, S_M_Y_BlackOps_02, S_M_Y_BlackOps_02, S_M_Y_BlackOps_03, S_M_Y_BlackOps_03") : "S_M_M_ChemSec_01, S_M_M_ChemSec_01, S_M_Y_BlackOps_01, S_M_Y_BlackOps_01, S_M_Y_BlackOps_01, S_M_Y_BlackOps_02, S_M_Y_BlackOps_02, S_M_Y_BlackOps_03, S_M_Y_BlackOps_03";
            merryweatherLandVehicleModels = NoError ? whitelistIni.GetValue<string>("Merryweather", "LandVehicleModels", "dilettante2, dilettante2, dilettante2, dilettante2, MESA3, MESA3, MESA3, MESA3, MESA3, rumpo3, rumpo3, rumpo3, rumpo3, caracara2, caracara2, guardian, guardian") : "dilettante2, dilettante2, dilettante2, dilettante2, MESA3, MESA3, MESA3, MESA3, MESA3, rumpo3, rumpo3, rumpo3, rumpo3, caracara2, caracara2, guardian, guardian";
            merryweatherCoastVehicleModels = NoError ? whitelistIni.GetValue<string>("Merryweather", "CoastVehicleModels", "dinghy2, dinghy3, dinghy4") : "dinghy2, dinghy3, dinghy4";
            merryweatherShotgunModels = NoError ? whitelistIni.GetValue<string>("Merryweather", "ShotgunModels", "WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN, WEAPON_PUMPSHOTGUN_MK2, WEAPON_PUMPSHOTGUN_MK2, WEAPON_SAWNOFFSHOTGUN, WEAPON_SAWNOFFSHOTGUN, WEAPON_SAWNOFFSHOTGUN, WEAPON_SAWNOFFSHOTGUN, WEAPON_SAWNOFFSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN") : "WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN, WEAPON_PUMPSHOTGUN_MK2, WEAPON_PUMPSHOTGUN_MK2, WEAPON_SAWNOFFSHOTGUN, WEAPON_SAWNOFFSHOTGUN, WEAPON_SAWNOFFSHOTGUN, WEAPON_SAWNOFFSHOTGUN, WEAPON_SAWNOFFSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN";
            merryweatherOutsideWeaponModels = NoError ? whitelistIni.GetValue<string>("Merryweather", "OutsideWeaponModels", "WEAPON_ASSAULTSMG, WEAPON_ASSAULTRIFLE, WEAPON_ASSAULTRIFLE, WEAPON_ASSAULTRIFLE_MK2, WEAPON_SPECIALCARBINE, WEAPON_SPECIALCARBINE, WEAPON_CARBINERIFLE, WEAPON_MILITARYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE") : "WEAPON_ASSAULTSMG, WEAPON_ASSAULTRIFLE, WEAPON_ASSAULTRIFLE, WEAPON_ASSAULTRIFLE_MK2, WEAPON_SPECIALCARBINE, WEAPON_SPECIALCARBINE, WEAPON_CARBINERIFLE, WEAPON_MILITARYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE";
            merryweatherHandgunModels = NoError ? whitelistIni.GetValue<string>("Merryweather", "HandgunModels", "WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL") : "WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL";

            ///////////////////////////
            //* NOOSE Helicopter Init */
            //////////////////////////
            nooseHeliUnitSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("NOOSE Helicopters", "EnableUnitSpawns", true) : true;
            notifyNooseHeliAuthorization = NoError ? whitelistIni.GetValue<bool>("NOOSE Helicopters", "NotifyUnitAuthorization", true) : true;
            nooseHeliAuthorizeNotification = NoError ? whitelistIni.GetValue<string>("NOOSE Helicopters", "AuthorizeNotification", "~b~Attention All Units: ~y~On-scene units are requesting ~r~heavier ~w~air support. ~y~Noose helicopters have authorized.") : "~b~Attention All Units: ~y~On-scene units are requesting ~r~heavier ~w~air support. ~y~Noose helicopters have authorized.";
            nooseHeliOfficerModels = NoError ? whitelistIni.GetValue<string>("NOOSE Helicopters", "NooseOfficerModels", "S_M_Y_Swat_01") : "S_M_Y_Swat_01";
            // Helicopter groups have no cop-blip setting, and a single WeaponModels list arms
            // every crew member.
            nooseHeliVehicleModels = NoError ? whitelistIni.GetValue<string>("NOOSE Helicopters", "HeliModels", "annihilator, frogger2") : "annihilator, frogger2";
            nooseHeliWeaponModels = NoError ? whitelistIni.GetValue<string>("NOOSE Helicopters", "WeaponModels", "WEAPON_SPECIALCARBINE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE") : "WEAPON_SPECIALCARBINE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE";

            /////////////////////
            /* SANG Infantry Init */
            /////////////////////
            regularSangInfantryUnitSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("SANG Regular Infantry", "EnableUnitSpawns", true) : true;
            notifyRegularSangInfantryAuthorization = NoError ? whitelistIni.GetValue<bool>("SANG Regular Infantry", "NotifyUnitAuthorization", true) : true;
            regularSangAuthorizeNotification = NoError ? whitelistIni.GetValue<string>("SANG Regular Infantry", "AuthorizeNotification", "~b~Attention All Units: ~y~The San Andreas National Guard has been called!") : "~b~Attention All Units: ~y~The San Andreas National Guard has been called!";
            regularSangUseCopBlip = NoError ? whitelistIni.GetValue<bool>("SANG Regular Infantry", "UseCopBlip", false) : false;
            regularSangInfantryPedModels = NoError ? whitelistIni.GetValue<string>("SANG Regular Infantry", "SoldierModels", "S_M_Y_Marine_03") : "S_M_Y_Marine_03";
            regularSangInfantryLandVehicleModels = NoError ? whitelistIni.GetValue<string>("SANG Regular Infantry", "LandVehicleModels", "BARRACKS, BARRACKS3, CRUSADER, CRUSADER") : "BARRACKS, BARRACKS3, CRUSADER, CRUSADER";
            // This value is read from a section written "Sang Regular Infantry", while the rest of
            // the group uses "SANG Regular Infantry".
            regularSangInfantryLightArmoredVehicleModels = NoError ? whitelistIni.GetValue<string>("Sang Regular Infantry", "LightArmoredVehicleModels", "barrage, insurgent, insurgent3, menacer, dune3, dune3") : "barrage, insurgent, insurgent3, menacer, dune3, dune3";
            regularSangInfantryCoastVehicleModels = NoError ? whitelistIni.GetValue<string>("SANG Regular Infantry", "CoastVehicleModels", "dinghy5, dinghy5, patrolboat") : "dinghy5, dinghy5, patrolboat";
            regularSangInfantryShotgunModels = NoError ? whitelistIni.GetValue<string>("SANG Regular Infantry", "ShotgunModels", "WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_PUMPSHOTGUN, WEAPON_PUMPSHOTGUN_MK2, WEAPON_PUMPSHOTGUN_MK2, WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN") : "WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_PUMPSHOTGUN, WEAPON_PUMPSHOTGUN_MK2, WEAPON_PUMPSHOTGUN_MK2, WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN";
            regularSangInfantryOutsideWeaponModels = NoError ? whitelistIni.GetValue<string>("SANG Regular Infantry", "OutsideWeaponModels", "WEAPON_MG, WEAPON_MG, WEAPON_BULLPUPRIFLE, WEAPON_SPECIALCARBINE, WEAPON_SPECIALCARBINE, WEAPON_MILITARYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE_MK2, WEAPON_CARBINERIFLE_MK2") : "WEAPON_MG, WEAPON_MG, WEAPON_BULLPUPRIFLE, WEAPON_SPECIALCARBINE, WEAPON_SPECIALCARBINE, WEAPON_MILITARYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE_MK2, WEAPON_CARBINERIFLE_MK2";
            regularSangInfantryAntiArmorWeaponModels = NoError ? whitelistIni.GetValue<string>("SANG Regular Infantry", "AntiArmorWeaponModels", "WEAPON_GRENADELAUNCHER, WEAPON_GRENADELAUNCHER, WEAPON_HOMINGLAUNCHER") : "WEAPON_GRENADELAUNCHER, WEAPON_GRENADELAUNCHER, WEAPON_HOMINGLAUNCHER";
            regularSangInfantryHandgunModels = NoError ? whitelistIni.GetValue<string>("SANG Regular Infantry", "HandgunModels", "WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL") : "WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL";


            /////////////////
            /* SANG Heli Init */
            /////////////////
            sangHeliSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("SANG Helicopters", "EnableUnitSpawns", true) : true;
            notifySangHeliAuthorization = NoError ? whitelistIni.GetValue<bool>("SANG Helicopters", "NotifyUnitAuthorization", true) : true;
            sangHeliAuthorizeNotification = NoError ? whitelistIni.GetValue<string>("SANG Helicopters", "AuthorizeNotification", "~b~Attention All Units: ~y~National Guard infantry are requesting ~r~more ~w~air support. ~y~Army Helicopters have authorized.") : "~b~Attention All Units: ~y~National Guard infantry are requesting ~r~more ~w~air support. ~y~Army Helicopters have authorized.";
            sangHeliSoldierModels = NoError ? whitelistIni.GetValue<string>("SANG Helicopters", "SoldierModels", "S_M_Y_Marine_03") : "S_M_Y_Marine_03";
            sangHeliRegularVehicleModels = NoError ? whitelistIni.GetValue<string>("SANG Helicopters", "RegularHeliModels", "valkyrie, annihilator2, Cargobob, Cargobob") : "valkyrie, annihilator2, Cargobob, Cargobob";
            sangHeliAttackVehicleModels = NoError ? whitelistIni.GetValue<string>("SANG Helicopters", "AttackHeliModels", "savage, savage, hunter, hunter, hunter, valkyrie2, valkyrie2") : "savage, savage, hunter, hunter, hunter, valkyrie2, valkyrie2";
            sangHeliWeaponModels = NoError ? whitelistIni.GetValue<string>("SANG Helicopters", "WeaponModels", "WEAPON_MG, WEAPON_MG, WEAPON_BULLPUPRIFLE, WEAPON_SPECIALCARBINE, WEAPON_SPECIALCARBINE, WEAPON_MILITARYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE_MK2, WEAPON_CARBINERIFLE_MK2") : "WEAPON_MG, WEAPON_MG, WEAPON_BULLPUPRIFLE, WEAPON_SPECIALCARBINE, WEAPON_SPECIALCARBINE, WEAPON_MILITARYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE_MK2, WEAPON_CARBINERIFLE_MK2";

            ////////////////////
            /* SANG Juggernaut Init */
            ////////////////////
            sangJuggernautSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("SANG Juggernauts", "EnableUnitSpawns", true) : true;
            notifySangJuggernautAuthorization = NoError ? whitelistIni.GetValue<bool>("SANG Juggernauts", "NotifyUnitAuthorization", true) : true;
            sangJuggernautAuthorizeNotification = NoError ? whitelistIni.GetValue<string>("SANG Juggernauts", "AuthorizeNotification", "~b~Attention All Units: ~w~Law enforcement have requested heavy support. ~y~Heavy responders have been authorized.") : "~b~Attention All Units: ~w~Law enforcement have requested heavy support. ~y~Heavy responders have been authorized.";
            sangJuggernautUseCopBlip = NoError ? whitelistIni.GetValue<bool>("SANG Juggernauts", "UseCopBlip", false) : false;
            sangJuggernautLandVehicleModels = NoError ? whitelistIni.GetValue<string>("SANG Juggernauts", "LandVehicleModels", "patriot3, patriot3, patriot3, patriot3, insurgent2, insurgent2, scarab, scarab2") : "patriot3, patriot3, patriot3, patriot3, insurgent2, insurgent2, scarab, scarab2";
            sangJuggernautCoastVehicleModels = NoError ? whitelistIni.GetValue<string>("SANG Juggernauts", "CoastVehicleModels", "dinghy2, dinghy3, dinghy4") : "dinghy2, dinghy3, dinghy4";
            sangJuggernautShotgunModels = NoError ? whitelistIni.GetValue<string>("SANG Juggernauts", "ShotgunModels", "WEAPON_HEAVYSHOTGUN, WEAPON_ASSAULTSHOTGUN") : "WEAPON_HEAVYSHOTGUN, WEAPON_ASSAULTSHOTGUN";
            sangJuggernautOutsideWeaponModels = NoError ? whitelistIni.GetValue<string>("SANG Juggernauts", "OutsideWeaponModels", "WEAPON_MINIGUN, WEAPON_COMBATMG, WEAPON_COMBATMG, WEAPON_COMBATMG_MK2, WEAPON_SPECIALCARBINE_MK2, WEAPON_BULLPUPRIFLE_MK2, WEAPON_CARBINERIFLE_MK2, WEAPON_SMG_MK2") : "WEAPON_MINIGUN, WEAPON_COMBATMG, WEAPON_COMBATMG, WEAPON_COMBATMG_MK2, WEAPON_SPECIALCARBINE_MK2, WEAPON_BULLPUPRIFLE_MK2, WEAPON_CARBINERIFLE_MK2, WEAPON_SMG_MK2";
            sangJuggernautHandgunModels = NoError ? whitelistIni.GetValue<string>("SANG Juggernauts", "HandgunModels", "WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL") : "WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL";

            //////////////////
            /* SANG Armored Init */
            /////////////////
            sangArmoredVehicleSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("SANG Armored Vehicles", "EnableUnitSpawns", true) : true;
            notifySangArmoredVehicleAuthorization = NoError ? whitelistIni.GetValue<bool>("SANG Armored Vehicles", "NotifyUnitAuthorization", true) : true;
            sangArmoredVehicleAuthorizeNotification = NoError ? whitelistIni.GetValue<string>("SANG Armored Vehicles", "AuthorizeNotification", "~b~Attention All Units: ~w~Law enforcement on the scene are requesting heavy armor. ~y~Armored vehicles have been authorized.") : "~b~Attention All Units: ~w~Law enforcement on the scene are requesting heavy armor. ~y~Armored vehicles have been authorized.";
            sangArmoredVehiclePedModels = NoError ? whitelistIni.GetValue<string>("SANG Armored Vehicles", "SoldierModels", "S_M_Y_Marine_03") : "S_M_Y_Marine_03";
            sangArmoredVehicleLandModels = NoError ? whitelistIni.GetValue<string>("SANG Armored Vehicles", "LandVehicleModels", "RHINO, RHINO, RHINO, khanjali, khanjali, apc, apc, apc, apc") : "RHINO, RHINO, RHINO, khanjali, khanjali, apc, apc, apc, apc";
            // The armored group's coast list mixes apc with submersible models.
            sangArmoredVehicleCoastModels = NoError ? whitelistIni.GetValue<string>("SANG Armored Vehicles", "CoastVehicleModels", "apc, apc, submersible, submersible2") : "apc, apc, submersible, submersible2";
            sangArmoredVehicleShotgunModels = NoError ? whitelistIni.GetValue<string>("SANG Armored Vehicles", "ShotgunModels", "WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_PUMPSHOTGUN, WEAPON_PUMPSHOTGUN_MK2, WEAPON_PUMPSHOTGUN_MK2, WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN") : "WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_HEAVYSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_ASSAULTSHOTGUN, WEAPON_PUMPSHOTGUN, WEAPON_PUMPSHOTGUN_MK2, WEAPON_PUMPSHOTGUN_MK2, WEAPON_COMBATSHOTGUN, WEAPON_COMBATSHOTGUN";
            sangArmoredVehicleOutsideWeaponModels = NoError ? whitelistIni.GetValue<string>("SANG Armored Vehicles", "OutsideWeaponModels", "WEAPON_MG, WEAPON_MG, WEAPON_BULLPUPRIFLE, WEAPON_SPECIALCARBINE, WEAPON_SPECIALCARBINE, WEAPON_MILITARYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE_MK2, WEAPON_CARBINERIFLE_MK2") : "WEAPON_MG, WEAPON_MG, WEAPON_BULLPUPRIFLE, WEAPON_SPECIALCARBINE, WEAPON_SPECIALCARBINE, WEAPON_MILITARYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE_MK2, WEAPON_CARBINERIFLE_MK2";
            sangArmoredVehicleHandgunModels = NoError ? whitelistIni.GetValue<string>("SANG Armored Vehicles", "HandgunModels", "WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL") : "WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_CERAMICPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_APPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL, WEAPON_HEAVYPISTOL";

            /////////////////
            /* SANG Aircraft Init */
            ////////////////
            sangAircraftSpawnsEnabled = NoError ? whitelistIni.GetValue<bool>("SANG Aircraft", "EnableUnitSpawns", true) : true;
            notifySangAircraftAuthorization = NoError ? whitelistIni.GetValue<bool>("SANG Aircraft", "NotifyUnitAuthorization", true) : true;
            sangAircraftAuthorizeNotification = NoError ? whitelistIni.GetValue<string>("SANG Aircraft", "AuthorizeNotification", "~b~Attention All Units: ~y~The San Andreas National Airforce Guard has been called!") : "~b~Attention All Units: ~y~The San Andreas National Airforce Guard has been called!";
            sangAircraftPilotModels = NoError ? whitelistIni.GetValue<string>("SANG Aircraft", "PilotModels", "S_M_Y_Pilot_01, S_M_M_Pilot_02") : "S_M_Y_Pilot_01, S_M_M_Pilot_02";
            // The aircraft group pairs pilot models with fixed-wing models and a weapon list.
            sangAircraftVehicleModels = NoError ? whitelistIni.GetValue<string>("SANG Aircraft", "AircraftModels", "Lazer, Lazer, Lazer, strikeforce, strikeforce, hydra") : "Lazer, Lazer, Lazer, strikeforce, strikeforce, hydra";
            sangAircraftWeaponModels = NoError ? whitelistIni.GetValue<string>("SANG Aircraft", "WeaponModels", "WEAPON_MG, WEAPON_MG, WEAPON_BULLPUPRIFLE, WEAPON_SPECIALCARBINE, WEAPON_SPECIALCARBINE, WEAPON_MILITARYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE_MK2, WEAPON_CARBINERIFLE_MK2") : "WEAPON_MG, WEAPON_MG, WEAPON_BULLPUPRIFLE, WEAPON_SPECIALCARBINE, WEAPON_SPECIALCARBINE, WEAPON_MILITARYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_HEAVYRIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE, WEAPON_CARBINERIFLE_MK2, WEAPON_CARBINERIFLE_MK2";

            // The MISC section holds the jurisdiction-change notification switch (default true)
            // and the debug switches.
            notifyWhenJurisdictionChanges = NoError ? whitelistIni.GetValue<bool>("MISC", "NotifyWhenJurisdictionChanges", true) : true;
            isDebuggingMode = NoError ? whitelistIni.GetValue<bool>("MISC", "DebugModeOn", false) : false;
            debugKey = NoError ? whitelistIni.GetValue<Keys>("MISC", "DebugNotificationKey", Keys.Y) : Keys.Y;

            // Setting this last means another class that reads it as true sees every field above
            // already assigned.
            loadedIniItems = true;
        }
        /// <summary>
        /// Runs every tick, but its only effect is a one-time switch of loadedClass once the game
        /// is no longer on a loading screen.
        /// </summary>
        public void OnTick(object sender, EventArgs e) {
            if (!Game.IsLoading) {
                // Once loadedClass is true, later ticks do nothing.
                if (!loadedClass) {
                    loadedClass = true;
                }
            }
        }


        //////////////////////////////////////
        //Hot Key Defines and Misc Functions//
        //////////////////////////////////////

        public void OnKeyUp(object sender, KeyEventArgs e) {

        }
        public void OnKeyDown(object sender, KeyEventArgs e) {

        }


        /////////////////////////////
        /* Script Utility Function */
        /////////////////////////////

        /* This hash action method was optimized to minimize gameticks as much as possible.
         * First, if a model is in the CD Image, it will be very quick. Otherwise, there will
         * be a request timout for 1500 ms. Because this is a timeout, there will not be any
         * extra burden on the frame count.
         */

        public static Model RequestModel(string _hash) {
            int GameTimer = Game.GameTime;
            // Building the Model from a name string stores that name's hash. Nothing loads until
            // Request is called.
            Model model = new Model(_hash);
            // Request(1500) waits up to 1500 ms for the model to load and returns false if it is
            // still not loaded by then.
            if (!model.Request(1500)) {
                // The two branches differ only in the debug message. One covers a model the game
                // files know that still failed to load; the other covers a name the game files do
                // not contain.
                if (model.IsInCdImage && model.IsValid) {
                    if (isDebuggingMode) {
                        Log("[ERROR] Model shows as valid and is in CD image but failed to request within 1500 ms. Model Name: " + model);
                    }
                    // Both failure paths return a Model built from a null name rather than
                    // throwing, so a caller must check the result before spawning with it.
                    return new Model((string)null);
                }
                else {
                    //If the model doesnt even exist in the CD image, this unit should not be here.
                    if (isDebuggingMode) {
                        Log("[ERROR] Model does not even exist in the game files. Model Name: " + model);
                    }
                    return new Model((string)null);
                }
            }
            GameTimer = Game.GameTime - GameTimer;
            return model;
        }

        /// <summary>
        /// Unlike Random.Next, the upper bound is included: (1, 100) can return 100. If min exceeds
        /// max, Random.Next throws. The shared random field is assigned when UtilClass starts.
        /// </summary>
        public static int GenerateInclusiveRandom(int min, int max) {
            // Random.Next excludes its upper bound, hence the + 1. With max equal to int.MaxValue,
            // max + 1 wraps to int.MinValue in the default unchecked context, so min then exceeds
            // the bound and Random.Next throws.
            int RandomInt = random.Next(min, max + 1);
            return RandomInt;
        }

        /// <summary>
        /// Turns an ini list such as "A_C_shepherd, A_C_Retriever" into ["A_C_shepherd",
        /// "A_C_Retriever"]. It splits on commas and then strips all whitespace from each piece.
        /// Order and duplicates are kept. An empty input yields one empty string, a trailing comma
        /// yields an empty last entry, and a null input throws.
        /// </summary>
        public static string[] FormatIniInput(string input) {
            string[] output = input.Split(',');
            for (int i = 0; i < output.Length; i++) {
                // Splitting with a null separator array splits on whitespace characters.
                // RemoveEmptyEntries drops the gaps, and the join puts the remaining fragments
                // back together with nothing between them, so "WEAPON _SMG" would become
                // "WEAPON_SMG".
                output[i] = string.Join("", output[i].Split(default(string[]), StringSplitOptions.RemoveEmptyEntries));
            }
            return output;
        }
        /// <summary>
        /// Averages the middle one or two items of the range from startIndex up to, but not
        /// including, endIndex. Values are read as they stand, so the range must already be sorted
        /// for the result to be a median.
        /// </summary>
        public static float CalculateMedian(List<float> list, int startIndex, int endIndex) {
            int count = endIndex - startIndex;
            // For start 0 and end 4, count is 4, so midOne is 1 and midTwo is 2, and the result is
            // the mean of list[1] and list[2]. For end 5, both indices are 2 and list[2] is
            // returned. For an empty range, (-1) / 2 truncates to 0, so list[startIndex] is
            // returned.
            int midOne = (((count - 1) / 2)) + startIndex;
            int midTwo = ((count / 2)) + startIndex; // count/2+startIndex

            return ((list[midOne] + list[midTwo]) / 2);
        }

        /* Logging functions are virtually free in terms of framerate */

        public static StreamWriter debugLog;
        /// <summary>
        /// With an interval of 1, the first call only raises linecount to 1. Every later call finds
        /// linecount at 1, flushes, resets it to 0, then raises it to 1 again, so every call after
        /// the first flushes explicitly.
        /// </summary>
        private const int flushInterval = 1;
        private static int linecount = 0;
        private static object _lastmsg;
        /// <summary>
        /// debugLog is opened when UtilClass starts, before the first call, and writes each line
        /// through. The millisecond value is inserted before the last three characters of the
        /// timestamp text.
        /// </summary>
        public static void Log(string text) {
            // The timestamp text depends on the current culture. For a 12-hour text ending
            // "3:04:05 PM", the insertion gives "3:04:05.123 PM". Milliseconds are not
            // zero-padded, so 7 ms appears as ".7".
            string currenttime = DateTime.Now.ToString();
            int length = currenttime.Length;
            string milliseconds = DateTime.Now.Millisecond.ToString();
            debugLog.WriteLine("[" + currenttime.Insert(length - 3, "." + milliseconds) + "] " + text);
            if (linecount >= flushInterval) {
                debugLog.Flush();
                linecount = 0;
            }
            linecount++;
        }

        /* SHVDN provides a NativeCaller class that may throw exceptions. 
         * I have wrapped the method to display the result to the log file if debugging is enabled.
         */
        public static void CallNative(Hash Native, params InputArgument[] values) {
            // The argument text is built only in debug mode, so normal play pays for the native
            // call alone.
            if (isDebuggingMode) {
                string arguments = "";
                foreach (InputArgument i in values) {
                    // A separator goes in front of each argument that does not compare equal to
                    // the first one. For typical arguments this gives "a, b, c".
                    if (i != values[0]) {
                        arguments += ", ";
                    }
                    // A null argument is written as "NULL", and continue skips the string
                    // concatenation for it.
                    if (i == null) {
                        arguments += "NULL";
                        continue;
                    }
                    arguments += i;
                }
                Log("NativeCaller: " + Native + "(" + arguments + ")");
            }
            // The native runs whether or not logging happened, and it runs after the log line, so
            // a call that throws still leaves its arguments in the log.
            Function.Call(Native, values);
        }
        /// <summary>
        /// Same logging as the void overload, but it returns the native's result converted to T, as
        /// used for the bool, float and uint queries elsewhere in this class.
        /// </summary>
        public static T CallNative<T>(Hash Native, params InputArgument[] values) {
            if (isDebuggingMode) {
                string arguments = "";
                foreach (InputArgument i in values) {
                    if (i != values[0]) {
                        arguments += ", ";
                    }
                    if (i == null) {
                        arguments += "NULL";
                        continue;
                    }
                    arguments += i;
                }
                Log("NativeCaller: " + Native + "(" + arguments + ")");
            }
            return Function.Call<T>(Native, values);
        }
        /*  This method will attempt to find a good spawnpoint with an emphasis on minimizing unecessary script
         *  gametick overhead.
         *  
         *  nodeType:
         *      0 == Vehicle Node
         *      1 == Sidewalk Node
         *      3 == Water Node
         */
        public static (Vector3 spawnPosition, float heading) FindSpawnLocation(Vector3 centerPos, Model model, float minimumDistance, float maxDistance, NodeType nodeType = NodeType.Ground) {
            // The output arguments are created once and refilled by every native call in the
            // loops, so each GetResult reads the most recent call. The search accepts a candidate
            // only when it lies at least the minimum distance from MiscClass.lastknownLocation, is
            // hidden from the player when within 500 units, is not obscured by a mission entity,
            // and has an adjusted travel distance within the despawn limit.
            OutputArgument nodePosition = new OutputArgument();
            OutputArgument nodeHeading = new OutputArgument();
            OutputArgument roadFlags = new OutputArgument();
            OutputArgument streetHash = new OutputArgument();

            uint modelHash = (uint)CallNative<uint>(Hash.GET_HASH_KEY, (InputArgument)(model.ToString()));

            Vector3 objectDimensions = model.GetDimensions() + new Vector3(1f, 1f, 1f);

            float modelDistance = 0f;

            // This factor shrinks both distances as the player speeds up: 125 / (0 + 125) = 1 when
            // standing still, and 125 / (125 + 125) = 0.5 at speed 125. So min 100 and max 200
            // become 50 and 100 at that speed.
            float belowSpeedDeflator = (float)(125d / (MiscClass.playerCurrentSpeed + 125f));

            // modelDistance is 0, so each bound is simply the input distance times the speed
            // factor.
            float calculateMinDistance = (minimumDistance + modelDistance) * belowSpeedDeflator;
            float calculateMaxDistance = (maxDistance + modelDistance) * belowSpeedDeflator;

            // While the stars are greyed out, both bounds drop by about 15 percent, for example
            // 100 and 200 become about 84.6 and 169.2.
            if (MiscClass.STARS_GREYED_OUT) {
                calculateMinDistance *= searchingDistanceDeflator;
                calculateMaxDistance *= searchingDistanceDeflator;
            }
            // On slow roads both bounds grow by about 8 percent. This multiplies after the
            // greyed-stars factor, so the two can combine.
            if (MiscClass.isSlowRoad) {
                calculateMinDistance *= slowRoadDistanceDeflator;
                calculateMaxDistance *= slowRoadDistanceDeflator;
            }

            /*
             * This line of code changes the center position of the origin based on the player's opening jurisdiction
             * country size, while still allowing the chase unit to be conservative in position changes.
             */
            bool jurisdictionOverride = false;
            // Only for the "SAHP Jurisdiction" name, and only when the player is not on foot. The
            // search centre moves ahead of the player by a quarter of the minimum. With min 100
            // and max 200, the centre moves 25 units forward, min becomes 80, and max then loses a
            // fifth of that new min, becoming 184.
            if (JurisdictionClass.jurisdictionName == "SAHP Jurisdiction" && !Game.Player.Character.IsOnFoot) {
                centerPos += (Game.Player.Character.ForwardVector * (calculateMinDistance / 4f));
                calculateMinDistance -= (calculateMinDistance / 5f);
                calculateMaxDistance -= (calculateMinDistance / 5f);
                jurisdictionOverride = true;
            }

            // At most eight attempts, each starting from a fresh random distance. The blending
            // rule below also depends on the attempt index: it can only switch on from the fourth
            // attempt (i > 2).
            for (int i = 0; i < 8; i++) {
                // Casting to int truncates both bounds, for example 84.6 becomes 84, so the draw
                // is a whole number in the inclusive range.
                int random_distance = GenerateInclusiveRandom((int)calculateMinDistance, (int)calculateMaxDistance);
                // Vehicle and water searches probe road nodes directly, while the sidewalk branch
                // below probes for ped positions around a road node.
                if (nodeType != NodeType.Sidewalk) {
                    // Each attempt walks outward from the random distance in 15.5-unit steps until
                    // it passes the maximum. Starting at 150 with max 184, it probes 150, 165.5
                    // and 181.
                    for (float z = random_distance; z <= calculateMaxDistance; z += 15.5f) {
                        // Around picks a point at distance z from the centre in a random
                        // direction, so each probe samples a different side of the centre.
                        Vector3 scannerVector = centerPos.Around(z);

                        Vector3 nodePositionResult;
                        float zCoordinate;
                        // Water nodes come from the plain nth-closest query with n = 1, which
                        // returns no heading. (int)nodeType is passed as the native's node-type
                        // argument.
                        if (nodeType == NodeType.Water) {
                            CallNative(Hash.GET_NTH_CLOSEST_VEHICLE_NODE,
                                //InputArgument
                                scannerVector.X,
                                scannerVector.Y,
                                scannerVector.Z,
                                1,
                                nodePosition,
                                (int)nodeType,
                                3f,
                                0);
                            nodePositionResult = nodePosition.GetResult<Vector3>();
                            // The heading is computed from the vector pointing from the node to
                            // the player, so a boat spawned there faces the player.
                            zCoordinate = CallNative<float>(Hash.GET_HEADING_FROM_VECTOR_2D, (Game.Player.Character.Position.X - nodePositionResult.X), Game.Player.Character.Position.Y - nodePositionResult.Y);
                        }
                        else {
                            // Ground nodes use the query that also returns the road's heading, so
                            // a vehicle spawned there lines up with the road.
                            CallNative(Hash.GET_NTH_CLOSEST_VEHICLE_NODE_WITH_HEADING,
                                //InputArgument
                                scannerVector.X,
                                scannerVector.Y,
                                scannerVector.Z,
                                nodePosition,
                                nodeHeading,
                                (int)nodeType,
                                3f,
                                0);
                            nodePositionResult = nodePosition.GetResult<Vector3>();
                            zCoordinate = nodeHeading.GetResult<float>();
                        }
                        // Distance is measured to MiscClass.lastknownLocation, not to centerPos. A
                        // shifted SAHP centre therefore moves where probes land, but not what the
                        // minimum distance is measured from.
                        float distance = nodePositionResult.DistanceTo(MiscClass.lastknownLocation);

                        // Route length and straight-line distance are blended 3 to 1. A route of
                        // 400 and a straight line of 200 give (1200 + 200) / 4 = 350.
                        float travelDistance = (World.CalculateTravelDistance(nodePositionResult, MiscClass.lastknownLocation) * 3f + (distance * (float)1f)) / (float)4f;
                        // The blend is pulled toward the straight line under the "SANG
                        // Jurisdiction" name, or from the fourth attempt on when the blended route
                        // exceeds 2.27 times the straight distance. With distance 200 and travel
                        // 500, the ratio is 2.5, giving (700 + 625) / 4.75, which is about 279.
                        if (JurisdictionClass.jurisdictionName == "SANG Jurisdiction" || (((travelDistance / distance) > 2.27f) && i > 2)) {
                            if (travelDistance > distance) {
                                travelDistance = ((distance * 3.5f) + (travelDistance * 1.25f)) / 4.75f;
                            }
                            else {
                                travelDistance = ((distance * 1.25f) + (travelDistance * 3.5f)) / 4.75f;
                            }
                        }
                        bool raycastFlagCheck = true;

                        if (Game.Player.Character.Position.DistanceTo(nodePositionResult) <= 500f) {
                            // Within 500 units of the player, a candidate passes only if the ray
                            // to it hits map geometry, objects or vegetation, meaning something
                            // blocks the view. Farther candidates skip this test and pass.
                            raycastFlagCheck = World.Raycast(Game.Player.Character.Position, nodePositionResult, IntersectOptions.Map | IntersectOptions.Objects | IntersectOptions.Vegetation).DitHitAnything;
                        }

                        // The mission-entity check covers a 5 by 5 by 5 area at the node. It runs
                        // only when the distance and raycast tests have already passed, because &&
                        // stops at the first false.
                        if (distance >= calculateMinDistance && raycastFlagCheck && !(CallNative<bool>(Hash.IS_POINT_OBSCURED_BY_A_MISSION_ENTITY,
                                //InputArguments
                                nodePositionResult.X,
                                nodePositionResult.Y,
                                nodePositionResult.Z,
                                5f,
                                5f,
                                5f,
                                0))) {
                            // With a despawn distance of 600, a qualifying node is returned only
                            // if its adjusted travel distance is at most 525.
                            if (travelDistance <= MiscClass.despawnDistance - 75f) {
                                float finalDegree = (z - random_distance);
                                return (nodePositionResult, zCoordinate);
                            }
                            else {
                                // A node that passes the other checks but is too far by route ends
                                // this attempt's outward walk. Larger z values would land still
                                // farther out, so the loop moves on to a new random distance
                                // instead.
                                break;
                            }
                        }
                    }
                }
                else {
                    // The sidewalk branch finds a road node first, then searches for a safe ped
                    // position near it. It has its own result holder for that second query.
                    OutputArgument scannerResult = new OutputArgument();

                    // Sidewalk probes step 25 units rather than 15.5, because each step below
                    // makes 16 extra native queries.
                    for (float z = random_distance; z <= calculateMaxDistance; z += 25f) {
                        Vector3 scannerVector = centerPos.Around(z);

                        // This query passes 1 as the node type instead of nodeType. The road
                        // node's heading is what gets returned with any accepted ped position.
                        CallNative(Hash.GET_NTH_CLOSEST_VEHICLE_NODE_WITH_HEADING, scannerVector.X, scannerVector.Y, scannerVector.Z, nodePosition, nodeHeading, 1, 3f, 0);
                        Vector3 nodePositionResult = nodePosition.GetResult<Vector3>();
                        float nodeHeadingResult = nodeHeading.GetResult<float>();
                        // Two probes per compass entry, at 15 and 30 units. v / 2 is integer
                        // division, so v = 0 and v = 1 share direction 0.
                        for (int v = 0; v < world_compass.Length * 2; v++) {
                            int degree = (int)Math.Floor((float)(v / 2));
                            // Odd v values probe at 30 units and even ones at 15.
                            int distanceMultipler = 15 * (1 + (v % 2));
                            // For v = 5, degree is 2, which is the +X entry, and the multiplier is
                            // 30, so the probe lands 30 units east of the road node.
                            Vector3 vectorCompass = nodePositionResult + world_compass[degree] * distanceMultipler;
                            // The safe-coordinate query writes Vector3.Zero when it finds nothing,
                            // which the next check uses to skip that probe.
                            CallNative(Hash.GET_SAFE_COORD_FOR_PED, vectorCompass.X, vectorCompass.Y, vectorCompass.Z, false, scannerResult, 1);
                            Vector3 scannerResultCalc = scannerResult.GetResult<Vector3>();
                            if (scannerResultCalc != Vector3.Zero) {
                                float distance = scannerResultCalc.DistanceTo(MiscClass.lastknownLocation);
                                // Unlike the road branch, the raw route length is used here, with
                                // no 3 to 1 blend, before the same conditional pull toward the
                                // straight line.
                                float travelDistance = World.CalculateTravelDistance(scannerResultCalc, MiscClass.lastknownLocation);

                                if (JurisdictionClass.jurisdictionName == "SANG Jurisdiction" || (((travelDistance / distance) > 2.27f) && i > 2)) {
                                    if (travelDistance > distance) {
                                        travelDistance = ((distance * 3.5f) + (travelDistance * 1.25f)) / 4.75f;
                                    }
                                    else {
                                        travelDistance = ((distance * 1.25f) + (travelDistance * 3.5f)) / 4.75f;
                                    }
                                }
                                bool raycastFlagCheck = true;

                                if (Game.Player.Character.Position.DistanceTo(scannerResultCalc) <= 500f) {
                                    raycastFlagCheck = World.Raycast(Game.Player.Character.Position, scannerResultCalc, IntersectOptions.Map | IntersectOptions.Objects | IntersectOptions.Vegetation).DitHitAnything;
                                }

                                if (distance >= calculateMinDistance && raycastFlagCheck && !(CallNative<bool>(Hash.IS_POINT_OBSCURED_BY_A_MISSION_ENTITY,
                                        scannerResultCalc.X,
                                        scannerResultCalc.Y,
                                        scannerResultCalc.Z,
                                        5f,
                                        5f,
                                        5f,
                                        0))) {
                                    // The accepted position is the safe ped point, paired with the
                                    // heading of the road node it was found near.
                                    if (travelDistance <= MiscClass.despawnDistance - 75f) {
                                        return (scannerResultCalc, nodeHeadingResult);
                                    }
                                    else {
                                        // This break leaves only the compass loop. The outward z
                                        // walk continues with the next step, which differs from
                                        // the road branch, where the break ends the whole attempt.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // After eight failed attempts the result is the zero vector with heading 0, so callers
            // must treat Vector3.Zero as "no spawn found".
            return (Vector3.Zero, 0f);

        }
        /// <summary>
        /// Queries the five nearest nodes to centerPos (n = 1 to 5), reads each node's density and
        /// flags, shows a notification for each node's flags, and returns the mean density.
        /// Densities 2, 4, 6, 8 and 10 give 30 / 5 = 6.
        /// </summary>
        private static float CalculateAreaDensity(Vector3 centerPos, NodeType nodeType) {
            OutputArgument nodePosition = new OutputArgument();
            OutputArgument roadDensity = new OutputArgument();
            OutputArgument roadFlags = new OutputArgument();
            float averageRoadDensity = 0f;
            for (int z = 1; z <= 5; z++) {
                // The same output holders are refilled on each pass, so each property query reads
                // the node just found.
                CallNative(Hash.GET_NTH_CLOSEST_VEHICLE_NODE, centerPos.X, centerPos.Y, centerPos.Z, z, nodePosition, (int)nodeType, 3f, 0);
                Vector3 nodePositionResult = nodePosition.GetResult<Vector3>();
                CallNative(Hash._GET_VEHICLE_NODE_PROPERTIES, nodePositionResult.X, nodePositionResult.Y, nodePositionResult.Z, roadDensity, roadFlags);
                int roadDensityResult = roadDensity.GetResult<int>();
                int roadFlagsResult = roadFlags.GetResult<int>();
                UI.Notify("~r~Road Flag == " + roadFlagsResult);
                averageRoadDensity += roadDensityResult;
            }
            UI.Notify("~b~Average Road Density == " + (averageRoadDensity / 5f));
            return (averageRoadDensity / 5f);
        }
        /// <summary>
        /// Used to coalesce all officer combat behaviors into a single method if possible.
        /// </summary>
        /// <param name="type1">
        /// This field data specifices the type of unit to decipher between combat capabilities. The 2nd paramater is used to supplement different weaponry if needed.
        /// </param>
        public static void SetPedCombatBehaviors(Ped ped, CombatInfoType type1, LoadoutType type2, bool disableFleeFromCombat = true, bool alwaysFight = true) {
            // Common attributes are applied first and the per-type switch last. Because each call
            // overwrites the same attribute or float id, values set later win; the Sniper, Cop,
            // Juggernaut and loadout steps below depend on this to override entries from the
            // shared lists.
            CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 46, true);
            CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 17, false);
            CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 36, false);

            // Both optional attributes are only ever switched on here, never off. Passing false
            // leaves whatever the ped already had.
            if (disableFleeFromCombat) {
                CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 58, true);
            }
            if (alwaysFight) {
                CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 5, true);
            }

            CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 55, false);

            CallNative((Hash)0x0DC7CABAB1E9B67EUL, ped, true, 1);

            // Only the driver of an existing vehicle is given a chase of the player, and
            // AlwaysKeepTask stops that task from being replaced by the ped's own reactions.
            if (ped.CurrentVehicle != null && ped.CurrentVehicle.Exists()) {
                if (ped.SeatIndex == VehicleSeat.Driver) {
                    ped.Task.VehicleChase(Game.Player.Character);
                    ped.AlwaysKeepTask = true;
                }
            }
            // An enemy-sprite blip is swapped to the police officer sprite. Other sprites, and
            // peds with no blip, are left as they are.
            if (ped.CurrentBlip != null && ped.CurrentBlip.Exists() && ped.CurrentBlip.Sprite == BlipSprite.Enemy) {
                ped.CurrentBlip.Sprite = BlipSprite.PoliceOfficer;
            }


            CallNative(Hash.SET_PED_ALERTNESS, ped, 2);

            CallNative(Hash.SET_PED_HIGHLY_PERCEPTIVE, ped, true);

            string movementClipSet = "move_m@brave";
            string stealthClipSet = "move_strafe@cop";
            // Each clip set is requested only when it is not already loaded. The clip sets are
            // then applied right after, in the same call.
            if (!CallNative<bool>(Hash.HAS_ANIM_SET_LOADED, (InputArgument)movementClipSet)) {
                Function.Call(Hash.REQUEST_ANIM_SET, (InputArgument)movementClipSet); //Brave means it will be clearly evident where they are. The only instance for not using seekCover tactics.
            }
            if (!CallNative<bool>(Hash.HAS_ANIM_SET_LOADED, (InputArgument)stealthClipSet)) {
                Function.Call(Hash.REQUEST_ANIM_SET, (InputArgument)stealthClipSet);
            }
            CallNative(Hash.SET_PED_MOVEMENT_CLIPSET, ped, movementClipSet, 1f);
            CallNative(Hash.SET_PED_STRAFE_CLIPSET, ped, stealthClipSet);

            CallNative(Hash.SET_PED_CAN_PLAY_GESTURE_ANIMS, ped, true);
            CallNative(Hash.SET_PED_CAN_PLAY_VISEME_ANIMS, ped, true, false);
            CallNative(Hash._SET_PED_CAN_PLAY_INJURED_ANIMS, ped, true);
            CallNative(Hash.SET_PED_CAN_PLAY_AMBIENT_ANIMS, ped, true);
            CallNative(Hash.SET_PED_CAN_PLAY_AMBIENT_BASE_ANIMS, ped, true);
            CallNative((Hash)0x9E8C908F41584ECDUL, ped);

            // K9 peds cannot use climb-overs or ladders. Every other type gets both, while
            // dropping from heights and entering water are allowed for all types.
            if (type1 != CombatInfoType.K9) {
                CallNative(Hash.SET_PED_PATH_CAN_USE_CLIMBOVERS, ped, true);
                CallNative(Hash.SET_PED_PATH_CAN_USE_LADDERS, ped, true);
            }
            else {
                CallNative(Hash.SET_PED_PATH_CAN_USE_CLIMBOVERS, ped, false);
                CallNative(Hash.SET_PED_PATH_CAN_USE_LADDERS, ped, false);
            }
            CallNative(Hash.SET_PED_PATH_CAN_DROP_FROM_HEIGHT, ped, true);
            CallNative(Hash.SET_PED_PATH_MAY_ENTER_WATER, ped, true);

            // Only the Juggernaut type is allowed to path through fire.
            if (!(type1 == CombatInfoType.Juggernaut))
            {
                CallNative(Hash.SET_PED_PATH_AVOID_FIRE, ped, true);
            }
            else {
                CallNative(Hash.SET_PED_PATH_AVOID_FIRE, ped, false);
            }

            // K9 and Cop peds end with the native at 0xB604A2942ADED0EE called with
            // Main.cop_hash_key, Swat with Main.noose_hash_key, and Army and Juggernaut with
            // Main.army_hash_key. The Sniper, Default, Gang, Security and Captain types make no
            // such call.
            switch (type1) {
                case CombatInfoType.K9:
                    // K9 and Cop flags and floats come from K9Class, not from this class's own
                    // lists.
                    foreach (CombatBehaviorFlag flag in K9Class.K9CombatBehaviorFlags) {
                        CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, (int)flag, true);
                    }
                    foreach (var floatTuple in K9Class.K9CombatFloats) {
                        CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, (int)floatTuple.Item1, floatTuple.Item2);
                    }
                    CallNative((Hash)0xB604A2942ADED0EEUL, ped, Main.cop_hash_key);
                    break;
                case CombatInfoType.Sniper:
                    foreach (CombatBehaviorFlag flag in SniperClass.CombatBehaviorFlags) {
                        CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, (int)flag, true);
                    }
                    foreach (var floatTuple in SniperClass.CombatFloats) {
                        CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, (int)floatTuple.Item1, floatTuple.Item2);
                    }
                    // These four attributes are switched off after SniperClass.CombatBehaviorFlags
                    // is applied, so they stay off even if that list switches them on.
                    CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 1, false); //Don't use cover
                    CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 50, false); //Don't use cover
                    CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 13, false); //Move to locations while in attack state
                    CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 31, false); //Actively seek cover from blind fire objects
                    break;
                // The Default, Gang, Security and Captain cases read the static lists declared in
                // this class, so those lists must be filled before these types are configured.
                case CombatInfoType.Default:
                    foreach (CombatBehaviorFlag flag in DefaultCombatBehaviorFlags) {
                        CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, (int)flag, true);
                    }
                    foreach (var floatTuple in DefaultCombatFloats) {
                        CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, (int)floatTuple.Item1, floatTuple.Item2);
                    }
                    break;
                case CombatInfoType.Gang:
                    foreach (CombatBehaviorFlag flag in GangCombatBehaviorFlags) {
                        CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, (int)flag, true);
                    }
                    foreach (var floatTuple in GangCombatFloats) {
                        CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, (int)floatTuple.Item1, floatTuple.Item2);
                    }
                    break;
                case CombatInfoType.Security:
                    foreach (CombatBehaviorFlag flag in SecurityCombatBehaviorFlags) {
                        CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, (int)flag, true);
                    }
                    foreach (var floatTuple in SecurityCombatFloats) {
                        CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, (int)floatTuple.Item1, floatTuple.Item2);
                    }
                    break;
                case CombatInfoType.Captain:
                    foreach (CombatBehaviorFlag flag in CaptainCombatBehaviorFlags) {
                        CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, (int)flag, true);
                    }
                    foreach (var floatTuple in CaptainCombatFloats) {
                        CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, (int)floatTuple.Item1, floatTuple.Item2);
                    }
                    break;
                case CombatInfoType.Cop:
                    foreach (CombatBehaviorFlag flag in K9Class.CopCombatBehaviorFlags) {
                        CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, (int)flag, true);
                    }
                    // Applied after the cop flag loop, so attribute 41 ends up false even if
                    // CopCombatBehaviorFlags includes it.
                    CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 41, false); //CA_PREFER_NON_CIVILIAN_TARGETS == FALSE
                    foreach (var floatTuple in K9Class.CopCombatFloats) {
                        CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, (int)floatTuple.Item1, floatTuple.Item2);
                    }
                    CallNative((Hash)0xB604A2942ADED0EEUL, ped, Main.cop_hash_key);
                    break;
                case CombatInfoType.Swat:
                    foreach (CombatBehaviorFlag flag in NooseClass.CombatBehaviorFlags) {
                        CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, (int)flag, true);
                    }
                    foreach (var floatTuple in NooseClass.CombatFloats) {
                        CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, (int)floatTuple.Item1, floatTuple.Item2);
                    }
                    // Float 16 is set after the class floats, so it overrides any value those
                    // lists give it: 30 for a shotgun, 45 for an SMG, 60 for a rifle. Any other
                    // loadout keeps the list value.
                    switch (type2) {
                        case LoadoutType.Shotgun:
                            CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, 16, (float)30f);
                            break;
                        case LoadoutType.SMG:
                            CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, 16, (float)45f);
                            break;
                        case LoadoutType.Rifle:
                            CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, 16, (float)60);
                            break;
                    }
                    CallNative((Hash)0xB604A2942ADED0EEUL, ped, Main.noose_hash_key);
                    break;
                case CombatInfoType.Army:
                    foreach (CombatBehaviorFlag flag in SANGInfantryClass.CombatBehaviorFlags) {
                        CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, (int)flag, true);
                    }
                    foreach (var floatTuple in SANGInfantryClass.CombatFloats) {
                        CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, (int)floatTuple.Item1, floatTuple.Item2);
                    }
                    // The Army case adds AntiArmor at 90 on top of the Swat values.
                    switch (type2) {
                        case LoadoutType.Shotgun:
                            CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, 16, (float)30f);
                            break;
                        case LoadoutType.SMG:
                            CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, 16, (float)45f);
                            break;
                        case LoadoutType.Rifle:
                            CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, 16, (float)60);
                            break;
                        case LoadoutType.AntiArmor:
                            CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, 16, (float)90);
                            break;
                    }
                    CallNative((Hash)0xB604A2942ADED0EEUL, ped, Main.army_hash_key);
                    break;
                case CombatInfoType.Juggernaut:
                    foreach (CombatBehaviorFlag flag in SANGJuggernautClass.CombatBehaviorFlags) {
                        CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, (int)flag, true);
                    }
                    // Attributes 22 and 0 are switched off after the juggernaut flag list runs, so
                    // they end up off whatever that list contains.
                    CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 22, false);
                    CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 0, false); // FALSE == May be used to mitgate gang spawns. Other SWAT units are true but have problems with car chasing
                    foreach (var floatTuple in SANGJuggernautClass.CombatFloats) {
                        CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, (int)floatTuple.Item1, floatTuple.Item2);
                    }
                    // Only AntiArmor juggernauts get a change here: attribute 13 off and float 16
                    // set to 45. Other loadouts keep the list values.
                    switch (type2) {
                        case LoadoutType.AntiArmor:
                            CallNative(Hash.SET_PED_COMBAT_ATTRIBUTES, ped, 13, false);
                            CallNative(Hash.SET_PED_COMBAT_FLOAT, ped, 16, (float)45);
                            break;
                    }
                    CallNative((Hash)0xB604A2942ADED0EEUL, ped, Main.army_hash_key);
                    break;
            }
        }
        /// <summary>
        /// Does nothing in daytime. At night the flashlight is fitted unless it is the marker
        /// value, and the suppressor is fitted on a roll. Both act on the ped's current weapon, so
        /// that weapon must be equipped first.
        /// </summary>
        public static void AdaptWeaponAttachments(Ped ped, int suppressorChance, WeaponComponent suppressor, WeaponComponent flashlight) {
            if (MiscClass.isNight) {
                // A roll from 1 to 100 inclusive, drawn once and used only for the suppressor.
                int att = UtilClass.GenerateInclusiveRandom(1, 100);
                // (WeaponComponent)1 acts as the "no component" marker for both parameters.
                if (suppressor != (WeaponComponent)1) {
                    // The suppressor is fitted when the roll is at least suppressorChance. With a
                    // chance of 30, rolls 30 through 100 fit it, which is 71 of the 100 values.
                    if (!(suppressorChance > att)) {
                        ped.Weapons.Current.SetComponent(suppressor, true);
                    }
                }
                if (flashlight != (WeaponComponent)1) {
                    ped.Weapons.Current.SetComponent(flashlight, true);
                }
            }
        }
        /// <summary>
        /// True when any tuple's vehicle equals the given vehicle. An empty list returns false, and
        /// a null list throws.
        /// </summary>
        public static bool ArrayContainsVehicle(Vehicle vehicle, List<(Vehicle vehicleEntity, int vehicleRatio)> vehicleList) {
            if (vehicleList.Count > 0) {
                return vehicleList.Any(v => v.vehicleEntity == vehicle);
            }
            return false;
        }

        /// <summary>
        /// Compares the caller's roll, chanceInt, against the chance. Only the first unit of a
        /// batch gets a bonus of 15 points for each dispatch stage above the stage just below
        /// AuthorizeStage.
        /// </summary>
        public static bool ShouldSpawnUnit(int spawnChance, bool isFirstUnit, int AuthorizeStage, int chanceInt) {
            int relativeChance = spawnChance;
            if (isFirstUnit) {
                // With spawnChance 20, dispatch stage 5 and AuthorizeStage 4, the bonus is (5 - 3)
                // * 15 = 30, giving 50. At dispatch stage 2 with the same AuthorizeStage, the
                // bonus is (2 - 3) * 15 = -15, lowering the chance to 5.
                relativeChance += ((DispatchStageUtil.dispatchStage - (AuthorizeStage - 1)) * (int)15);
            }
            // The comparison is inclusive, so a roll equal to the chance still spawns. A chance of
            // 100 or more accepts any roll from 1 to 100.
            if (chanceInt <= relativeChance) { //Less than or equal to NPC chance unit. 
                return true;
            }
            return false;
        }
        /// <summary>
        /// Draws a red line from just ahead of the ped's weapon to the first thing it points at
        /// within 200 units. DRAW_LINE draws for one frame only, so this must be called every tick
        /// for the line to stay visible.
        /// </summary>
        public static void SimulateLaserAttachment(Ped ped) {
            // The start point sits 1.5 units along the weapon object's local Y axis, so the line
            // starts ahead of the weapon instead of inside it.
            Vector3 origin = ped.Weapons.CurrentWeaponObject.GetOffsetInWorldCoords(new Vector3(0f, 1.5f, 0f));
            Vector3 rotation = ped.Weapons.CurrentWeaponObject.Rotation;
            // Degrees are converted to radians by multiplying by pi / 180.
            float rotationZ = (rotation.Z * .017453292f);
            float rotationX = (rotation.X * .017453292f);
            float num = (float)Math.Abs(Math.Cos(rotationX));
            // The direction vector comes from yaw and pitch. Facing yaw 0 and pitch 0 gives (0, 1,
            // 0), and yaw 90 gives (-1, 0, 0). The horizontal part is scaled by |cos pitch| so the
            // vector keeps length 1.
            Vector3 dir = new Vector3(((float)Math.Sin(rotationZ) * num) * -1f, ((float)Math.Cos(rotationZ) * num), (float)Math.Sin(rotationX));
            // The ray tests against every entity and surface type, and its hit point becomes the
            // line's end point.
            RaycastResult result = World.Raycast(origin, (origin + (dir * 200f)), IntersectOptions.Everything);
            Vector3 vector2 = result.HitCoords;

            // The last four arguments are the red, green, blue and alpha values of the line
            // colour.
            CallNative(Hash.DRAW_LINE, origin.X, origin.Y, origin.Z, vector2.X, vector2.Y, vector2.Z, 199, 14, 32, 255);
        }
    }
}

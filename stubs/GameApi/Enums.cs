// Stand-in for the game's scripting library: the enumerations the mod names. Hashes are the
// game's one-at-a-time hash of the lower-case name, so a model or weapon named in the ini equals
// the member; other numbers are the game's own indices.
using System;

namespace GTA
{
    /// <summary>Vehicle models by the hash of their lower-case name.</summary>
    public enum VehicleHash : uint
    {
        /// <summary>
        /// Only the vehicle models the mod names are listed, where the library's enum covers the
        /// game's vehicles at large; a hash not listed still casts to VehicleHash and Model.
        /// </summary>
        Asea = 0x94204D89,
        Asterope = 0x8E9254FB,
        Asterope3 = 0xC4E048CB,
        Blista = 0xEB70965F,
        Blista2 = 0x3DEE5EDA,
        Blista3 = 0xDCBC1C3B,
        Buzzard2 = 0x2C75F0DD,
        Cargobob = 0xFCFCB68B,
        Cargobob4 = 0x78BC1A3C,
        Cog55 = 0x360A438E,
        Cog552 = 0x29FCD3E4,
        Cognoscenti = 0x86FE0B60,
        Cognoscenti2 = 0xDBF2D57A,
        Comet3 = 0x877358AD,
        Dilettante = 0xBC993509,
        Dukes3 = 0x7F3415E3,
        Glendale = 0x047A6BC1,
        Hunter = 0xFD707EDE,
        Hydra = 0x39D6E83F,
        Ingot = 0xB3206692,
        Intruder = 0x34DD8AA1,
        Issi2 = 0xB9CB3B69,
        Jester4 = 0xA1B3A871,
        Khamelion = 0x206D1B68,
        Lazer = 0xB39B0AE6,
        Maverick = 0x9D0450CA,
        Police3 = 0x71FA16EA,
        Premier = 0x8FB66F9B,
        Primo = 0xBB6B404F,
        Primo2 = 0x86618EDA,
        Savage = 0xFB133A17,
        Schafter2 = 0xB52B5113,
        Schafter3 = 0xA774B5A6,
        Schafter5 = 0xCB0E7CD9,
        Schafter6 = 0x72934BE4,
        Stanier = 0xA7EDE74D,
        Stratum = 0x66B4FC45,
        Strikeforce = 0x64DE07A1,
        Surge = 0x8F0E3594,
        Tailgater2 = 0xB5D306A4,
        Valkyrie = 0xA09E15FD,
        Valkyrie2 = 0x5BFA5C4B,
        Virgo = 0xE2504942,
        Warrener = 0x51D83328,
        Warrener2 = 0x2290C50A,
        Washington = 0x69F06B57,
        Zion2 = 0xB8E2AE18
    }

    /// <summary>Ped models by the hash of their lower-case name.</summary>
    public enum PedHash : uint
    {
        CiaSec01SMM = 0x625D6958,
        CiaSec01SMY = 0xB5E4E11C
    }

    /// <summary>Weapons by the hash of their lower-case name.</summary>
    public enum WeaponHash : uint
    {
        AdvancedRifle = 0xAF113F99,
        AssaultRifle = 0xBFEFFF6D,
        BullpupRifleMk2 = 0x84D6FAFD,
        BullpupShotgun = 0x9D61E50F,
        CarbineRifle = 0x83BF0278,
        CarbineRifleMk2 = 0xFAD1F1C9,
        CombatMG = 0x7FD62962,
        CompactGrenadeLauncher = 0x0781FE4A,
        Firework = 0x7F7497E5,
        Flashlight = 0x8BB05FD7,
        Grenade = 0x93E220BD,
        GrenadeLauncher = 0xA284510B,
        HomingLauncher = 0x63AB0442,
        Knife = 0x99B507EA,
        MicroSMG = 0x13532244,
        MiniSMG = 0xBD248B55,
        Nightstick = 0x678B81B1,
        Parachute = 0xFBAB5776,
        PipeBomb = 0xBA45E8B8,
        ProximityMine = 0xAB564B93,
        Railgun = 0x6D544C99,
        RPG = 0xB1CA77B1,
        SMGMk2 = 0x78A97CD0,
        SpecialCarbine = 0xC0A3098D,
        StickyBomb = 0x2C3731D9,
        Unarmed = 0xA2719263
    }

    /// <summary>Weapon components by the hash of their lower-case name.</summary>
    public enum WeaponComponent : uint
    {
        AssaultShotgunClip02 = 0x86BD7F72,
        AtArAfGrip = 0x0C164F53,
        AtArFlsh = 0x7BC4CDDC,
        AtArSupp = 0x837445AA,
        AtArSupp02 = 0xA73D4664,
        AtPiFlsh = 0x359B7AAE,
        AtPiSupp = 0xC304849A,
        AtPiSupp02 = 0x65EA7EBB,
        AtScopeMacro = 0x9D2FBF29,
        AtScopeMacro02 = 0x3CC6BA57,
        AtScopeMedium = 0xA0D89C42,
        AtSrSupp = 0xE608B35E,
        CarbineRifleClip01 = 0x9FBE33EC,
        CarbineRifleClip02 = 0x91109691,
        CombatPistolClip02 = 0xD67B4F2D,
        CombatPistolVarmodLowrider = 0xC6654D72,
        HeavyShotgunClip01 = 0x324F2D5F,
        HeavyShotgunClip02 = 0x971CF6FD
    }

    /// <summary>Weapon groups by the hash of their name.</summary>
    public enum WeaponGroup : uint
    {
        SMG = 0xC6E9A5C5
    }

    /// <summary>
    /// A small part of the library's sprites; other numbers can still be cast to BlipSprite.
    /// </summary>
    public enum BlipSprite
    {
        Standard = 1,
        PoliceOfficer = 3,
        PoliceHelicopterAnimated = 15,
        Jet = 16,
        PoliceHelicopter = 43,
        PoliceStation = 60,
        Enemy = 270,
        BountyHit = 303,
        Tank = 421
    }

    public enum BlipColor
    {
        White = 0,
        Red = 1,
        Green = 2,
        Blue = 3,
        Yellow = 5
    }

    public enum VehicleSeat
    {
        None = -3,
        Driver = -1,
        Passenger = 0,
        LeftRear = 1,
        RightRear = 2,
        ExtraSeat1 = 3,
        ExtraSeat2 = 4
    }

    public enum Relationship
    {
        Companion = 0,
        Respect = 1,
        Like = 2,
        Neutral = 3,
        Dislike = 4,
        Hate = 5,
        Pedestrians = 255
    }

    /// <summary>Firing patterns by the hash of their name.</summary>
    public enum FiringPattern : uint
    {
        FullAuto = 0xC6EE6B4C,
        BurstFire = 0xD6FF6D61
    }

    public enum VehicleMod
    {
        Spoilers = 0,
        FrontBumper = 1,
        Frame = 5,
        Hood = 7,
        Fender = 8,
        Engine = 11,
        Brakes = 12,
        Transmission = 13,
        Armor = 16,
        Ornaments = 28,
        Livery = 48
    }

    public enum VehicleToggleMod
    {
        Turbo = 18
    }

    public enum VehicleColor
    {
        MatteBlack = 12,
        MatteDesertTan = 154
    }

    public enum VehicleWindowTint
    {
        None = 0,
        LightSmoke = 3
    }

    public enum NumberPlateType
    {
        BlueOnWhite1 = 0,
        BlueOnWhite3 = 4
    }

    public enum VehicleLandingGear
    {
        Deployed = 0,
        Retracted = 3
    }

    public enum VehicleLockStatus
    {
        None = 0,
        Unlocked = 1
    }

    public enum LeaveVehicleFlags
    {
        None = 0,
        BailOut = 4096
    }

    public enum FormationType
    {
        Default = 0,
        Line = 3
    }

    [Flags]
    public enum IntersectOptions
    {
        Everything = -1,
        Map = 1,
        Objects = 16,
        Vegetation = 256
    }
}

namespace GTA.Native
{
    /// <summary>The natives the mod calls by name, numbered as in shared/natives.txt.</summary>
    public enum Hash : ulong
    {
        /// <summary>
        /// Names only the natives the mod calls, unlike the library's Hash enum, which names the
        /// known natives at large; any other native has no member to call it by here.
        /// </summary>
        ARE_PLAYER_STARS_GREYED_OUT = 0x0A6EB355EE14A2DB,
        DOES_VEHICLE_HAVE_SEARCHLIGHT = 0x99015ED7DBEA5113,
        DRAW_LINE = 0x6B7256074AE34680,
        ENABLE_DISPATCH_SERVICE = 0xDC0F817884CDD856,
        GET_CLOCK_HOURS = 0x25223CA6B4D20B7F,
        GET_ENTITY_SPEED = 0xD5037BA82E12416F,
        GET_GROUND_Z_FOR_3D_COORD = 0xC906A7DAB05C8D2B,
        GET_HASH_KEY = 0xD24D37CC275948CC,
        GET_HEADING_FROM_VECTOR_2D = 0x2FFB6B224F4B2926,
        GET_INTERIOR_AT_COORDS = 0xB0F7F8663821D9C3,
        GET_NAME_OF_ZONE = 0xCD90657D4C30E1CA,
        GET_NTH_CLOSEST_VEHICLE_NODE = 0xE50E52416CCF948B,
        GET_NTH_CLOSEST_VEHICLE_NODE_ID = 0x22D7275A79FE8215,
        GET_NTH_CLOSEST_VEHICLE_NODE_WITH_HEADING = 0x80CA6A8B6C094CC4,
        GET_PED_TYPE = 0xFF059E1E4C01E63C,
        GET_SAFE_COORD_FOR_PED = 0xB61C8E878A4199CA,
        GET_VEHICLE_MODEL_NUMBER_OF_SEATS = 0x2AD93716F184EDA4,
        GET_VEHICLE_NODE_POSITION = 0x703123E5E7D429C2,
        GET_WATER_HEIGHT = 0xF6829842C06AE524,
        GIVE_WEAPON_COMPONENT_TO_PED = 0xD966D51AA5B28BB9,
        HAS_ANIM_SET_LOADED = 0xC4EA073D86FB29B0,
        IS_POINT_OBSCURED_BY_A_MISSION_ENTITY = 0xE54E209C35FFA18D,
        IS_POINT_ON_ROAD = 0x125BF4ABFC536B09,
        REQUEST_ANIM_SET = 0x6EA47DAE7FAD0EED,
        SET_BLIP_DISPLAY = 0x9029B2F3DA924928,
        SET_ENABLE_SCUBA = 0xF99F62004024D506,
        SET_HELI_BLADES_FULL_SPEED = 0xA178472EBB8AE60D,
        SET_PED_ALERTNESS = 0xDBA71115ED9941A6,
        SET_PED_AS_COP = 0xBB03C38DD3FB7FFD,
        SET_PED_CAN_PLAY_AMBIENT_ANIMS = 0x6373D1349925A70E,
        SET_PED_CAN_PLAY_AMBIENT_BASE_ANIMS = 0x0EB0585D15254740,
        SET_PED_CAN_PLAY_GESTURE_ANIMS = 0xBAF20C5432058024,
        SET_PED_CAN_PLAY_VISEME_ANIMS = 0xF833DDBA3B104D43,
        SET_PED_COMBAT_ABILITY = 0xC7622C0D36B2FDA8,
        SET_PED_COMBAT_ATTRIBUTES = 0x9F7794730795E019,
        SET_PED_COMBAT_FLOAT = 0xFF41B4B141ED981C,
        SET_PED_COMBAT_MOVEMENT = 0x4D9CA1009AFBD057,
        SET_PED_COMBAT_RANGE = 0x3C606747B23E497B,
        SET_PED_COMPONENT_VARIATION = 0x262B14F48D29DE80,
        SET_PED_CONFIG_FLAG = 0x1913FE4CBF41C463,
        SET_PED_HEARING_RANGE = 0x33A8F7F7D5F7F33C,
        SET_PED_HIGHLY_PERCEPTIVE = 0x52D59AB61DDC05DD,
        SET_PED_ID_RANGE = 0xF107E836A70DCE05,
        SET_PED_MIN_GROUND_TIME_FOR_STUNGUN = 0xFA0675AB151073FA,
        SET_PED_MOVEMENT_CLIPSET = 0xAF8A94EDE7712BEF,
        SET_PED_PATH_AVOID_FIRE = 0x4455517B28441E60,
        SET_PED_PATH_CAN_DROP_FROM_HEIGHT = 0xE361C5C71C431A4F,
        SET_PED_PATH_CAN_USE_CLIMBOVERS = 0x8E06A6FE76C9EFF4,
        SET_PED_PATH_CAN_USE_LADDERS = 0x77A5B103C87F476E,
        SET_PED_PATH_MAY_ENTER_WATER = 0xF35425A4204367EC,
        SET_PED_PROP_INDEX = 0x93376B65A266EB5F,
        SET_PED_RANDOM_COMPONENT_VARIATION = 0xC8A9481A01E63C28,
        SET_PED_RANDOM_PROPS = 0xC44AA05345C992C6,
        SET_PED_STRAFE_CLIPSET = 0x29A28F3F8CF6D854,
        SET_PED_TARGET_LOSS_RESPONSE = 0x0703B9079823DA4A,
        SET_VEHICLE_FORWARD_SPEED = 0xAB54A438726D25D5,
        SET_VEHICLE_SEARCHLIGHT = 0x14E85C5EE7A4D542,
        SET_WANTED_LEVEL_DIFFICULTY = 0x9B0BB33B04405E7A,
        SET_WANTED_LEVEL_MULTIPLIER = 0x020E5F00CDA207BA,
        _GET_VEHICLE_NODE_PROPERTIES = 0x0568566ACBB5DEDC,
        _SET_PED_CAN_PLAY_INJURED_ANIMS = 0x33A60D8BDD6E508C
    }
}

namespace GTA.NaturalMotion
{
    /// <summary>The mod imports this namespace and uses nothing in it; a namespace needs a type to exist.</summary>
    public static class NamespaceMarker
    {
    }
}

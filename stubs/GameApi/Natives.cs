// Stand-in for the game's scripting library: native calls. Each native the mod calls is answered
// from the map, the model table and the entities' state; a native that sets state stores it where
// a reading native finds it, and one with nothing to show is accepted and ignored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GTA.Math;

namespace GTA.Native
{
    public class InputArgument
    {
        internal object Value;

        internal InputArgument(object value)
        {
            Value = value;
        }

        public static implicit operator InputArgument(bool value) => new InputArgument(value);
        public static implicit operator InputArgument(int value) => new InputArgument(value);
        public static implicit operator InputArgument(uint value) => new InputArgument(value);
        public static implicit operator InputArgument(float value) => new InputArgument(value);
        public static implicit operator InputArgument(double value) => new InputArgument((float)value);
        public static implicit operator InputArgument(string value) => new InputArgument(value);
        public static implicit operator InputArgument(Blip value) => new InputArgument(value);
        public static implicit operator InputArgument(Entity value) => new InputArgument(value);
        /// <summary>
        /// A Player is passed as its character ped here. The library passes the player's own index
        /// instead, so a native that takes a player receives the ped in this stub.
        /// </summary>
        public static implicit operator InputArgument(Player value) => new InputArgument(value.Character);

        public override string ToString() => Value is Entity e ? e.GetType().Name + " " + e.Handle : Convert.ToString(Value, CultureInfo.InvariantCulture);
    }

    public sealed class OutputArgument : InputArgument
    {
        public OutputArgument() : base(null)
        {
        }

        public T GetResult<T>() => Function.As<T>(Value ?? (typeof(T) == typeof(Vector3) ? (object)Vector3.Zero : null));
    }

    public static class Function
    {
        private static readonly HashSet<string> loadedAnimSets = new HashSet<string>();

        public static void Call(Hash hash, params InputArgument[] arguments) => Run((ulong)hash, arguments);

        public static T Call<T>(Hash hash, params InputArgument[] arguments) => As<T>(Run((ulong)hash, arguments));

        internal static T As<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T same)
            {
                return same;
            }
            if (typeof(T) == typeof(int) || typeof(T) == typeof(uint))
            {
                long whole = Convert.ToInt64(value);
                return (T)(typeof(T) == typeof(int) ? (object)unchecked((int)whole) : unchecked((uint)whole));
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        private static object Run(ulong hash, InputArgument[] a)
        {
            float F(int i) => Convert.ToSingle(a[i].Value, CultureInfo.InvariantCulture);
            int I(int i) => unchecked((int)Convert.ToInt64(a[i].Value));
            Vector3 V(int i) => new Vector3(F(i), F(i + 1), F(i + 2));
            Ped P(int i) => a[i].Value as Ped;
            Vehicle Car(int i) => a[i].Value as Vehicle;
            void Out(int i, object value) => a[i].Value = value;

            switch (hash)
            {
                case 0xD24D37CC275948CC: // GET_HASH_KEY
                    return Models.HashOf((string)a[0].Value);
                case 0x0A6EB355EE14A2DB: // ARE_PLAYER_STARS_GREYED_OUT
                    return Game.Player.StarsGreyedOut;
                case 0x25223CA6B4D20B7F: // GET_CLOCK_HOURS
                    return Game.ClockHours;
                case 0x5063F92F07C2A316: // GET_TIME_SINCE_LAST_ARREST
                    return Game.Player.LastArrest < 0 ? -1 : Game.GameTime - Game.Player.LastArrest;
                case 0xCD90657D4C30E1CA: // GET_NAME_OF_ZONE
                    return World.ZoneAt(V(0));
                case 0x7EE64D51E8498728: // GET_HASH_OF_MAP_AREA_AT_COORDS
                    return Models.HashOf(World.IsCountryside(V(0)) ? "countryside" : "city");
                case 0xB0F7F8663821D9C3: // GET_INTERIOR_AT_COORDS
                    return V(0).X < World.SeaX ? World.InterioredBlock(V(0)) : 0;
                case 0x125BF4ABFC536B09: // IS_POINT_ON_ROAD
                    return World.IsOnRoad(V(0));
                // Every water point reports a surface height of 0 here, while in the game the
                // height of the water surface differs from one body of water to another.
                case 0xF6829842C06AE524: // GET_WATER_HEIGHT
                    if (!World.IsWater(V(0)))
                    {
                        return false;
                    }
                    Out(3, 0f);
                    return true;
                case 0xC906A7DAB05C8D2B: // GET_GROUND_Z_FOR_3D_COORD
                    Out(3, World.GroundZ(V(0)));
                    return true;
                case 0x2FFB6B224F4B2926: // GET_HEADING_FROM_VECTOR_2D
                    return World.HeadingOf(F(0), F(1));
                case 0xE50E52416CCF948B: // GET_NTH_CLOSEST_VEHICLE_NODE (x, y, z, n, out position, type)
                {
                    List<Vector3> nodes = World.NodesNear(V(0), I(5));
                    if (nodes.Count < I(3))
                    {
                        return false;
                    }
                    Out(4, nodes[System.Math.Max(I(3), 1) - 1]);
                    return true;
                }
                case 0x80CA6A8B6C094CC4: // GET_NTH_CLOSEST_VEHICLE_NODE_WITH_HEADING, as the mod calls it: (x, y, z, out position, out heading, type)
                {
                    Vector3 node = World.NodesNear(V(0), I(5)).FirstOrDefault();
                    Out(3, node);
                    Out(4, World.NodeHeading(node));
                    return node != Vector3.Zero;
                }
                case 0x22D7275A79FE8215: // GET_NTH_CLOSEST_VEHICLE_NODE_ID (x, y, z, n, type)
                {
                    List<Vector3> nodes = World.NodesNear(V(0), I(4));
                    return nodes.Count < I(3) ? 0 : World.NodeId(nodes[System.Math.Max(I(3), 1) - 1]);
                }
                case 0x703123E5E7D429C2: // GET_VEHICLE_NODE_POSITION
                    Out(1, World.NodeFromId(I(0)));
                    return null;
                case 0x4F5070AA58F69279: // GET_VEHICLE_NODE_IS_SWITCHED_OFF
                    return World.IsSwitchedOff(World.NodeFromId(I(0)));
                case 0x0568566ACBB5DEDC: // _GET_VEHICLE_NODE_PROPERTIES (x, y, z, out density, out flags)
                    Out(3, World.IsCountryside(V(0)) ? 2 : 10);
                    Out(4, World.IsSwitchedOff(World.NodesNear(V(0), 1).FirstOrDefault()) ? 1 : 0);
                    return true;
                case 0xB61C8E878A4199CA: // GET_SAFE_COORD_FOR_PED (x, y, z, on ground, out position, flags)
                {
                    Vector3? safe = World.SidewalkNear(V(0));
                    Out(4, safe ?? Vector3.Zero);
                    return safe.HasValue;
                }
                case 0xE54E209C35FFA18D: // IS_POINT_OBSCURED_BY_A_MISSION_ENTITY (x, y, z, size x, y, z)
                {
                    Vector3 p = V(0), size = V(3);
                    return World.Entities.Any(e => e != Game.Player.Character && System.Math.Abs(e.Position.X - p.X) <= size.X && System.Math.Abs(e.Position.Y - p.Y) <= size.Y && System.Math.Abs(e.Position.Z - p.Z) <= size.Z);
                }
                case 0x0267D00AF114F17A: // HAS_ENTITY_CLEAR_LOS_TO_ENTITY_IN_FRONT
                {
                    var from = (Entity)a[0].Value;
                    var to = (Entity)a[1].Value;
                    Vector3 d = to.Position - from.Position;
                    bool inFront = from.ForwardVector.X * d.X + from.ForwardVector.Y * d.Y > 0f;
                    // Only the map blocks stop the line here, because Raycast tests nothing else.
                    // Peds, vehicles and props standing between the two entities never block it,
                    // unlike in the game.
                    return inFront && !World.Raycast(from.Position, to.Position, IntersectOptions.Map).DitHitAnything;
                }
                case 0xD5037BA82E12416F: // GET_ENTITY_SPEED
                    return a[0].Value is Ped walker && walker.CurrentVehicle != null ? walker.CurrentVehicle.speed : ((Entity)a[0].Value).speed;
                case 0xAB54A438726D25D5: // SET_VEHICLE_FORWARD_SPEED
                    Car(0).speed = F(1);
                    return null;
                case 0x2AD93716F184EDA4: // GET_VEHICLE_MODEL_NUMBER_OF_SEATS
                    return Models.Find(unchecked((uint)I(0)))?.Seats ?? 0;
                case 0x99015ED7DBEA5113: // DOES_VEHICLE_HAVE_SEARCHLIGHT
                    return Car(0).Model.Info.Searchlight;
                case 0xE33FFA906CE74880: // IS_TURRET_SEAT
                    return Car(0).Model.Info.TurretSeats.Contains(I(1));
                case 0xFF059E1E4C01E63C: // GET_PED_TYPE
                    return P(0).pedType;
                case 0xBB03C38DD3FB7FFD: // SET_PED_AS_COP: the game shows a cop with its police blip
                    P(0).pedType = 6;
                    if (!P(0).CurrentBlip.Exists())
                    {
                        P(0).AddBlip().Sprite = BlipSprite.PoliceOfficer;
                    }
                    return null;
                case 0x3C606747B23E497B: // SET_PED_COMBAT_RANGE
                case 0x4D9CA1009AFBD057: // SET_PED_COMBAT_MOVEMENT
                case 0x75C55983C2C39DAA: // SET_CURRENT_PED_VEHICLE_WEAPON
                case 0x16E42E800B472221: // FORCE_PED_TO_OPEN_PARACHUTE
                    P(0).natives[hash] = a.Length > 1 ? a[1].Value : true;
                    return null;
                case 0xF9D9F7F2DB8E2FA0: // GET_PED_COMBAT_RANGE
                    return Stored(P(0), 0x3C606747B23E497B, 0);
                case 0xDEA92412FCAEB3F5: // GET_PED_COMBAT_MOVEMENT
                    return Stored(P(0), 0x4D9CA1009AFBD057, 0);
                case 0x1017582BCD3832DC: // GET_CURRENT_PED_VEHICLE_WEAPON (ped, out weapon)
                    Out(1, Stored(P(0), 0x75C55983C2C39DAA, 0u));
                    return P(0).natives.ContainsKey(0x75C55983C2C39DAA);
                case 0x79CFD9827CC979B6: // GET_PED_PARACHUTE_STATE: -1 none, 0 falling, 2 gliding
                    // The state jumps from 0 straight to 2 once the parachute has been forced
                    // open. The game's in-between states 1 and 3 are never returned.
                    return !P(0).IsInAir || !P(0).Weapons.HasWeapon(WeaponHash.Parachute) ? -1 : P(0).natives.ContainsKey(0x16E42E800B472221) ? 2 : 0;
                case 0xDEB6D52126E7D640: // IS_PED_IN_WRITHE
                    return P(0).CanWrithe && P(0).IsAlive && P(0).Health < 100;
                case 0x24A2AD74FA9814E2: // IS_MOVE_BLEND_RATIO_SPRINTING, called with the ped
                    return P(0).IsSprinting;
                case 0xD4D8636C0199A939: // IS_MOVE_BLEND_RATIO_RUNNING, called with the ped
                    return P(0).IsRunning;
                case 0xB0760331C7AA4155: // GET_IS_TASK_ACTIVE
                    // Only the ped's current task is compared with the index. The game also counts
                    // a task that is active anywhere in the ped's task trees, not just the one on
                    // top.
                    return P(0).Task.Current != null && P(0).Task.GameTaskIndex == I(1);
                case 0xDAD029E187A2BEB4: // TASK_HELI_MISSION (ped, vehicle, target vehicle, target ped, x, y, z, ...)
                    P(0).Task.Set("HeliMission", P(3), V(4), 374);
                    return null;
                case 0x9454528DF15D657A: // TASK_VEHICLE_MISSION_PED_TARGET (ped, vehicle, target, ...)
                    P(0).Task.Set("VehicleMission", P(2), default(Vector3));
                    return null;
                case 0xDCFE42068FE0135A: // CONTROL_MOUNTED_WEAPON
                    P(0).Task.Set("ControlMountedWeapon", null, P(0).Position);
                    return null;
                case 0x71BC8E838B9C6035: // RESURRECT_PED
                    P(0).Health = P(0).MaxHealth;
                    return null;
                case 0x2D05CED3A38D0F3A: // EXPLODE_PED_HEAD
                    P(0).Kill();
                    return null;
                case 0xD966D51AA5B28BB9: // GIVE_WEAPON_COMPONENT_TO_PED (ped, weapon, component)
                    P(0).Weapons.Find(unchecked((WeaponHash)I(1)))?.SetComponent(unchecked((WeaponComponent)I(2)), true);
                    return null;
                case 0x6EA47DAE7FAD0EED: // REQUEST_ANIM_SET
                    loadedAnimSets.Add((string)a[0].Value);
                    return null;
                case 0xC4EA073D86FB29B0: // HAS_ANIM_SET_LOADED
                    return loadedAnimSets.Contains((string)a[0].Value);
                case 0xEB4A0C2D56441717: // _GET_NUM_DISPATCHED_UNITS_FOR_PLAYER
                case 0xEDB91CE39492697F: // the game's own units of a dispatch type
                    // The stand-in's game dispatches no units of its own.
                    return 0;
                // Any native not listed is accepted and returns null, which As turns into
                // default(T): 0, false or null. The real library hands every call to the game
                // instead.
                default:
                    return null;
            }
        }

        private static object Stored(Ped ped, ulong setter, object none) => ped.natives.TryGetValue(setter, out object value) ? value : none;
    }
}

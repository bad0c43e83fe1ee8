// Stand-in for the game's scripting library: the world and the small map its answers come from.
// Flat ground at height 0. Land lies west of x = 2000, sea east of it. Roads run along every
// x = 100k and y = 100k on land, with vehicle nodes every 20 units and sidewalks 8 units either
// side; water lanes do the same at sea. Between the roads stand blocks (buildings on land, rocks
// at sea) that block sight. Named zones are rectangles, and y >= 1000 is countryside.
using System;
using System.Collections.Generic;
using System.Linq;
using GTA.Math;

namespace GTA
{
    public struct RaycastResult
    {
        public bool DitHitAnything { get; internal set; }
        public Vector3 HitCoords { get; internal set; }
    }

    public static class World
    {
        internal const float SeaX = 2000f, Spacing = 100f, NodeStep = 20f, BlockInset = 12f;
        internal static readonly List<Entity> Entities = new List<Entity>();
        internal static readonly Random Random = new Random();
        private static readonly Dictionary<(int, int), Relationship> relationships = new Dictionary<(int, int), Relationship>();

        // name, x from, x to, y from, y to: the first that holds a point names its zone.
        private static readonly (string name, float x0, float x1, float y0, float y1)[] zones =
        {
            ("OCEANA", SeaX, float.MaxValue, float.MinValue, float.MaxValue),
            ("MTCHIL", float.MinValue, SeaX, 5000f, float.MaxValue),
            ("GREATC", float.MinValue, SeaX, 3000f, 5000f),
            ("ARMYB", -3000f, -1000f, 1000f, 3000f),
            ("SANDY", -1000f, SeaX, 1000f, 3000f),
            ("NOOSE", -3000f, -1000f, -1000f, 1000f),
            ("DOWNT", -1000f, SeaX, -1000f, 1000f),
            ("AIRP", -3000f, SeaX, float.MinValue, -1000f),
            ("CHIL", float.MinValue, SeaX, float.MinValue, float.MaxValue),
        };

        public static Ped[] GetAllPeds() => Entities.OfType<Ped>().ToArray();

        public static Vehicle[] GetAllVehicles() => Entities.OfType<Vehicle>().ToArray();

        public static Ped[] GetNearbyPeds(Vector3 position, float radius) => Entities.OfType<Ped>().Where(p => p.Position.DistanceTo(position) <= radius).ToArray();

        public static Prop[] GetNearbyProps(Vector3 position, float radius) => Entities.OfType<Prop>().Where(p => p.Position.DistanceTo(position) <= radius).ToArray();

        public static Ped CreatePed(Model model, Vector3 position, float heading) => model.Info?.Kind == 'm' ? new Ped(model, position, heading) : null;

        public static Vehicle CreateVehicle(Model model, Vector3 position, float heading = 0f) => model.Info != null && model.Info.Kind != 'm' ? new Vehicle(model, position, heading) : null;

        public static Relationship GetRelationshipBetweenGroups(int group1, int group2) => relationships.TryGetValue((group1, group2), out Relationship r) ? r : Relationship.Neutral;

        public static void SetRelationshipBetweenGroups(Relationship relationship, int group1, int group2) => relationships[(group1, group2)] = relationship;

        /// <summary>
        /// The first block the segment passes through below the block's top. Only the map (the
        /// blocks) is solid here; there are no props or plants.
        /// </summary>
        public static RaycastResult Raycast(Vector3 source, Vector3 target, IntersectOptions options)
        {
            float best = float.MaxValue;
            if ((options & IntersectOptions.Map) != 0)
            {
                int i0 = (int)System.Math.Floor(System.Math.Min(source.X, target.X) / Spacing), i1 = (int)System.Math.Floor(System.Math.Max(source.X, target.X) / Spacing);
                int j0 = (int)System.Math.Floor(System.Math.Min(source.Y, target.Y) / Spacing), j1 = (int)System.Math.Floor(System.Math.Max(source.Y, target.Y) / Spacing);
                Vector3 d = target - source;
                for (int i = i0; i <= i1; i++)
                {
                    for (int j = j0; j <= j1; j++)
                    {
                        float x0 = i * Spacing + BlockInset, x1 = (i + 1) * Spacing - BlockInset;
                        float y0 = j * Spacing + BlockInset, y1 = (j + 1) * Spacing - BlockInset;
                        float top = x0 < SeaX ? 40f : 8f;
                        if (Slab(source.X, d.X, x0, x1, out float ta, out float tb) && Slab(source.Y, d.Y, y0, y1, out float tc, out float td))
                        {
                            float enter = System.Math.Max(System.Math.Max(ta, tc), 0f), leave = System.Math.Min(System.Math.Min(tb, td), 1f);
                            if (enter < leave && System.Math.Min(source.Z + d.Z * enter, source.Z + d.Z * leave) < top && enter < best)
                            {
                                best = enter;
                            }
                        }
                    }
                }
            }
            bool hit = best != float.MaxValue;
            return new RaycastResult { DitHitAnything = hit, HitCoords = hit ? source + (target - source) * best : target };
        }

        /// <summary>The route length along the roads on land; a straight line anywhere else.</summary>
        public static float CalculateTravelDistance(Vector3 origin, Vector3 destination)
        {
            if (IsWater(origin) || IsWater(destination))
            {
                return new Vector3(origin.X - destination.X, origin.Y - destination.Y, 0f).Length();
            }
            (Vector3 a, bool aVertical) = RoadPoint(origin);
            (Vector3 b, bool bVertical) = RoadPoint(destination);
            float along;
            if (aVertical == bVertical && (aVertical ? a.X != b.X : a.Y != b.Y))
            {
                // Two parallel roads: across on the nearest cross road between or beside them.
                float p = aVertical ? a.Y : a.X, q = aVertical ? b.Y : b.X;
                float lo = System.Math.Min(p, q), hi = System.Math.Max(p, q);
                float cross = (float)System.Math.Ceiling(lo / Spacing) * Spacing;
                float detour = cross <= hi ? 0f : 2f * System.Math.Min(cross - hi, lo - (cross - Spacing));
                along = System.Math.Abs(a.X - b.X) + System.Math.Abs(a.Y - b.Y) + detour;
            }
            else
            {
                along = System.Math.Abs(a.X - b.X) + System.Math.Abs(a.Y - b.Y);
            }
            return along + Flat(origin).DistanceTo(a) + Flat(destination).DistanceTo(b);
        }

        private static bool Slab(float start, float delta, float min, float max, out float tEnter, out float tLeave)
        {
            if (System.Math.Abs(delta) < 1e-6f)
            {
                tEnter = float.MinValue;
                tLeave = float.MaxValue;
                return start > min && start < max;
            }
            float t1 = (min - start) / delta, t2 = (max - start) / delta;
            tEnter = System.Math.Min(t1, t2);
            tLeave = System.Math.Max(t1, t2);
            return true;
        }

        private static Vector3 Flat(Vector3 v) => new Vector3(v.X, v.Y, 0f);

        private static float Snap(float v) => (float)System.Math.Round(v / Spacing) * Spacing;

        /// <summary>The nearest point on a road (or lane) and whether that road runs north-south.</summary>
        internal static (Vector3 point, bool vertical) RoadPoint(Vector3 v)
        {
            float dx = System.Math.Abs(v.X - Snap(v.X)), dy = System.Math.Abs(v.Y - Snap(v.Y));
            return dx <= dy ? (new Vector3(Snap(v.X), v.Y, 0f), true) : (new Vector3(v.X, Snap(v.Y), 0f), false);
        }

        internal static bool IsWater(Vector3 v) => v.X >= SeaX && InterioredBlock(v) == 0;

        /// <summary>The block a point stands in, numbered from 1; 0 on a road or lane.</summary>
        internal static int InterioredBlock(Vector3 v)
        {
            float fx = v.X - (float)System.Math.Floor(v.X / Spacing) * Spacing, fy = v.Y - (float)System.Math.Floor(v.Y / Spacing) * Spacing;
            if (fx <= BlockInset || fx >= Spacing - BlockInset || fy <= BlockInset || fy >= Spacing - BlockInset)
            {
                return 0;
            }
            return 1 + (((int)System.Math.Floor(v.X / Spacing) + 1000) * 2000) + ((int)System.Math.Floor(v.Y / Spacing) + 1000);
        }

        internal static float GroundZ(Vector3 v) => v.X < SeaX ? 0f : InterioredBlock(v) != 0 ? 8f : -20f;

        internal static string ZoneAt(Vector3 v) => zones.First(z => v.X >= z.x0 && v.X < z.x1 && v.Y >= z.y0 && v.Y < z.y1).name;

        internal static bool IsCountryside(Vector3 v) => v.Y >= 1000f;

        /// <summary>
        /// Vehicle nodes near a point, nearest first: type 3 the water lanes, 0 the main roads
        /// (every fifth road), any other type every road.
        /// </summary>
        internal static List<Vector3> NodesNear(Vector3 v, int nodeType)
        {
            var nodes = new List<Vector3>();
            for (int radius = 1; nodes.Count == 0 && radius <= 64; radius *= 2)
            {
                float cx = Snap(v.X), cy = Snap(v.Y);
                for (float line = -radius; line <= radius; line++)
                {
                    for (float step = -radius * 5; step <= radius * 5; step++)
                    {
                        nodes.Add(new Vector3(cx + line * Spacing, (float)System.Math.Round(v.Y / NodeStep) * NodeStep + step * NodeStep, 0f));
                        nodes.Add(new Vector3((float)System.Math.Round(v.X / NodeStep) * NodeStep + step * NodeStep, cy + line * Spacing, 0f));
                    }
                }
                nodes.RemoveAll(n => !IsNode(n, nodeType));
            }
            return nodes.Distinct().OrderBy(n => Flat(v).DistanceTo(n)).ToList();
        }

        private static bool IsNode(Vector3 n, int nodeType)
        {
            bool sea = n.X >= SeaX + Spacing / 2, land = n.X < SeaX - Spacing / 2;
            bool main = n.X % 500f == 0f || n.Y % 500f == 0f;
            return nodeType == 3 ? sea : land && (nodeType != 0 || main);
        }

        /// <summary>Heading of a node: north along north-south roads, west along the others.</summary>
        internal static float NodeHeading(Vector3 n) => n.X % Spacing == 0f ? 0f : 90f;

        /// <summary>Minor countryside roads are switched off for traffic.</summary>
        internal static bool IsSwitchedOff(Vector3 n) => IsCountryside(n) && n.X % 500f != 0f && n.Y % 500f != 0f;

        internal static bool IsOnRoad(Vector3 v)
        {
            Vector3 road = RoadPoint(v).point;
            return !IsWater(v) && v.X < SeaX && Flat(v).DistanceTo(road) <= 6f;
        }

        /// <summary>The nearest sidewalk point, 8 units beside a land road; none at sea.</summary>
        internal static Vector3? SidewalkNear(Vector3 v)
        {
            if (v.X >= SeaX - Spacing / 2)
            {
                return null;
            }
            (Vector3 road, bool vertical) = RoadPoint(v);
            float side = (vertical ? v.X - road.X : v.Y - road.Y) >= 0 ? 8f : -8f;
            return vertical ? new Vector3(road.X + side, road.Y, 0f) : new Vector3(road.X, road.Y + side, 0f);
        }

        internal static int NodeId(Vector3 n) => 1 + ((int)(n.X / NodeStep) + 10000) * 20000 + (int)(n.Y / NodeStep) + 10000;

        internal static Vector3 NodeFromId(int id) => new Vector3(((id - 1) / 20000 - 10000) * NodeStep, ((id - 1) % 20000 - 10000) * NodeStep, 0f);

        internal static float HeadingOf(float dx, float dy) => (float)((System.Math.Atan2(-dx, dy) * 180.0 / System.Math.PI + 360.0) % 360.0);

        /// <summary>Out of the player's sight: beyond 1500 units or behind a block.</summary>
        internal static bool IsHiddenFromPlayer(Vector3 v)
        {
            Vector3 eye = Game.Player.Character.Position;
            return eye.DistanceTo(v) > 1500f || Raycast(eye, v, IntersectOptions.Map).DitHitAnything;
        }
    }
}

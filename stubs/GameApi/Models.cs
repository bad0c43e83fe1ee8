// Stand-in for the game's scripting library: the table of the models and weapons that the mod and
// its ini name (seats, kind, size, ped type, weapon group), with the game's name hash.
using System;
using System.Collections.Generic;
using System.Linq;
using GTA.Math;

namespace GTA
{
    /// <summary>
    /// Every model of a kind shares one size here, and peds share one size too, whereas each model
    /// in the game has dimensions of its own.
    /// </summary>
    internal static class Models
    {
        internal sealed class Info
        {
            public string Name;
            /// <summary>c car, b boat, s submarine, h helicopter, p plane, m ped.</summary>
            public char Kind;
            public int Seats;
            public int PedType;
            public bool Siren, Searchlight;
            public int[] TurretSeats = new int[0];
            public Vector3 Size;
        }

        // name ... : kind seats [siren] [searchlight] [turret=seat,seat]; peds: name ... : m pedtype
        private const string Table = @"
police police2 police3 police4 sheriff sheriff2 pranger fbi fbi2 lguard : c 4 siren
policet riot : c 8 siren
riot2 : c 6 siren
dilettante2 mesa3 rumpo3 guardian crusader patriot3 : c 4
caracara caracara2 : c 4 turret=2
barracks barracks3 : c 10
barrage : c 3 turret=1,2
insurgent insurgent3 : c 9 turret=7
insurgent2 : c 6
menacer : c 4 turret=2
dune3 : c 3 turret=1
scarab scarab2 rhino : c 1
khanjali apc : c 4 turret=0
predator : b 4 siren
dinghy2 dinghy3 dinghy4 dinghy5 : b 4
patrolboat : b 8 turret=1,2
submersible submersible2 : s 1
annihilator annihilator2 : h 6 searchlight
frogger2 : h 4 searchlight
valkyrie valkyrie2 : h 4 turret=1,2
cargobob cargobob4 : h 6
savage : h 4 turret=0
hunter : h 2 turret=0
lazer strikeforce hydra : p 1
player_zero : m 0
a_m_y_hipster_01 mp_m_freemode_01 s_m_m_chemsec_01 : m 4
a_f_y_hipster_01 : m 5
s_m_y_cop_01 s_f_y_cop_01 s_m_y_sheriff_01 s_f_y_sheriff_01 s_m_y_ranger_01 s_f_y_ranger_01 s_m_y_hwaycop_01 s_m_y_uscg_01 s_m_m_prisguard_01 s_m_m_fibsec_01 mp_m_fibsec_01 s_m_m_ciasec_01 : m 6
s_m_m_paramedic_01 : m 20
s_m_y_fireman_01 : m 21
s_m_y_swat_01 : m 27
a_c_shepherd a_c_retriever a_c_rottweiler a_c_husky : m 28
s_m_y_marine_03 s_m_y_pilot_01 s_m_m_pilot_02 s_m_y_blackops_01 s_m_y_blackops_02 s_m_y_blackops_03 : m 29";

        // group : weapons, strongest group last
        private const string WeaponTable = @"
unarmed : weapon_unarmed
parachute : gadget_parachute
melee : weapon_nightstick weapon_knife weapon_flashlight
pistol : weapon_pistol weapon_combatpistol weapon_appistol weapon_heavypistol weapon_ceramicpistol weapon_snspistol weapon_snspistol_mk2 weapon_pistol50 weapon_navyrevolver
smg : weapon_smg weapon_smg_mk2 weapon_assaultsmg weapon_combatpdw weapon_microsmg weapon_minismg
shotgun : weapon_pumpshotgun weapon_pumpshotgun_mk2 weapon_sawnoffshotgun weapon_assaultshotgun weapon_bullpupshotgun weapon_heavyshotgun weapon_combatshotgun weapon_autoshotgun
sniper : weapon_sniperrifle weapon_heavysniper weapon_heavysniper_mk2 weapon_marksmanrifle weapon_marksmanrifle_mk2
rifle : weapon_carbinerifle weapon_carbinerifle_mk2 weapon_specialcarbine weapon_specialcarbine_mk2 weapon_assaultrifle weapon_assaultrifle_mk2 weapon_advancedrifle weapon_bullpuprifle weapon_bullpuprifle_mk2 weapon_militaryrifle weapon_heavyrifle
mg : weapon_mg weapon_combatmg weapon_combatmg_mk2
thrown : weapon_grenade weapon_stickybomb weapon_pipebomb weapon_proxmine
heavy : weapon_grenadelauncher weapon_compactlauncher weapon_hominglauncher weapon_rpg weapon_firework weapon_railgun weapon_minigun";

        private static readonly Dictionary<uint, Info> models = new Dictionary<uint, Info>();
        private static readonly Dictionary<uint, (string name, WeaponGroup group, int rank)> weapons = new Dictionary<uint, (string, WeaponGroup, int)>();

        static Models()
        {
            foreach (string line in Table.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] halves = line.Split(':');
                string[] words = halves[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                char kind = words[0][0];
                foreach (string name in halves[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var info = new Info { Name = name, Kind = kind, Siren = words.Contains("siren"), Searchlight = words.Contains("searchlight") };
                    if (kind == 'm')
                    {
                        info.PedType = int.Parse(words[1]);
                        info.Size = new Vector3(0.6f, 0.6f, 1.8f);
                    }
                    else
                    {
                        info.Seats = int.Parse(words[1]);
                        info.TurretSeats = words.Where(w => w.StartsWith("turret=")).SelectMany(w => w.Substring(7).Split(',')).Select(int.Parse).ToArray();
                        info.Size = kind == 'p' ? new Vector3(15f, 20f, 5f) : kind == 'h' ? new Vector3(3f, 15f, 4.5f) : kind == 'c' ? new Vector3(2.3f, 5.5f, 2f) : new Vector3(3f, 9f, 2.5f);
                    }
                    models[HashOf(name)] = info;
                }
            }
            int rank = 0;
            foreach (string line in WeaponTable.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] halves = line.Split(':');
                var group = (WeaponGroup)HashOf("group_" + halves[0].Trim());
                foreach (string name in halves[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    weapons[HashOf(name)] = (name.ToUpperInvariant(), group, rank);
                }
                rank++;
            }
        }

        /// <summary>The game's one-at-a-time hash of the lower-case name.</summary>
        internal static uint HashOf(string name)
        {
            uint hash = 0;
            foreach (char c in name.ToLowerInvariant())
            {
                unchecked
                {
                    hash += c;
                    hash += hash << 10;
                    hash ^= hash >> 6;
                }
            }
            unchecked
            {
                hash += hash << 3;
                hash ^= hash >> 11;
                hash += hash << 15;
            }
            return hash;
        }

        /// <summary>
        /// Only the models in the table are known. Any other hash gives null, so this stub cannot
        /// describe the game's other models.
        /// </summary>
        internal static Info Find(uint hash) => models.TryGetValue(hash, out Info info) ? info : null;

        internal static string NameOf(uint hash) => Find(hash)?.Name;

        internal static string WeaponName(WeaponHash hash) => weapons.TryGetValue((uint)hash, out var w) ? w.name : null;

        internal static WeaponGroup WeaponGroupOf(WeaponHash hash) => weapons.TryGetValue((uint)hash, out var w) ? w.group : 0;

        internal static int WeaponRank(WeaponHash hash) => weapons.TryGetValue((uint)hash, out var w) ? w.rank : -1;

        /// <summary>The relationship group a ped of this type starts in.</summary>
        internal static string GroupOfPedType(int pedType)
        {
            switch (pedType)
            {
                case 0: return "PLAYER";
                case 5: return "CIVFEMALE";
                case 6:
                case 27: return "COP";
                case 20: return "MEDIC";
                case 21: return "FIREMAN";
                case 28: return "WILD_ANIMAL";
                case 29: return "ARMY";
                default: return "CIVMALE";
            }
        }
    }
}

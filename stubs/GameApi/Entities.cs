// Stand-in for the game's scripting library: models, entities (peds, vehicles, props), their blips,
// tasks, weapons and groups. Entities live in World until deleted; every answer is read from the
// state that the mod, the natives or the host's commands set.
using System;
using System.Collections.Generic;
using System.Linq;
using GTA.Math;
using GTA.Native;

namespace GTA
{
    public struct Model : IEquatable<Model>
    {
        public Model(string name)
        {
            Name = name;
            Hash = name == null ? 0 : unchecked((int)Models.HashOf(name));
        }

        internal Model(int hash)
        {
            Hash = hash;
            Name = Models.NameOf(unchecked((uint)hash));
        }

        public int Hash { get; }
        internal string Name { get; }
        internal Models.Info Info => Models.Find(unchecked((uint)Hash));
        public bool IsValid => Info != null;
        public bool IsInCdImage => IsValid;

        /// <summary>Loading succeeds for every model in the game's model table.</summary>
        public bool Request(int timeout) => IsValid;

        public Vector3 GetDimensions() => Info?.Size ?? Vector3.Zero;

        public static implicit operator Model(string name) => new Model(name);
        public static implicit operator Model(VehicleHash hash) => new Model(unchecked((int)hash));
        public static implicit operator Model(PedHash hash) => new Model(unchecked((int)hash));
        public static explicit operator VehicleHash(Model model) => unchecked((VehicleHash)model.Hash);
        public static bool operator ==(Model a, Model b) => a.Hash == b.Hash;
        public static bool operator !=(Model a, Model b) => a.Hash != b.Hash;
        public bool Equals(Model other) => Hash == other.Hash;
        public override bool Equals(object obj) => obj is Model m && Equals(m);
        public override int GetHashCode() => Hash;
        public override string ToString() => Name ?? "0x" + Hash.ToString("X8");
    }

    public abstract class Entity
    {
        private static int nextHandle = 1;
        private Vector3 position;
        internal bool exists = true;
        internal Blip blip;
        internal float speed;

        internal Entity(Model model, Vector3 position, float heading)
        {
            Handle = nextHandle++;
            Model = model;
            this.position = position;
            Heading = heading;
            World.Entities.Add(this);
        }

        public int Handle { get; }
        public Model Model { get; }
        public float Heading { get; set; }
        public int Health { get; set; }
        public int MaxHealth { get; set; }
        public bool IsPersistent { get; set; } = true;
        public bool FreezePosition { get; set; }
        public bool IsFireProof { get; set; }
        public bool IsBulletProof { get; set; }
        /// <summary>
        /// Always false in this stub, unlike ScriptHookVDotNet, which asks the game whether the
        /// entity is burning; fire never shows here.
        /// </summary>
        public bool IsOnFire => false;
        public bool IsDead => Health <= 0;
        public bool IsAlive => !IsDead;

        public virtual Vector3 Position
        {
            get => position;
            set => position = value;
        }

        public Vector3 ForwardVector
        {
            get
            {
                double h = Heading * System.Math.PI / 180.0;
                return new Vector3((float)-System.Math.Sin(h), (float)System.Math.Cos(h), 0f);
            }
        }

        /// <summary>
        /// Pitch and roll are always zero in this stub, while the library reads the entity's full
        /// rotation from the game; only the heading carries over.
        /// </summary>
        public Vector3 Rotation => new Vector3(0f, 0f, Heading);

        /// <summary>
        /// Built from the heading alone, so a tilted entity gets the same offset as a level one,
        /// unlike the library, which asks the game using the entity's full orientation.
        /// </summary>
        public Vector3 GetOffsetInWorldCoords(Vector3 offset) => Position + ForwardVector * offset.Y + new Vector3(ForwardVector.Y, -ForwardVector.X, 0f) * offset.X + new Vector3(0f, 0f, offset.Z);

        /// <summary>Hidden from the player by distance or by a block in between.</summary>
        public bool IsOccluded => World.IsHiddenFromPlayer(Position);

        /// <summary>The entity's blip; one that does not exist when it has none.</summary>
        public Blip CurrentBlip => blip ?? new Blip(null);

        public Blip AddBlip() => blip = new Blip(this);

        public bool Exists() => exists;

        public void MarkAsNoLongerNeeded() => IsPersistent = false;

        public virtual void Delete()
        {
            exists = false;
            blip?.Remove();
            World.Entities.Remove(this);
        }

        public static bool operator ==(Entity a, Entity b) => ReferenceEquals(a, b);
        public static bool operator !=(Entity a, Entity b) => !ReferenceEquals(a, b);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => Handle;
    }

    public sealed class Prop : Entity
    {
        internal Prop(Model model, Vector3 position) : base(model, position, 0f)
        {
        }
    }

    public sealed class Blip
    {
        private readonly Entity owner;

        internal Blip(Entity owner)
        {
            this.owner = owner;
        }

        public BlipSprite Sprite { get; set; } = BlipSprite.Standard;
        public BlipColor Color { get; set; } = BlipColor.White;
        public string Name { get; set; } = "";
        public float Scale { get; set; } = 1f;
        public bool IsFriendly { get; set; }
        public bool IsShortRange { get; set; }
        public int Alpha { get; set; } = 255;
        public int Rotation { get; set; }

        public bool Exists() => owner != null && owner.blip == this;

        public void Remove()
        {
            if (Exists())
            {
                owner.blip = null;
            }
        }

        public override string ToString() => Exists() ? (int)Sprite + "/" + (int)Color + " \"" + Name + "\"" + (IsShortRange ? " short-range" : "") : "none";
    }

    public sealed class PedGroup
    {
        internal Ped Leader;

        public FormationType FormationType { get; set; }

        public void Add(Ped ped, bool leader)
        {
            ped.group = this;
            if (leader)
            {
                Leader = ped;
            }
        }

        public override string ToString() => Leader?.Handle.ToString() ?? "no-leader";
    }

    public sealed class Ped : Entity
    {
        internal PedGroup group;
        internal Vehicle vehicle;
        internal VehicleSeat seat = VehicleSeat.None;
        internal Entity killer;
        internal int lastShot = int.MinValue / 2;
        internal int pedType;
        internal readonly Dictionary<ulong, object> natives = new Dictionary<ulong, object>();

        internal Ped(Model model, Vector3 position, float heading) : base(model, position, heading)
        {
            MaxHealth = Health = 200;
            pedType = model.Info?.PedType ?? 4;
            RelationshipGroup = unchecked((int)Models.HashOf(Models.GroupOfPedType(pedType)));
            Task = new Tasks(this);
            Weapons = new WeaponCollection(this);
        }

        public Tasks Task { get; }
        public WeaponCollection Weapons { get; }
        public int RelationshipGroup { get; set; }
        public int Money { get; set; }
        public int Accuracy { get; set; }
        public int Armor { get; set; }
        public int ShootRate { get; set; }
        public FiringPattern FiringPattern { get; set; }
        public bool CanSwitchWeapons { get; set; }
        public bool DiesInstantlyInWater { get; set; }
        public bool DrownsInWater { get; set; } = true;
        public bool CanWrithe { get; set; } = true;
        public bool CanSufferCriticalHits { get; set; } = true;
        public bool AlwaysDiesOnLowHealth { get; set; } = true;
        public bool AlwaysKeepTask { get; set; }
        public bool BlockPermanentEvents { get; set; }
        public bool NeverLeavesGroup { get; set; }
        public Vehicle LastVehicle { get; private set; }

        public override Vector3 Position
        {
            get => vehicle != null ? vehicle.Position : base.Position;
            set => base.Position = value;
        }

        public Vehicle CurrentVehicle => vehicle;
        public VehicleSeat SeatIndex => seat;

        /// <summary>The group the ped is in; null for a ped in none.</summary>
        public PedGroup CurrentPedGroup
        {
            get => group;
            internal set => group = value;
        }

        public bool IsOnFoot => vehicle == null;
        public bool IsInBoat => vehicle != null && vehicle.Model.Info.Kind == 'b';
        public bool IsInSub => vehicle != null && vehicle.Model.Info.Kind == 's';
        public bool IsInHeli => vehicle != null && vehicle.Model.Info.Kind == 'h';
        public bool IsInFlyingVehicle => IsInHeli || (vehicle != null && vehicle.Model.Info.Kind == 'p');
        public bool IsInWater => IsOnFoot ? World.IsWater(Position) && Position.Z < 1f : vehicle.IsInWater;
        public bool IsSwimming => IsOnFoot && IsAlive && World.IsWater(Position) && Position.Z < 1f;
        public bool IsSwimmingUnderWater => IsSwimming && Position.Z < -1f;
        public bool IsInAir => IsOnFoot && Position.Z > World.GroundZ(Position) + 2f;
        public bool IsShooting => IsAlive && Game.GameTime - lastShot < 1000;
        /// <summary>
        /// Reloading, jacking, stealth kills, trying locked doors, getting into a vehicle and
        /// sprinting are fixed to false in this stub, where the library asks the game each time.
        /// </summary>
        public bool IsReloading => false;
        public bool IsDoingDriveBy => IsShooting && vehicle != null;
        public bool IsJacking => false;
        public bool IsPerformingStealthKill => false;
        public bool IsTryingToEnterALockedVehicle => false;
        public bool IsGettingIntoAVehicle => false;
        public bool IsIdle => Task.Current == null;
        public bool IsWalking => Task.Current == "GoTo";
        public bool IsRunning => Task.Current == "RunTo";
        public bool IsSprinting => false;
        public bool IsStopped => (vehicle?.speed ?? speed) == 0f;
        public bool IsFleeing => Task.Current == "FleeFrom";
        public bool IsInCombat => IsAlive && Task.Current == "FightAgainst";

        /// <summary>In combat with a ped that its fight, chase or mission task aims at.</summary>
        public bool IsInCombatAgainst(Ped target) => IsAlive && Task.Target == target && Task.Current != "FleeFrom";

        /// <summary>
        /// Always null in this stub, unlike the library, which returns the vehicle the ped is
        /// trying to enter.
        /// </summary>
        public Vehicle GetVehicleIsTryingToEnter() => null;
        public Entity GetKiller() => killer;

        /// <summary>Config flags change nothing that this stand-in shows.</summary>
        public void SetConfigFlag(int flag, bool value)
        {
        }

        public void ApplyDamage(int damage) => Health = System.Math.Max(0, Health - damage);

        public void Kill() => Health = 0;

        public void SetIntoVehicle(Vehicle target, VehicleSeat targetSeat)
        {
            Ped taken = target.GetPedOnSeat(targetSeat);
            if (taken != null && taken != this)
            {
                taken.LeaveVehicle();
            }
            LeaveVehicle();
            target.seats[targetSeat] = this;
            vehicle = target;
            seat = targetSeat;
        }

        internal void LeaveVehicle()
        {
            if (vehicle != null)
            {
                vehicle.seats.Remove(seat);
                base.Position = vehicle.Position + new Vector3(2f, 0f, 0f);
                LastVehicle = vehicle;
                vehicle = null;
                seat = VehicleSeat.None;
            }
        }

        public override void Delete()
        {
            LeaveVehicle();
            base.Delete();
        }
    }

    public sealed class Vehicle : Entity
    {
        internal readonly SortedDictionary<VehicleSeat, Ped> seats = new SortedDictionary<VehicleSeat, Ped>();

        internal Vehicle(Model model, Vector3 position, float heading) : base(model, position, heading)
        {
            MaxHealth = Health = 1000;
        }

        public int PassengerSeats => Model.Info.Seats - 1;
        public Ped[] Occupants => seats.Values.ToArray();
        public Ped Driver => GetPedOnSeat(VehicleSeat.Driver);
        public float EngineHealth { get; set; } = 1000f;
        public float PetrolTankHealth { get; set; } = 1000f;
        public bool IsDriveable => exists && EngineHealth > 0f;
        public float Speed => speed;
        public bool IsStopped => speed == 0f;
        public string DisplayName => Model.Name.ToUpperInvariant();
        public bool HasSiren => Model.Info.Siren;
        public bool SirenActive { get; set; }
        public bool LightsOn { get; set; }
        public bool EngineRunning { get; set; }
        public bool CanTiresBurst { get; set; } = true;
        public int Livery { get; set; }
        public VehicleLockStatus LockStatus { get; set; }
        public VehicleLandingGear LandingGear { get; set; }
        public VehicleColor PrimaryColor { get; set; }
        public VehicleColor SecondaryColor { get; set; }
        public VehicleWindowTint WindowTint { get; set; }
        public NumberPlateType NumberPlateType { get; set; }
        internal bool IsInWater => World.IsWater(Position) && Position.Z < 1f;

        public bool IsSeatFree(VehicleSeat seat) => GetPedOnSeat(seat) == null;

        public Ped GetPedOnSeat(VehicleSeat seat) => seats.TryGetValue(seat, out Ped ped) ? ped : null;

        /// <summary>A new ped on a free seat the model has; null for a taken or missing seat.</summary>
        public Ped CreatePedOnSeat(VehicleSeat seat, Model model)
        {
            if (model.Info?.Kind != 'm' || (int)seat < -1 || (int)seat >= PassengerSeats || !IsSeatFree(seat))
            {
                return null;
            }
            var ped = new Ped(model, Position, Heading);
            ped.SetIntoVehicle(this, seat);
            return ped;
        }

        public void PlaceOnGround() => Position = new Vector3(Position.X, Position.Y, World.GroundZ(Position));

        public void Repair()
        {
            Health = MaxHealth;
            EngineHealth = PetrolTankHealth = 1000f;
        }

        // Washing and mods change nothing that this stand-in shows.
        public void Wash()
        {
        }

        public void InstallModKit()
        {
        }

        public void SetMod(VehicleMod mod, int index, bool variations)
        {
        }

        public void ToggleMod(VehicleToggleMod mod, bool on)
        {
        }

        /// <summary>
        /// No blast happens in this stub: only the vehicle's health values and its occupants
        /// change, while the library has the game explode the vehicle, which can also hit what is
        /// nearby.
        /// </summary>
        public void Explode()
        {
            EngineHealth = -4000f;
            PetrolTankHealth = -1000f;
            Health = 0;
            foreach (Ped ped in Occupants)
            {
                ped.Kill();
            }
        }

        public override void Delete()
        {
            foreach (Ped ped in Occupants)
            {
                ped.LeaveVehicle();
            }
            base.Delete();
        }
    }

    /// <summary>The ped's last task: its name and what it aims at.</summary>
    public sealed class Tasks
    {
        private readonly Ped ped;

        internal Tasks(Ped ped)
        {
            this.ped = ped;
        }

        internal string Current;
        internal Entity Target;
        internal Vector3 Destination;
        internal int GameTaskIndex;

        internal void Set(string name, Entity target, Vector3 destination, int gameTaskIndex = 0)
        {
            Current = name;
            Target = target;
            Destination = target?.Position ?? destination;
            GameTaskIndex = gameTaskIndex;
            if (name != null && Destination.DistanceTo(ped.Position) > 0.1f)
            {
                // Turning toward what the task aims at; a driver turns the vehicle.
                Vector3 d = Destination - ped.Position;
                float heading = World.HeadingOf(d.X, d.Y);
                if (name == "FleeFrom")
                {
                    heading = (heading + 180f) % 360f;
                }
                ped.Heading = heading;
                if (ped.SeatIndex == VehicleSeat.Driver)
                {
                    ped.CurrentVehicle.Heading = heading;
                }
            }
        }

        public void VehicleChase(Ped target) => Set("VehicleChase", target, default(Vector3));
        public void FightAgainst(Ped target) => Set("FightAgainst", target, default(Vector3), 343);
        public void FleeFrom(Ped target) => Set("FleeFrom", target, default(Vector3));
        public void GoTo(Vector3 position) => Set("GoTo", null, position);
        public void RunTo(Vector3 position) => Set("RunTo", null, position);
        public void WanderAround() => Set("WanderAround", null, ped.Position);
        public void GuardCurrentPosition() => Set("GuardCurrentPosition", null, ped.Position);
        public void ClearAll() => Set(null, null, ped.Position);

        /// <summary>
        /// Both arguments are dropped in this stub and the ped is out at once; the library gives
        /// the game a leave-vehicle task that uses the door choice and plays out over time.
        /// </summary>
        public void LeaveVehicle(Vehicle vehicle, bool closeDoor) => LeaveVehicle(LeaveVehicleFlags.None);

        /// <summary>The ped is out at once, and so idle.</summary>
        public void LeaveVehicle(LeaveVehicleFlags flags)
        {
            ped.LeaveVehicle();
            ClearAll();
        }

        public override string ToString() => Current == null ? "none" : Current + (Target == Game.Player.Character ? "(player)" : Target != null ? "(" + Target.Handle + ")" : "" + Destination);
    }

    public sealed class Weapon
    {
        internal readonly HashSet<WeaponComponent> Components = new HashSet<WeaponComponent>();

        internal Weapon(WeaponHash hash)
        {
            Hash = hash;
        }

        public WeaponHash Hash { get; }
        public bool IsPresent => Hash != WeaponHash.Unarmed;
        public string Name => Models.WeaponName(Hash);
        public WeaponGroup Group => Models.WeaponGroupOf(Hash);

        public void SetComponent(WeaponComponent component, bool on)
        {
            if (on)
            {
                Components.Add(component);
            }
            else
            {
                Components.Remove(component);
            }
        }

        public bool IsComponentActive(WeaponComponent component) => Components.Contains(component);
    }

    public sealed class WeaponCollection
    {
        private readonly Ped owner;
        private readonly Dictionary<WeaponHash, Weapon> weapons = new Dictionary<WeaponHash, Weapon>();
        private Weapon current;
        private static readonly Weapon unarmed = new Weapon(WeaponHash.Unarmed);

        internal WeaponCollection(Ped owner)
        {
            this.owner = owner;
        }

        public Weapon Current => current ?? unarmed;

        /// <summary>The drawn weapon, held at the ped's own position; none when unarmed.</summary>
        public Entity CurrentWeaponObject => Current.IsPresent ? owner : null;

        /// <summary>The weapon of the strongest group the ped carries.</summary>
        public Weapon BestWeapon => weapons.Values.OrderByDescending(w => Models.WeaponRank(w.Hash)).FirstOrDefault() ?? unarmed;

        /// <summary>Gives a weapon of the game's weapon table; any other hash gives nothing.</summary>
        public Weapon Give(WeaponHash hash, int ammo, bool equipNow, bool isAmmoLoaded)
        {
            if (Models.WeaponName(hash) == null)
            {
                return unarmed;
            }
            if (!weapons.TryGetValue(hash, out Weapon weapon))
            {
                weapons[hash] = weapon = new Weapon(hash);
            }
            // The ammo count and isAmmoLoaded are ignored in this stub, while the library passes
            // them to the game; no ammo is tracked here.
            if (equipNow)
            {
                current = weapon;
            }
            return weapon;
        }

        public Weapon Give(string name, int ammo, bool equipNow, bool isAmmoLoaded) => Give((WeaponHash)Models.HashOf(name), ammo, equipNow, isAmmoLoaded);

        public bool HasWeapon(WeaponHash hash) => weapons.ContainsKey(hash);

        public bool Select(WeaponHash hash) => Select(hash, true);

        /// <summary>
        /// equipNow is ignored in this stub and a carried weapon becomes current at once; the
        /// library passes the choice to the game.
        /// </summary>
        public bool Select(WeaponHash hash, bool equipNow)
        {
            if (weapons.TryGetValue(hash, out Weapon weapon))
            {
                current = weapon;
            }
            return weapon != null;
        }

        public void RemoveAll()
        {
            weapons.Clear();
            current = null;
        }

        internal Weapon Find(WeaponHash hash) => weapons.TryGetValue(hash, out Weapon weapon) ? weapon : null;
    }
}

// Stand-in game server: the players, the catalogue and the seed, all in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    sealed record Gear(string Code, string Name, string Type, int Attack, int Defense, int Upkeep, int Cost, string Image, bool Loot);

    sealed record Property(string Code, string Name, int BaseCost, int Income, string Image);

    sealed record Quest(string Code, string Category, string Description, int Intellect, int Risk, int GoldMin, int GoldMax, int Exp,
        int Power, (string Code, int Count)[] GearReq, (string Code, int Count)[] PropertyReq, string RewardGear)
    {
        public const int Mastery = 5;
        public string Image => Code.ToLowerInvariant() + ".png";
    }

    sealed record ShopItem(string Name, string Description, string Cost, string Type);

    sealed class Message
    {
        public int Id;
        public bool Unread;
        public Player From;
        public string Subject, Body;
        public DateTime Date;
    }

    sealed class Request
    {
        public int Id;
        public Player From;
    }

    sealed class Player
    {
        public const int HealthCycle = 180, EnergyCycle = 180, IntellectCycle = 180, GoldCycle = 3600, BaseIncome = 10;

        public int Id;
        public string Name, Email, PasswordHash, Key, ArmyCode, Class, God;
        public bool Npc;
        public int Level = 1, Experience, MaxExperience = 10;
        public int Health, MaxHealth, Energy, MaxEnergy, Intellect, MaxIntellect;
        public long Gold, GoldInBank, Bounty;
        public int Ghosts, QuestsDone, BattlesWon, BattlesLost, NumAttacks, NumKills, NumDeaths;
        public int AttackSkill, DefenseSkill, LevelupPoints, TributePoints, TutorialScreen;
        public bool CanReassignPoints, CanChangeGod, CanChangeName, CanChangeClass;
        public bool BattleNotifications = true, MessageNotifications = true;
        public DateTime HealthTick, EnergyTick, IntellectTick, GoldTick, GuardedUntil;
        public Dictionary<string, int> Gear = new Dictionary<string, int>();
        public Dictionary<string, int> Property = new Dictionary<string, int>();
        public Dictionary<string, int> Mastery = new Dictionary<string, int>();
        public List<Player> Citizens = new List<Player>();
        public List<Request> Requests = new List<Request>();
        public List<(Player From, bool Accepted)> Responses = new List<(Player, bool)>();
        public Dictionary<int, List<Message>> Messages = World.Categories.Keys.ToDictionary(k => k, k => new List<Message>());
        public HashSet<Player> Blocked = new HashSet<Player>();

        public int ArmySize => 1 + Citizens.Count + Ghosts;
        public long Income => BaseIncome + Property.Sum(p => (long)World.PropertyByCode[p.Key].Income * p.Value);
        public long Upkeep => Gear.Sum(g => (long)World.GearByCode[g.Key].Upkeep * g.Value);

        public int GearSum(Func<Gear, int> stat)
        {
            return Gear.Sum(g => stat(World.GearByCode[g.Key]) * Math.Min(g.Value, ArmySize));
        }

        public void Tick(DateTime now)
        {
            Refill(ref Health, MaxHealth, ref HealthTick, HealthCycle, now);
            Refill(ref Energy, MaxEnergy, ref EnergyTick, EnergyCycle, now);
            Refill(ref Intellect, MaxIntellect, ref IntellectTick, IntellectCycle, now);
            int cycles = (int)((now - GoldTick).TotalSeconds / GoldCycle);
            if (cycles > 0)
            {
                Gold = Math.Max(0, Gold + cycles * (Income - Upkeep));
                GoldTick = GoldTick.AddSeconds(cycles * GoldCycle);
            }
        }

        static void Refill(ref int value, int max, ref DateTime tick, int cycle, DateTime now)
        {
            int cycles = (int)((now - tick).TotalSeconds / cycle);
            if (value < max)
            {
                value = Math.Min(max, value + cycles);
            }
            value = Math.Min(value, max);
            tick = value >= max ? now : tick.AddSeconds(cycles * cycle);
        }

        public static int SecondsLeft(DateTime tick, int cycle, DateTime now, bool full)
        {
            return full ? 0 : Math.Max(1, (int)Math.Ceiling(cycle - (now - tick).TotalSeconds));
        }

        public void GainExperience(int amount)
        {
            Experience += amount;
            while (Experience >= MaxExperience)
            {
                Level++;
                LevelupPoints += 5;
                MaxExperience = 5 * Level * (Level + 1);
                Health = MaxHealth;
                Energy = MaxEnergy;
                Intellect = MaxIntellect;
            }
        }

        public void NewCharacter(DateTime now)
        {
            Level = 1;
            Experience = 0;
            MaxExperience = 10;
            MaxHealth = 100;
            Health = 60;
            MaxEnergy = 10;
            Energy = 8;
            MaxIntellect = 12;
            Intellect = 10;
            Gold = 1000;
            GoldInBank = 0;
            Ghosts = QuestsDone = BattlesWon = BattlesLost = NumAttacks = NumKills = NumDeaths = 0;
            AttackSkill = DefenseSkill = 3;
            LevelupPoints = 5;
            CanReassignPoints = CanChangeGod = CanChangeName = CanChangeClass = false;
            Gear = new Dictionary<string, int> { ["W_0001"] = 1, ["L_0001"] = 1 };
            Property = new Dictionary<string, int> { ["P_0001"] = 1 };
            Mastery.Clear();
            HealthTick = EnergyTick = IntellectTick = GoldTick = now;
            GuardedUntil = now;
        }
    }

    static class World
    {
        public const int TaxPercent = 10, MinimumDeposit = 100, DepreciationPercent = 50;
        public const int Wall = 2, BattleRecord = 3, PrivateMessages = 4, CitizenBroadcast = 6;

        public static readonly Dictionary<int, string> Categories = new Dictionary<int, string>
        {
            [Wall] = "Wall", [BattleRecord] = "Battle Record", [PrivateMessages] = "Private Messages", [CitizenBroadcast] = "Citizen Broadcast"
        };

        public static readonly string[] Classes = { "Philosopher", "Soldier", "Statesman" };
        public static readonly string[] Gods = { "Aphrodite", "Ares", "Athena", "Demeter", "Poseidon", "Zeus" };

        public static readonly Gear[] GearList =
        {
            new Gear("W_0001", "Pugio", "w", 2, 0, 0, 100, "pugio.png", false),
            new Gear("W_0002", "Gladius", "w", 4, 1, 2, 300, "gladius.png", false),
            new Gear("W_0003", "Spear", "w", 6, 1, 4, 600, "spear.png", false),
            new Gear("W_0004", "Bow of Apollo", "w", 10, 2, 10, 1500, "bow_of_apollo.png", false),
            new Gear("A_0001", "Leather Shield", "a", 0, 2, 0, 100, "leather_shield.png", false),
            new Gear("A_0002", "Bronze Helmet", "a", 1, 4, 2, 300, "bronze_helmet.png", false),
            new Gear("A_0003", "Hoplon", "a", 1, 7, 5, 700, "hoplon.png", false),
            new Gear("A_0004", "Aegis", "a", 2, 12, 12, 1800, "aegis.png", false),
            new Gear("S_0001", "Horse", "s", 2, 2, 2, 400, "horse.png", false),
            new Gear("S_0002", "Chariot", "s", 5, 3, 6, 1000, "chariot.png", false),
            new Gear("S_0003", "Trireme", "s", 6, 6, 10, 2000, "trireme.png", false),
            new Gear("L_0001", "Hydra Scale", "a", 0, 6, 0, 500, "hydra_scale.png", true),
            new Gear("L_0002", "Cyclops Club", "w", 8, 0, 0, 800, "cyclops_club.png", true),
            new Gear("L_0003", "Golden Fleece", "s", 5, 5, 0, 1200, "golden_fleece.png", true),
        };

        public static readonly Property[] PropertyList =
        {
            new Property("P_0001", "Farm", 100, 5, "farm.png"),
            new Property("P_0002", "Olive Grove", 300, 12, "olive_grove.png"),
            new Property("P_0003", "Vineyard", 600, 20, "vineyard.png"),
            new Property("P_0004", "Market", 1200, 35, "market.png"),
            new Property("P_0005", "Harbor", 2500, 60, "harbor.png"),
            new Property("P_0006", "Temple", 5000, 100, "temple.png"),
        };

        static readonly (string, int)[] None = Array.Empty<(string, int)>();

        public static readonly Quest[] QuestList =
        {
            new Quest("Q_0001", "Gaia", "Visit the temple of Zeus", 1, 0, 5, 10, 2, 0, None, None, null),
            new Quest("Q_0002", "Gaia", "Clear the olive groves of wolves", 2, 1, 10, 20, 3, 5, new[] { ("W_0001", 1) }, None, "L_0002"),
            new Quest("Q_0003", "Gaia", "Escort the harvest to Athens", 2, 1, 15, 25, 4, 10, None, new[] { ("P_0001", 1) }, null),
            new Quest("Q_0004", "Okeanos", "Sail to the isle of Crete", 3, 2, 25, 40, 5, 12, new[] { ("S_0001", 1) }, None, null),
            new Quest("Q_0005", "Okeanos", "Calm the wrath of Poseidon", 3, 2, 30, 50, 6, 14, None, None, null),
            new Quest("Q_0006", "Okeanos", "Outrun the sirens", 4, 3, 40, 60, 7, 20, None, None, "L_0001"),
            new Quest("Q_0007", "Erebos", "Cross the river Styx", 4, 2, 50, 80, 8, 25, new[] { ("A_0002", 2) }, None, null),
            new Quest("Q_0008", "Erebos", "Pay the toll of Charon", 4, 2, 60, 90, 9, 28, None, new[] { ("P_0002", 1), ("P_0001", 1) }, null),
            new Quest("Q_0009", "Erebos", "Find the shade of Eurydice", 5, 3, 70, 110, 10, 32, None, None, null),
            new Quest("Q_0010", "Tartarus", "Bind the Titans in chains", 5, 3, 90, 140, 12, 40, new[] { ("W_0003", 2), ("W_0001", 1) }, None, null),
            new Quest("Q_0011", "Tartarus", "Slay the Hydra of Lerna", 6, 4, 120, 180, 14, 45, None, None, "L_0001"),
            new Quest("Q_0012", "Tartarus", "Escape the Labyrinth", 6, 3, 110, 160, 13, 50, None, new[] { ("P_0003", 1) }, null),
            new Quest("Q_0013", "Elysium", "Feast with the heroes", 6, 1, 150, 220, 15, 55, None, new[] { ("P_0004", 1) }, null),
            new Quest("Q_0014", "Elysium", "Win the games of Patroclus", 7, 2, 180, 260, 17, 60, new[] { ("S_0002", 1) }, None, null),
            new Quest("Q_0015", "Elysium", "Walk the fields of asphodel", 7, 2, 200, 300, 18, 65, None, None, "L_0003"),
            new Quest("Q_0016", "Olympus", "Steal fire from the gods", 8, 4, 300, 450, 22, 80, new[] { ("W_0004", 1) }, None, null),
            new Quest("Q_0017", "Olympus", "Stand before the council of Zeus", 8, 3, 350, 500, 24, 90, None, new[] { ("P_0006", 1) }, null),
            new Quest("Q_0018", "Olympus", "Defeat the giant Typhon", 9, 4, 400, 600, 26, 100, new[] { ("A_0004", 1) }, None, "L_0003"),
        };

        public static readonly ShopItem[] ShopItems =
        {
            new ShopItem("tapjoyOffers", "Watch offers for free Tribute Coins", "0", "ads-tj"),
            new ShopItem("guardian1", "Guardian: rivals cannot attack you for 1 hour", "5", "tribute"),
            new ShopItem("guardian8", "Guardian: rivals cannot attack you for 8 hours", "25", "tribute"),
            new ShopItem("refillIntellect", "Refill your intellect", "10", "tribute"),
            new ShopItem("refillEnergy", "Refill your energy", "10", "tribute"),
            new ShopItem("oneHourIncome", "Collect one hour of income now", "5", "tribute"),
            new ShopItem("elevenHourIncome", "Collect eleven hours of income now", "40", "tribute"),
            new ShopItem("addGhost", "Add a ghost soldier to your army", "15", "tribute"),
            new ShopItem("changeName", "Change your name", "20", "tribute"),
            new ShopItem("changeGod", "Change your god", "20", "tribute"),
            new ShopItem("changeClass", "Change your class", "20", "tribute"),
            new ShopItem("reassign10Points", "Reassign up to 10 skill points", "15", "tribute"),
            new ShopItem("resetCharacter", "Start again with a fresh character", "0", "tribute"),
            new ShopItem(Pack + "10", "10 Tribute Coins", "$0.99", "itunes"),
            new ShopItem(Pack + "100", "100 Tribute Coins", "$7.99", "itunes"),
            new ShopItem(Pack + "250", "250 Tribute Coins", "$17.99", "itunes"),
            new ShopItem(Pack + "500", "500 Tribute Coins", "$34.99", "itunes"),
            new ShopItem(Pack + "1000", "1000 Tribute Coins", "$69.99", "itunes"),
        };

        public const string Pack = "com.galrevel.elysium.elysiumtributecoins";

        public static readonly Dictionary<string, Gear> GearByCode = GearList.ToDictionary(g => g.Code);
        public static readonly Dictionary<string, Property> PropertyByCode = PropertyList.ToDictionary(p => p.Code);

        public static readonly List<Player> Players = new List<Player>();
        public static readonly HashSet<string> Receipts = new HashSet<string>();
        static int nextUserId = 1000, nextMessageId = 100, nextRequestId = 1000;

        public static Player ByName(string name)
        {
            return Players.FirstOrDefault(p => string.Equals(p.Name, name?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public static Player ByArmyCode(string code)
        {
            return Players.FirstOrDefault(p => string.Equals(p.ArmyCode, code?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public static string Hash(string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));
        }

        public static Player AddPlayer(string name, string password, string email, string cls, string god, DateTime now)
        {
            string code;
            do
            {
                code = RandomNumberGenerator.GetString("ABCDEFGHJKLMNPQRSTUVWXYZ23456789", 6);
            }
            while (ByArmyCode(code) != null);
            var p = new Player
            {
                Id = nextUserId++, Name = name, Email = email, PasswordHash = Hash(password), Key = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(),
                ArmyCode = code, Class = cls, God = god, TributePoints = 20,
            };
            p.NewCharacter(now);
            Players.Add(p);
            return p;
        }

        public static Message Post(Player to, int category, Player from, string subject, string body, DateTime date)
        {
            var m = new Message { Id = nextMessageId++, Unread = to != from, From = from, Subject = subject, Body = body, Date = date };
            to.Messages[category].Insert(0, m);
            return m;
        }

        public static void Invite(Player from, Player to)
        {
            to.Requests.Add(new Request { Id = nextRequestId++, From = from });
        }

        public static void Answer(Player owner, Request request, bool accept)
        {
            owner.Requests.Remove(request);
            if (accept && !owner.Citizens.Contains(request.From))
            {
                owner.Citizens.Add(request.From);
                request.From.Citizens.Add(owner);
            }
            request.From.Responses.Add((owner, accept));
        }

        public static void Seed(DateTime now)
        {
            Player Npc(string name, string code, string cls, string god, int level, int atk, int def, long gold, long bounty, string gear, string property)
            {
                var p = AddPlayer(name, "olympus", name.ToLowerInvariant() + "@elysium.example", cls, god, now);
                p.Npc = true;
                p.ArmyCode = code;
                p.Level = level;
                p.MaxExperience = 5 * level * (level + 1);
                p.Experience = 5 * level * (level - 1) + level;
                p.MaxHealth = p.Health = 100 + 10 * level;
                p.MaxEnergy = p.Energy = 10 + level;
                p.MaxIntellect = p.Intellect = 10 + 2 * level;
                p.AttackSkill = atk;
                p.DefenseSkill = def;
                p.Gold = gold;
                p.GoldInBank = gold * 3;
                p.Bounty = bounty;
                p.LevelupPoints = 0;
                p.TutorialScreen = 13;
                p.Gear = gear.Split(' ').Select(s => s.Split('*')).ToDictionary(s => s[0], s => int.Parse(s[1]));
                p.Property = property.Split(' ').Select(s => s.Split('*')).ToDictionary(s => s[0], s => int.Parse(s[1]));
                return p;
            }

            var achilles = Npc("Achilles", "ACH1LS", "Soldier", "Ares", 6, 20, 14, 2400, 0, "W_0003*2 A_0003*2 S_0002*1", "P_0002*2 P_0003*1");
            var ajax = Npc("Ajax", "AJX7K2", "Soldier", "Athena", 3, 6, 1, 300, 0, "W_0002*1", "P_0001*2");
            var penelope = Npc("Penelope", "PNL3PE", "Statesman", "Demeter", 2, 3, 6, 900, 0, "A_0001*1", "P_0001*3 P_0002*1");
            var odysseus = Npc("Odysseus", "ODY5SS", "Philosopher", "Athena", 4, 9, 9, 1200, 0, "W_0002*1 A_0002*1 S_0001*1", "P_0003*1");
            var hector = Npc("Hector", "HCT0R9", "Soldier", "Zeus", 5, 12, 10, 1500, 150, "W_0002*2 A_0002*2", "P_0002*2");
            var cassandra = Npc("Cassandra", "CSS4ND", "Philosopher", "Aphrodite", 2, 4, 3, 400, 40, "A_0001*1", "P_0001*1");
            Answer(ajax, new Request { From = achilles }, true);
            Answer(hector, new Request { From = cassandra }, true);
            achilles.Responses.Clear();
            cassandra.Responses.Clear();
            Post(achilles, Wall, odysseus, "Greetings", "The wind is fair for Troy.", now.AddHours(-5));
            Post(hector, Wall, cassandra, "Warning", "Beware of Greeks bearing gifts.", now.AddHours(-3));
            Post(odysseus, Wall, penelope, "Home", "The loom is waiting.", now.AddHours(-2));
            Post(achilles, BattleRecord, hector, "Battle", "Hector attacked you and lost.", now.AddHours(-4));
            Post(hector, BattleRecord, achilles, "Battle", "You attacked Achilles and lost.", now.AddHours(-4));
        }

        // the seeded players are looked up by army code, which a rename does not change
        public static void SeedNewPlayer(Player me, DateTime now)
        {
            var ajax = ByArmyCode("AJX7K2");
            var cassandra = ByArmyCode("CSS4ND");
            var penelope = ByArmyCode("PNL3PE");
            Invite(ByArmyCode("ACH1LS"), me);
            Invite(penelope, me);
            Post(me, BattleRecord, ajax, "Battle", ajax.Name + " attacked you and lost.", now.AddMinutes(-50));
            Post(ajax, BattleRecord, me, "Battle", "You attacked " + me.Name + " and lost.", now.AddMinutes(-50));
            Post(me, BattleRecord, cassandra, "Battle", cassandra.Name + " attacked you and won.", now.AddMinutes(-20));
            Post(cassandra, BattleRecord, me, "Battle", "You attacked " + me.Name + " and won.", now.AddMinutes(-20));
            Post(me, Wall, ByArmyCode("ODY5SS"), "Welcome", "Welcome to Elysium, " + me.Name + "!", now.AddMinutes(-10));
            Post(me, PrivateMessages, penelope, "Hello", "Will you join my army?", now.AddMinutes(-5));
        }
    }
}

// Stand-in game server: walls, private messages, block lists and battles between players.
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    static class Messages
    {
        public static JsonObject RivalMessages(Call c)
        {
            var rival = World.ByName(c.Text("player")) ?? throw new Refusal(1);
            return Shapes.Categories(rival, World.Wall, World.BattleRecord);
        }

        public static JsonObject GetMore(Call c)
        {
            return new JsonObject { ["categories"] = new JsonArray(Shapes.Category(c.Me, World.BattleRecord)) };
        }

        public static JsonObject Post(Call c)
        {
            string[] names;
            try
            {
                names = JsonNode.Parse(c.Get("to") ?? "").AsArray().Select(n => n.GetValue<string>()).ToArray();
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException)
            {
                names = new[] { c.Get("to") };
            }
            var addressees = names.Select(n => World.ByName(Call.Decode(n))).ToList();
            if (addressees.Count == 0 || addressees.Any(p => p == null || p.Blocked.Contains(c.Me)))
            {
                throw new Refusal(1);
            }
            int category = int.TryParse(c.Get("category"), out int id) && id == World.PrivateMessages ? id : World.Wall;
            foreach (var p in addressees)
            {
                World.Post(p, category, c.Me, c.Text("subject"), c.Text("body"), c.Now);
            }
            return new JsonObject { ["sent"] = Shapes.S(addressees.Count) };
        }

        public static JsonObject BlockList(Call c)
        {
            return new JsonObject { ["block_list"] = Shapes.Array(c.Me.Blocked.Select(p => new JsonObject { ["name"] = p.Name })) };
        }

        public static JsonObject Block(Call c)
        {
            var other = World.ByName(c.Text("name"));
            if (other == null || other == c.Me)
            {
                throw new Refusal(1);
            }
            c.Me.Blocked.Add(other);
            return BlockList(c);
        }

        public static JsonObject Attack(Call c)
        {
            var me = c.Me;
            var rival = World.ByArmyCode(c.Get("rival"));
            string refusal = rival == null ? "No army has the code " + c.Get("rival") + "."
                : rival == me ? "You cannot attack yourself."
                : me.Citizens.Contains(rival) ? rival.Name + " is a citizen of your army."
                : me.Health < 20 ? "You need at least 20 health to attack. Heal at the temple."
                : me.Energy < 1 ? "You need energy to attack."
                : rival.Health < 20 ? rival.Name + " is too weak to fight."
                : rival.GuardedUntil > c.Now ? rival.Name + " is protected by a guardian."
                : null;
            if (refusal != null)
            {
                return Shapes.Full(me, c.Now, new JsonObject { ["error_message"] = refusal, ["bounty_list"] = BountyList(me) });
            }
            bool forBounty = c.Get("attacking_for_bounty") == "true";
            int attack = 2 * me.AttackSkill + me.GearSum(g => g.Attack) + 3 * me.ArmySize;
            int defense = 2 * rival.DefenseSkill + rival.GearSum(g => g.Defense) + 3 * rival.ArmySize;
            bool won = attack > defense;
            int rivalDamage = Math.Min(rival.Health, won ? 10 + (attack - defense) / 2 : 3);
            int damage = Math.Min(me.Health, won ? 3 + defense / 10 : 10 + (defense - attack) / 2);
            long taken = won ? rival.Gold / 10 : -(me.Gold / 20);
            long bounty = won && forBounty ? rival.Bounty : 0;
            int xp = won ? Math.Max(1, 3 + rival.Level - me.Level) : 1;
            bool killed = rivalDamage == rival.Health;
            me.Energy--;
            me.Health -= damage;
            rival.Health -= rivalDamage;
            me.Gold += taken + bounty;
            rival.Gold -= taken;
            rival.Bounty -= bounty;
            me.NumAttacks++;
            if (won)
            {
                me.BattlesWon++;
                rival.BattlesLost++;
            }
            else
            {
                me.BattlesLost++;
                rival.BattlesWon++;
            }
            if (killed)
            {
                me.NumKills++;
                rival.NumDeaths++;
            }
            me.GainExperience(xp);
            rival.GainExperience(won ? 1 : 2);
            World.Post(me, World.BattleRecord, rival, "Battle", $"You attacked {rival.Name} and {(won ? "won" : "lost")}. "
                + $"Gold: {taken + bounty}, experience: {xp}, damage to you: {damage}, damage to {rival.Name}: {rivalDamage}.", c.Now);
            World.Post(rival, World.BattleRecord, me, "Battle", $"{me.Name} attacked you and you {(won ? "lost" : "won")}. "
                + $"Gold: {-taken}, experience: {(won ? 1 : 2)}, damage to you: {rivalDamage}.", c.Now);
            var results = new JsonObject
            {
                ["won"] = Shapes.S(won), ["defender_damage"] = Shapes.S(killed ? 100 : Math.Min(rivalDamage, 99)),
                ["attacked_for_bounty"] = Shapes.S(forBounty), ["rival_army_code"] = rival.ArmyCode, ["rival_name"] = rival.Name,
                ["attacking_numbers"] = Shapes.S(me.ArmySize), ["defending_numbers"] = Shapes.S(rival.ArmySize),
                ["damage"] = Shapes.S(damage), ["xp_gain"] = Shapes.S(xp), ["gold"] = Shapes.S(taken + bounty),
            };
            return Shapes.Full(me, c.Now, new JsonObject { ["battle_results"] = results, ["bounty_list"] = BountyList(me) });
        }

        static JsonArray BountyList(Player me)
        {
            return Shapes.Array(World.Players.Where(p => p.Bounty > 0 && p != me).Select(p => new JsonObject
            {
                ["name"] = p.Name, ["army_code"] = p.ArmyCode, ["level"] = Shapes.S(p.Level), ["bounty"] = Shapes.S(p.Bounty),
            }));
        }
    }
}

// Stand-in game server: the JSON shapes the client reads (profile, extras, messages, citizens), every value a string.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    static class Shapes
    {
        public static string S(long value) => value.ToString(CultureInfo.InvariantCulture);

        public static string S(bool value) => value ? "true" : "false";

        public static JsonArray Array(IEnumerable<JsonNode> items) => new JsonArray(items.ToArray());

        public static JsonArray Strings(IEnumerable<string> items) => Array(items.Select(s => (JsonNode)s));

        public static JsonObject Profile(Player p, DateTime now)
        {
            return new JsonObject
            {
                ["name"] = p.Name, ["army_code"] = p.ArmyCode, ["class"] = p.Class, ["god"] = p.God,
                ["level"] = S(p.Level), ["experience"] = S(p.Experience), ["max_experience"] = S(p.MaxExperience),
                ["health"] = S(p.Health), ["max_health"] = S(p.MaxHealth), ["energy"] = S(p.Energy), ["max_energy"] = S(p.MaxEnergy),
                ["intellect"] = S(p.Intellect), ["max_intellect"] = S(p.MaxIntellect),
                ["gold"] = S(p.Gold), ["gold_in_bank"] = S(p.GoldInBank), ["income"] = S(p.Income), ["upkeep"] = S(p.Upkeep),
                ["army_size"] = S(p.ArmySize), ["quests_done"] = S(p.QuestsDone), ["battles_won"] = S(p.BattlesWon),
                ["battles_lost"] = S(p.BattlesLost), ["num_attacks"] = S(p.NumAttacks), ["num_kills"] = S(p.NumKills),
                ["num_deaths"] = S(p.NumDeaths), ["attack_skill"] = S(p.AttackSkill), ["defense_skill"] = S(p.DefenseSkill),
                ["levelup_points"] = S(p.LevelupPoints), ["tribute_points"] = S(p.TributePoints), ["tutorial_screen"] = S(p.TutorialScreen),
                ["can_reassign_points"] = S(p.CanReassignPoints), ["can_change_god"] = S(p.CanChangeGod),
                ["can_change_name"] = S(p.CanChangeName), ["can_change_class"] = S(p.CanChangeClass),
                ["battle_notifications"] = S(p.BattleNotifications), ["message_notifications"] = S(p.MessageNotifications),
                ["timers"] = new JsonObject
                {
                    ["health_seconds_left"] = S(Player.SecondsLeft(p.HealthTick, Player.HealthCycle, now, p.Health >= p.MaxHealth)),
                    ["health_cycle_seconds"] = S(Player.HealthCycle),
                    ["energy_seconds_left"] = S(Player.SecondsLeft(p.EnergyTick, Player.EnergyCycle, now, p.Energy >= p.MaxEnergy)),
                    ["energy_cycle_seconds"] = S(Player.EnergyCycle),
                    ["intellect_seconds_left"] = S(Player.SecondsLeft(p.IntellectTick, Player.IntellectCycle, now, p.Intellect >= p.MaxIntellect)),
                    ["intellect_cycle_seconds"] = S(Player.IntellectCycle),
                    ["gold_seconds_left"] = S(Player.SecondsLeft(p.GoldTick, Player.GoldCycle, now, false)),
                    ["gold_cycle_seconds"] = S(Player.GoldCycle),
                },
            };
        }

        public static JsonObject GearItem(Gear g, int? count = null)
        {
            var o = new JsonObject
            {
                ["name"] = g.Name, ["code"] = g.Code, ["battle_type"] = g.Type, ["attack"] = S(g.Attack), ["defense"] = S(g.Defense),
                ["upkeep"] = S(g.Upkeep), ["base_cost"] = S(g.Cost), ["image"] = g.Image, ["is_loot"] = S(g.Loot),
                ["category"] = g.Loot ? "Loot" : g.Type == "w" ? "Attack" : g.Type == "a" ? "Defense" : "Special",
            };
            if (g.Loot)
            {
                o["sell_price"] = S(SellPrice(g));
            }
            else
            {
                o["cost"] = S(g.Cost);
            }
            if (count != null)
            {
                o["count"] = S(count.Value);
            }
            return o;
        }

        public static long SellPrice(Gear g) => (long)g.Cost * World.DepreciationPercent / 100;

        public static JsonObject PropertyItem(Property p, int? count = null)
        {
            var o = new JsonObject { ["name"] = p.Name, ["code"] = p.Code, ["base_cost"] = S(p.BaseCost), ["income"] = S(p.Income), ["image"] = p.Image };
            if (count != null)
            {
                o["count"] = S(count.Value);
                o["income"] = S((long)p.Income * count.Value);
            }
            return o;
        }

        public static JsonArray GearOwned(Player p) => Array(p.Gear.Select(g => GearItem(World.GearByCode[g.Key], g.Value)));

        public static JsonArray PropertyOwned(Player p) => Array(p.Property.Select(o => PropertyItem(World.PropertyByCode[o.Key], o.Value)));

        public static JsonObject QuestItem(Quest q, Player p)
        {
            var o = new JsonObject
            {
                ["code"] = q.Code, ["category"] = q.Category, ["description"] = q.Description, ["image"] = q.Image,
                ["intellect"] = S(q.Intellect), ["risk_level"] = S(q.Risk), ["mastery"] = S(Quest.Mastery),
                ["mastery_progress"] = S(p.Mastery.GetValueOrDefault(q.Code)), ["reward_gold_min"] = S(q.GoldMin),
                ["reward_gold_max"] = S(q.GoldMax), ["reward_exp"] = S(q.Exp),
                ["reward_gear_names"] = Strings(q.RewardGear == null ? new string[0] : new[] { World.GearByCode[q.RewardGear].Name }),
                ["gear_req"] = Requirements(q.GearReq), ["gear_req_name"] = Strings(q.GearReq.Select(r => World.GearByCode[r.Code].Name)),
                ["property_req"] = Requirements(q.PropertyReq),
                ["property_req_name"] = Strings(q.PropertyReq.Select(r => World.PropertyByCode[r.Code].Name)),
                ["unowned_gear"] = Strings(Unowned(q.GearReq, p.Gear)), ["unowned_property"] = Strings(Unowned(q.PropertyReq, p.Property)),
            };
            if (q.RewardGear != null)
            {
                o["reward_gear_images"] = World.GearByCode[q.RewardGear].Image;
            }
            if (q.GearReq.Length > 0)
            {
                o["gear_images"] = string.Join(",", q.GearReq.Select(r => World.GearByCode[r.Code].Image));
            }
            if (q.PropertyReq.Length > 0)
            {
                o["property_images"] = string.Join(",", q.PropertyReq.Select(r => World.PropertyByCode[r.Code].Image));
            }
            return o;
        }

        static JsonArray Requirements((string Code, int Count)[] reqs) => Array(reqs.Select(r => Strings(new[] { r.Code, S(r.Count) })));

        public static IEnumerable<string> Unowned((string Code, int Count)[] reqs, Dictionary<string, int> owned)
        {
            return reqs.Where(r => owned.GetValueOrDefault(r.Code) < r.Count).Select(r => r.Code);
        }

        public static JsonObject Extras(Player p)
        {
            return new JsonObject
            {
                ["available_quests"] = Array(World.QuestList.Select(q => QuestItem(q, p))),
                ["gear_to_purchase"] = Array(World.GearList.Where(g => !g.Loot).Select(g => GearItem(g))),
                ["gear_owned"] = GearOwned(p),
                ["property_to_purchase"] = Array(World.PropertyList.Select(o => PropertyItem(o))),
                ["property_owned"] = PropertyOwned(p),
            };
        }

        public static JsonObject MessageItem(Message m)
        {
            var o = new JsonObject
            {
                ["id"] = S(m.Id), ["unread"] = S(m.Unread), ["sender"] = m.From.Name, ["army_code"] = m.From.ArmyCode,
                ["date"] = m.Date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
            };
            if (!string.IsNullOrEmpty(m.Subject))
            {
                o["subject"] = m.Subject;
            }
            if (!string.IsNullOrEmpty(m.Body))
            {
                o["body"] = m.Body;
            }
            return o;
        }

        public static JsonObject Category(Player p, int id, int limit = int.MaxValue)
        {
            var all = p.Messages[id];
            var o = new JsonObject
            {
                ["id"] = S(id), ["name"] = World.Categories[id], ["total"] = S(all.Count), ["unread"] = S(all.Count(m => m.Unread)),
                ["messages"] = Array(all.Take(limit).Select(MessageItem)),
            };
            if (id == World.PrivateMessages)
            {
                o["new_messages"] = Array(all.Take(limit).Select(MessageItem));
                o["new_total"] = o["total"].DeepClone();
                o["new_unread"] = o["unread"].DeepClone();
            }
            return o;
        }

        public static JsonObject Categories(Player p, params int[] ids)
        {
            return new JsonObject { ["categories"] = Array(ids.Select(id => Category(p, id, id == World.BattleRecord ? 5 : int.MaxValue))) };
        }

        public static JsonArray CitizenList(Player p) => Array(p.Citizens.Select(c => new JsonObject { ["name"] = c.Name, ["level"] = S(c.Level) }));

        public static JsonArray RequestList(Player p)
        {
            return Array(p.Requests.Select(r => new JsonObject
            {
                ["request_id"] = S(r.Id), ["sender_name"] = r.From.Name, ["sender_level"] = S(r.From.Level),
                ["sender_class"] = r.From.Class, ["sender_god"] = r.From.God,
            }));
        }

        public static JsonObject Citizens(Player p)
        {
            return new JsonObject
            {
                ["citizens"] = CitizenList(p), ["requests"] = RequestList(p),
                ["responses"] = Array(p.Responses.Select(r => new JsonObject { ["sender_name"] = r.From.Name, ["accepted"] = S(r.Accepted) })),
            };
        }

        public static JsonObject Full(Player p, DateTime now, JsonObject more = null)
        {
            var full = new JsonObject
            {
                ["profile"] = Profile(p, now), ["extras"] = Extras(p),
                ["messages"] = Categories(p, World.Wall, World.BattleRecord, World.PrivateMessages, World.CitizenBroadcast),
                ["citizens"] = Citizens(p),
            };
            foreach (var part in more?.ToList() ?? new List<KeyValuePair<string, JsonNode>>())
            {
                more.Remove(part.Key);
                full[part.Key] = part.Value;
            }
            return full;
        }
    }
}

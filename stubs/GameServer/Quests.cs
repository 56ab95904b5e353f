// Stand-in game server: quests (intellect spent, success decided by the player's strength, gold, experience and mastery paid).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    static class Quests
    {
        static readonly Dictionary<string, string> Encounters = new Dictionary<string, string>
        {
            ["Gaia"] = "Bandits ambushed you on the road.", ["Okeanos"] = "A storm battered your ship.",
            ["Erebos"] = "Restless shades clawed at you.", ["Tartarus"] = "A fallen Titan lashed out.",
            ["Elysium"] = "A jealous hero challenged you.", ["Olympus"] = "A thunderbolt struck nearby.",
        };

        public static JsonObject Begin(Call c)
        {
            var p = c.Me;
            var q = World.QuestList.FirstOrDefault(x => x.Code == c.Get("quest_code")) ?? throw new Refusal(1);
            if (p.Intellect < q.Intellect || Shapes.Unowned(q.GearReq, p.Gear).Any() || Shapes.Unowned(q.PropertyReq, p.Property).Any())
            {
                throw new Refusal(1);
            }
            p.Intellect -= q.Intellect;
            var answer = new JsonObject { ["quest_code"] = q.Code };
            if (q.Risk >= 2)
            {
                int damage = Math.Min(p.Health, 2 * q.Risk);
                p.Health -= damage;
                p.Gold += 3 * q.Risk;
                p.GainExperience(1);
                answer["encounter"] = new JsonObject
                {
                    ["gold"] = Shapes.S(3 * q.Risk), ["exp"] = "1", ["damage"] = Shapes.S(damage), ["msg"] = Encounters[q.Category],
                };
            }
            bool victory = p.AttackSkill + p.DefenseSkill + p.GearSum(g => g.Attack) + p.GearSum(g => g.Defense) >= q.Power;
            int gold = victory ? Random.Shared.Next(q.GoldMin, q.GoldMax + 1) : 0;
            int progress = p.Mastery.GetValueOrDefault(q.Code);
            var rewards = new JsonObject { ["reward_gold"] = Shapes.S(gold), ["reward_exp"] = Shapes.S(victory ? q.Exp : 0) };
            var mastery = new JsonObject();
            if (victory)
            {
                p.Gold += gold;
                p.QuestsDone++;
                p.GainExperience(q.Exp);
                p.Mastery[q.Code] = Math.Min(Quest.Mastery, progress + 1);
                if (q.RewardGear != null && (progress + 1) % 3 == 0)
                {
                    var gear = Award(p, q.RewardGear);
                    rewards["reward_gear"] = new JsonObject { ["reward_gear_name"] = gear.Name, ["reward_gear_image"] = gear.Image };
                }
                if (progress + 1 == Quest.Mastery)
                {
                    p.Gold += 5 * q.GoldMax;
                    mastery["reward_mastery_gold"] = Shapes.S(5 * q.GoldMax);
                    if (q.Risk >= 3)
                    {
                        var rare = Award(p, "L_0003");
                        answer["rare_gear"] = new JsonObject { ["rare_gear_name"] = rare.Name, ["rare_gear_image"] = rare.Image };
                    }
                }
            }
            else
            {
                p.Health -= Math.Min(p.Health, 3 * (q.Risk + 1));
            }
            mastery["mastery"] = Shapes.S(Quest.Mastery);
            mastery["mastery_progress"] = Shapes.S(p.Mastery.GetValueOrDefault(q.Code));
            answer["victory"] = Shapes.S(victory);
            answer["rewards"] = rewards;
            answer["mastery"] = mastery;
            return Shapes.Full(p, c.Now, answer);
        }

        static Gear Award(Player p, string code)
        {
            p.Gear[code] = p.Gear.GetValueOrDefault(code) + 1;
            return World.GearByCode[code];
        }
    }
}

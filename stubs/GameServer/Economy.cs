// Stand-in game server: treasury, temple, level-up points, gear and property trade.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    static class Economy
    {
        public static JsonObject Deposit(Call c)
        {
            long amount = Math.Clamp(c.Number("amount"), 0, c.Me.Gold);
            c.Me.Gold -= amount;
            c.Me.GoldInBank += amount - amount * World.TaxPercent / 100;
            return Shapes.Profile(c.Me, c.Now);
        }

        public static JsonObject Withdraw(Call c)
        {
            long amount = Math.Clamp(c.Number("amount"), 0, c.Me.GoldInBank);
            c.Me.GoldInBank -= amount;
            c.Me.Gold += amount;
            return Shapes.Profile(c.Me, c.Now);
        }

        static long HealCost(Player p) => 2L * (p.MaxHealth - p.Health);

        public static JsonObject HealAmount(Call c) => new JsonObject { ["cost"] = Shapes.S(HealCost(c.Me)) };

        public static JsonObject Heal(Call c)
        {
            long cost = HealCost(c.Me);
            if (cost > c.Me.Gold)
            {
                throw new Refusal(1);
            }
            c.Me.Gold -= cost;
            c.Me.Health = c.Me.MaxHealth;
            var profile = Shapes.Profile(c.Me, c.Now);
            profile["cost"] = Shapes.S(cost);
            return profile;
        }

        public static JsonObject IncrementSkill(Call c)
        {
            var p = c.Me;
            int cost = c.Get("skill") == "max_energy" ? 2 : 1;
            if (p.LevelupPoints < cost)
            {
                throw new Refusal(1);
            }
            switch (c.Get("skill"))
            {
                case "attack": p.AttackSkill++; break;
                case "defense": p.DefenseSkill++; break;
                case "max_intellect": p.MaxIntellect++; break;
                case "max_health": p.MaxHealth += 10; break;
                case "max_energy": p.MaxEnergy++; break;
                default: throw new Refusal(1);
            }
            p.LevelupPoints -= cost;
            return Shapes.Profile(p, c.Now);
        }

        public static JsonObject BuyGear(Call c)
        {
            var gear = World.GearList.FirstOrDefault(g => g.Name == c.Text("gear_name")) ?? throw new Refusal(1);
            int owned = c.Me.Gear.GetValueOrDefault(gear.Code);
            int amount = Trade(c, owned, gear.Loot, (long)gear.Cost * c.Number("amount"), Shapes.SellPrice(gear) * c.Number("amount"));
            Own(c.Me.Gear, gear.Code, owned + amount);
            return Shapes.Full(c.Me, c.Now);
        }

        public static JsonObject BuyProperty(Call c)
        {
            var property = World.PropertyList.FirstOrDefault(p => p.Name == c.Text("property_name")) ?? throw new Refusal(1);
            int owned = c.Me.Property.GetValueOrDefault(property.Code);
            long amount = Math.Clamp(c.Number("amount"), 0, 10000);
            double UnitCost(long n) => property.BaseCost + property.BaseCost * 0.1 * (n - 1);
            double buyCost = 0, sellValue = 0;
            for (long n = owned + 1; n <= owned + amount; n++)
            {
                buyCost += UnitCost(n);
            }
            for (long n = owned; n > owned - amount && n > 0; n--)
            {
                sellValue += UnitCost(n) * 0.5;
            }
            int change = Trade(c, owned, false, (long)Math.Round(buyCost), (long)Math.Round(sellValue));
            Own(c.Me.Property, property.Code, owned + change);
            return Shapes.Full(c.Me, c.Now);
        }

        static int Trade(Call c, int owned, bool sellOnly, long cost, long value)
        {
            long amount = c.Number("amount");
            bool buy = c.Get("buy") == "1";
            if (amount < 1 || amount > 10000 || (buy && (sellOnly || cost > c.Me.Gold)) || (!buy && amount > owned))
            {
                throw new Refusal(1);
            }
            c.Me.Gold += buy ? -cost : value;
            return (int)(buy ? amount : -amount);
        }

        static void Own(Dictionary<string, int> owned, string code, int count)
        {
            if (count > 0)
            {
                owned[code] = count;
            }
            else
            {
                owned.Remove(code);
            }
        }
    }
}

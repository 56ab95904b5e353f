// Stand-in game server: the Olympians shop (tribute items, coin packs) and the character changes it sells.
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer
{
    static class Shop
    {
        static readonly string[] Skills = { "attack", "defense", "max_intellect", "max_health", "max_energy" };

        public static JsonObject Items(Call c)
        {
            return new JsonObject
            {
                ["shop_items"] = Shapes.Array(World.ShopItems.Select(i => new JsonObject
                {
                    ["name"] = i.Name, ["description"] = i.Description, ["cost"] = i.Cost, ["purchase_type"] = i.Type,
                })),
            };
        }

        public static JsonObject Buy(Call c)
        {
            var p = c.Me;
            int index = Array.FindIndex(World.ShopItems, i => i.Name == c.Get("name") && i.Type == "tribute" && i.Name != "resetCharacter");
            var item = index < 0 ? throw new Refusal(1) : World.ShopItems[index];
            int cost = int.Parse(item.Cost);
            if (p.TributePoints < cost)
            {
                throw new Refusal(1);
            }
            p.TributePoints -= cost;
            string message;
            switch (item.Name)
            {
                case "guardian1":
                case "guardian8":
                    int hours = item.Name == "guardian1" ? 1 : 8;
                    p.GuardedUntil = (p.GuardedUntil > c.Now ? p.GuardedUntil : c.Now).AddHours(hours);
                    message = $"A guardian protects you from attacks for {hours} hour{(hours > 1 ? "s" : "")}.";
                    break;
                case "refillIntellect":
                    p.Intellect = p.MaxIntellect;
                    message = "Your intellect has been refilled.";
                    break;
                case "refillEnergy":
                    p.Energy = p.MaxEnergy;
                    message = "Your energy has been refilled.";
                    break;
                case "oneHourIncome":
                case "elevenHourIncome":
                    long gold = (item.Name == "oneHourIncome" ? 1 : 11) * p.Income;
                    p.Gold += gold;
                    message = $"You have collected {gold} gold.";
                    break;
                case "addGhost":
                    p.Ghosts++;
                    message = "A ghost soldier has joined your army.";
                    break;
                case "changeName":
                    p.CanChangeName = true;
                    message = "You can now change your name.";
                    break;
                case "changeGod":
                    p.CanChangeGod = true;
                    message = "You can now change your god.";
                    break;
                case "changeClass":
                    p.CanChangeClass = true;
                    message = "You can now change your class.";
                    break;
                default:
                    p.CanReassignPoints = true;
                    message = "You can now reassign up to 10 skill points.";
                    break;
            }
            var bought = new JsonObject
            {
                ["itemId"] = Shapes.S(index), ["name"] = item.Name, ["description"] = item.Description, ["message"] = message, ["purchase_type"] = item.Type,
            };
            var answer = (JsonObject)bought.DeepClone();
            answer["shop_item"] = bought;
            return Shapes.Full(p, c.Now, answer);
        }

        public static JsonObject ChangeName(Call c) => Change(c, ref c.Me.CanChangeName, () => c.Me.Name = Accounts.ValidName(c.Text("name"), c.Me));

        public static JsonObject ChangeGod(Call c) => Change(c, ref c.Me.CanChangeGod, () => c.Me.God = Accounts.Choice(c.Get("god"), World.Gods, null));

        public static JsonObject ChangeClass(Call c) => Change(c, ref c.Me.CanChangeClass, () => c.Me.Class = Accounts.Choice(c.Get("class"), World.Classes, null));

        static JsonObject Change(Call c, ref bool allowed, Action change)
        {
            if (!allowed)
            {
                throw new Refusal(1);
            }
            change();
            allowed = false;
            return Shapes.Full(c.Me, c.Now);
        }

        public static JsonObject ResetPlayer(Call c)
        {
            var p = c.Me;
            p.Name = Accounts.ValidName(c.Text("name"), p);
            p.God = Accounts.Choice(c.Get("god"), World.Gods, p.God);
            p.Class = Accounts.Choice(c.Get("class"), World.Classes, p.Class);
            p.NewCharacter(c.Now);
            return new JsonObject { ["name"] = p.Name, ["user_id"] = Shapes.S(p.Id) };
        }

        public static JsonObject ReassignPoints(Call c)
        {
            var p = c.Me;
            int[] old = { p.AttackSkill, p.DefenseSkill, p.MaxIntellect, p.MaxHealth, p.MaxEnergy };
            int[] floor = { 1, 1, Math.Min(10, old[2]), Math.Min(100, old[3]), Math.Min(3, old[4]) };
            int[] next = new int[5];
            try
            {
                var skills = JsonNode.Parse(c.Get("skills") ?? "").AsObject();
                for (int i = 0; i < 5; i++)
                {
                    next[i] = int.Parse(skills[Skills[i]]?.ToString() ?? "");
                }
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException)
            {
                throw new Refusal(1);
            }
            var points = Enumerable.Range(0, 5).Select(i => (next[i] - old[i]) * (i == 4 ? 2 : 1) / (i == 3 ? 10 : 1)).ToArray();
            int moved = points.Where(d => d > 0).Sum();
            if (!p.CanReassignPoints || points.Sum() != 0 || moved < 1 || moved > 10 || (next[3] - old[3]) % 10 != 0
                || Enumerable.Range(0, 5).Any(i => next[i] < floor[i]))
            {
                throw new Refusal(1);
            }
            p.AttackSkill = next[0];
            p.DefenseSkill = next[1];
            p.MaxIntellect = next[2];
            p.MaxHealth = next[3];
            p.MaxEnergy = next[4];
            p.CanReassignPoints = false;
            p.Tick(c.Now);
            return Shapes.Full(p, c.Now);
        }

        public static JsonObject UnityPurchase(Call c)
        {
            string receipt = c.Get("receipt") ?? "";
            string Field(string key) => Regex.Match(receipt, "\"?" + key + "\"?\\s*:\\s*\"?([^\",}]+)").Groups[1].Value;
            var pack = World.ShopItems.FirstOrDefault(i => i.Type == "itunes" && i.Name == Field("productId")) ?? throw new Refusal(1);
            string token = Field("purchaseToken");
            if (!World.Receipts.Add(token.Length > 0 ? token : receipt))
            {
                throw new Refusal(2);
            }
            c.Me.TributePoints += int.Parse(pack.Name.Substring(World.Pack.Length));
            return Shapes.Full(c.Me, c.Now);
        }
    }
}

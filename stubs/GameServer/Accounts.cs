// Stand-in game server: sign-up, login, the poll, the tutorial and notification settings.
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    static class Accounts
    {
        public static string ValidName(string raw, Player self)
        {
            var name = new StringBuilder();
            foreach (char c in raw.Trim())
            {
                if (char.IsLetterOrDigit(c) || c == '_' || char.IsSurrogate(c))
                {
                    name.Append(c);
                }
                else if (char.IsWhiteSpace(c))
                {
                    name.Append('_');
                }
            }
            if (name.Length < 4 || name.Length > 20 || !char.IsLetter(name[0]))
            {
                throw new Refusal(1);
            }
            var owner = World.ByName(name.ToString());
            if (owner != null && owner != self)
            {
                throw new Refusal(2);
            }
            return name.ToString();
        }

        public static string Choice(string value, string[] choices, string otherwise) => choices.FirstOrDefault(c => c == value) ?? otherwise ?? throw new Refusal(1);

        public static JsonObject NewUser(Call c)
        {
            var name = ValidName(c.Text("username"), null);
            var me = World.AddPlayer(name, c.Get("password"), c.Get("email"),
                Choice(c.Get("class"), World.Classes, "Soldier"), Choice(c.Get("god"), World.Gods, "Zeus"), c.Now);
            World.SeedNewPlayer(me, c.Now);
            return User(me);
        }

        public static JsonObject Login(Call c)
        {
            var me = World.ByName(c.Text("username"));
            if (me == null || me.PasswordHash != World.Hash(c.Get("password")))
            {
                throw new Refusal(1);
            }
            return User(me);
        }

        static JsonObject User(Player p) => new JsonObject { ["username"] = p.Name, ["user_id"] = Shapes.S(p.Id), ["key"] = p.Key };

        public static JsonObject Poll(Call c)
        {
            foreach (var npc in World.Players.Where(p => p.Npc).ToList())
            {
                foreach (var invitation in npc.Requests.Where(r => r.From == c.Me).ToList())
                {
                    World.Answer(npc, invitation, true);
                }
            }
            var answer = Shapes.Full(c.Me, c.Now);
            if (c.Get("initial") == "true")
            {
                answer["client"] = new JsonObject
                {
                    ["treasury_deposit_tax_percent"] = Shapes.S(World.TaxPercent),
                    ["treasury_minimum_deposit"] = Shapes.S(World.MinimumDeposit),
                    ["gear_depreciation_percentage"] = Shapes.S(World.DepreciationPercent),
                };
            }
            return answer;
        }

        public static JsonObject NextTutorialScreen(Call c)
        {
            c.Me.TutorialScreen++;
            return new JsonObject { ["tutorial_screen"] = Shapes.S(c.Me.TutorialScreen) };
        }

        public static JsonObject Notifications(Call c)
        {
            c.Me.BattleNotifications = c.Get("battle_notifications") is string b ? b == "true" : c.Me.BattleNotifications;
            c.Me.MessageNotifications = c.Get("message_notifications") is string m ? m == "true" : c.Me.MessageNotifications;
            return new JsonObject
            {
                ["battle_notifications"] = Shapes.S(c.Me.BattleNotifications), ["message_notifications"] = Shapes.S(c.Me.MessageNotifications),
            };
        }
    }
}

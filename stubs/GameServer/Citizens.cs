// Stand-in game server: armies (invitations, join requests, citizens, broadcasts) and other players' profiles.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    static class Citizens
    {
        public static JsonObject Invite(Call c)
        {
            var other = World.ByArmyCode(c.Get("army_code"));
            if (other == null || other == c.Me)
            {
                throw new Refusal(1);
            }
            if (c.Me.Citizens.Contains(other))
            {
                throw new Refusal(2);
            }
            if (other.Requests.Any(r => r.From == c.Me))
            {
                throw new Refusal(3);
            }
            World.Invite(c.Me, other);
            return new JsonObject { ["name"] = other.Name };
        }

        public static JsonObject Accept(Call c)
        {
            var request = c.Me.Requests.FirstOrDefault(r => Shapes.S(r.Id) == c.Get("request_id"));
            if (request != null)
            {
                World.Answer(c.Me, request, c.Get("accept") == "true");
            }
            return new JsonObject { ["citizen_requests"] = Shapes.RequestList(c.Me) };
        }

        public static JsonObject AcceptAll(Call c)
        {
            foreach (var request in c.Me.Requests.ToList())
            {
                World.Answer(c.Me, request, c.Get("accept") != "false");
            }
            return new JsonObject { ["citizen_requests"] = Shapes.RequestList(c.Me) };
        }

        public static JsonObject DeleteResponses(Call c)
        {
            c.Me.Responses.Clear();
            return new JsonObject();
        }

        public static JsonObject Delete(Call c)
        {
            var other = c.Me.Citizens.FirstOrDefault(p => p == World.ByName(c.Text("name")));
            if (other != null)
            {
                c.Me.Citizens.Remove(other);
                other.Citizens.Remove(c.Me);
            }
            return new JsonObject { ["citizens"] = Shapes.CitizenList(c.Me) };
        }

        public static JsonObject Message(Call c)
        {
            foreach (var p in c.Me.Citizens.Append(c.Me))
            {
                World.Post(p, World.CitizenBroadcast, c.Me, null, c.Text("body"), c.Now);
            }
            return new JsonObject { ["sent"] = Shapes.S(c.Me.Citizens.Count) };
        }

        public static JsonObject RivalProfile(Call c)
        {
            var rival = World.ByName(c.Text("rival")) ?? throw new Refusal(1);
            var profile = Shapes.Profile(rival, c.Now);
            profile.Remove("timers");
            profile["gear_owned"] = Shapes.GearOwned(rival);
            profile["property_owned"] = Shapes.PropertyOwned(rival);
            return new JsonObject { ["rival_profile"] = profile };
        }
    }
}

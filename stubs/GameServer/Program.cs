// Stand-in for the Elysium game server and its image host (the real ones cannot be had here).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    sealed class Refusal : Exception
    {
        public readonly int Code;

        public Refusal(int code)
        {
            Code = code;
        }
    }

    sealed class Call
    {
        public Dictionary<string, string> Params;
        public Player Me;
        public DateTime Now;

        public string Get(string key) => Params.GetValueOrDefault(key);

        public string Text(string key) => Decode(Get(key));

        public static string Decode(string text) => Regex.Replace(text ?? "", @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());

        public long Number(string key) => long.TryParse(Get(key), out long n) ? n : 0;
    }

    static class Program
    {
        static readonly Dictionary<string, Func<Call, JsonObject>> Calls = new Dictionary<string, Func<Call, JsonObject>>
        {
            ["newuser"] = Accounts.NewUser, ["loginapi"] = Accounts.Login, ["poll"] = Accounts.Poll,
            ["next_screen_tutorial"] = Accounts.NextTutorialScreen, ["notifications"] = Accounts.Notifications,
            ["deposit"] = Economy.Deposit, ["withdraw"] = Economy.Withdraw, ["get_heal_amount"] = Economy.HealAmount,
            ["transact_heal"] = Economy.Heal, ["increment_skill"] = Economy.IncrementSkill, ["buy_gear"] = Economy.BuyGear,
            ["buy_property"] = Economy.BuyProperty, ["begin_quest"] = Quests.Begin,
            ["invite_citizen"] = Citizens.Invite, ["accetp_request"] = Citizens.Accept, ["accept_all_request"] = Citizens.AcceptAll,
            ["delete_responses"] = Citizens.DeleteResponses, ["delete_citizen"] = Citizens.Delete, ["message_citizen"] = Citizens.Message,
            ["rival_profile_data"] = Citizens.RivalProfile, ["rival_messages"] = Messages.RivalMessages,
            ["getmoremessages"] = Messages.GetMore, ["post_message"] = Messages.Post, ["get_block_list"] = Messages.BlockList,
            ["block_citizen"] = Messages.Block, ["transact_rivals"] = Messages.Attack,
            ["shop_items"] = Shop.Items, ["buy_shop_item"] = Shop.Buy, ["change_name"] = Shop.ChangeName, ["change_god"] = Shop.ChangeGod,
            ["change_class"] = Shop.ChangeClass, ["reset_player"] = Shop.ResetPlayer, ["reassign_points"] = Shop.ReassignPoints,
            ["unity_purchase"] = Shop.UnityPurchase,
        };

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly byte[] BlankPng = MakePng();

        public static void Main(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            World.Seed(DateTime.UtcNow);
            app.MapPost("/{api}", async (HttpContext ctx, string api) =>
            {
                api = api.ToLowerInvariant();
                if (!Calls.TryGetValue(api, out var handler))
                {
                    return Results.NotFound();
                }
                var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
                var call = new Call { Now = DateTime.UtcNow, Params = form?.ToDictionary(f => f.Key, f => f.Value.ToString()) ?? new Dictionary<string, string>() };
                JsonObject answer;
                lock (World.Players)
                {
                    answer = Answer(api, handler, call);
                }
                return Results.Text(answer.ToJsonString(Json), "application/json; charset=utf-8");
            });
            app.MapPost("/", () => Results.Text(new JsonObject { ["error"] = Shapes.S(1) }.ToJsonString(Json), "application/json; charset=utf-8"));
            app.MapGet("/{**path}", (HttpContext ctx) =>
                ctx.Request.Path.Value.TrimEnd('"').EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? Results.Bytes(BlankPng, "image/png") : Results.NotFound());
            app.Run();
        }

        static JsonObject Answer(string api, Func<Call, JsonObject> handler, Call call)
        {
            try
            {
                foreach (var p in World.Players)
                {
                    p.Tick(call.Now);
                }
                if (api != "newuser" && api != "loginapi")
                {
                    call.Me = World.Players.FirstOrDefault(p => p.Id.ToString() == call.Get("user_id") && p.Key == call.Get("key")) ?? throw new Refusal(1);
                }
                return handler(call);
            }
            catch (Refusal r)
            {
                return new JsonObject { ["error"] = Shapes.S(r.Code) };
            }
        }

        static byte[] MakePng()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                z.Write(new byte[5]);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
    }
}

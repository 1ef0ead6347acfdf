// Stand-in for the Selmenex backend (not part of this repository): serves every request the app makes, at the
// addresses its ServiceUrls build, and keeps what it receives in a Store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using Jalrebex.Application.Document;
using Jalrebex.Portable.Shared.Structures;
using Jalrebex.Selmenex.Dto;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace SelmenexServer
{
    /// <summary>
    /// Build wires an ASP.NET Core minimal API around one Store: every /selmenex/api/v2/{env}/
    /// route passes Check, which lets "anon" through, wants a non-empty bearer token for "secure"
    /// and gives 404 for any other env. Posted bodies are read as the app's DataContract DTOs in
    /// XML, and one that is not gives 400. Changes to approvals and user properties read, change
    /// and write their store file under store.Lock, so concurrent requests keep each other's
    /// updates. A verify gets a new six-digit token and keeps the earlier status for that email
    /// (trimmed, any case) or starts "pending"; the /admin routes approve or reject it.
    /// </summary>
    public static class Server
    {
        private const string Base = "/selmenex/api/v2/{env}/";
        private const string Approvals = "approvals.json";
        private const string UserProperties = "userproperties.json";

        private static readonly Dictionary<string, Type> Kinds = new Dictionary<string, Type>
        {
            { "closecall", typeof(CloseCallDtos) },
            { "bestpractice", typeof(BestPracticeDtos) },
            { "dust", typeof(DustAssessmentDtos) },
            { "innovation", typeof(InnovationDtos) },
            { "safetyconversation", typeof(SafetyConversationDtos) },
            { "safetyinspection", typeof(SafetyInspectionDtos) },
            { "vehicleinspection", typeof(VehicleInspectionDtos) },
            { "safetybrief", typeof(SafetyBriefDtos) },
            { "starterbrief", typeof(StarterBriefDtos) },
            { "safetyexchange", typeof(SafetyExchangeDtos) },
        };

        /// <summary>
        /// Builds the server. args as for `dotnet run` (--urls, --store); storeFolder, when given, wins over --store.
        /// Without --urls it listens on http://127.0.0.1:5080.
        /// </summary>
        public static WebApplication Build(string[] args, string storeFolder = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }

            var store = new Store(storeFolder ?? builder.Configuration["store"] ?? Path.Combine(Path.GetTempPath(), "SelmenexServer"));
            var dataFolder = Path.Combine(AppContext.BaseDirectory, "data");
            var app = builder.Build();

            app.MapGet(Base + "onload/{locale}", (HttpRequest request, string env, string locale) =>
            {
                var file = Path.Combine(dataFolder, locale + ".json");
                if (!Regex.IsMatch(locale, "^[A-Za-z0-9-]+$") || !File.Exists(file))
                {
                    file = Path.Combine(dataFolder, "en-GB.json");
                }

                return Check(request, env) ?? Json(JsonConvert.DeserializeObject<ApplicationDocumentDto>(File.ReadAllText(file)));
            });

            app.MapGet(Base + "systeminfo", (HttpRequest request, string env) =>
                Check(request, env) ?? Xml(new SystemInfo { Product = "Selmenex", Version = typeof(Server).Assembly.GetName().Version.ToString() }));

            app.MapPost(Base + "user/properties", async (HttpRequest request, string env) =>
            {
                var properties = Parse<List<ApplicationUserPropertyDto>>(await Body(request));
                if (Check(request, env) is IResult refused)
                {
                    return refused;
                }

                if (properties == null)
                {
                    return Results.BadRequest();
                }

                lock (store.Lock)
                {
                    var users = store.Read<Dictionary<string, Dictionary<string, string>>>(UserProperties);
                    var user = Bearer(request) ?? "anonymous";
                    if (!users.ContainsKey(user))
                    {
                        users[user] = new Dictionary<string, string>();
                    }

                    foreach (var property in properties)
                    {
                        users[user][property.Property] = property.Value;
                    }

                    store.Write(UserProperties, users);
                }

                return Results.Ok();
            });

            app.MapPost(Base + "thirdparty/verify", async (HttpRequest request, string env) =>
            {
                var approval = Parse<UserApprovalDto>(await Body(request));
                if (Check(request, env) is IResult refused)
                {
                    return refused;
                }

                if (string.IsNullOrWhiteSpace(approval?.Email))
                {
                    return Results.BadRequest();
                }

                lock (store.Lock)
                {
                    var approvals = store.Read<List<UserApprovalDto>>(Approvals);
                    var old = Find(approvals, approval.Email);
                    var now = DateTimeOffset.Now.ToString("O");
                    approval.CloseCallApprovalId = approvals.Select(p => p.CloseCallApprovalId).DefaultIfEmpty().Max() + 1;
                    approval.Token = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
                    approval.Status = old?.Status ?? "pending";
                    approval.SubmittedBy = approval.Email;
                    approval.DateCreated = approval.DateCreated ?? now;
                    approval.DateModified = now;
                    approvals.Remove(old);
                    approvals.Add(approval);
                    store.Write(Approvals, approvals);
                }

                Console.WriteLine($"Third party {approval.Email}: token {approval.Token}, {approval.Status}");
                return Xml(approval);
            });

            app.MapPost(Base + "thirdparty/authorisation", async (HttpRequest request, string env) =>
            {
                var asked = Parse<UserApprovalDto>(await Body(request));
                if (Check(request, env) is IResult refused)
                {
                    return refused;
                }

                if (asked == null)
                {
                    return Results.BadRequest();
                }

                UserApprovalDto found;
                lock (store.Lock)
                {
                    found = Find(store.Read<List<UserApprovalDto>>(Approvals), asked.Email);
                }

                if (found == null)
                {
                    return Xml(new UserApprovalDto { Email = asked.Email, Status = "rejected" }, StatusCodes.Status403Forbidden);
                }

                found.Token = null;
                return Xml(found);
            });

            app.MapPost(Base + "{kind}/add/{user?}", async (HttpRequest request, string env, string kind, string user) =>
            {
                var body = await Body(request);
                if (!Kinds.TryGetValue(kind, out var type))
                {
                    return Results.NotFound();
                }

                if (Check(request, env) is IResult refused)
                {
                    return refused;
                }

                var batch = Parse(type, body);
                if (batch == null)
                {
                    return Results.BadRequest();
                }

                var records = (IList)type.GetProperties()[0].GetValue(batch) ?? new ArrayList();
                lock (store.Lock)
                {
                    store.AddBatch(kind, env, user ?? "", body, records);
                }

                return Results.Ok(new { stored = records.Count });
            });

            app.MapGet("/admin/approvals", () =>
            {
                lock (store.Lock)
                {
                    return Json(store.Read<List<UserApprovalDto>>(Approvals));
                }
            });

            foreach (var decision in new[] { ("approve", "approved"), ("reject", "rejected") })
            {
                app.MapPost("/admin/approvals/{email}/" + decision.Item1, (string email) =>
                {
                    lock (store.Lock)
                    {
                        var approvals = store.Read<List<UserApprovalDto>>(Approvals);
                        var found = Find(approvals, email);
                        if (found == null)
                        {
                            return Results.NotFound();
                        }

                        found.Status = decision.Item2;
                        found.DateModified = DateTimeOffset.Now.ToString("O");
                        store.Write(Approvals, approvals);
                        return Json(found);
                    }
                });
            }

            app.MapGet("/admin/userproperties", () =>
            {
                lock (store.Lock)
                {
                    return Json(store.Read<Dictionary<string, Dictionary<string, string>>>(UserProperties));
                }
            });

            app.MapGet("/admin/reports", () =>
            {
                lock (store.Lock)
                {
                    return Json(Kinds.Keys.ToDictionary(p => p, p => store.Batches(p).Count));
                }
            });

            app.MapGet("/admin/reports/{kind}", (string kind) =>
            {
                if (!Kinds.ContainsKey(kind))
                {
                    return Results.NotFound();
                }

                lock (store.Lock)
                {
                    return Json(store.Batches(kind));
                }
            });

            return app;
        }

        /// <summary>
        /// null when the request may go on: "anon" needs nothing, "secure" a bearer token.
        /// </summary>
        private static IResult Check(HttpRequest request, string env)
        {
            if (env == "anon")
            {
                return null;
            }

            if (env != "secure")
            {
                return Results.NotFound();
            }

            return Bearer(request) == null ? Results.Unauthorized() : null;
        }

        private static string Bearer(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : "";
            return token.Length > 0 ? token : null;
        }

        private static UserApprovalDto Find(List<UserApprovalDto> approvals, string email)
        {
            return approvals.FirstOrDefault(p => string.Equals(p.Email?.Trim(), email?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private static async Task<byte[]> Body(HttpRequest request)
        {
            using (var memory = new MemoryStream())
            {
                await request.Body.CopyToAsync(memory);
                return memory.ToArray();
            }
        }

        private static T Parse<T>(byte[] body) where T : class
        {
            return (T)Parse(typeof(T), body);
        }

        /// <summary>
        /// Reads a body with the app's own DTO types; null when it is not one.
        /// </summary>
        private static object Parse(Type type, byte[] body)
        {
            try
            {
                using (var reader = XmlDictionaryReader.CreateTextReader(body, XmlDictionaryReaderQuotas.Max))
                {
                    return new DataContractSerializer(type).ReadObject(reader);
                }
            }
            catch (Exception e) when (e is SerializationException || e is XmlException)
            {
                return null;
            }
        }

        private static IResult Xml<T>(T value, int status = StatusCodes.Status200OK)
        {
            using (var memory = new MemoryStream())
            {
                new DataContractSerializer(typeof(T)).WriteObject(memory, value);
                return Results.Content(Encoding.UTF8.GetString(memory.ToArray()), "application/xml", Encoding.UTF8, status);
            }
        }

        private static IResult Json(object value)
        {
            return Results.Content(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8);
        }
    }
}

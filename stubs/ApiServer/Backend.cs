// Stand-in for the backend the app POSTs to: the endpoints the app calls, answering from State
// with the reply shapes and status strings its callers read. The SMS gateway is this console.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace ApiServer
{
    public static class Backend
    {
        static readonly string[] DateForms = { "yyyyMMdd", "yyyyMMddHHmmss", "yyyy-MM-ddTHH:mm:ss" };

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var state = State.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));

            void Post(string name, Func<HttpRequest, JsonObject, IResult> handler) =>
                app.MapPost("/" + name, async (HttpRequest request) =>
                {
                    var body = (await JsonNode.ParseAsync(request.Body))?.AsObject() ?? new JsonObject();
                    lock (state)
                    {
                        return handler(request, body);
                    }
                });

            // Every data call carries bpNumber, password and salt, at the top or inside d.
            void Secured(string name, Func<HttpRequest, JsonObject, Contractor, IResult> handler) =>
                Post(name, (request, body) =>
                {
                    var credentials = body["d"]?.AsObject() ?? body;
                    var contractor = state.Authorize(Text(credentials, "bpNumber"), Text(credentials, "password"), Text(credentials, "salt"));
                    return contractor == null ? Results.Unauthorized() : handler(request, credentials, contractor);
                });

            void SendOtp(Contractor contractor)
            {
                contractor.Otp = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
                Console.WriteLine($"SMS to {contractor.Mobile}: your OTP for ID {contractor.Bp} is {contractor.Otp}");
            }

            Post("BPCheck", (request, body) =>
            {
                var contractor = state.Find(request.Query["IP_CONTRACTOR"]);
                if (contractor == null)
                    return Reply("200", "Success", new { code = "01", message = "Not a registered ID" });
                if (contractor.Password != null)
                    return Reply("200", "Success", new { code = "2", message = "Registered" });
                SendOtp(contractor);
                return Reply("200", "Success", new { code = "3", message = "OTP sent" });
            });

            Post("ForgotPassword", (request, body) =>
            {
                var contractor = state.Find(request.Query["IP_CONTRACTOR"]);
                if (contractor == null)
                    return Reply("41", "ID not found.");
                SendOtp(contractor);
                return Reply("200", "OTP sent to " + contractor.Mobile);
            });

            Post("ValidateOtpNoUpdate", (request, body) =>
            {
                var contractor = state.Find(Text(body, "BP_Number"));
                return contractor?.Otp == null || contractor.Otp != Text(body, "otp") ? Reply("01", "Invalid OTP.") : Reply("200", "OTP verified.");
            });

            Post("ValidateOtp", (request, body) =>
            {
                var contractor = state.Find(Text(body, "BP_Number"));
                if (contractor?.Otp == null || contractor.Otp != Text(body, "otp"))
                    return Reply("01", "Invalid OTP.");
                contractor.Password = Text(body, "password");
                contractor.Otp = null;
                return Reply("200", "Password set.");
            });

            Post("SignUp", (request, body) =>
                state.Authorize(Text(body, "bpNumber"), Text(body, "password"), Text(body, "salt")) == null ? Results.Unauthorized() : Reply("200", "Login successful."));

            Post("ChangePassword", (request, body) =>
            {
                var contractor = state.Authorize(Text(body, "bpNumber"), Text(body, "password"), Text(body, "salt"));
                if (contractor == null)
                    return Reply("01", "Invalid password.");
                contractor.Password = Text(body, "newPassword");
                return Reply("200", "Password changed successfully.");
            });

            Secured("LoyalityPoints", (request, body, contractor) =>
            {
                var (thisYear, lastYear) = (new DateTime(DateTime.Now.Year, 1, 1), new DateTime(DateTime.Now.Year - 1, 1, 1));
                return Reply("200", "Success", new
                {
                    pointsEarnedTY = state.Earned(contractor.Bp, thisYear, DateTime.MaxValue).ToString(),
                    redeemedPointsTY = state.Redeemed(contractor.Bp, thisYear, DateTime.MaxValue).ToString(),
                    balancePointsTY = state.Balance(contractor.Bp, DateTime.MaxValue).ToString(),
                    pointsEarnedLY = state.Earned(contractor.Bp, lastYear, thisYear).ToString(),
                    redeemedPointsLY = state.Redeemed(contractor.Bp, lastYear, thisYear).ToString(),
                    balancePointsLY = state.Balance(contractor.Bp, thisYear).ToString(),
                });
            });

            Secured("GetProfile", (request, body, contractor) => Reply("200", "Success", new
            {
                bpNumber = contractor.Bp,
                mobileNumber = contractor.Mobile,
                dealerCode = contractor.Dealer,
                dealerName = state.Dealers.FirstOrDefault(d => d.Code == contractor.Dealer)?.Name,
                tier = contractor.Tier,
                roleDesc = contractor.Role,
            }));

            Secured("PreferredDealerList", (request, body, contractor) => Reply("200", "Success",
                state.Dealers.Where(d => contractor.Preferred.Contains(d.Code))
                    .Select(d => new { DEALER = d.Code, DEALER_NAME = d.Name, ROLE = d.Role })));

            Secured("PreferredDealer", (request, d, contractor) =>
            {
                var dealer = Text(d, "Zdealerid");
                var reply = new { Zaction = Text(d, "Zaction"), Zdealerid = dealer, Zzcno = contractor.Bp, Zresult = "S" };
                switch (reply.Zaction)
                {
                    case "ADD" when state.Dealers.All(x => x.Code != dealer):
                        return Reply("01", "Dealer not found.");
                    case "ADD" when contractor.Preferred.Contains(dealer):
                        return Reply("01", "Dealer is already a preferred dealer.");
                    case "ADD":
                        contractor.Preferred.Add(dealer);
                        return Reply("200", "Dealer added.", reply);
                    case "DELETE" when contractor.Preferred.Remove(dealer):
                        return Reply("200", "Dealer deleted.", reply);
                    default:
                        return Reply("01", "Dealer is not a preferred dealer.");
                }
            });

            Secured("SearchDealer", (request, body, contractor) => Reply("200", "Success",
                state.Dealers.Where(d => d.Code == request.Query["PARTNER"]).Select(d => new { PARTNER = d.Code, MC_NAME1 = d.Name, RLTYP = d.Role })));

            Secured("Products", (request, body, contractor) => Reply("200", "Success",
                state.Products.Select(p => new { ZZAPG = p.Name })));

            Secured("ProductVolumeByDealer", (request, body, contractor) => Reply("200", "Success",
                state.Stock.Where(s => s.Dealer == request.Query["DealerBp"])
                    .Select(s => new { Dealer = s.Dealer, Prod = s.Product, Salevol = s.Volume.ToString(CultureInfo.InvariantCulture) })));

            Secured("DpuTransaction", (request, d, contractor) =>
            {
                var items = d["ProdVolSet"].AsArray().Select(i => new
                {
                    Stock = state.Stock.FirstOrDefault(s => s.Dealer == Text(i, "Dealer") && s.Product == Text(i, "Prod")),
                    Product = Text(i, "Prod"),
                    Volume = double.Parse(Text(i, "Volume"), CultureInfo.InvariantCulture),
                }).ToList();
                if (items.Count == 0)
                    return Reply("01", "No volume to claim.");
                var over = items.FirstOrDefault(i => i.Stock == null || i.Volume > i.Stock.Volume);
                if (over != null)
                    return Reply("01", over.Product + " volume exceeds the dealer's stock.");
                var number = (5000000001 + state.Volumes.Count(v => v.Kind == "DPU")).ToString();
                foreach (var item in items)
                {
                    item.Stock.Volume -= item.Volume;
                    state.Volumes.Add(new Volume { Kind = "DPU", Contractor = contractor.Bp, Dealer = item.Stock.Dealer, Product = item.Product, Claimed = item.Volume, Status = "H", Date = DateTime.Now });
                }
                return Reply("200", "Success", new
                {
                    Id = Text(d, "Id"),
                    RETURNSet = new { results = new[] { new { Message = "DPU Request - " + number + " has been created successfully !!!" } } },
                });
            });

            Secured("VT_Summary", (request, body, contractor) =>
            {
                var thisYear = new DateTime(DateTime.Now.Year, 1, 1);
                var volumes = state.Volumes.Where(v => v.Contractor == contractor.Bp && v.Status != "R")
                    .Join(state.Products, v => v.Product, p => p.Name, (v, p) => (v, p.Category)).ToList();
                return Reply("200", "Success", state.Products.Select(p => p.Category).Distinct().Select(category => new
                {
                    ProductCategory = category,
                    VolumeConsumed_TY = volumes.Where(x => x.Category == category && x.v.Date >= thisYear).Sum(x => x.v.Claimed).ToString(CultureInfo.InvariantCulture),
                    VolumeConsumed_LY = volumes.Where(x => x.Category == category && x.v.Date < thisYear && x.v.Date >= thisYear.AddYears(-1)).Sum(x => x.v.Claimed).ToString(CultureInfo.InvariantCulture),
                }));
            });

            IResult Volumes(HttpRequest request, Contractor contractor, string kind)
            {
                var (start, end) = (ParseDate(request.Query["start"]), ParseDate(request.Query["end"]));
                return Reply("200", "Success", state.Volumes
                    .Where(v => v.Kind == kind && v.Contractor == contractor.Bp && v.Date >= start && v.Date <= end)
                    .OrderByDescending(v => v.Date)
                    .Select(v => new
                    {
                        ZZAPG = v.Product,
                        DealerName = state.Dealers.FirstOrDefault(d => d.Code == v.Dealer)?.Name,
                        ZCREATED_AT = v.Date.ToString("dd.MM.yyyy"),
                        ZZCCV = v.Claimed.ToString(CultureInfo.InvariantCulture),
                        ZZAPV = v.Approved.ToString(CultureInfo.InvariantCulture),
                        ZZCONT_TRX = v.Points.ToString(),
                        ZZDAS = v.Status,
                    }));
            }

            Secured("SearchTransactions", (request, body, contractor) => Volumes(request, contractor, "VT"));
            Secured("SelfClaim", (request, body, contractor) => Volumes(request, contractor, "DPU"));

            Secured("TTSummary", (request, body, contractor) =>
            {
                var now = DateTime.Now;
                var (thisMonth, thisYear) = (new DateTime(now.Year, now.Month, 1), new DateTime(now.Year, 1, 1));
                var scans = state.Scans.Where(s => s.Contractor == contractor.Bp && s.Success).ToList();
                return Reply("200", "Success", new[]
                {
                    new
                    {
                        BARCODE_CONTRACTOR_POINTS_TM = scans.Where(s => s.Date >= thisMonth).Sum(s => s.Points).ToString(),
                        BARCODE_CONTRACTOR_POINTS_LM = scans.Where(s => s.Date >= thisMonth.AddMonths(-1) && s.Date < thisMonth).Sum(s => s.Points).ToString(),
                        NO_OF_TOKEN_SCANNED_TY = scans.Count(s => s.Date >= thisYear).ToString(),
                        NO_OF_TOKEN_SCANNED_LY = scans.Count(s => s.Date >= thisYear.AddYears(-1) && s.Date < thisYear).ToString(),
                        MOBILE = contractor.Mobile,
                    },
                });
            });

            Secured("ScanBarcode", (request, d, caller) =>
            {
                string code = Text(d, "ImScratchCode"), mobile = Text(d, "ImCntmobile");
                var contractor = state.Contractors.FirstOrDefault(c => c.Mobile == mobile);
                IResult Answer(string message) => Reply("200", "Success", new { Message = message });
                if (contractor == null)
                    return Answer("No MSB PARTNER found for mobile no. " + mobile);
                if (!contractor.Active)
                    return Answer("Currently your account is inactive.");
                var token = state.Tokens.FirstOrDefault(t => t.Code == code);
                var earlier = state.Scans.FirstOrDefault(s => s.Token == code && s.Success);
                var message = token == null ? "Not a Valid Barcode - " + code
                    : earlier != null ? "This barcode has already been scanned by " + earlier.Contractor
                    : DateTime.Today < state.Started.AddDays(token.ValidFrom) || DateTime.Today > state.Started.AddDays(token.ValidTo) ? "Barcode Scan Date is NOT OK."
                    : null;
                state.Scans.Add(new Scan { Contractor = contractor.Bp, Token = code, Success = message == null, Points = message == null ? token.Points : 0, Reason = message, Date = DateTime.Now });
                return Answer(message ?? $"Thank you for using CALVETO product. Your account has been credited with {token.Points} MS Points. Your total points are {state.Balance(contractor.Bp, DateTime.MaxValue)}");
            });

            IResult Scans(HttpRequest request, Contractor contractor, bool success)
            {
                var (start, end) = (ParseDate(request.Query["start"]), ParseDate(request.Query["end"]));
                return Reply("200", "Success", state.Scans
                    .Where(s => s.Contractor == contractor.Bp && s.Success == success && s.Date.Date >= start.Date && s.Date.Date <= end.Date)
                    .OrderByDescending(s => s.Date)
                    .Select(s => new
                    {
                        DATE = "/Date(" + new DateTimeOffset(DateTime.SpecifyKind(s.Date, DateTimeKind.Utc)).ToUnixTimeMilliseconds() + ")/",
                        TIME = s.Date.ToString("HHmmss"),
                        TOKEN = s.Token,
                        CONTRACTOR_POINTS = s.Points.ToString(),
                        TRANSACTION_STATUS = success ? "SUCCESS" : "FAILED",
                        REASON = s.Reason,
                    }));
            }

            Secured("SuccessfulBarcodeScans", (request, body, contractor) => Scans(request, contractor, true));
            Secured("UnSuccessfulBarcodeScans", (request, body, contractor) => Scans(request, contractor, false));

            return app;
        }

        static IResult Reply(string status, string message, object data = null) => Results.Json(new { status, message, data });

        static string Text(JsonNode node, string key) => node?[key]?.GetValue<string>();

        static DateTime ParseDate(string text) => DateTime.ParseExact(text, DateForms, CultureInfo.InvariantCulture, DateTimeStyles.None);
    }
}

// Stand-in for the backend's records: contractors, dealers, products, dealer stock, tokens and
// the ledger of volumes, scans and redemptions, kept in memory and seeded from data.json. Seed
// dates are given in days before today and token validity in days from today.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace ApiServer
{
    public class Contractor
    {
        public string Bp { get; set; }
        public string Mobile { get; set; }
        /// <summary>MD5 of the plain password, as ValidateOtp sends it; null until registered.</summary>
        public string Password { get; set; }
        public bool Active { get; set; }
        public string Tier { get; set; }
        public string Role { get; set; }
        public string Dealer { get; set; }
        public List<string> Preferred { get; set; } = new List<string>();
        public string Otp { get; set; }
    }

    public class Dealer
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Role { get; set; }
    }

    public class Product
    {
        public string Name { get; set; }
        public string Category { get; set; }
    }

    public class Stock
    {
        public string Dealer { get; set; }
        public string Product { get; set; }
        public double Volume { get; set; }
    }

    public class Token
    {
        public string Code { get; set; }
        public int Points { get; set; }
        public int ValidFrom { get; set; }
        public int ValidTo { get; set; }
    }

    /// <summary>A volume transfer (VT) or a contractor's own claim (DPU); status H, A or R.</summary>
    public class Volume
    {
        public string Kind { get; set; }
        public string Contractor { get; set; }
        public string Dealer { get; set; }
        public string Product { get; set; }
        public double Claimed { get; set; }
        public double Approved { get; set; }
        public int Points { get; set; }
        public string Status { get; set; }
        public int DaysAgo { get; set; }
        public DateTime Date { get; set; }
    }

    public class Scan
    {
        public string Contractor { get; set; }
        public string Token { get; set; }
        public bool Success { get; set; }
        public int Points { get; set; }
        public string Reason { get; set; }
        public int DaysAgo { get; set; }
        public DateTime Date { get; set; }
    }

    public class Redemption
    {
        public string Contractor { get; set; }
        public int Points { get; set; }
        public int DaysAgo { get; set; }
        public DateTime Date { get; set; }
    }

    public class State
    {
        public List<Contractor> Contractors { get; set; }
        public List<Dealer> Dealers { get; set; }
        public List<Product> Products { get; set; }
        public List<Stock> Stock { get; set; }
        public List<Token> Tokens { get; set; }
        public List<Volume> Volumes { get; set; }
        public List<Scan> Scans { get; set; }
        public List<Redemption> Redemptions { get; set; }
        public DateTime Started { get; } = DateTime.Today;

        public static State Load(string path)
        {
            var state = JsonSerializer.Deserialize<State>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            var now = DateTime.Now;
            state.Volumes.ForEach(v => v.Date = now.AddDays(-v.DaysAgo));
            state.Scans.ForEach(s => s.Date = now.AddDays(-s.DaysAgo));
            state.Redemptions.ForEach(r => r.Date = now.AddDays(-r.DaysAgo));
            return state;
        }

        /// <summary>Uppercase hex MD5 over ASCII, as the app's CommonMethods.ConvertMD5.</summary>
        public static string Md5(string input) => Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(input)));

        public Contractor Find(string bp) => Contractors.FirstOrDefault(c => c.Bp == bp);

        /// <summary>The contractor whose stored password, salted as the app salts it, is the one sent.</summary>
        public Contractor Authorize(string bp, string password, string salt)
        {
            var contractor = Find(bp);
            return contractor?.Password != null && Md5(salt + contractor.Password) == password ? contractor : null;
        }

        /// <summary>Points earned from transfers, approved claims and token scans between two dates.</summary>
        public int Earned(string bp, DateTime from, DateTime to) =>
            Volumes.Where(v => v.Contractor == bp && v.Status == "A" && v.Date >= from && v.Date < to).Sum(v => v.Points)
            + Scans.Where(s => s.Contractor == bp && s.Success && s.Date >= from && s.Date < to).Sum(s => s.Points);

        public int Redeemed(string bp, DateTime from, DateTime to) =>
            Redemptions.Where(r => r.Contractor == bp && r.Date >= from && r.Date < to).Sum(r => r.Points);

        public int Balance(string bp, DateTime to) => Earned(bp, DateTime.MinValue, to) - Redeemed(bp, DateTime.MinValue, to);
    }
}

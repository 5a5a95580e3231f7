// Stands in for the real backend's data: accounts, contracts, supplies, bills, terms and offers,
// loaded at start from seed.json beside the program, or from the data file a run of the start command
// left (STUB_DATA), which it writes again after each request; without STUB_DATA it is kept in memory only.
using JalbeTra;
using SelleNo.Dto;
using ServiceStack;
using ServiceStack.Text;

namespace ElleVel.StubServer;

public class Account
{
    /// <summary>The app's UserAuthId; made at load when the seed leaves it out.</summary>
    public Guid Id { get; set; }
    public string Password { get; set; }
    /// <summary>An account of the former service that has no DALLERIX ID yet.</summary>
    public bool Old { get; set; }
    public string ApiToken { get; set; }
    /// <summary>Accepted terms as "Application/Type/Version".</summary>
    public List<string> AcceptedTerms { get; set; } = new();
    /// <summary>The profile; its UserId is the DALLERIX ID, empty for an old account.</summary>
    public GetUserDataResponse Profile { get; set; }
}

public class GasSupplyRec : GasContractSupply
{
    /// <summary>Reading window in days from today, turned into dates at load.</summary>
    public int? ReadFromDays { get; set; }
    public int? ReadToDays { get; set; }
}

public class BillRec : Bill
{
    /// <summary>Emitted this many months before the current one; dates and amount follow at load.</summary>
    public int MonthsAgo { get; set; }
}

public class ContractRec
{
    public Contract Contract { get; set; }
    /// <summary>Username of the linked account, null when the contract is linked to nobody.</summary>
    public string Owner { get; set; }
    public string QRcode { get; set; }
    public decimal UnitPrice { get; set; }
    /// <summary>Average monthly use of one supply, shaped by season when consumptions are made.</summary>
    public decimal MonthlyUse { get; set; }
    public List<GasSupplyRec> Gas { get; set; }
    public List<EnergyContractSupply> Energy { get; set; }
    public List<TeleContractSupply> Tele { get; set; }
    public List<BillRec> Bills { get; set; } = new();
    public List<BaseSupply> Supplies = new();
}

public class OfferRec
{
    public int Id { get; set; }
    public int Category { get; set; }
    public string Title { get; set; }
    public string Link { get; set; }
    public string Image { get; set; }
    public string Content { get; set; }
    public string ButtonText { get; set; }
}

public class Seed
{
    public List<Account> Accounts { get; set; }
    public List<ContractRec> Contracts { get; set; }
    public List<GenericTerms> Terms { get; set; }
    public List<OfferRec> Offers { get; set; }
}

public class Message
{
    public string To { get; set; }
    public string Text { get; set; }
    public int? Pin { get; set; }
    public string Token { get; set; }
}

/// <summary>A PIN or token sent and not yet used: Kind is register, reset, phone or email.</summary>
public class Pending
{
    public string Kind;
    public Guid Account;
    public string To;
    public int Pin;
    public string Token;
}

public class Order
{
    public Guid Account;
    public List<BillRec> Bills;
    public string SuccessUrl, ErrorUrl;
    public bool Authorized;
}

public class Store
{
    public Seed Data;
    public readonly Dictionary<string, Guid> Sessions = new();
    public readonly List<Message> Outbox = new();
    public readonly List<Pending> Pendings = new();
    public readonly Dictionary<string, Order> Orders = new();
    public readonly DateTime ThisMonth = new(DateTime.Today.Year, DateTime.Today.Month, 1);
    /// <summary>Where the data is kept between runs; null to keep it in memory only.</summary>
    public string DataFile;

    /// <summary>The data file when there is one, else the seed; dates and amounts follow from today either way.</summary>
    public static Store Load(string seed, string dataFile)
    {
        var path = dataFile != null && File.Exists(dataFile) ? dataFile : seed;
        var s = new Store { Data = JsonSerializer.DeserializeFromString<Seed>(File.ReadAllText(path)), DataFile = dataFile };
        foreach (var a in s.Data.Accounts)
        {
            if (a.Id == Guid.Empty) a.Id = Guid.NewGuid();
            if (!a.Old && a.Profile.UserId == Guid.Empty) a.Profile.UserId = Guid.NewGuid();
        }
        foreach (var r in s.Data.Contracts)
        {
            foreach (var g in r.Gas ?? new())
            {
                if (g.ReadFromDays != null) g.AutoReadPeriodStart = DateTime.Today.AddDays(g.ReadFromDays.Value);
                if (g.ReadToDays != null) g.AutoReadPeriodEnd = DateTime.Today.AddDays(g.ReadToDays.Value);
                r.Supplies.Add(g);
            }
            r.Supplies.AddRange(r.Energy ?? new());
            r.Supplies.AddRange(r.Tele ?? new());
            foreach (var sp in r.Supplies)
            {
                sp.CodCliente = r.Contract.CodCliente;
                sp.BillType = r.Contract.BillType;
                sp.ContractName ??= r.Contract.ContractBusinessName;
            }
            foreach (var b in r.Bills)
            {
                b.CodCliente = r.Contract.CodCliente;
                b.BillType = (int)r.Contract.BillType;
                b.EmissionDate = s.ThisMonth.AddMonths(-b.MonthsAgo).AddDays(4);
                b.DeadlineDate = b.EmissionDate.AddDays(20);
                b.TotalPeriodFrom = s.ThisMonth.AddMonths(-b.MonthsAgo - 2);
                b.TotalPeriodTo = s.ThisMonth.AddMonths(-b.MonthsAgo).AddDays(-1);
                b.BillYear = b.EmissionDate.Year;
                b.PdfName = $"{b.BillYear}_{b.BillNumber}.pdf";
                b.RidActive = r.Contract.RidActive;
                b.Dettaglio = r.Contract.Dettaglio;
                b.ServicesCount = r.Supplies.Count;
                if (b.Payed == true) b.DatePayed = b.DeadlineDate.AddDays(-5);
                var used = r.Supplies.SelectMany(sp => new[] { 0, 1 }.Select(i => s.Usage(r, sp, b.TotalPeriodFrom.Value.AddMonths(i)))).Where(u => u != null).ToList();
                b.TotalConsumption = used.Sum(u => u.Total);
                b.Amount = used.Sum(u => u.TotalAmount);
            }
        }
        return s;
    }

    public void Save()
    {
        if (DataFile == null) return;
        File.WriteAllText(DataFile + ".tmp", JsonSerializer.SerializeToString(Data));
        File.Move(DataFile + ".tmp", DataFile, true);
    }

    /// <summary>A contract by its customer code or, as the registration's "Codice Cliente/QrCode" field allows, by its QR code.</summary>
    public ContractRec ByCustomerCode(string code) => Data.Contracts.FirstOrDefault(c => int.TryParse(code?.Trim(), out var n)
        ? c.Contract.CodCliente == n : string.Equals(c.QRcode, code?.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// The consumption of one supply in one month: two years up to the current month, none before
    /// activation; gas and district heating follow the winter, electricity less so.
    /// </summary>
    public Consumption Usage(ContractRec r, BaseSupply sp, DateTime month)
    {
        if (month > ThisMonth || month <= ThisMonth.AddMonths(-24)) return null;
        if (sp.ActivationDate is DateTime a && month < new DateTime(a.Year, a.Month, 1)) return null;
        var swing = r.Contract.BillType == BillTypes.Energy ? 0.15 : 0.8;
        var season = 1 + swing * Math.Cos((month.Month - 1) * Math.PI / 6);
        var noise = 0.9 + 0.2 * new Random(sp.CodServizio * 1000 + month.Year * 12 + month.Month).NextDouble();
        var total = Math.Round(r.MonthlyUse * (decimal)(season * noise));
        return new Consumption { Total = total, TotalAmount = Math.Round(total * r.UnitPrice, 2) };
    }

    public Account User(string username) =>
        Data.Accounts.FirstOrDefault(a => string.Equals(a.Profile.Username, username?.Trim(), StringComparison.OrdinalIgnoreCase));

    public Account ById(Guid id) => Data.Accounts.FirstOrDefault(a => a.Id == id || (!a.Old && a.Profile.UserId == id));

    public Account ByEmail(string email) => string.IsNullOrWhiteSpace(email) ? null :
        Data.Accounts.FirstOrDefault(a => string.Equals(a.Profile.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));

    public Account ByPhone(string phone) => string.IsNullOrWhiteSpace(phone) ? null :
        Data.Accounts.FirstOrDefault(a => Phone(a.Profile.PhoneNumber) == Phone(phone));

    /// <summary>A mobile number without spaces, dots and the +39 prefix, which the app's forms ask for and the seed leaves out.</summary>
    public static string Phone(string p) => (p ?? "").Replace(" ", "").Replace(".", "") is var n && n.StartsWith("+39") ? n[3..] : n;

    public IEnumerable<ContractRec> ContractsOf(Account a) =>
        Data.Contracts.Where(r => r.Owner != null && string.Equals(r.Owner, a.Profile.Username, StringComparison.OrdinalIgnoreCase)).OrderBy(r => r.Contract.CodCliente);

    public string TermKey(TermsApplication app, TermsType type, int version) => $"{app}/{type}/{version}";

    public List<GenericTerms> Terms(Account a, TermsApplication? app) => Data.Terms
        .Where(t => app == null || t.Application == app)
        .Select(t => new GenericTerms
        {
            VersionNumber = t.VersionNumber, Terms = t.Terms, Type = t.Type, Application = t.Application,
            Accepted = a != null && a.AcceptedTerms.Contains(TermKey(t.Application, t.Type, t.VersionNumber)),
            NewUser = a == null,
        }).ToList();

    /// <summary>The contract as the app sees it, with the fields that follow from its supplies and bills.</summary>
    public Contract Dto(ContractRec r)
    {
        var c = r.Contract;
        var owner = r.Owner == null ? null : User(r.Owner);
        c.UserId = owner?.Id ?? Guid.Empty;
        c.Username = owner?.Profile.Username;
        c.Email = owner?.Profile.Email;
        c.BillsPaid = r.Bills.All(b => b.Payed != false);
        c.SupplyCount = r.Supplies.Count;
        var preferred = r.Supplies.FirstOrDefault(s => s.Preferred == true) ?? r.Supplies.FirstOrDefault();
        c.PreferredSupplyAddress = preferred?.SupplyAddress;
        c.PreferredSupplyCity = preferred?.SupplyCity;
        // The window of a gas supply still due (open, not read in it) comes first, so a contract with
        // one supply read and another due is still offered the reading; else the open one, with its reading.
        var gas = r.Supplies.OfType<GasContractSupply>().Where(g => g.AutoReadPeriodEnd >= DateTime.Today).OrderBy(g => g.AutoReadPeriodStart).ToList();
        var window = gas.FirstOrDefault(g => ReadingOpen(g) && !(g.AutoReadDate >= g.AutoReadPeriodStart?.Date))
            ?? gas.FirstOrDefault(g => g.AutoReadPeriodStart <= DateTime.Now) ?? gas.FirstOrDefault();
        c.AutoReadPeriodStart = window?.AutoReadPeriodStart;
        c.AutoReadPeriodEnd = window?.AutoReadPeriodEnd;
        c.AutoReadDate = window?.AutoReadDate;
        return c;
    }

    public Bill Dto(ContractRec r, BillRec b)
    {
        var bill = new Bill().PopulateWith(b);
        var owner = User(r.Owner);
        bill.UserId = owner.Id;
        bill.Username = owner.Profile.Username;
        return bill;
    }

    public static bool ReadingOpen(GasContractSupply g) =>
        g.AutoReadPeriodStart <= DateTime.Now && DateTime.Now < g.AutoReadPeriodEnd?.Date.AddDays(1);

    /// <summary>"Sends" an SMS or email: printed on the console and kept in the outbox.</summary>
    public void Send(string to, string text, int? pin = null, string token = null)
    {
        Outbox.Add(new Message { To = to, Text = text, Pin = pin, Token = token });
        Console.WriteLine($"[outbox] to {to}: {text}");
    }

    public Pending Start(string kind, Account a, string to)
    {
        Pendings.RemoveAll(p => p.Kind == kind && p.Account == a.Id);
        var p = new Pending { Kind = kind, Account = a.Id, To = to, Pin = Random.Shared.Next(10000, 100000), Token = Guid.NewGuid().ToString("N") };
        Pendings.Add(p);
        return p;
    }
}

// Stands in for the real backend web service: answers the ServiceStack JSON requests the app sends
// (POST /json/reply/{Name} and /json/oneway/{Name}) with the SelleNo.Dto response types, working on
// the data of Store and on the session cookie that Authenticate sets.
using JalbeTra;
using SelleNo.Dto;
using ServiceStack;
using ServiceStack.Text;
using System.Runtime.Serialization;

namespace ElleVel.StubServer;

/// <summary>The Authenticate request as the app sends it (the client library's own type).</summary>
public class AuthRequest
{
    public string provider { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public bool? RememberMe { get; set; }
    public Dictionary<string, string> Meta { get; set; }
}

/// <summary>
/// Unlike ServiceStack's AuthenticateResponse, which also has top-level UserId, SessionId,
/// UserName, DisplayName and ResponseStatus fields, this reply carries only Meta and UserData, so
/// the session id, user name and display name come back only through the cookie and the Meta
/// entries.
/// </summary>
public class AuthReply
{
    public Dictionary<string, string> Meta { get; set; }
    public GetUserDataResponse UserData { get; set; }
}

/// <summary>
/// ServiceStack's ResponseStatus also carries a StackTrace and a list of field Errors; here an
/// error reply gives only ErrorCode and Message, so no per-field validation errors reach the
/// client.
/// </summary>
public class ErrorStatus
{
    public string ErrorCode { get; set; }
    public string Message { get; set; }
}

public class ErrorReply
{
    public ErrorStatus ResponseStatus { get; set; }
}

public class ApiError(int status, string code, string message) : Exception(message)
{
    public int Status = status;
    public string Code = code;
}

public class Api(Store s)
{
    const string Cookie = "ss-id";

    static readonly Dictionary<string, Type> Dtos = typeof(UserContracts).Assembly.GetTypes()
        .Where(t => t.Namespace == "SelleNo.Dto" && t.IsClass).ToDictionary(t => t.Name, StringComparer.OrdinalIgnoreCase);

    /// <summary>Requests answered without a session: sign-in, registration and recovery.</summary>
    static readonly HashSet<Type> Public = new()
    {
        typeof(ExistUsername), typeof(ExistEmail), typeof(ExistPhoneNumber), typeof(ValidateCustomerCodeRequest),
        typeof(InsertRegistration), typeof(ValidateRegistrationByPhone), typeof(SendPinAgain),
        typeof(RequestPasswordReset), typeof(ConfirmPasswordResetByPhone), typeof(UsernameRecovery),
    };

    static ApiError NotFound(string m) => new(404, "NotFound", m);
    static ApiError Bad(string m) => new(400, "ArgumentException", m);

    /// <summary>Returns the status and the JSON body (null for none).</summary>
    public (int, string) Handle(HttpContext ctx, string name, string body)
    {
        try
        {
            object reply;
            if (name.Equals("Authenticate", StringComparison.OrdinalIgnoreCase))
                reply = Authenticate(ctx, JsonSerializer.DeserializeFromString<AuthRequest>(body));
            else
            {
                if (!Dtos.TryGetValue(name, out var type)) throw NotFound($"Richiesta sconosciuta: {name}");
                var request = JsonSerializer.DeserializeFromString(string.IsNullOrWhiteSpace(body) ? "{}" : body, type)
                    ?? throw Bad("Richiesta non leggibile");
                var user = ctx.Request.Cookies.TryGetValue(Cookie, out var sid) && s.Sessions.TryGetValue(sid, out var id) ? s.ById(id) : null;
                var needsUser = !Public.Contains(type) && !(request is GetTerms t && t.UserId == null);
                if (user == null && needsUser) throw new ApiError(401, "Unauthorized", "Sessione non valida o scaduta");
                reply = Serve(request, user);
            }
            return reply == null ? (204, null) : (200, JsonSerializer.SerializeToString(reply, reply.GetType()));
        }
        catch (Exception e)
        {
            var err = e as ApiError ?? new ApiError(e is FormatException or SerializationException ? 400 : 500, e.GetType().Name, e.Message);
            return (err.Status, JsonSerializer.SerializeToString(new ErrorReply { ResponseStatus = new ErrorStatus { ErrorCode = err.Code, Message = err.Message } }));
        }
    }

    AuthReply Authenticate(HttpContext ctx, AuthRequest r)
    {
        if (r.provider == "logout")
        {
            if (ctx.Request.Cookies.TryGetValue(Cookie, out var old)) s.Sessions.Remove(old);
            ctx.Response.Cookies.Delete(Cookie);
            return new AuthReply();
        }
        if (r.provider != "credentials") throw NotFound($"Provider sconosciuto: {r.provider}");
        var meta = r.Meta ?? new();
        var a = s.User(r.UserName);
        if (a == null || a.Password != r.Password) throw new ApiError(401, "Unauthorized", "Username o password non validi");

        if (meta.TryGetValue("AssociateToDallerixId", out var oldId))
        {
            // The credentials given are those of the DALLERIX ID that takes in the old account.
            if (a.Old) throw new ApiError(401, "Unauthorized", "Le credenziali indicate non sono di un DALLERIX ID");
            var old = s.Data.Accounts.FirstOrDefault(o => o.Old && o.Id.ToString() == oldId) ?? throw NotFound("Utenza da associare non trovata");
            foreach (var c in s.ContractsOf(old).ToList()) c.Owner = a.Profile.Username;
            s.Data.Accounts.Remove(old);
        }
        else if (a.Old)
        {
            if (!(meta.TryGetValue("CopyOldUser", out var copy) && bool.TryParse(copy, out var yes) && yes))
                return new AuthReply { Meta = new() { ["IsOldUser"] = "True", ["UserAuthId"] = a.Id.ToString() } };
            // The old account becomes a DALLERIX ID with the same credentials.
            a.Old = false;
            a.Profile.UserId = Guid.NewGuid();
        }

        var sid = Guid.NewGuid().ToString("N");
        s.Sessions[sid] = a.Id;
        // Only the ss-id cookie is set and RememberMe is ignored; ServiceStack, when RememberMe is
        // true, also sets ss-opt=perm and keys the session on the permanent ss-pid cookie, while
        // here a session lives only as long as ss-id and the Sessions entry.
        ctx.Response.Cookies.Append(Cookie, sid, new CookieOptions { HttpOnly = true, Path = "/" });
        var p = a.Profile;
        return new AuthReply
        {
            Meta = new()
            {
                ["IsOldUser"] = "False",
                ["UserAuthId"] = a.Id.ToString(),
                ["DisplayName"] = p.IsPrivate == false ? p.BusinessName : $"{p.Name} {p.Surname}".Trim(),
                ["UserAuthName"] = p.Username,
                ["DallerixIDUserId"] = p.UserId.ToString(),
            },
            UserData = p,
        };
    }

    ContractRec Owned(Account u, int codCliente, BillTypes? type = null) =>
        s.ContractsOf(u).FirstOrDefault(r => r.Contract.CodCliente == codCliente && (type == null || r.Contract.BillType == type))
        ?? throw NotFound($"Contratto {codCliente} non trovato");

    (ContractRec, BaseSupply) OwnedSupply(Account u, int codServizio) =>
        s.ContractsOf(u).SelectMany(r => r.Supplies.Select(sp => (r, sp))).FirstOrDefault(x => x.sp.CodServizio == codServizio) is var (r, sp) && r != null
            ? (r, sp) : throw NotFound($"Fornitura {codServizio} non trovata");

    (ContractRec, BillRec) OwnedBill(Account u, int year, int number, BillTypes type) =>
        s.ContractsOf(u).SelectMany(r => r.Bills.Select(b => (r, b))).FirstOrDefault(x => x.b.BillYear == year && x.b.BillNumber == number && x.b.BillType == (int)type) is var (r, b) && r != null
            ? (r, b) : throw NotFound($"Bolletta {number}/{year} non trovata");

    void Taken(Account u, string email, string phone)
    {
        if (s.ByEmail(email) is Account e && e != u) throw Bad("Email già registrata");
        if (s.ByPhone(phone) is Account p && p != u) throw Bad("Numero di cellulare già registrato");
    }

    object Serve(object request, Account u)
    {
        switch (request)
        {
            // Contracts and supplies
            case UserContracts:
                return new UserContractsResponse { Contracts = s.ContractsOf(u).Select(s.Dto).ToList() };
            case ContractDetails q:
                return new ContractDetailsResponse { Contract = s.Dto(Owned(u, q.CodCliente)) };
            case GetAllSuppliesBase q:
                return new GetAllSuppliesBaseResponse
                {
                    Supplies = s.ContractsOf(u).Where(r => q.ContractsInfo == null || q.ContractsInfo.ContainsKey(r.Contract.CodCliente))
                        .SelectMany(r => r.Supplies).Select(sp => { sp.UserId = u.Id; return new BaseSupply().PopulateWith(sp); }).ToList(),
                };
            case GetSuppliesBase q:
            {
                var r = Owned(u, q.CodCliente, q.Type);
                r.Supplies.ForEach(sp => sp.UserId = u.Id);
                return q.Type switch
                {
                    BillTypes.Gas => new GetGasSuppliesResponse { Supplies = r.Supplies.OfType<GasContractSupply>().Select(g => new GasContractSupply().PopulateWith(g)).ToList() },
                    BillTypes.Energy => new GetEnergySuppliesResponse { Supplies = r.Supplies.OfType<EnergyContractSupply>().ToList() },
                    _ => new GetTeleSuppliesResponse { Supplies = r.Supplies.OfType<TeleContractSupply>().ToList() },
                };
            }
            case GetMonthlyConsumption q:
            {
                // A code none of the user's supplies has (the app's "Consumi Totali" entry sends 0
                // with the real ones) finds no readings, as a query with no rows: months without data.
                var (r, sp) = s.ContractsOf(u).SelectMany(c => c.Supplies.Select(x => (c, x))).FirstOrDefault(x => x.x.CodServizio == q.CodServizio);
                var end = new DateTime(q.Period.Year, q.Period.Month, 1);
                var months = new Dictionary<DateTime, Consumption>();
                for (var i = 12; i >= 0; i--)
                {
                    var used = r == null ? null : s.Usage(r, sp, end.AddMonths(-i));
                    if (used != null || q.FetchWithNoData) months[end.AddMonths(-i)] = used ?? new Consumption();
                }
                return new GetMonthlyConsumptionResponse { Consumptions = months };
            }
            case AddContractToCustomer q:
            {
                if (string.IsNullOrWhiteSpace(q.QRcode) && q.CodCliente == null) throw Bad("Indicare il QR code o il codice cliente");
                var r = string.IsNullOrWhiteSpace(q.QRcode)
                    ? s.Data.Contracts.FirstOrDefault(c => c.Contract.CodCliente == q.CodCliente) ?? throw NotFound("Codice cliente non riconosciuto")
                    : s.Data.Contracts.FirstOrDefault(c => c.QRcode == q.QRcode.Trim()) ?? throw NotFound("QR code non riconosciuto");
                if (q.CodCliente != null && q.CodCliente != r.Contract.CodCliente) throw Bad("Il codice cliente non corrisponde al QR code");
                if (r.Owner != null) throw Bad("Il contratto è già associato a un account");
                r.Owner = u.Profile.Username;
                return new AddContractToCustomerResponse { Contract = s.Dto(r) };
            }
            case DissociateContractFromUser q:
                Owned(u, q.CodCliente, q.BillType).Owner = null;
                return null;
            case SetPreferredSupply q:
            {
                var r = Owned(u, q.CodCliente);
                if (r.Supplies.All(sp => sp.CodServizio != q.CodServizio)) throw NotFound($"Fornitura {q.CodServizio} non trovata");
                r.Supplies.ForEach(sp => sp.Preferred = sp.CodServizio == q.CodServizio);
                return null;
            }
            case SetOnlineBills q:
            {
                var r = Owned(u, q.CodCliente, q.BillType);
                if (q.OnlineBill && !u.Profile.EmailVerified) throw Bad("Per la bolletta online serve un'email verificata");
                r.Contract.OnlineBill = q.OnlineBill;
                r.Contract.DateOnlineBill = DateTime.Now;
                return null;
            }
            case InsertSelfReading q:
            {
                var (r, sp) = OwnedSupply(u, q.CodServizio);
                if (sp is not GasContractSupply g) throw Bad("L'autolettura è prevista solo per il gas");
                if (!Store.ReadingOpen(g)) throw Bad($"Fuori dal periodo di autolettura della fornitura {g.CodServizio}");
                if (q.Value < 0) throw Bad("Valore di lettura non valido");
                g.AutoReadValue = q.Value;
                g.AutoReadDate = DateTime.Now;
                g.AutoReadRequestStatus = (int)RequestStatus.New;
                return null;
            }

            // Bills and payment
            case GetBillsByUser:
                return new GetBillsByUserResponse { Bills = s.ContractsOf(u).SelectMany(r => r.Bills.Select(b => s.Dto(r, b))).ToList() };
            case GetBillsByContract q:
            {
                var r = Owned(u, q.CodCliente, q.BillType);
                return new GetBillsByContractResponse { Bills = r.Bills.Select(b => s.Dto(r, b)).ToList() };
            }
            case DownloadBillPdf q:
            {
                var (r, b) = OwnedBill(u, q.BillYear, q.BillNumber, q.BillType);
                var c = r.Contract;
                return new DownloadBillPdfResponse
                {
                    FileName = b.PdfName,
                    BillPdf = Files.Pdf($"Bolletta {b.BillNumber}/{b.BillYear} - {c.BillType}",
                        $"Cliente {c.CodCliente}: {c.Name} {c.Surname} {c.BusinessName}".TrimEnd(),
                        $"Periodo {b.TotalPeriodFrom:dd/MM/yyyy} - {b.TotalPeriodTo:dd/MM/yyyy}",
                        $"Consumo {b.TotalConsumption}", $"Importo {b.Amount:0.00} EUR",
                        $"Scadenza {b.DeadlineDate:dd/MM/yyyy}", b.Payed == true ? "Pagata" : "Da pagare"),
                };
            }
            case GetBillPaymentUrl q:
            {
                if (q.BillsToPay == null || q.BillsToPay.Count == 0) throw Bad("Nessuna bolletta da pagare");
                var bills = q.BillsToPay.Select(k => OwnedBill(u, k.BillYear, k.BillNumber, k.BillType).Item2).ToList();
                if (bills.FirstOrDefault(b => b.Payed == true) is BillRec paid) throw Bad($"La bolletta {paid.BillNumber}/{paid.BillYear} è già pagata");
                var id = Guid.NewGuid().ToString("N")[..12];
                s.Orders[id] = new Order { Account = u.Id, Bills = bills, SuccessUrl = q.SuccessUrl, ErrorUrl = q.ErrorUrl };
                return new GetBillPaymentUrlResponse { Url = $"https://payments.example/pay/{id}" };
            }

            // Terms and personal data
            case GetTerms q:
                return new GetTermsResponse { Terms = s.Terms(q.UserId == null ? null : u, q.Application) };
            case AcceptTerms q:
            {
                var key = s.TermKey(q.Application, q.Type, q.VersionNumber);
                if (!s.Data.Terms.Any(t => s.TermKey(t.Application, t.Type, t.VersionNumber) == key)) throw NotFound("Termini non trovati");
                if (!u.AcceptedTerms.Contains(key)) u.AcceptedTerms.Add(key);
                return null;
            }
            case GetUserData:
            {
                var data = new GetUserDataResponse().PopulateWith(u.Profile);
                data.Terms = s.Terms(u, null);
                return data;
            }
            case UpdateUserData q:
            {
                var p = u.Profile;
                (p.BusinessName, p.Name, p.Surname, p.BirthDate, p.BirthCity, p.BirthZip, p.BirthProvince) =
                    (q.BusinessName, q.Name, q.Surname, q.BirthDate, q.BirthCity, q.BirthZip, q.BirthProvince);
                (p.HomeAddress, p.HomeCity, p.HomeZip, p.HomeProvince, p.CF, p.IdentityCard, p.Passport, p.Vat) =
                    (q.HomeAddress, q.HomeCity, q.HomeZip, q.HomeProvince, q.CF, q.IdentityCard, q.Passport, q.Vat);
                p.IsPrivate = q.IsPrivate ?? p.IsPrivate;
                p.Advertising = q.Advertising ?? p.Advertising;
                return p.ConvertTo<UpdateUserDataResponse>();
            }
            case ChangePassword q:
                if (q.OldPassword != u.Password) throw Bad("La vecchia password non è corretta");
                if (string.IsNullOrEmpty(q.NewPassword)) throw Bad("Nuova password mancante");
                u.Password = q.NewPassword;
                return null;
            case RequestPhoneValidation q:
            {
                Taken(u, null, q.PhoneNumber);
                var p = s.Start("phone", u, q.PhoneNumber);
                s.Send(p.To, $"DALLERIX: il PIN per confermare il nuovo numero è {p.Pin}", pin: p.Pin);
                return null;
            }
            case ConfirmPhoneValidation q:
            {
                var p = s.Pendings.FirstOrDefault(x => x.Kind == "phone" && x.Account == u.Id && x.To == q.PhoneNumber && x.Pin == q.SmsCode)
                    ?? throw Bad("PIN non valido");
                s.Pendings.Remove(p);
                u.Profile.PhoneNumber = p.To;
                u.Profile.PhoneVerified = true;
                return null;
            }
            case RequestEmailValidation q:
            {
                // The address changes when the link in the message is followed, outside the app.
                Taken(u, q.Email, null);
                var p = s.Start("email", u, q.Email);
                s.Send(p.To, $"DALLERIX: conferma il nuovo indirizzo email con il codice {p.Token}", token: p.Token);
                return null;
            }

            // Registration and recovery (no session)
            case ExistUsername q:
                return new ExistUsernameResponse { Exists = s.User(q.Username) != null };
            case ExistEmail q:
                return new ExistEmailResponse { Exists = s.ByEmail(q.Email) != null };
            case ExistPhoneNumber q:
                return new ExistPhoneNumberResponse { Exists = s.ByPhone(q.PhoneNumber) != null };
            case ValidateCustomerCodeRequest q:
            {
                var r = s.ByCustomerCode(q.CustomerCode);
                return r == null ? new ValidateCustomerCodeResponse("Codice cliente non trovato")
                    : r.Owner != null ? new ValidateCustomerCodeResponse("Codice cliente già associato a un account")
                    : new ValidateCustomerCodeResponse();
            }
            case InsertRegistration q:
            {
                if (string.IsNullOrWhiteSpace(q.Username) || string.IsNullOrEmpty(q.Password)) throw Bad("Username e password sono obbligatori");
                if (s.User(q.Username) != null) throw Bad("Username già in uso");
                Taken(null, q.Email, q.PhoneNumber);
                ContractRec r = null;
                if (!string.IsNullOrWhiteSpace(q.CustomerCode))
                {
                    r = s.ByCustomerCode(q.CustomerCode);
                    if (r == null || r.Owner != null) throw Bad("Codice cliente non valido");
                }
                var a = new Account
                {
                    Id = Guid.NewGuid(),
                    Password = q.Password,
                    AcceptedTerms = s.Data.Terms.Select(t => s.TermKey(t.Application, t.Type, t.VersionNumber)).ToList(),
                    Profile = new GetUserDataResponse
                    {
                        UserId = Guid.NewGuid(), Username = q.Username.Trim().ToLower(), Name = q.Name, Surname = q.Surname,
                        IsPrivate = q.IsPrivate, CF = q.CF, Vat = q.Vat, BusinessName = q.BusinessName,
                        Email = q.Email, PhoneNumber = q.PhoneNumber, Advertising = q.Advertising,
                    },
                };
                s.Data.Accounts.Add(a);
                if (r != null) r.Owner = a.Profile.Username;
                if (!string.IsNullOrWhiteSpace(q.Email))
                {
                    var p = s.Start("register", a, q.Email);
                    s.Send(p.To, $"DALLERIX: conferma la registrazione di {a.Profile.Username} con il codice {p.Token}", token: p.Token);
                }
                else
                {
                    var p = s.Start("register", a, q.PhoneNumber);
                    s.Send(p.To, $"DALLERIX: il PIN di verifica è {p.Pin}", pin: p.Pin);
                }
                return new InsertRegistrationResponse { Userid = a.Id };
            }
            case ValidateRegistrationByPhone q:
            {
                var a = s.ById(q.UserId) ?? throw NotFound("Utente non trovato");
                var p = s.Pendings.FirstOrDefault(x => x.Kind == "register" && x.Account == a.Id && x.To == q.PhoneNumber && x.Pin == q.SmsCode)
                    ?? throw Bad("PIN non valido");
                s.Pendings.Remove(p);
                a.Profile.PhoneVerified = true;
                a.ApiToken = Guid.NewGuid().ToString("N");
                return new ValidateRegistrationByPhoneResponse { ApiVerificationToken = a.ApiToken };
            }
            case SendPinAgain q:
            {
                var a = s.ById(q.UserId) ?? throw NotFound("Utente non trovato");
                var old = s.Pendings.FirstOrDefault(x => x.Kind == "register" && x.Account == a.Id) ?? throw Bad("Nessuna verifica in corso");
                var p = s.Start("register", a, q.PhoneNumber ?? old.To);
                s.Send(p.To, $"DALLERIX: il PIN di verifica è {p.Pin}", pin: p.Pin);
                return null;
            }
            case RequestPasswordReset q:
            {
                var a = (string.IsNullOrWhiteSpace(q.PhoneNumber) ? s.ByEmail(q.Email) : s.ByPhone(q.PhoneNumber))
                    ?? throw NotFound("Nessun account con questi dati");
                if (!string.IsNullOrWhiteSpace(q.PhoneNumber))
                {
                    var p = s.Start("reset", a, a.Profile.PhoneNumber);
                    s.Send(p.To, $"DALLERIX: il PIN per reimpostare la password è {p.Pin}", pin: p.Pin);
                }
                else
                {
                    var p = s.Start("reset", a, a.Profile.Email);
                    s.Send(p.To, $"DALLERIX: per reimpostare la password usa il codice {p.Token}", token: p.Token);
                }
                return null;
            }
            case ConfirmPasswordResetByPhone q:
            {
                var p = s.Pendings.FirstOrDefault(x => x.Kind == "reset" && Store.Phone(x.To) == Store.Phone(q.PhoneNumber) && x.Pin == q.SmsCode)
                    ?? throw Bad("PIN non valido");
                if (string.IsNullOrEmpty(q.NewPassword)) throw Bad("Nuova password mancante");
                s.Pendings.Remove(p);
                s.ById(p.Account).Password = q.NewPassword;
                return null;
            }
            case UsernameRecovery q:
            {
                var byPhone = !string.IsNullOrWhiteSpace(q.PhoneNumber);
                var a = (byPhone ? s.ByPhone(q.PhoneNumber) : s.ByEmail(q.Email)) ?? throw NotFound("Nessun account con questi dati");
                s.Send(byPhone ? a.Profile.PhoneNumber : a.Profile.Email, $"DALLERIX: la tua username è {a.Profile.Username}");
                return null;
            }
        }
        throw NotFound($"Richiesta non gestita: {request.GetType().Name}");
    }
}

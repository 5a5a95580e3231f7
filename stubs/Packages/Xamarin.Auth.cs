// Stand-in for Xamarin.Auth: Account and AccountStore, the phone's secure store of saved sign-ins.
// Kept as a JSON file in the user's profile (folder ELLEVEL_HOME if set), so it survives a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ServiceStack.Text;

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// Accounts by service name, read from and written back to accounts.json on every call.
    /// </summary>
    public class AccountStore
    {
        private readonly string _path = Path.Combine(
            Environment.GetEnvironmentVariable("ELLEVEL_HOME")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ElleVel"),
            "accounts.json");

        public static AccountStore Create() => new AccountStore();

        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            return Read().TryGetValue(serviceId, out var accounts) ? accounts : new List<Account>();
        }

        /// <summary>Adds the account, replacing one of the same username.</summary>
        public void Save(Account account, string serviceId)
        {
            var all = Read();
            var accounts = all.TryGetValue(serviceId, out var list) ? list : new List<Account>();
            accounts.RemoveAll(a => a.Username == account.Username);
            accounts.Add(account);
            all[serviceId] = accounts;
            Write(all);
        }

        public void Delete(Account account, string serviceId)
        {
            var all = Read();
            if (all.TryGetValue(serviceId, out var accounts) && accounts.RemoveAll(a => a.Username == account.Username) > 0)
            {
                Write(all);
            }
        }

        private Dictionary<string, List<Account>> Read()
        {
            return File.Exists(_path)
                ? JsonSerializer.DeserializeFromString<Dictionary<string, List<Account>>>(File.ReadAllText(_path)) ?? new Dictionary<string, List<Account>>()
                : new Dictionary<string, List<Account>>();
        }

        private void Write(Dictionary<string, List<Account>> all)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonSerializer.SerializeToString(all));
        }
    }
}

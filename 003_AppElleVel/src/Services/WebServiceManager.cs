/*
 * Wraps a ServiceStack JSON client for the billing API. A credentials login fills Session and
 * saves the username and password in the Xamarin.Auth account store under "ElleVel", and a silent
 * login replays those saved credentials. Logout clears the session, the logged-in flag and the
 * stored account. Session stays null until a login passes the old-user check, and selecting the
 * test endpoint replaces the client rather than reconfiguring it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App_ElleVel.Common;
using Newtonsoft.Json;
using ServiceStack;
using Xamarin.Auth;

namespace App_ElleVel.Services
{
    public class WebServiceManager
    {
        /// <summary>
        /// Reassigned by OvverrideWithTestUrl, so any reference taken earlier keeps pointing at the
        /// previous client.
        /// </summary>
        public JsonServiceClient Client;

        public CustomSession Session { get; set; }

        public WebServiceManager()
        {
            var client = new JsonServiceClient("https://billing-api.example/");
            // Each request sent through this client is limited to 35 seconds.
            client.Timeout = TimeSpan.FromSeconds(35);
            Client = client;
        }

        public void OvverrideWithTestUrl()
        {
            var client = new JsonServiceClient("https://billing-api-test.example/");
            client.Timeout = TimeSpan.FromSeconds(35);
            Client = client;
        }

        public async Task SendOneWayAsync(object request)
        {
            // Runs the blocking SendOneWay on a thread-pool thread so callers can await it without
            // blocking their own thread.
            await Task.Run(() => Client.SendOneWay(request));
        }

        public async Task Authenticate(string username, string password, ValueWrapper<bool> isOlduser, ValueWrapper<Guid> ElleVelUserId, bool copyOldUser = false, bool associateToDallerixID=false)
        {

            // The username "test" switches this instance to the test endpoint before the request
            // is sent, and nothing switches it back for later calls.
            if (username == "test")
            {
                OvverrideWithTestUrl();
            }

            // The newVersion meta flag is always sent, while CopyOldUser and AssociateToDallerixId
            // are added only when their parameters are set.
            var request = new Authenticate
            {
                provider = "credentials",
                UserName = username,
                Password = password,
                RememberMe = true,
                Meta = new Dictionary<string, string>
                {
                    { "newVersion", "true" }
                }
            };

            if (copyOldUser)
            {
                request.Meta["CopyOldUser"] = true.ToString();
            }

            if (associateToDallerixID)
            {
                request.Meta["AssociateToDallerixId"] = ElleVelUserId.Value.ToString();
            }
            var response = await Client.SendAsync<CustomAuthResponse>(request);

            isOlduser.Value = Convert.ToBoolean(response.Meta["IsOldUser"]);

            // An old user who is not being copied gets only the UserAuthId passed back through the
            // wrapper, and no session is created and nothing is saved.
            if (isOlduser.Value && !copyOldUser) // if is an old user
            {
                ElleVelUserId.Value = Guid.Parse(response.Meta["UserAuthId"]);
                return;
            }

            Session = new CustomSession
            {
                UserAuthId = response.Meta["UserAuthId"],
                DisplayName = response.Meta["DisplayName"],
                UserAuthName = response.Meta["UserAuthName"],
                UserData = response.UserData,
                DallerixIDUserId = Guid.Parse(response.Meta["DallerixIDUserId"])
            };

            // Credentials are stored only after a full login, which is what lets the parameterless
            // Authenticate replay them later.
            var account = new Account { Username = username };
            account.Properties.Add("Password", password);
            AccountStore.Create().Save(account, "ElleVel");
            App.IsUserLoggedIn = true;
        }

        public async Task<bool> Authenticate()
        {
            // The first saved account for the service is used, and the method returns true once
            // the replayed login completes, even if that login stopped at the old-user branch
            // without creating a Session.
            var savedAccount = AccountStore.Create().FindAccountsForService("ElleVel").FirstOrDefault();

            if(savedAccount != null)
            {
                var isOldUser = new ValueWrapper<bool>();
                var ElleVelUserId = new ValueWrapper<Guid>();
                await Authenticate(savedAccount.Username, savedAccount.Properties["Password"], isOldUser,ElleVelUserId);
                return true;
            }
            return false;
        }

        public async Task Logout()
        {
            // The server logout is sent first, so if it throws, the local session, the logged-in
            // flag and the stored account are all left in place.
            await Client.PostAsync(new Authenticate { provider = "logout" });
            Session = null;
            App.IsUserLoggedIn = false;

            var account = AccountStore.Create().FindAccountsForService("ElleVel").FirstOrDefault();

            if(account != null) AccountStore.Create().Delete(account, "ElleVel");
        }

    }
}

// Stand-in for the app's backend (the service behind Keys.ServiceUrlInternet, not available here):
// every action the app sends (the `Keys.Server*` actions), done for real on the in-memory Store. Mails
// (activation link, new password, exported CSV, contact form) are printed and kept in Mails.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using R = System.Collections.Generic.Dictionary<string, object>;

namespace InventoryServer
{
    public class Server : IDisposable
    {
        static readonly JsonSerializerSettings JsonSet = new JsonSerializerSettings { DateFormatString = "yyyy-MM-ddTHH:mm:ss" };
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Func<JObject, R>> actions;
        readonly int appVr;

        public int Port { get; }
        public string BaseUrl => $"http://127.0.0.1:{Port}/service/";
        /// <summary>Every mail text sent, newest last; lock the list to read it.</summary>
        public List<string> Mails { get; } = new List<string>();
        /// <summary>The data; lock it to read while requests may run.</summary>
        public Store Data { get; } = new Store();
        Store D => Data;

        Server(int port, int appVersion)
        {
            Port = port;
            appVr = appVersion;
            actions = new Dictionary<string, Func<JObject, R>>
            {
                ["Register"] = Register, ["Login"] = Login, ["PassReset"] = PassReset, ["ResendVerif"] = ResendVerif,
                ["RetrieveAccountsList"] = AccountsList, ["Add_Account"] = q => AccountAction(q, 0),
                ["Modify_Account"] = q => AccountAction(q, 1), ["Delete_Account"] = q => AccountAction(q, 2),
                ["AddUserToAc"] = AddUserToAc, ["AddUserToInv"] = AddUserToInv,
                ["DelUserFromAc"] = DelUserFromAc, ["DelUserFromInv"] = DelUserFromInv,
                ["Add_Inventory"] = q => InventoryAction(q, 0), ["ModifyInventory"] = q => InventoryAction(q, 1),
                ["DeleteInventory"] = q => InventoryAction(q, 2),
                ["AddProduct"] = q => ProductAction(q, 0), ["ModifyProduct"] = q => ProductAction(q, 1),
                ["DeleteProduct"] = q => ProductAction(q, 2),
                ["AddLocation"] = q => LocationAction(q, 0), ["ModifyLocation"] = q => LocationAction(q, 1),
                ["DeleteLocation"] = q => LocationAction(q, 2),
                ["RetrieveInventoryAndStockList"] = InventoriesList, ["RetrieveProductsList"] = ProductsList,
                ["RetrieveLocationsList"] = LocationsList,
                ["AddStockItem"] = AddStockItem, ["ApproveStockChange"] = ApproveStockChange,
                ["RetrieveTransactionsList"] = q => Transactions(q, false),
                ["ExportTransactionsList"] = q => Transactions(q, true),
                ["SendContactForm"] = ContactForm,
            };
        }

        /// <summary>Listens on http://127.0.0.1:{port}/ (also as localhost) and returns once listening.</summary>
        public static Server Start(int port, int appVersion = 1)
        {
            var s = new Server(port, appVersion);
            s.listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            s.listener.Prefixes.Add($"http://localhost:{port}/"); // same socket; answers Host: localhost too
            s.listener.Start();
            new Thread(s.Loop) { IsBackground = true, Name = "InventoryServer" }.Start();
            return s;
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            int code = 200;
            string type = "application/json", text;
            try
            {
                var req = ctx.Request;
                string path = req.Url.AbsolutePath.TrimEnd('/'), body;
                using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                if (req.HttpMethod == "POST" && path == "/service/getdata.php") text = Handle(body);
                else if (req.HttpMethod == "POST" && path == "/service/test.php") text = Echo(body);
                else if (req.HttpMethod == "GET" && path == "/service/verify")
                {
                    type = "text/plain";
                    text = Verify(req.QueryString["email"], req.QueryString["key"], out code);
                }
                else { code = 404; type = "text/plain"; text = "Not found"; }
            }
            catch (Exception e) { code = 500; type = "text/plain"; text = e.Message; }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                ctx.Response.StatusCode = code;
                ctx.Response.ContentType = type + "; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        /// <summary>Answers one getdata.php body: dispatch on "Action", plus app_vr on request.</summary>
        public string Handle(string body)
        {
            JObject q;
            try { q = JObject.Parse(body); }
            catch (Exception e) { return Ser(Log(Fail("Invalid_Request"), e.Message)); }
            R r;
            lock (Data)
            {
                try { r = actions.TryGetValue(S(q, "Action") ?? "", out var f) ? f(q) : Fail("Invalid_Request"); }
                catch (Exception e) { r = Log(Fail("Invalid_Request"), e.Message); }
            }
            if (S(q, "fAction") == "ReturnCurrentVersion") r["app_vr"] = appVr;
            return Ser(r);
        }

        static string Echo(string body)
        {
            try { return JObject.Parse(body).ToString(Formatting.None); }
            catch (Exception e) { return Ser(Log(Fail("Invalid_Request"), e.Message)); }
        }

        string Verify(string email, string key, out int code)
        {
            lock (Data)
            {
                var u = D.UserByEmail(email);
                code = u == null || string.IsNullOrEmpty(key) || key != u.Key ? 400 : 200;
                if (code != 200) return "Invalid activation link.";
                u.Active = true;
                return $"The account {u.Email} is active now. You can sign in from the app.";
            }
        }

        #region helpers
        static string Ser(R r) => JsonConvert.SerializeObject(r, JsonSet);
        static R Ok(string msg) => new R { ["error"] = false, ["message"] = msg };
        static R Fail(string msg) => new R { ["error"] = true, ["message"] = msg };
        static R Log(R r, string log) { r["message_log"] = log; return r; }
        static R Dup(string what) => Log(Fail("ErrorDB"), $"Duplicate entry '{what}'");
        static R List(string key, IList data, string none) { var r = Ok(data.Count == 0 ? none : "--"); r[key] = data; return r; }

        static string S(JObject q, string k) { var t = q[k]; return t == null || t.Type == JTokenType.Null ? null : t.ToString(); }
        static string T(JObject q, string k) => S(q, k)?.Trim();
        static int I(JObject q, string k) => int.TryParse(S(q, k), out int v) ? v : 0;
        static bool B(JObject q, string k) => bool.TryParse(S(q, k), out bool v) && v;
        static bool Empty(string s) => string.IsNullOrWhiteSpace(s);
        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        static DateTime Now { get { long t = DateTime.Now.Ticks; return new DateTime(t - t % TimeSpan.TicksPerSecond); } }

        /// <summary>True when a caller is named (non-zero) and is no member of the account with a level up to max.</summary>
        bool Denied(int accountId, int caller, int max) { int l = D.Level(accountId, caller); return caller != 0 && (l == 0 || l > max); }

        void Mail(string to, string subject, string body)
        {
            string text = $"To: {to}\nSubject: {subject}\n\n{body}";
            lock (Mails) Mails.Add(text);
            Console.WriteLine($"----- mail -----\n{text}\n----------------");
        }

        void MailActivation(UserRec u) => Mail(u.Email, "Activate your account",
            $"Hello {u.Name},\n\nopen this link to activate your account:\n{BaseUrl}verify?email={Uri.EscapeDataString(u.Email)}&key={u.Key}");

        object UserJson(int id) { var u = D.User(id); return new { ID = id, Name = u?.Name, Email = u?.Email }; }
        #endregion

        #region users
        R Register(JObject q)
        {
            string name = T(q, "Name"), email = T(q, "Email"), pass = S(q, "Password");
            if (Empty(name) || Empty(email) || string.IsNullOrEmpty(pass)) return Fail("Empty_Required_Data");
            if (D.UserByEmail(email) != null) return Fail("Email_Exist");
            var u = new UserRec { Id = D.NextId(), Name = name, Email = email, Password = pass, RegDate = Now,
                Key = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant() };
            D.Users.Add(u);
            MailActivation(u);
            return Ok("User_Created");
        }

        R Login(JObject q)
        {
            var u = D.UserByEmail(S(q, "Email"));
            if (u == null) return Fail("Email_Not_Exist");
            if (u.Password != S(q, "Password")) return Fail("Password_Mismatch");
            if (!u.Active) return Fail("Email_Not_Activated");
            var r = Ok("--");
            r["data"] = new { usr_id = u.Id, usr_name = u.Name, usr_email = u.Email, usr_reg_date = u.RegDate };
            return r;
        }

        R PassReset(JObject q)
        {
            var u = D.UserByEmail(S(q, "Email"));
            if (u == null) return Fail("Email_Not_Exist");
            u.Password = RandomNumberGenerator.GetString("abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ", 7) + RandomNumberGenerator.GetInt32(10);
            Mail(u.Email, "Your new password", $"Hello {u.Name},\n\nyour password was reset. Your new password is: {u.Password}");
            return Ok("Pass_Reset_Success");
        }

        R ResendVerif(JObject q)
        {
            var u = D.UserByEmail(S(q, "Email"));
            if (u == null) return Fail("Email_Not_Exist");
            MailActivation(u);
            return Ok("ConfirmationSent");
        }
        #endregion

        #region accounts and members
        R AccountsList(JObject q)
        {
            int uid = I(q, "ID");
            var list = D.Members.Where(m => m.UserId == uid).Select(m => D.Account(m.AccountId)).OrderBy(a => a.Id)
                .Select(a => (object)new
                {
                    ac_id = a.Id, ac_name = a.Name, ac_details = a.Details, ac_creation_date = a.Created,
                    ac_creator_id = a.CreatorId, ac_creator_name = D.User(a.CreatorId)?.Name,
                    level_id = D.Level(a.Id, uid), user_status = "Active",
                    ac_total_inv = D.Inventories.Count(i => i.AccountId == a.Id),
                    ac_total_pr = D.Products.Count(p => p.AccountId == a.Id),
                    ac_users = D.Members.Where(m => m.AccountId == a.Id).Select(m => UserJson(m.UserId)).ToArray(),
                }).ToList();
            return List("Accounts", list, "No_Accounts_ForUser");
        }

        /// <summary>op 0 add, 1 modify, 2 delete.</summary>
        R AccountAction(JObject q, int op)
        {
            int caller = I(q, "ID");
            string name = T(q, "AcName");
            AccountRec a = null;
            if (op == 0)
            {
                if (Empty(name)) return Fail("Empty_Required_Data");
                if (D.User(caller) == null) return Fail("Invalid_Request");
            }
            else
            {
                a = D.Account(I(q, "AcID"));
                if (a == null || Denied(a.Id, caller, 2)) return Fail(op == 2 ? "Account_Delete_Failed" : "Invalid_Request");
                if (op == 2)
                {
                    var invs = D.Inventories.Where(i => i.AccountId == a.Id).Select(i => i.Id).ToHashSet();
                    D.InvMembers.RemoveAll(m => invs.Contains(m.InventoryId));
                    D.Stock.RemoveAll(s => invs.Contains(s.InventoryId));
                    D.Inventories.RemoveAll(i => i.AccountId == a.Id);
                    D.Requests.RemoveAll(r => r.AccountId == a.Id);
                    D.Products.RemoveAll(p => p.AccountId == a.Id);
                    D.Locations.RemoveAll(l => l.AccountId == a.Id);
                    D.Transactions.RemoveAll(t => t.AccountId == a.Id);
                    D.Members.RemoveAll(m => m.AccountId == a.Id);
                    D.Accounts.Remove(a);
                    return Ok("Account_Deleted");
                }
                if (Empty(name)) return Fail("Empty_Required_Data");
            }
            int creator = a?.CreatorId ?? caller;
            if (D.Accounts.Any(x => x != a && x.CreatorId == creator && Same(x.Name, name))) return Dup(name);
            if (a == null)
            {
                D.Accounts.Add(a = new AccountRec { Id = D.NextId(), CreatorId = caller, Created = Now });
                D.Members.Add(new MemberRec { AccountId = a.Id, UserId = caller, Level = 1 });
            }
            a.Name = name;
            a.Details = S(q, "AcDetail");
            return Ok(op == 0 ? "--" : "Account_Modified");
        }

        R AddUserToAc(JObject q)
        {
            var a = D.Account(I(q, "ItemID"));
            if (a == null) return Fail("Invalid_Request");
            var u = D.UserByEmail(S(q, "Email"));
            if (u == null) return Fail("Email_Not_Exist");
            var m = D.Member(a.Id, u.Id);
            if (m != null && m.Level != 4) return Dup(u.Email);
            if (m == null) D.Members.Add(m = new MemberRec { AccountId = a.Id, UserId = u.Id });
            m.Level = B(q, "IsSpectator") ? 5 : 3; // a user with inventory shares only (4) is promoted
            return Ok("User_Added_ToAcc");
        }

        R AddUserToInv(JObject q)
        {
            var inv = D.Inventory(I(q, "ItemID"));
            if (inv == null) return Fail("Inventory_not_found");
            var u = D.UserByEmail(S(q, "Email"));
            if (u == null) return Fail("Email_Not_Exist");
            if (D.InvMember(inv.Id, u.Id) != null) return Dup(u.Email);
            D.InvMembers.Add(new InvMemberRec { InventoryId = inv.Id, UserId = u.Id, Level = 3 });
            if (D.Member(inv.AccountId, u.Id) == null) D.Members.Add(new MemberRec { AccountId = inv.AccountId, UserId = u.Id, Level = 4 });
            return Ok("User_Added_ToInv");
        }

        R DelUserFromAc(JObject q)
        {
            var a = D.Account(I(q, "ItemID"));
            var u = D.UserByEmail(S(q, "Email"));
            if (a != null && u == null) return Fail("Email_Not_Exist");
            var m = a == null ? null : D.Member(a.Id, u.Id);
            if (m == null || u.Id == a.CreatorId) return Fail("Invalid_Request");
            D.Members.Remove(m);
            D.InvMembers.RemoveAll(x => x.UserId == u.Id && D.Inventory(x.InventoryId)?.AccountId == a.Id);
            return Ok("User_Del_Success");
        }

        R DelUserFromInv(JObject q)
        {
            var inv = D.Inventory(I(q, "ItemID"));
            if (inv == null) return Fail("Inventory_not_found");
            var u = D.UserByEmail(S(q, "Email"));
            var im = u == null ? null : D.InvMember(inv.Id, u.Id);
            if (im == null) return Fail("User_NotFound_InInv");
            D.InvMembers.Remove(im);
            return Ok("User_Del_Success");
        }
        #endregion

        #region inventories, products, locations
        R InventoryAction(JObject q, int op)
        {
            int owner = I(q, "ActionOwner"), acId = I(q, "AccountID");
            string name = T(q, "InvName");
            InventoryRec inv = null;
            if (op == 0)
            {
                if (Empty(name)) return Fail("Empty_Required_Data");
                if (D.Account(acId) == null) return Fail("Inventory_Add_Failed");
            }
            else
            {
                inv = D.Inventory(I(q, "InvID"));
                if (inv == null || (acId != 0 && inv.AccountId != acId)) return Fail("Inventory_not_found");
                acId = inv.AccountId;
            }
            if (Denied(acId, owner, 3)) return Fail("Invalid_Request");
            if (op == 2)
            {
                if (D.Stock.Any(s => s.InventoryId == inv.Id)) return Fail("Inventory_Has_Stock");
                D.InvMembers.RemoveAll(m => m.InventoryId == inv.Id);
                D.Requests.RemoveAll(r => r.FromInvId == inv.Id || r.ToInvId == inv.Id);
                D.Inventories.Remove(inv);
                return Ok("--");
            }
            if (Empty(name)) return Fail("Empty_Required_Data");
            if (D.Inventories.Any(x => x != inv && x.AccountId == acId && Same(x.Name, name))) return Dup(name);
            if (inv == null)
            {
                D.Inventories.Add(inv = new InventoryRec { Id = D.NextId(), AccountId = acId, Created = Now });
                if (D.User(owner) != null) D.InvMembers.Add(new InvMemberRec { InventoryId = inv.Id, UserId = owner, Level = 1 });
            }
            inv.Name = name;
            inv.Details = S(q, "InvDetail");
            return Ok(op == 0 ? "Inventory_Added" : "Inventory_Modified");
        }

        R ProductAction(JObject q, int op)
        {
            int acId = I(q, "AccountID"), loc = I(q, "LocationID");
            string name = T(q, "PrName");
            ProductRec p = null;
            if (op == 0) { if (D.Account(acId) == null) return Fail("Invalid_Request"); }
            else
            {
                p = D.Product(I(q, "PrID"));
                if (p == null || (acId != 0 && p.AccountId != acId)) return Fail("Product_not_found");
                acId = p.AccountId;
            }
            if (Denied(acId, I(q, "ActionOwner"), 4)) return Fail("Invalid_Request");
            if (op == 2)
            {
                if (D.Stock.Any(s => s.ProductId == p.Id)) return Fail("Product_Delete_HaveStock");
                D.Requests.RemoveAll(r => r.ProductId == p.Id);
                D.Products.Remove(p);
                return Ok("--");
            }
            if (Empty(name)) return Fail("Empty_Required_Data");
            if (loc != 0 && D.Location(loc)?.AccountId != acId) return Fail("Invalid_Request");
            if (D.Products.Any(x => x != p && x.AccountId == acId && Same(x.Name, name))) return Dup(name);
            if (p == null) D.Products.Add(p = new ProductRec { Id = D.NextId(), AccountId = acId, Created = Now });
            p.Name = name;
            p.Details = S(q, "PrDetail");
            p.LocationId = loc;
            return Ok(op == 0 ? "Product_Added" : "Product_Modified");
        }

        /// <summary>True when location id is ancestor or one of its descendants.</summary>
        bool InSubtree(int id, int ancestor)
        {
            for (var l = D.Location(id); l != null; l = l.ParentId == 0 ? null : D.Location(l.ParentId))
                if (l.Id == ancestor) return true;
            return false;
        }

        R LocationAction(JObject q, int op)
        {
            int acId = I(q, "AccountID"), parent = I(q, "ParentID");
            string name = T(q, "LocationName");
            LocationRec l = null;
            if (op == 0) { if (D.Account(acId) == null) return Fail("Invalid_Request"); }
            else
            {
                l = D.Location(I(q, "ID"));
                if (l == null || (acId != 0 && l.AccountId != acId)) return Fail("Invalid_Request");
                acId = l.AccountId;
            }
            if (Denied(acId, I(q, "ActionOwner"), 4)) return Fail("Invalid_Request");
            if (op == 2)
            {
                foreach (var c in D.Locations.Where(x => x.ParentId == l.Id)) c.ParentId = 0;
                foreach (var p in D.Products.Where(x => x.LocationId == l.Id)) p.LocationId = 0;
                D.Locations.Remove(l);
                return Ok("Location_Deleted");
            }
            if (Empty(name)) return Fail("Empty_Required_Data");
            if (parent != 0 && (D.Location(parent)?.AccountId != acId || (l != null && InSubtree(parent, l.Id)))) return Fail("Invalid_Request");
            if (D.Locations.Any(x => x != l && x.AccountId == acId && Same(x.Name, name))) return Dup(name);
            if (l == null) D.Locations.Add(l = new LocationRec { Id = D.NextId(), AccountId = acId, Created = Now });
            l.Name = name;
            l.Details = S(q, "LocationDetail");
            l.ParentId = parent;
            return Ok(op == 0 ? "--" : "Location_Updated");
        }

        R InventoriesList(JObject q)
        {
            int acId = I(q, "AccountID"), uid = I(q, "ID");
            if (Denied(acId, uid, 5)) return Fail("Invalid_Request");
            var list = D.Inventories.Where(i => i.AccountId == acId).Select(i => (object)new
            {
                inv_id = i.Id, inv_name = i.Name, inv_details = i.Details, inv_creation_date = i.Created,
                lvl_id = uid == 0 ? null : D.InvLevel(i.Id, uid),
                has_stock_buffer = D.Requests.Any(r => r.FromInvId == i.Id),
                inv_stock = D.Stock.Where(s => s.InventoryId == i.Id).Select(s => new
                {
                    ProductID = s.ProductId, ProductName = D.Product(s.ProductId)?.Name, ProductDetails = D.Product(s.ProductId)?.Details,
                    ProductQuantity = s.Quantity, LastUpdate = s.LastUpdate,
                }).ToArray(),
                inv_users = D.InvMembers.Where(m => m.InventoryId == i.Id).Select(m => UserJson(m.UserId)).ToArray(),
                inv_buffered_stock = D.Requests.Where(r => r.FromInvId == i.Id).Select(r => new
                {
                    RequestID = r.Id, ProductName = D.Product(r.ProductId)?.Name, ProductID = r.ProductId, ProductQuantity = r.Quantity,
                    RequestBy = D.User(r.UserId)?.Name, RequestByID = r.UserId, OnDate = r.Date,
                    ToInvName = D.Inventory(r.ToInvId)?.Name, Notes = r.Notes,
                }).ToArray(),
            }).ToList();
            return List("data", list, "No_Inventories_ForAccount");
        }

        R ProductsList(JObject q)
        {
            int acId = I(q, "AccountID");
            var list = D.Products.Where(p => p.AccountId == acId).Select(p => (object)new
            {
                pr_id = p.Id, pr_name = p.Name, pr_details = p.Details, pr_creation_date = p.Created, pr_account_id = p.AccountId,
                total_stock = D.TotalStock(p.Id), pr_location_id = p.LocationId, LocationName = D.Location(p.LocationId)?.Name,
            }).ToList();
            return List("data", list, "No_Products_ForAccount");
        }

        R LocationsList(JObject q)
        {
            int acId = I(q, "AccountID");
            var list = D.Locations.Where(l => l.AccountId == acId).Select(l => (object)new
            {
                id = l.Id, loc_name = l.Name, loc_details = l.Details, loc_ac_id = l.AccountId, loc_parent_id = l.ParentId,
                loc_creation_date = l.Created, TotalProducts = D.Products.Count(p => p.LocationId == l.Id),
            }).ToList();
            return List("data", list, "No_Locations_ForAccount");
        }
        #endregion

        #region stock, approvals, transactions, contact
        R AddStockItem(JObject q)
        {
            int acId = I(q, "AccountID"), from = I(q, "FromInvID"), to = I(q, "ToInvID"), qty = I(q, "QuantityChange"), owner = I(q, "OwnerID");
            string notes = S(q, "Notes");
            if (acId == 0 || to == 0 || I(q, "ProductID") == 0 || (from == 0 && qty == 0)) return Fail("Empty_Required_Data");
            var dest = D.Inventory(to);
            if (dest == null || dest.AccountId != acId) return Fail("Inventory_not_found");
            var p = D.Product(I(q, "ProductID"));
            if (p == null || p.AccountId != acId) return Fail("Product_not_found");
            int level = D.Level(acId, owner);
            if (owner != 0 && level == 0) return Fail("Invalid_Request");
            if (from != 0)
            {
                var src = D.Inventory(from);
                if (src == null || src.AccountId != acId || from == to) return Fail("Source_inventory_not_found");
                string err = MoveCheck(src, p, qty);
                if (err != null) return Fail(err);
                if (B(q, "ForceAdd") || owner == 0 || level < 4 || D.InvLevel(from, owner) < 4) return Ok(Move(src, dest, p, qty, owner, notes));
                D.Requests.Add(new RequestRec { Id = D.NextId(), AccountId = acId, FromInvId = from, ToInvId = to, ProductId = p.Id,
                    Quantity = qty, UserId = owner, Notes = notes, Date = Now });
                return Ok("Stock_Buffered");
            }
            if (owner != 0 && level > 3 && !(D.InvLevel(to, owner) < 4)) return Fail("Invalid_Request");
            var row = D.StockRow(to, p.Id);
            int now = (row?.Quantity ?? 0) + qty;
            if (now < 0) return Fail("FromInv_To_Deduct_NegativeVal");
            string msg = now == 0 ? "Stock_Deleted" : row == null ? "Stock_Added" : "Stock_Updated";
            if (now == 0) D.Stock.Remove(row);
            else
            {
                if (row == null) D.Stock.Add(row = new StockRec { InventoryId = to, ProductId = p.Id });
                row.Quantity = now;
                row.LastUpdate = Now;
            }
            AddTransaction(null, dest, p, owner, qty, notes, qty > 0 ? "In" : "Out");
            return Ok(msg);
        }

        string MoveCheck(InventoryRec src, ProductRec p, int qty)
        {
            if (qty <= 0) return "FromInv_To_Deduct_NegativeVal";
            var row = D.StockRow(src.Id, p.Id);
            return row == null ? "FromInv_OutOf_Stock" : row.Quantity < qty ? "FromInv_OutOf_Stock_NegativeVal" : null;
        }

        string Move(InventoryRec src, InventoryRec dest, ProductRec p, int qty, int user, string notes)
        {
            var s = D.StockRow(src.Id, p.Id);
            s.Quantity -= qty;
            s.LastUpdate = Now;
            if (s.Quantity == 0) D.Stock.Remove(s);
            var d = D.StockRow(dest.Id, p.Id);
            string msg = d == null ? "Stock_Added" : "Stock_Updated";
            if (d == null) D.Stock.Add(d = new StockRec { InventoryId = dest.Id, ProductId = p.Id });
            d.Quantity += qty;
            d.LastUpdate = Now;
            AddTransaction(src, dest, p, user, qty, notes, "Move");
            return msg;
        }

        void AddTransaction(InventoryRec src, InventoryRec dest, ProductRec p, int user, int qty, string notes, string type) =>
            D.Transactions.Add(new TransactionRec
            {
                Id = D.NextId(), AccountId = dest.AccountId, FromInvId = src?.Id ?? 0, FromInvName = src?.Name, ToInvId = dest.Id,
                InvName = dest.Name, ProductId = p.Id, ProductName = p.Name, UserId = user, UserName = D.User(user)?.Name,
                Quantity = qty, Date = Now, Notes = notes, Type = type,
            });

        R ApproveStockChange(JObject q)
        {
            var r = D.Requests.Find(x => x.Id == I(q, "RequestID"));
            if (r == null) return Fail("TRBuffer_Not_Exist");
            string act = S(q, "RequestAction");
            if (act == "Deny") { D.Requests.Remove(r); return Ok("Buffer_Deleted"); }
            if (act != "Approve") return Fail("Invalid_Request");
            InventoryRec src = D.Inventory(r.FromInvId), dest = D.Inventory(r.ToInvId);
            var p = D.Product(r.ProductId);
            if (src == null) return Fail("Source_inventory_not_found");
            if (dest == null) return Fail("Inventory_not_found");
            if (p == null) return Fail("Product_not_found");
            string err = MoveCheck(src, p, r.Quantity);
            if (err != null) return Fail(err);
            D.Requests.Remove(r);
            return Ok(Move(src, dest, p, r.Quantity, r.UserId, r.Notes));
        }

        R Transactions(JObject q, bool export)
        {
            int acId = I(q, "AccountID");
            string email = T(q, "Email");
            var u = D.UserByEmail(email);
            if (!Empty(email) && (u == null || D.Level(acId, u.Id) == 0)) return Fail("Invalid_Request");
            var list = D.Transactions.Where(t => t.AccountId == acId).OrderByDescending(t => t.Date).ThenByDescending(t => t.Id).ToList();
            if (!export)
                return List("data", list.Select(t => (object)new
                {
                    tr_id = t.Id, tr_account = t.AccountId, from_inv_id = t.FromInvId, from_inv_name = t.FromInvName,
                    to_inv_id = t.ToInvId, inv_name = t.InvName, pr_id = t.ProductId, pr_name = t.ProductName,
                    tr_usr_owner_id = t.UserId, usr_name = t.UserName, tr_quantity = t.Quantity, tr_date = t.Date,
                    tr_notes = t.Notes, tr_type = t.Type,
                }).ToList(), "No_Transactions_ForAccount");
            if (Empty(email)) return Fail("Empty_Required_Data");
            if (list.Count == 0) return Fail("No_Transaction_Found");
            static string C(object v) { string s = Convert.ToString(v) ?? ""; return s.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\""; }
            var csv = new StringBuilder("id,date,type,product,quantity,from,to,user,notes\n");
            foreach (var t in list)
                csv.AppendLine(string.Join(",", new object[] { t.Id, t.Date.ToString("yyyy-MM-dd HH:mm:ss"), t.Type, t.ProductName,
                    t.Quantity, t.FromInvName, t.InvName, t.UserName, t.Notes }.Select(C)));
            Mail(u.Email, $"Transactions of {D.Account(acId)?.Name}", csv.ToString());
            return Ok("Tr_List_Exported");
        }

        R ContactForm(JObject q)
        {
            string msg = S(q, "Message");
            if (Empty(msg)) return Fail("Message_Send_Fail");
            Mail("support@minventory.local", "Contact form: " + S(q, "Reason"),
                $"From: {S(q, "Name")} <{S(q, "Email")}> (user {I(q, "ID")}, device {S(q, "Device")})\n\n{msg}");
            return Ok("Message_Sent");
        }
        #endregion
    }
}

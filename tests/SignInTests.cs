/*
 * Drives the sign-up, sign-in, activation-mail, password-reset and sign-out screens end to end
 * through an AppRun, which taps and fills controls by their phrase text, records output that a
 * test reads back from a mark, and answers dialogs queued in advance. The tests check what the
 * screens printed and also what the shared AppRun.Backend holds: a rejected form leaves no user
 * behind, and a success shows up in the stored user, the mail list or the transactions list. Tests
 * that must prove a login or logout persists call Restart and check which page and user the new
 * run opens on.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace mInventory.Tests
{
    /// <summary> Issue "Sign up, sign in, password reset, activation mail again, sign out" </summary>
    public class SignInTests
    {
        static string Email() => $"u{Guid.NewGuid().ToString("N").Substring(0, 10)}@example.com";

        /// <summary>
        /// Fills all four fields on every call, so each case below sets the whole form instead of
        /// relying on what an earlier case typed.
        /// </summary>
        static async Task FillRegister(AppRun run, string name, string email, string pass, string verify)
        {
            await run.Fill(run.Phraze("FL_Name"), name);
            await run.Fill(run.Phraze("FL_Email"), email);
            await run.Fill(run.Phraze("FL_Password"), pass);
            await run.Fill(run.Phraze("FL_PasswordVr"), verify);
        }

        [Fact]
        public async Task SignUpChecksTheFormThenRegistersAndRefusesAUsedEmail()
        {
            using (var run = new AppRun())
            {
                string email = Email();
                await run.Tap(run.Phraze("Register"));
                // Called for its check that the register page is on top; the returned page is not
                // needed.
                run.Page<RegisterPage>();

                // Each case breaks one rule while the other fields stay valid, and is paired with
                // the phrase key of the error it must print: a two-letter name, the name "Al 2",
                // the email "alice@", an all-letter password, and passwords that differ.
                var cases = new[]
                {
                    (new[] { "Al", email, "secret1", "secret1" }, "FldIsShort"),
                    (new[] { "Al 2", email, "secret1", "secret1" }, "FldPersonNameValid"),
                    (new[] { "Alice", "alice@", "secret1", "secret1" }, "RegEntValidEmail"),
                    (new[] { "Alice", email, "secrets", "secrets" }, "RegEntValidPass"),
                    (new[] { "Alice", email, "secret1", "secret2" }, "RegEntVerifPass"),
                };
                foreach (var (input, error) in cases)
                {
                    await FillRegister(run, input[0], input[1], input[2], input[3]);
                    // The mark taken just before the tap limits the check to output from this tap,
                    // so an error printed by an earlier case cannot satisfy the assertion.
                    int m = run.OutputMark();
                    await run.Tap(run.Phraze("Register"));
                    Assert.Contains(run.Phraze(error), run.OutputSince(m));
                    // A refused form must leave the app on the register page so the next case can
                    // refill the same form.
                    run.Page<RegisterPage>();
                }
                // Four of the five refused cases used the fresh email, and none of them may have
                // created the user.
                Assert.Null(AppRun.Backend.Data.UserByEmail(email));

                int mark = run.OutputMark();
                await run.Tap(run.Phraze("PrivacyTxtLnk"));
                // The privacy link is checked through the OPEN URI line it writes to the output,
                // not through a page change.
                Assert.Contains("OPEN URI: " + Keys.ServicePrivacyPolicyLink, run.OutputSince(mark));

                await FillRegister(run, "Alice", email, "secret1", "secret1");
                mark = run.OutputMark();
                await run.Tap(run.Phraze("Register"));
                // A valid form prints User_Created, returns to the welcome page, and stores the
                // name that was typed.
                Assert.Contains(run.Phraze("User_Created"), run.OutputSince(mark));
                run.Page<LoginRegPage>();
                Assert.Equal("Alice", AppRun.Backend.Data.UserByEmail(email).Name);

                // A second registration with the same email must be refused with Email_Exist and
                // keep the form open.
                await run.Tap(run.Phraze("Register"));
                await FillRegister(run, "Bob", email, "secret1", "secret1");
                mark = run.OutputMark();
                await run.Tap(run.Phraze("Register"));
                Assert.Contains(run.Phraze("Email_Exist"), run.OutputSince(mark));
                run.Page<RegisterPage>();
            }
        }

        [Fact]
        public async Task SignInChecksTheFormThenOpensAccountsAndStaysSignedIn()
        {
            // The user is created in the backend before the app starts; the returned value carries
            // the Email and Password used below.
            var user = AppRun.NewUser("Carol");
            using (var run = new AppRun())
            {
                await run.Tap(run.Phraze("Login"));
                // Three bad forms, each with its expected error: an empty email, a malformed email
                // (which reports the register page's email error), and a known email with an empty
                // password.
                foreach (var (email, pass, error) in new[] { ("", "x", "LogEntValidEmail"), ("carol@", "x", "RegEntValidEmail"), (user.Email, "", "LogEntValidPass") })
                {
                    await run.Fill(run.Phraze("FL_Email"), email);
                    await run.Fill(run.Phraze("FL_Password"), pass);
                    int m = run.OutputMark();
                    await run.Tap(run.Phraze("Login"));
                    Assert.Contains(run.Phraze(error), run.OutputSince(m));
                }

                // The email field still holds user.Email from the last case, so only the password
                // is filled before the sign-in that succeeds.
                await run.Fill(run.Phraze("FL_Password"), user.Password);
                await run.Tap(run.Phraze("Login"));
                run.Page<AccountsDisplayPage>();
                Assert.Equal(user.Email, run.App.UserEmail);

                // The restarted run must skip the welcome page and come back signed in as the same
                // backend user id.
                using (var again = run.Restart())
                {
                    again.Page<AccountsDisplayPage>();
                    Assert.Equal(AppRun.Backend.Data.UserByEmail(user.Email).Id, again.App.UserID);
                }
            }
        }

        [Fact]
        public async Task SignInBeforeActivationOffersTheActivationMailAgain()
        {
            string email = Email();
            // Registers directly through the backend's JSON handler, so the user exists but is not
            // activated; the doubled braces are only escapes in the interpolated string.
            AppRun.Backend.Handle($"{{\"Action\":\"Register\",\"Name\":\"Dan\",\"Email\":\"{email}\",\"Password\":\"secret1\"}}");
            using (var run = new AppRun())
            {
                int mails;
                // Counts the mails already sent to this address, including any from the
                // registration, so the check after the resend can expect exactly one more; Mails
                // is locked for each read.
                lock (AppRun.Backend.Mails) mails = AppRun.Backend.Mails.Count(m => m.StartsWith("To: " + email));
                // Queues Ok and then Yes for the dialogs this sign-in raises; the output must then
                // show the not-activated notice, the resend question and the confirmation.
                run.Answer("Ok", "Yes");
                int mark = run.OutputMark();
                await run.SignIn(email, "secret1");
                string shown = run.OutputSince(mark);
                Assert.Contains(run.Phraze("Email_Not_Activated"), shown);
                Assert.Contains(run.Phraze("DoResendEmailVerif"), shown);
                Assert.Contains(run.Phraze("ConfirmationSent"), shown);
                run.Page<LoginRegPage>();
                lock (AppRun.Backend.Mails) Assert.Equal(mails + 1, AppRun.Backend.Mails.Count(m => m.StartsWith("To: " + email)));

                // Once the account is activated, the same credentials open the accounts page.
                AppRun.Activate(email);
                await run.SignIn(email, "secret1");
                run.Page<AccountsDisplayPage>();
            }
        }

        [Fact]
        public async Task PasswordResetMailsANewPasswordThatSignsIn()
        {
            var user = AppRun.NewUser("Erin");
            using (var run = new AppRun())
            {
                await run.Tap(run.Phraze("Login"));
                int mark = run.OutputMark();
                // A reset with the email field still empty must first ask for a valid email.
                await run.Tap(run.Phraze("ResetPass"));
                Assert.Contains(run.Phraze("LogEntValidEmail"), run.OutputSince(mark));

                await run.Fill(run.Phraze("FL_Email"), user.Email);
                mark = run.OutputMark();
                await run.Tap(run.Phraze("ResetPass"));
                Assert.Contains(run.Phraze("Pass_Reset_Success"), run.OutputSince(mark));
                run.Page<LoginRegPage>();

                string mail;
                // Takes the newest mail to the user and reads the run of non-space characters
                // after "new password is: "; that password must differ from the old one and must
                // sign in.
                lock (AppRun.Backend.Mails) mail = AppRun.Backend.Mails.Last(m => m.StartsWith("To: " + user.Email));
                string newPassword = Regex.Match(mail, @"new password is: (\S+)").Groups[1].Value;
                Assert.NotEqual(user.Password, newPassword);
                await run.SignIn(user.Email, newPassword);
                run.Page<AccountsDisplayPage>();
            }
        }

        [Fact]
        public async Task SignOutReturnsToWelcomeAndLeavesNothingForTheNextUser()
        {
            var first = AppRun.NewUser("Fay");
            var second = AppRun.NewUser("Gus");
            var server = AppRun.Backend;
            // Gus gets an account with no stock, while Fay's account gets one inventory, one
            // product and one move of 5 into Shelf with FromInvID 0, the value Shop.Stock in
            // TransactionsTests uses for a move with no source.
            AppRun.NewAccount(second.Email, "Home Gus");
            int acId = AppRun.NewAccount(first.Email, "Home Fay");
            int firstId = AppRun.UserId(first.Email);
            AppRun.Call(new { Action = "Add_Inventory", InvName = "Shelf", InvDetail = "", ActionOwner = firstId, AccountID = acId });
            AppRun.Call(new { Action = "AddProduct", PrName = "Tea", PrDetail = "", ActionOwner = firstId, AccountID = acId });
            int invId = server.Data.Inventories.Single(i => i.AccountId == acId).Id;
            int prId = server.Data.Products.Single(p => p.AccountId == acId).Id;
            AppRun.Call(new { Action = "AddStockItem", AccountID = acId, FromInvID = 0, ToInvID = invId, ProductID = prId, QuantityChange = 5, OwnerID = firstId });

            using (var run = new AppRun())
            {
                // The same steps run first for Fay, who should see 1 transaction, then for Gus,
                // who should see 0, so a list left over from Fay would show up as a count of 1 for
                // Gus.
                foreach (var (u, transactions) in new[] { (first, 1), (second, 0) })
                {
                    await run.SignIn(u.Email, u.Password);
                    await run.OpenAccount("Home " + u.Name);
                    var menu = run.Menu;
                    await run.Tap(run.Phraze("Ph_Transactions"), menu);
                    var list = (TransactionsPageVM)run.Page<TransactionsPage>().BindingContext;
                    // A null ItemsList counts as an empty list.
                    Assert.Equal(transactions, list.ItemsList?.Count ?? 0);

                    await run.Tap(run.Phraze("Ph_Settings"), menu);
                    run.Page<SettingsPage>();
                    // Queues Yes for the sign-out confirmation before Logout is tapped.
                    run.Answer("Yes");
                    await run.Tap(run.Phraze("Logout"));
                    run.Page<LoginRegPage>();
                    // Sign-out must reset the app's user id to 0.
                    Assert.Equal(0, run.App.UserID);
                }
                // A restart after sign-out must open on the welcome page, so no login may be
                // stored.
                using (var again = run.Restart())
                    again.Page<LoginRegPage>();
            }
        }
    }
}

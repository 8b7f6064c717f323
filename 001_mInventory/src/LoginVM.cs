/*
 * Runs the login form. dataCheck and resetDataCheck validate the input and show alerts on failure.
 * SubmitData then builds a UserInfoObject and sends it through MyApp.Server with timeout, success
 * and failure callbacks. Login, password reset and resending the verification email all share this
 * path; two flags record which request is in flight, and the success callback reads them. A login
 * reply passes its user data to MyApp.OnLogin, while a reset or resend reply pops the page. A
 * failure reported as Email_Not_Activated offers to resend the verification email.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace mInventory
{
    public class LoginVM : BaseVM
    {
        // Page's texts
        public string Phraze_PageLogin { get; set; }
        public string Phraze_Email { get; set; }
        public string Phraze_Paswword { get; set; }
        public string Phraze_PlzEnYourLoginInf { get; set; }

        //  Input fields
        public string InputEmail { get; set; }
        public string InputPassword { get; set; }

        // Page's variables
        bool isPasswordReset = false, isEmailVerif = false;

        public LoginVM()
        {
            Phraze_Email=  MyApp.GetPhraze("FL_Email");
            Phraze_Paswword=  MyApp.GetPhraze("FL_Password");
            Phraze_PageLogin= MyApp.GetPhraze("PageLoginTitle");
            Phraze_PlzEnYourLoginInf= MyApp.GetPhraze("PlzEntYourLogInf");
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, showing one alert: empty email,
        /// then bad email format, then empty password unless isReset. For example, a valid email
        /// with an empty password passes only when isReset is true.
        /// </summary>
        private async Task<bool> BasicFieldsCheck(bool isReset = false)
        {
            var passed = true;
            var phOk = MyApp.GetPhraze("Ok");

            if(string.IsNullOrEmpty(InputEmail))
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), MyApp.GetPhraze("LogEntValidEmail"), phOk);
                passed = false;
            }
            else if(!EmailValidatorBehavior.ValidateEmailInput(InputEmail))
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), MyApp.GetPhraze("RegEntValidEmail"), phOk);
                passed = false;
            }
            else if(!isReset && string.IsNullOrEmpty(InputPassword))
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), MyApp.GetPhraze("LogEntValidPass"), phOk);
                passed = false;
            }

            return passed;
        }

        // Login button clicked
        public async void dataCheck(){

            if(await BasicFieldsCheck())
                SubmitData();
        }

        public async void resetDataCheck(){

            if(await BasicFieldsCheck(true))
                SubmitData(true);
        }

        // Submit user data
        private void SubmitData(bool pass_reset = false, bool resend_verif = false){
            isPasswordReset = pass_reset;
            isEmailVerif = resend_verif;

            // Reset takes precedence over resend; with neither flag the login key is used.
            string _action = pass_reset ? Keys.ServerUserPassResetKey : resend_verif ? Keys.ServerUserResendVerifKey : Keys.ServerUserLoginKey;

            // Reset and resend send an empty password, need no token and expect no typed reply.
            // Only login asks for a User result.
            string _pass = pass_reset || resend_verif ? "" : InputPassword;
            bool _needsToken = pass_reset || resend_verif ? false : true;
            string _returnType = pass_reset || resend_verif ? null : "User";

            UserInfoObject _user = new UserInfoObject();
                _user.Email = InputEmail;
                _user.Password = _pass;
                _user.Action = _action;

            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, 
                                                _user, _needsToken , _returnType);
        }

        // Server result handling
        public void TimoutCallBack() { }
        // on success response from server
        public async void ResponseCallBack_Success(string msg, object e){
            // On a login reply, e is cast to ReturnedUserObject and its data is handed to
            // MyApp.OnLogin.
            if(!isPasswordReset && !isEmailVerif){
                var user = e as ReturnedUserObject;

                MyApp.OnLogin(user.data);
            }
            else{
                await NavHelper.PopAsync();
                return;
            }
        }

        // error reposnse from server
        public async void ResponseCallBack_Fail(string msg){
            if(msg == "Email_Not_Activated")
            {
                var res = await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("DoResendEmailVerif"), 
                            MyApp.GetPhraze("Yes"), MyApp.GetPhraze("Cancel"));

                // Yes resubmits as a resend-verification request. That sets isEmailVerif, so the
                // next success pops the page.
                if(res)
                    SubmitData(false, true);
            }
        }

        // Command handlers

        private void onPrivacyStatmentTapped(object sender)
        {
            Device.OpenUri(new Uri(Keys.ServicePrivacyPolicyLink));
        }
    }
}

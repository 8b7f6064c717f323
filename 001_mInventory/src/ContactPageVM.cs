/*
 * Collects a free-text message for a contact form, checks it and sends it to the server with the
 * current user's ID, name and email, a reason title and the runtime platform. Init must be called
 * first to store the reason and a callback. OnSubmit then either shows the validation errors in an
 * alert or calls SubmitData. Only the server's success callback invokes the stored callback; the
 * timeout and failure callbacks do nothing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;


// ========================================================================
// External ContactPage
// ------------------------------------------------------------------------
// viewmodel for external part
// ========================================================================
namespace mInventory
{
    public class ContactPageVM : BaseVM
    {

        // ========================================================================
        // publics
        // ------------------------------------------------------------------------
        // ========================================================================

        public string Ph_MaxChars { get; set; }
        public string Message { get; set; }

        public Action callBack;
        public string thereason;

        public ContactPageVM()
        {
           // Looked up once, when the view model is built.
           Ph_MaxChars = MyApp.GetPhraze("MaxChars");
        }

        // ========================================================================
        // OnSubmit : validates the message and sends the contact form
        // ------------------------------------------------------------------------
        // ========================================================================
        public async void OnSubmit()
        {
            // String validation :
            BaseEntryValidation bv = new BaseEntryValidation();

            // --- validate message :
            List<string> _EResult = bv.BasicValidation(Message);

            string err = "";

            // Any validation message blocks the send; the alert shows a header naming the message
            // field, then one error per line.
            if (_EResult.Count > 0)
            {

                err += MyApp.GetPhraze("FoundErrsIn");
                err += MyApp.GetPhraze("Ph_Message");
                err += MyApp.GetPhraze("FoundErrsIn_fldWord");
                // "@" separates the parts while building. With errors "a" and "b", err is header +
                // "@a@b@", which turns into the header, a, b, each followed by a line break.
                err += "@";

                foreach (var s in _EResult)
                    err += s + "@";

                err = err.Replace("@", Environment.NewLine);

                await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), err, MyApp.GetPhraze("Ok"));

            }
            else
            {
                SubmitData();
            }


        }


        /// <summary>
        /// Must run before OnSubmit, because SubmitData reads thereason and the success path reads
        /// callBack.
        /// </summary>
        public void Init(string reason, Action callback)
        {
            callBack = callback;
            thereason = reason;
        }


        private void SubmitData()
        {
            var r = "default";

            // "bug" and "idea" map to localized titles. Any other reason, including null when Init
            // was never called, keeps the literal "default".
            switch (thereason)
            {
                case "bug":
                    r = MyApp.GetPhraze("TitleBugReport");
                    break;
                case "idea":
                    r = MyApp.GetPhraze("TitleNewFeature");
                    break;
            }

            var c = new ContactForm()
            {
                ID = MyApp.UserID,
                Name = MyApp.UserName,
                Email = MyApp.UserEmail,
                Message = Message,
                Reason = r,
                Action = Keys.ServerContactForm,
                Device = Device.RuntimePlatform
            };

            // The callbacks are passed in the order timeout, success, failure.
            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, c, false, null, false);

        }



        public void TimoutCallBack()
        {
        }


        public void ResponseCallBack_Success(string msg, object e)
        {
            // Null-checked, so Init may be given a null callback; nothing runs after a successful
            // send then.
            if(callBack!=null)
             callBack();
        }


        public void ResponseCallBack_Fail(string msg)
        {
        }


    }

}

/*
 * Adds a user, by email, to an account or an inventory. Init stores the target id and type,
 * Add_HandleClicked validates the email, and SubmitData sends an AddUserSentObject with the
 * matching add-user action. A successful reply raises AddDelUserSuccessHandler so the caller can
 * close the page and reload. Init must run before submitting.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace mInventory
{
    public class AddDelegatePageVM : BaseVM
    {
        /// <summary>
        /// This class is being shared by both Inventory and Account, hence the id and type of the item users are added to
        /// </summary>
        /// 
        private int ItemId;
        /// <summary>
        /// Set by Init; SubmitData sends the account action only when this equals "Account", and
        /// the inventory action for any other value.
        /// </summary>
        private string AddType;
        /// <summary>
        /// key phrazes
        /// </summary>
        /// 
        public string Ph_PageTitle { get; set; }

        public string Ph_EmailWarnTxt { get; set; }
        public string Ph_FldUserEmail { get; set; }



        /// <summary>
        /// False by default; copied into the request as IsSpectator.
        /// </summary>
        public bool IsUserASpectator { get; set; }
        public string InputEmail { get; set; }

        //Data Tranfer
        public event EventHandler AddDelUserSuccessHandler;

        /// <summary>
        /// Until this runs, ItemId stays 0 and SubmitData sends nothing. A typ other than
        /// "Inventory" or "Account" leaves ItemId unchanged but still stores typ in AddType.
        /// </summary>
        public void Init(object source_obj, string typ)
        {
            if (typ == "Inventory")
            {
                Inventory inv = source_obj as Inventory;
                ItemId = inv.inv_id;
            }
            else if (typ == "Account")
            {
                Account ac = source_obj as Account;
                ItemId = ac.ac_id;
            }

            AddType = typ;

        }

        public AddDelegatePageVM()
        {
            Ph_PageTitle = MyApp.GetPhraze("PageTitleAddUser");
            Ph_EmailWarnTxt = MyApp.GetPhraze("AddUsr_EmailWarnTxt");
            Ph_FldUserEmail = MyApp.GetPhraze("AddUsr_UsrEmailFld");
            IsUserASpectator = false;

        }

        /// <summary>
        /// On button clicked
        /// </summary>
        public async void Add_HandleClicked()
        {
            string phrase_ErrTy = MyApp.GetPhraze("Error");
            string phrase_Ok = MyApp.GetPhraze("Ok");

            // Checks run in order: empty or null, then email format, then the signed-in user's own
            // email. The first failure shows an alert and stops before anything is sent.
            if (InputEmail == "" | InputEmail == null)
            {
                await NavHelper.DisplayAlert(phrase_ErrTy, MyApp.GetPhraze("AddUsr_EntUsrEmail"), phrase_Ok);
                return;
            }
            if (!(EmailValidatorBehavior.ValidateEmailInput(InputEmail))){
                await NavHelper.DisplayAlert(phrase_ErrTy, MyApp.GetPhraze("RegEntValidEmail"), phrase_Ok);
                return;
            }
            if(InputEmail == MyApp.UserEmail)
            {
                await NavHelper.DisplayAlert(phrase_ErrTy, MyApp.GetPhraze("AddUsr_AddSelfWarn"), phrase_Ok);
                return;
            }

            SubmitData();
        }

        /// <summary>
        /// Sned to the server handler
        /// </summary>
        private void SubmitData()
        {
            // An id of 0 means Init never set a target, so the request is skipped silently.
            if (ItemId == 0) { return; }
            string Action = AddType == "Account" ? Keys.ServerAddUserToAc : Keys.ServerAddUserToInv;

            AddUserSentObject objForSend = new AddUserSentObject();

            objForSend.ItemID = ItemId;
            objForSend.Email = InputEmail;
            objForSend.Action = Action;
            objForSend.IsSpectator = IsUserASpectator;

            //send the server object
            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, objForSend);
        }

        #region CallBacks
        public void TimoutCallBack()
        {
        }
        /// <summary>
        /// Only this path raises the event; the timeout and fail callbacks do nothing, so on
        /// failure the caller page stays open.
        /// </summary>
        public void ResponseCallBack_Success(string msg, object e)
        {
            //Dispatch for data reloading in its caller page
            if (AddDelUserSuccessHandler !=null)
            {
                AddDelUserSuccessHandler(this, EventArgs.Empty);
            }

        }
        public void ResponseCallBack_Fail(string msg)
        {
        }

        #endregion
    }
}

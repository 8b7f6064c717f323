using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    public class AddAccountPageVM : BaseVM
    {
        /// <summary>
        /// Show users if the account is modified, if new showing this list is inclonsistent
        /// </summary>
        private bool _isVisibleUsers;
        private int toModifyAcID;
        private bool isModify;
        private string _inputName;
        private string _inputDetails;
        private Account toModifyAc;
        
        public event EventHandler AddAccountSuccess;
        
        public ObservableCollection<User> UsersItemsList
        {
            get { return _usersitemslist; }
            set => SetValue(ref _usersitemslist, value);
        }

        /// <summary>
        /// Tap event to delete a user if owner of the account
        /// </summary>
        public ICommand TapCommand => new Command(DeleteIconTapped);

        /// <summary>
        /// user list, shown if Account is modified. isVisibleUsers to be set to ture if account is getting modified
        /// </summary>
        public bool isVisibleUsers
        {
            get { return _isVisibleUsers; }
            set => SetValue(ref _isVisibleUsers, value);
        }

        public ObservableCollection<User> _usersitemslist = new ObservableCollection<User>();
        public string Phraze_DetFldRecommEmpty { get; set; }
        public string Phraze_EnterFldAcName { get; set; }
        public string Phraze_EnterFldDetails { get; set; }
        public string Phraze_PageTitle { get; set; }


        public AddAccountPageVM()
        {
            Phraze_DetFldRecommEmpty = MyApp.GetPhraze("DetailsFldRecommEmpty");
            Phraze_EnterFldAcName = MyApp.GetPhraze("Enter_FldAcName");
            Phraze_EnterFldDetails = MyApp.GetPhraze("Enter_FldDetails");
            Phraze_PageTitle = MyApp.GetPhraze("PageTitleAddEditAcc");
        }

        /// <summary>
        /// set attributes basing on caller source. Input is account object class, it tells wheater its a fresh item or 
        /// already existing item and to be modified
        /// </summary>
        /// <param name="accountsVM"></param>
        public void SetConditions(AccountsPageVM accountsVM)
        {
            // Add or modify is decided once from the caller; when true, toModifyItem must be set
            // or the reads below fail on null.
            isModify = accountsVM.isModifyItem;//Allow only modification or update 

            if (isModify)
            {
                //Init form on update
                toModifyAcID = accountsVM.toModifyItem.ac_id;
                InputName = accountsVM.toModifyItem.ac_name;
                InputDetails = accountsVM.toModifyItem.ac_details;

                //Export users to child
                toModifyAc = accountsVM.toModifyItem;
                // The users are copied into a new collection, so changes to the shown list do not
                // alter the account's array.
                UsersItemsList = new ObservableCollection<User>(toModifyAc.ac_users);

                //If item is being upodated, sharing is allowed.
                isVisibleUsers = true;
            }

        }

        /// <summary>
        /// Account name and details inputs
        /// </summary>
        public string InputName
        {
            get { return _inputName; }
            set => SetValue(ref _inputName, value);
        }
        public string InputDetails
        {
            get { return _inputDetails; }
            set => SetValue(ref _inputDetails, value);
        }

        public async void Add_Handle_Clicked()
        {
            #region validations
            BaseEntryValidation basevalidation = new BaseEntryValidation();

            List<string> InvalidFields = new List<string>();
            InvalidFields = basevalidation.BasicValidation(this.InputName);
            string error_message = "";
            if (InvalidFields.Count > 0)
            {
                // Each "@" marks a line break and is replaced below, so a field error that itself
                // holds "@" also splits there.
                error_message += MyApp.GetPhraze("FoundErrsIn") + MyApp.GetPhraze("Enter_FldAcName") + MyApp.GetPhraze("FoundErrsIn_fldWord") + "@";

                foreach (string item in InvalidFields)
                {
                    error_message += item + "@";
                }

                //Perform a line-break
                error_message = error_message.Replace("@", Environment.NewLine);

                await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), error_message, MyApp.GetPhraze("Ok"));
                return;
            }
            #endregion
            SubmitData();
        }

        /// <summary>
        /// Triggers and send delete account request to middleware
        /// </summary>
        public async void Delete_Handle_Clicked()
        {
            bool isDelConf = await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("AccountDelWarn"), MyApp.GetPhraze("Delete"), MyApp.GetPhraze("Cancel"));

            if (isDelConf)
            {
                SubmitData(true);
            }
        }

        /// <summary>
        /// Opens the add-user page for an existing account
        /// </summary>
        public async void AddDelegate_Handle_Clicked()
        {
            //Allow add user after account is created
            if (toModifyAcID != 0)
            {
                // Sharing is skipped silently when the account has no user array, because the
                // limit check below needs its Length.
                if (toModifyAc.ac_users == null) { return; }
                // Adding stops once the count reaches the limit; with a limit of 5, an account
                // with 5 users can take no more.
                if (toModifyAc.ac_users.Length >= MyApp.Rules.MaxUsersPerAc())
                {
                    await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("ShareInvUserLimitMsg"), MyApp.GetPhraze("Ok")); return;
                }

                AddDelegatePage P = new AddDelegatePage();
                AddDelegatePageVM Vm = P.BindingContext as AddDelegatePageVM;
                // Init gets "Account", which makes the delegate page send the add-user-to-account
                // action for this id.
                P.Init((toModifyAc), "Account");
                Vm.AddDelUserSuccessHandler += async (sender, e) =>
                {
                    await NavHelper.PopAsync();
                    // Reuses the success callback so the caller pops this form and reloads the
                    // accounts after a user is added.
                    ResponseCallBack_Success("", this);
                };
                await NavHelper.PushAsync(P);
            }
            else
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("FirstCreateAddUsrLater"), MyApp.GetPhraze("Ok")); return;
            }
        }

        /// <summary>
        /// Tap-delete icon event triggered
        /// </summary>
        private async void DeleteIconTapped(object e)
        {
            User user = e as User;
            bool isDelConf = await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("DelUsrConfirm"), MyApp.GetPhraze("Yes"), MyApp.GetPhraze("Cancel"));
            if (isDelConf)
            {
                DeleteUser(user);
            }
        }

        /// <summary>
        /// Perform user deletion on account with id
        /// </summary>
        /// <param name="user"></param>
        private void DeleteUser(User user)
        {
            AddUserSentObject objForSend = new AddUserSentObject();

            // The account id comes from toModifyAc, which is set only in modify mode, the only
            // mode that shows the user list.
            objForSend.ItemID = this.toModifyAc.ac_id;
            objForSend.Email = user.Email;
            objForSend.Action = Keys.ServerDelUserFromAc;

            //send the server object
            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, objForSend);
        }

        /// <summary>
        /// Perform sreval backend operations on account, like add, update, delete
        /// </summary>
        /// <param name="isDelete"></param>
        private void SubmitData(bool isDelete = false)
        {
            string Action = "";
            if (isDelete)
            {
                Action = Keys.ServeDeleteAccountKey;
            }
            else
            {
                // Delete takes precedence over add or modify when both could apply.
                Action = isModify ? Keys.ServerModifyAccountKey : Keys.ServerAddAccountKey;
            }

            // An id of 0 marks a new account; modify sends the id of the account being edited.
            int Ac_ID = isModify ? toModifyAcID : 0;
            AccountObject CustObjForSend = new AccountObject
            {
                AcID = Ac_ID,
                AcName = InputName,
                AcDetail = InputDetails,
                Action = Action,
                ID = MyApp.UserID
            };
            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, CustObjForSend);
        }

        #region CallBacks
        /// <summary>
        /// Timeout and failure callbacks do nothing, so the form stays open with no message when a
        /// request fails.
        /// </summary>
        public void TimoutCallBack()
        {
        }
        public void ResponseCallBack_Success(string msg, object e)
        {
            if (AddAccountSuccess != null)
            {
                // Success is raised the same way for add, modify, delete and user removal, so the
                // caller reloads in every case.
                AddAccountSuccess(this, EventArgs.Empty);
            }
        }
        public void ResponseCallBack_Fail(string msg)
        {
        }


        #endregion

    }
}

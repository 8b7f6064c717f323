/*
 * Backs the add, edit and delete form for an inventory in the selected account. Init decides
 * between add and modify from the inventory's isNewInventory flag, fills the inputs and shows any
 * linked users. Add, delete and user removal each build a request object and hand it to
 * MyApp.Server with the same three callbacks. Every success, including a user added through the
 * delegate page, ends in DisptchInventoryUpdateEvent, which raises ItemAddSucess for the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    public class AddInventoryPageVM : BaseVM
    {
        private bool _isVisibleUsers;
        /// <summary>
        /// Init swaps in a whole new collection through UsersItemsList rather than adding items to
        /// this one.
        /// </summary>
        public ObservableCollection<User> _usersitemslist = new ObservableCollection<User>();

        /// <summary>
        /// Keyvalue phares
        /// </summary>
        public string Ph_PageTitle { get; set; }
        public string Ph_FldEmptyrecomm { get; set; }
        public string Ph_FldEnterInvName { get; set; }
        public string Ph_FldEnterInvDet { get; set; }

        /// <summary>
        /// Raised when the item is added or upodated, external event
        /// </summary>
        public event EventHandler ItemAddSucess;
        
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
        /// <summary>
        /// Sets users linked
        /// </summary>
        public ObservableCollection<User> UsersItemsList
        {
            get { return _usersitemslist; }
            set => SetValue(ref _usersitemslist, value);
        }


        /// <summary>
        /// Shows the linked users list
        /// </summary>
        public bool isVisibleUsers
        {
            get { return _isVisibleUsers; }
            set => SetValue(ref _isVisibleUsers, value);
        }

        /// <summary>
        /// User tap event, to remove or delete the user
        /// </summary>
        public ICommand TapCommand => new Command(DeleteIconTapped);



        public AddInventoryPageVM()
        {
            Ph_PageTitle = MyApp.GetPhraze("PageTitleAddUpdInv");
            Ph_FldEmptyrecomm = MyApp.GetPhraze("DetailsFldRecommEmpty");
            Ph_FldEnterInvName = MyApp.GetPhraze("Enter_FldInvName");
            Ph_FldEnterInvDet = MyApp.GetPhraze("Enter_FldInvDetails");
        }


        #region Vars
        private bool isModify;
        private Inventory toModifyInv;
        private int toModifyInvID;
        private string _inputName;
        private string _inputDetails;
        #endregion


        /// <summary>
        /// Initialize with Inventory info
        /// </summary>
        public void Init(Inventory _inv)
        {
            // Without a call to Init, isModify stays false and SubmitData treats the form as an
            // add with id 0.
            isModify = !_inv.isNewInventory;

            if (isModify)
            {
                toModifyInv = _inv;
                toModifyInvID = _inv.inv_id;
                InputName = _inv.inv_name;
                InputDetails = _inv.inv_details;

                // A null or empty user array leaves the list empty and hidden.
                if(_inv.inv_users !=null && _inv.inv_users.Length != 0)
                {
                    UsersItemsList = new ObservableCollection<User>(_inv.inv_users);
                    isVisibleUsers = true;
                }
            }
        }

        /// <summary>
        /// Submit data for addingo operation
        /// </summary>
        public async void Add_Handle_Clicked()
        {
            #region validations

            BaseEntryValidation basevalidation = new BaseEntryValidation();

            List<string> InvalidFields = new List<string>();

            // Only the name is validated. Each problem is appended after a header with an "@"
            // separator, and every "@" then becomes a newline. For example, two problems A and B
            // give the header, A and B on separate lines, plus a trailing newline.
            InvalidFields = basevalidation.BasicValidation(this.InputName);

            string error_message = "";
            if (InvalidFields.Count > 0)
            {
                error_message += MyApp.GetPhraze("FoundErrsIn")+ MyApp.GetPhraze("Enter_FldInvName")+MyApp.GetPhraze("FoundErrsIn_fldWord") + "@";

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
        /// On Delete , api call, send data to server
        /// </summary>
        public void Delete_Handle_Clicked()
        {
            // No confirmation is shown here; SubmitData asks for it on the delete path.
            SubmitData(true);
        }

        /// <summary>
        /// On delete user from edit module
        /// </summary>
        /// <param name="e"></param>
        private async void DeleteIconTapped(Object e)
        {
            User user = e as User;
            bool isDelConf = await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("DelUsrConfirm"), MyApp.GetPhraze("Yes"), MyApp.GetPhraze("Cancel"));
            if (isDelConf)
            {
                DeleteUser(user);
            }
        }

        /// <summary>
        /// Add, update or delete the inventory
        /// </summary>
        /// <param name="isDelete"></param>
        private async void SubmitData( bool isDelete = false)
        {
            // Stays 0 for an add; modify and delete use the id stored by Init.
            int InvID = 0;
            string Action=null;
            if (isModify)
            {
                //Update or delete
                if (isDelete)
                {
                    //Delete
                            if (toModifyInv.inv_stock != null && toModifyInv.inv_stock.Length !=0) { await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("DelAllStchMsg"), MyApp.GetPhraze("Ok")); return;}

                            // Reached only when the inventory has no stock entries, because the
                            // check above alerts and returns otherwise. Choosing Cancel here also
                            // returns without sending.
                            bool OK = await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("DelInventConf"), MyApp.GetPhraze("Yes"), MyApp.GetPhraze("Cancel"));
                            if (!OK) return;

                            Action = Keys.ServerDeleteInventoryKey;

                }
                else
                {
                    //update
                    Action = Keys.ServerModifyInventoryKey;
                }
                InvID = this.toModifyInvID;
            }
            else {
                //Add
                Action = Keys.ServerAddInventoryKey;
            }
            // AccountID is read from MyApp.SelectedAccount, so an account must already be
            // selected; ActionOwner is the current user id.
            InventoryObject invObjForSend = new InventoryObject
            {
                InvID = InvID,
                InvName = InputName,
                InvDetail = InputDetails,
                Action = Action,
                ActionOwner = MyApp.UserID,
                AccountID = MyApp.SelectedAccount.ac_id
            };
            // The result arrives only through the callbacks, and only success notifies the caller.
            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, invObjForSend);
        }

        #region Call Back Handlers
        //timeout callback
        public void TimoutCallBack()
        {
        }
        //call back from the server, with data
        public void ResponseCallBack_Success(string msg, object e)
        {
            DisptchInventoryUpdateEvent();
        }
        //Call back from the sever, with fail message
        public void ResponseCallBack_Fail(string msg)
        {
        }
        #endregion

        //Opens the add-user page for an existing inventory
        public async void AddDelegate_Handle_Clicked()
        {
            //Allow add user after account is created
            if (toModifyInvID != 0)
            {
                // A null user array skips the limit check and the page still opens. With a limit
                // of 3, an inventory that already has 3 users gets the alert instead.
                if (toModifyInv.inv_users != null && toModifyInv.inv_users.Length >= MyApp.Rules.MaxUsersPerInv()) {
                    await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("ShareInvUserLimitMsg"), MyApp.GetPhraze("Ok")); return;}

                AddDelegatePage P = new AddDelegatePage();
                AddDelegatePageVM Vm = P.BindingContext as AddDelegatePageVM;
                // Passing "Inventory" makes the delegate view model use inv_id and the inventory
                // add-user action.
                P.Init((toModifyInv), "Inventory");
                // The handler is attached before the push. On success it pops the delegate page
                // and then raises ItemAddSucess so the caller can reload.
                Vm.AddDelUserSuccessHandler += async (sender, e) =>
                {
                    await NavHelper.PopAsync();
                    DisptchInventoryUpdateEvent();
                };
                await NavHelper.PushAsync(P);
            }
            else
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("FirstCreateAddUsrLater"), MyApp.GetPhraze("Ok")); return;
            }
        }

        /// <summary>
        /// Execute delete user
        /// </summary>
        /// <param name="user"></param>
        private void DeleteUser(User user)
        {
            AddUserSentObject objForSend = new AddUserSentObject();

            // Uses the id stored by Init. Because this request shares ResponseCallBack_Success,
            // removing a user also raises ItemAddSucess.
            objForSend.ItemID = this.toModifyInvID;
            objForSend.Email = user.Email;
            objForSend.Action = Keys.ServerDelUserFromInv;

            //send the server object
            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, objForSend);
        }

        /// <summary>
        /// Dispatch to workflow caller
        /// </summary>
        private void DisptchInventoryUpdateEvent()
        {
            // When nothing has subscribed, the event is not raised.
            if (ItemAddSucess != null)
            {
                ItemAddSucess(this, EventArgs.Empty);
            }
        }
    }
}

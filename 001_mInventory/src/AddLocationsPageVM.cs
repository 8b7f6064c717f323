using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Location page view model
    /// </summary>
    public class AddLocationsPageVM : BaseVM
    {
        /// <summary>
        /// parent label - on writing commit 
        /// </summary>
        private string _ParentLocationName;
        private bool _isEnabledDeleteParentIcon;

        /// <summary>
        /// Label-ToKeyDown
        /// </summary>
        public string Ph_PageTitle { get; set; }
        public string Ph_DetFldRecomm { get; set; }
        public string Ph_FldLocName { get; set; }
        public string Ph_FldLocDet { get; set; }

        /// <summary>
        /// Name-On Write
        /// </summary>
        public string InputName
        {
            get { return this._inputName; }
            set => SetValue(ref _inputName, value);
        }


        /// <summary>
        /// detailson write
        /// </summary>
        public string InputDetails
        {
            get { return this._inputDetails; }
            set => SetValue(ref _inputDetails, value);
        }

        /// <summary>
        /// Show the parent before override
        /// </summary>
        public string ParentLocationName
        {
            get { return this._ParentLocationName; }
            set => SetValue(ref _ParentLocationName, value);
        }

        /// <summary>
        /// Hide/show delete icon before selecting 
        /// </summary>
        public bool isEnabledDeleteParentIcon
        {
            get { return this._isEnabledDeleteParentIcon; }
            set => SetValue(ref _isEnabledDeleteParentIcon, value);
        }

        /// <summary>
        /// Open the respectibe page
        /// </summary>
        public ICommand SubLocationChooseCommand => new Command((e) => { ChooseParentLocation(); });

        /// <summary>
        /// Remove button Command
        /// </summary>
        public ICommand ChooseParentCommandDel => new Command(RemoveParent_Handle_Tapped);

        /// <summary>
        /// Initilizations
        /// </summary>
        public AddLocationsPageVM()
        {
            Ph_PageTitle = MyApp.GetPhraze("PageTitleAddLocations");
            Ph_DetFldRecomm = MyApp.GetPhraze("DetailsFldRecommEmpty");
            Ph_FldLocName = MyApp.GetPhraze("EnterLocName");
            Ph_FldLocDet = MyApp.GetPhraze("EnterLocDet");
            // The placeholder text differs from the one set when a parent is removed.
            this.ParentLocationName = "- Select Parent ";
        }

        #region vars
        private bool isModify;
        private bool isDelete;
        private bool isDuplicate;

        private string _inputName;        //BG variabkes
        private string _inputDetails;

        /// <summary>
        /// Name of the location as loaded, a duplicate must differ from it
        /// </summary>
        private string InputName_Original;

        /// <summary>
        /// Called after a successful server operation
        /// </summary>
        private Action callbackSuccess;

        /// <summary>
        /// Keep track of selected location, an modified location
        /// </summary>
        private Location SelectedLocation;
        private Location ParentLoation;
        #endregion

        /// <summary>
        /// Initialize with parent location, may or may not be having a parent.
        /// </summary>
        public void Init(Location _location)
        {
            //Determines add or update
            if (_location == null) { return; }
            // A null location returns before this, so the form then stays in add mode with no
            // selected location.
            this.isModify = !_location.isNewItem;

            SelectedLocation = _location;
            if (isModify)
            {
                //Update location, build form with location details
                this.InputName = SelectedLocation.loc_name;
                this.InputDetails = SelectedLocation.loc_details;
                // Kept so a duplicate can be refused when its name has not been changed.
                this.InputName_Original = SelectedLocation.loc_name;
            }
            // Parent ids of 0 or below mean no parent; a positive id is resolved against
            // MyApp.Locations.
            if (SelectedLocation.loc_parent_id > 0)
            {
                //set Parent on location
                SetParentLoc(SelectedLocation.loc_parent_id); //Set parent location
            }
            if(_location.successCallback != null)
            {
                //Set Refresh after add/updation
                callbackSuccess = _location.successCallback;
                _location.successCallback = null;
            }
        }

        /// <summary>
        /// Child-tap-event. Remove parent location from 
        /// </summary>
        private void RemoveParent_Handle_Tapped()
        {
            ParentLoation = null;
            ParentLocationName = "Select Parent Location";
            isEnabledDeleteParentIcon = false;
            return;
        }
        public async void Add_Handle_Clicked()
        {
            // Flags left from an earlier duplicate or delete are cleared, so a plain save is sent
            // as add or modify.
            ResetFlags();
            #region validations
            BaseEntryValidation basevalidation = new BaseEntryValidation();

            List<string> InvalidFields = new List<string>();
            InvalidFields = basevalidation.BasicValidation(this.InputName);

            string error_message = "";
            if (InvalidFields.Count > 0)
            {
                error_message += MyApp.GetPhraze("FoundErrsIn") + MyApp.GetPhraze("EnterLocName") + MyApp.GetPhraze("FoundErrsIn_fldWord") + "@";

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
        /// Duplicate item. Show confirmation, then parent data posting
        /// </summary>
        public async void Duplicate_Handle_Clicked()
        {
            ResetFlags();
            bool IsDupConf =await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), $"Are you sure you want to duplicate this location", MyApp.GetPhraze("Yes"), MyApp.GetPhraze("Cancel"));
            if (!IsDupConf)
            {
                return;
            }
            // The flag is set only after confirmation; SubmitData then sends an add with id 0 and
            // the edited fields.
            isDuplicate = true;
            SubmitData();
        }
        /// <summary>
        /// Delete an existing location
        /// </summary>
        public async void Delete_Handle_Clicked()
        {
            ResetFlags();
            bool IsDelConf = await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("DelLocConf"), MyApp.GetPhraze("Yes"), MyApp.GetPhraze("Cancel"));
            if (IsDelConf)
            {
                isDelete = true;
                SubmitData();
            }
        }
        
        //Clears the duplicate and delete flags
        private void ResetFlags()
        {
            isDuplicate = false;
            isDelete = false;
        }

        private async void ChooseParentLocation()
        {
            ChooseLocationPage P = new ChooseLocationPage();

            ChooseLocationPageVM Vm = P.BindingContext as ChooseLocationPageVM;
            Vm.ProcessItemSelected += async (source, args) =>
            {
                //back to add location
                await NavHelper.PopAsync();

                Location _parent = source as Location;
                // A selection that is not a Location closes the chooser and leaves the parent
                // unchanged.
                if (_parent == null) { return; }

                // The returned Task is not awaited, so the handler does not wait for the
                // same-location alert.
                SetParentLoc(_parent);

            };
            await NavHelper.PushAsync(P);

        }

        private void SetParentLoc(int _parentid)
        {
            // When the parent id is not found in MyApp.Locations, the parent is cleared and the
            // label keeps its current text.
            Location _parentloc = Array.Find(MyApp.Locations, x => x.id == _parentid);
            if (_parentloc != null)
            {
                this.ParentLoation = _parentloc;
                ParentLocationName = _parentloc.loc_name;
                isEnabledDeleteParentIcon = true;
                return;
            }
            ParentLoation = null;
        }

        private async Task SetParentLoc(Location _parentloc)
        {
            //Sanity, should not be same as current location.. 
            if (_parentloc.id == this.SelectedLocation.id)
            {
                await NavHelper.DisplayAlert("Attentions!", "Parent location cannot be same as current", "Ok");
                return;
            }
            ParentLoation = _parentloc;
            ParentLocationName = _parentloc.loc_name;
            isEnabledDeleteParentIcon = true;
        }

        //Add, update, duplicate or delete the location
        private async Task SubmitData()
        {
            //Skip invalid flag combinations
            if ((isDelete && isDuplicate) || ((!isModify &&isDuplicate))) { return; }

            string Action = "";
            if (isDelete)
            {
                Action = Keys.ServerDeleteLocationKey;
            } else
            {
                // A duplicate is sent as a new location, so the original stays unchanged on the
                // server.
                Action = isModify ? (isDuplicate? Keys.ServerAddLocationKey : Keys.ServerModifyLocationKey) : Keys.ServerAddLocationKey;
            }

            // Example: editing location 12 sends 12, but duplicating it or adding new sends 0,
            // which marks an add.
            int locationID = isModify ? (isDuplicate? 0 : this.SelectedLocation.id) : 0;

            // The exact name comparison means a case-only change is enough to allow a duplicate.
            if(isDuplicate && InputName == InputName_Original)
            {
                await NavHelper.DisplayAlert("Attentions!", "You must change the item name to duplicate it", "Ok");
                return;
            }
            LocationObject LocationObjForSend = new LocationObject
            {
                ID = locationID,//val 0 for Add
                LocationName = this.InputName,
                LocationDetail = this.InputDetails,
                ParentID = ParentLoation != null ? ParentLoation.id : 0,
                Action = Action,
                ActionOwner = MyApp.UserID,
                AccountID = MyApp.SelectedAccount.ac_id
            };

            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, LocationObjForSend);
        }

        #region CallBacks
        //timeout callback
        public void TimoutCallBack()
        {
        }
        //call back from the server, with data
        public void ResponseCallBack_Success(string msg, object e)
        {
            // Without a callback from Init, success triggers no refresh and no navigation from
            // this view model.
            if (callbackSuccess != null)
            {
                callbackSuccess();
            }
        }
        //Call back from the sever, with fail message
        public void ResponseCallBack_Fail(string msg)
        {
            // Only the delete flag is reset on failure; the duplicate flag stays until the next
            // ResetFlags.
            isDelete = false;
        }
        #endregion
    }
}

/*
 * Shows the buffered stock requests of one inventory and lets the user approve or deny each one by
 * its request ID. Every decision is first confirmed in a dialog, then sent as one server request,
 * and a server success raises StockApproveDenySHandler. The command parameters carry the request
 * ID or the notes text straight from the bound item.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    public class ApprovalsPageVM : BaseVM
    {

        public string Ph_PageTitle { get; set; }
        public string Ph_Product { get; set; }
        public string Ph_From { get; set; }
        public string Ph_To { get; set; }
        public string Ph_ReqBy { get; set; }
        public string Ph_ReqDate { get; set; }

        public string FromInvName { get; set; }

        public Inventory _inventory { get; set; }
        public ObservableCollection<StockBuffer> StockBufferList
        {
            get { return _itemslist; }
            set { this.SetValue(ref _itemslist, value); }
        }
            
        private ObservableCollection<StockBuffer> _itemslist = new ObservableCollection<StockBuffer>();

        public ICommand ApprovalCommand { get; private set; }
        public ICommand DenyCommand { get; private set; }

        public ICommand DisplayNotes { get; private set; }




        public event EventHandler StockApproveDenySHandler;


        public ApprovalsPageVM()
        {
            ApprovalCommand = new Command(OnApproveClicked);
            DisplayNotes = new Command(OnDisplayNotesClicked);
            DenyCommand = new Command(OnDenyClicked);

            Ph_PageTitle = MyApp.GetPhraze("PageTitleApprovalsPage");
            Ph_Product = MyApp.GetPhraze("Ph_Product");
            Ph_From = MyApp.GetPhraze("Ph_From");
            Ph_To = MyApp.GetPhraze("Ph_To");
            Ph_ReqBy = MyApp.GetPhraze("RequestBy");
            Ph_ReqDate = MyApp.GetPhraze("RequestDate");

        }

        public void Init(Inventory inv)
        {
            _inventory = inv;
            FromInvName = inv.inv_name;
            // The buffered requests are copied into a new ObservableCollection, and this class
            // does not change it again. After a server success the collection is still the same.
            StockBufferList = new ObservableCollection<StockBuffer>(inv.inv_buffered_stock);
        }



        /// <summary>
        /// The command parameter must be a boxed int. Any other type makes the unboxing cast throw.
        /// </summary>
        private void OnApproveClicked(object RequestID)
        {
            ApproveRequest((int)RequestID);
        }

        private void OnDenyClicked(object RequestID)
        {
            DenyRequest((int)RequestID);
        }

        private async void OnDisplayNotesClicked(object Notes)
        {
            // The notes arrive as the command parameter and are shown as the body of an alert. A
            // non-string parameter makes the cast throw.
            await NavHelper.DisplayAlert(MyApp.GetPhraze("UserNotes"), (string)Notes, MyApp.GetPhraze("Ok"));          
        }

        private async void ApproveRequest(int ID)
        {
            bool answer = await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"),
               MyApp.GetPhraze("ConfirmTransMove"),
               MyApp.GetPhraze("Yes"),
               MyApp.GetPhraze("Cancel"));

            // Only a true result from the confirmation dialog sends anything. Cancelling leaves
            // the request untouched.
            if (answer)
            {
                StartApproveProcess(ID, "approve");
            }

            
        }
        private async void DenyRequest(int ID)
        {
            bool answer = await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"),
              MyApp.GetPhraze("ConfirmTransDeny"),
              MyApp.GetPhraze("Yes"),
              MyApp.GetPhraze("Cancel"));

            if (answer)
            {
                StartApproveProcess(ID, "deny");
            }
        }


        /// <summary>
        /// Both decisions share one server action, ServerApproveStockChange, and differ only in
        /// RequestAction. Any action_type other than "approve" is sent as a deny.
        /// </summary>
        private void StartApproveProcess(int ID, string action_type)
        {
            
            string trans_type = (action_type == "approve") ? Keys.ServerStockApprove : Keys.ServerStockDeny;
            BaseSentStockApprovalObj submittedWorkflowChange = new BaseSentStockApprovalObj();
            submittedWorkflowChange.RequestID = ID;
            submittedWorkflowChange.RequestAction = trans_type;


            submittedWorkflowChange.Action = Keys.ServerApproveStockChange;

            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, submittedWorkflowChange, false, null, false);

            
        }

        public void TimoutCallBack()
        {

        }

        /// <summary>
        /// Raised with empty arguments. Nothing in this class updates StockBufferList after the
        /// decision.
        /// </summary>
        public void ResponseCallBack_Success(string msg, object e)
        {
            StockApproveDenySHandler?.Invoke(this, EventArgs.Empty);
        }

        public void ResponseCallBack_Fail(string msg)
        {

        }
    }
}

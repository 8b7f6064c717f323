/*
 * Builds a footer row of tappable icon-and-caption buttons on demand and routes each tap to a
 * callback supplied by the hosting page. Each public Set method stores its callback in a dedicated
 * field and, except SetBackButton, calls ConstructContent, which builds the button and appends it
 * to View_Icons. Buttons therefore appear in the order the Set methods are called. Calling the
 * same Set method twice adds a second button, while the field keeps only the latest callback,
 * which both buttons then invoke. The edit-mode button also keeps its image and label in fields so
 * its tint and caption can be toggled and reset.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory.Includes
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageFooter : Frame
    {
        /// <summary>
        /// SetBackButton creates no icon; this callback only runs from onFrameCancelTapped.
        /// </summary>
        private Action BackCallBack = null;
        private Action Action_SignIn = null;
        private Action Action_SignOut = null;
        private Action Action_ResetPass = null;
        private Action Action_SignUp = null;
        private Action Action_Submit = null;
        private Action EditModeSwitch = null;
        private Action Action_Add = null;
        private Action Action_Update = null;
        private Action Action_Refresh = null;
        private Action Action_Delete = null;
        private Action Action_AddUser = null;
        private Action Action_Approve = null;
        private Action Action_Terms = null;
        private Action Action_Export = null;
        private Action Action_Location = null;
        private Action Action_PhotoView = null;
        private Action Action_Leave = null;
        private Action Action_Edit = null;
        private Action Action_Duplicate = null;
        /// <summary>
        /// Cast with "as", so it is null when the running application is not App; every Set method
        /// and both edit-mode methods call GetPhraze on it for captions.
        /// </summary>
        public App MyApp = Application.Current as App;
        /// <summary>
        /// Both stay null until SetEditModeSwitch runs, and onEditModeSwitch and
        /// resetEditModeSwitch dereference them without checks, so SetEditModeSwitch must be called
        /// first. If more than one button is built with _setSwitchIcon true, these point at the
        /// last one built.
        /// </summary>
        private TintedCachedImage EditModeS_Icon = null;
        private Label Fld_Switch = null;

        public PageFooter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one footer button: a grid with a tinted icon over a caption, wrapped in a
        /// ContentView that carries a single-tap recognizer wired to _event. definedWidth of zero
        /// or less falls back to 57, so SetResetPass and SetLocation passing 75 get wider cells and
        /// every other caller gets 57.
        /// </summary>
        private void ConstructContent(string _icon, string _label, EventHandler _event, bool _setSwitchIcon = false, int definedWidth = 0)
        {
            var cont = new Grid();

            var img = new TintedCachedImage();
            var lab = new Label();

            // Any name containing ".svg" goes through the SVG loader; for example "loc.svg" takes
            // this branch and "login.png" falls to the plain string source, which Xamarin.Forms
            // converts implicitly to a file image source.
            if (_icon.IndexOf(".svg") != -1)
            {
                img.Source = FFImageLoading.Svg.Forms.SvgImageSource.FromFile(_icon);
            }
            else
            {
                img.Source = _icon;
            }
            // Every icon starts with the GrayGrade1 tint; onEditModeSwitch compares against this
            // exact color to tell whether edit mode is currently off.
            img.TintColor = (Color)Application.Current.Resources["GrayGrade1"];
            img.Margin = new Thickness(0, -2, 0, 0);

            // Only the edit-mode switch keeps references to its image and label so their tint and
            // text can be changed after construction.
            if (_setSwitchIcon)
            {
                Fld_Switch = lab;
                EditModeS_Icon = img;
            }

            lab.Text = _label;
#pragma warning disable CS0618 // Type or member is obsolete
            lab.Style = (Style)Application.Current.Resources["Label_GreyButtonsCaptions"];
#pragma warning restore CS0618 // Type or member is obsolete
            lab.HorizontalOptions = LayoutOptions.Center;
            lab.Margin = new Thickness(0, 3, 0, 0);

            // Icon goes in row 0, which is fixed at 30 units; the caption goes in row 1, which
            // takes the remaining height.
            cont.Children.Add(img, 0, 0);
            cont.Children.Add(lab, 0, 1);
            cont.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
            cont.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var pressGesture = new TapGestureRecognizer();
            pressGesture.Tapped += _event;
            pressGesture.NumberOfTapsRequired = 1;

            var main = new ContentView
            {
                Style = (Style)Application.Current.Resources["FooterControls_Icon_Margin"],
                WidthRequest = definedWidth > 0 ? definedWidth : 57,
                Content = cont
            };

            // The recognizer sits on the outer ContentView, so a tap anywhere in the fixed-width
            // cell fires the handler, not only a tap on the icon.
            main.GestureRecognizers.Add(pressGesture);
            // Appending here is what makes the order of Set calls the order of the buttons.
            View_Icons.Children.Add(main);
        }

        /// <summary>
        /// Each Tapped handler ignores sender and arguments and calls its stored callback only when
        /// it is non-null, so a Set method given null still builds a button that does nothing when
        /// tapped.
        /// </summary>
        void onSignUpTapped(object sender, EventArgs e)
        {
            if (Action_SignUp != null) { Action_SignUp(); }
        }

        void onFrameCancelTapped(object sender, EventArgs e) {
            if (BackCallBack != null) { BackCallBack(); }
        }
        void onSignInTapped(object sender, EventArgs e) { 
            if (Action_SignIn != null) { Action_SignIn(); }
        }
        void onSignOutTapped(object sender, EventArgs e) {
            if (Action_SignOut != null) { Action_SignOut(); } 
        }
        void onResetPassTapped(object sender, EventArgs e) {
            if (Action_ResetPass != null) { Action_ResetPass(); }
        }
        void onAddTapped(object sender, EventArgs e) {
            if (Action_Add != null) { Action_Add(); }
        }
        void onUpdateTapped(object sender, EventArgs e) {
            if (Action_Update != null) { Action_Update(); }
        }
        void onDeleteTapped(object sender, EventArgs e) {
            if (Action_Delete != null) { Action_Delete(); }
        }
        void onAddUserTapped(object sender, EventArgs e) {
            if (Action_AddUser != null) { Action_AddUser(); }
        }
        void onSubmitTapped(object sender, EventArgs e) {
            if (Action_Submit != null) { Action_Submit(); }
        }
        /// <summary>
        /// Toggles the switch by reading the current tint: gray becomes the EditModeOn color with
        /// the "EditOn" caption, and any other color returns to gray with "EditOff". The callback
        /// takes no argument, so the page must track the on or off state itself.
        /// </summary>
        void onEditModeSwitch(object sender, EventArgs e)
        {
            var GrayColor = (Color)Application.Current.Resources["GrayGrade1"];
            var GreenTint = (Color)Application.Current.Resources["EditModeOn"];
            var off = MyApp.GetPhraze("EditOff");
            var on = MyApp.GetPhraze("EditOn");

            if (EditModeS_Icon.TintColor == GrayColor)
            {
                EditModeS_Icon.TintColor = GreenTint;
                Fld_Switch.Text = on;
            }
            else
            {
                EditModeS_Icon.TintColor = GrayColor;
                Fld_Switch.Text = off;
            }
            // The callback runs after the visual state has already changed.
            if (EditModeSwitch != null) { EditModeSwitch(); }
        }
        
        /// <summary>
        /// Forces the switch back to gray with the "EditOff" caption without invoking the
        /// EditModeSwitch callback. It needs SetEditModeSwitch to have run first, because the icon
        /// and label fields are null until then.
        /// </summary>
        public void resetEditModeSwitch()
        {
            var GrayColor = (Color)Application.Current.Resources["GrayGrade1"];
            var off = MyApp.GetPhraze("EditOff");

            EditModeS_Icon.TintColor = GrayColor;
            Fld_Switch.Text = off;
        }
        void onRefreshTapped(object sender, EventArgs e) {
            if (Action_Refresh != null) { Action_Refresh(); }
        }
        void onApproveTapped(object sender, EventArgs e) {
            if (Action_Approve != null) { Action_Approve(); }
        }
        void onTermsTapped(object sender, EventArgs e) {
            if (Action_Terms != null) { Action_Terms(); }
        }
        void onExportTapped(object sender, EventArgs e) {
            if (Action_Export != null) { Action_Export(); }
        }
        void onLocationTapped(object sender, EventArgs e) {
            if (Action_Location != null) { Action_Location(); }
        }
        void onPhotoViewTapped(object sender, EventArgs e) {
            if (Action_PhotoView != null) { Action_PhotoView(); }
        }
        void onLeaveTapped(object sender, EventArgs e) {
            if (Action_Leave != null) { Action_Leave(); }
        }
        /// <summary>
        /// The null-conditional call behaves the same as the explicit null checks in the other
        /// handlers.
        /// </summary>
        void onEditTapped(object sender, EventArgs e) {
            Action_Edit?.Invoke();
        }
        void onDuplicateTapped(object sender, EventArgs e)
        {
            if (Action_Duplicate != null) { Action_Duplicate(); }
        }
        /// <summary>
        /// Only stores the callback; no button is added to View_Icons.
        /// </summary>
        public void SetBackButton(Action callback) {
            BackCallBack = callback;
        }

        public void SetSignUp(Action callback) {
            Action_SignUp = callback;
            ConstructContent("sign_up.png", MyApp.GetPhraze("Register"), onSignUpTapped, false);
        }

        public void SetSignIn(Action callback) {
            Action_SignIn = callback;
            ConstructContent("login.png", MyApp.GetPhraze("Login"), onSignInTapped, false);
        }

        public void SetSignOut(Action callback) {
            Action_SignOut = callback;
            ConstructContent("logout.png", MyApp.GetPhraze("Logout"), onSignOutTapped, false);
        }
        
        public void SetResetPass(Action callback) {
            Action_ResetPass = callback;
            // Uses a width of 75 instead of the default 57 for this button.
            ConstructContent("reset.png", MyApp.GetPhraze("ResetPass"), onResetPassTapped, false, 75);
        }

        public void SetAdd(Action callback) {
            Action_Add = callback;
            ConstructContent("plus2.png", MyApp.GetPhraze("Add"), onAddTapped, false);
        }

        public void SetUpdate(Action callback) {
            Action_Update = callback;
            ConstructContent("update.png", MyApp.GetPhraze("UpdateIcon"), onUpdateTapped, false);
        }

        public void SetEditModeSwitch(Action callback)
        {
            EditModeSwitch = callback;
            // The caption starts as "EditOff", matching the initial gray tint that
            // onEditModeSwitch reads as the off state.
            ConstructContent("edit.svg", MyApp.GetPhraze("EditOff"), onEditModeSwitch, true);
        }

        public void SetRefresh(Action callback) {
            Action_Refresh = callback;
            // Uses the same reset.png image as SetResetPass but at the default width.
            ConstructContent("reset.png", MyApp.GetPhraze("Refresh"), onRefreshTapped);
        }

        public void SetDelete(Action callback) {
            Action_Delete = callback;
            ConstructContent("delete_s.png", MyApp.GetPhraze("DeleteIcon"), onDeleteTapped);
        }

        public void SetAddUser(Action callback) {
            Action_AddUser = callback;
            ConstructContent("adduser.png", MyApp.GetPhraze("AddUser"), onAddUserTapped);
        }

        public void SetApprove(Action callback) {
            Action_Approve = callback;
            ConstructContent("approve.png", MyApp.GetPhraze("Approve"), onApproveTapped);
        }

        public void SetSubmit(Action callback) {
            Action_Submit = callback;
            ConstructContent("submit.png", MyApp.GetPhraze("Submit"), onSubmitTapped);
        }

        public void SetTerms(Action callback) {
            Action_Terms = callback;
            ConstructContent("terms.png", MyApp.GetPhraze("Policy"), onTermsTapped);
        }

        public void SetExport(Action callback) {
            Action_Export = callback;
            ConstructContent("export.png", MyApp.GetPhraze("Export"), onExportTapped);
        }

        public void SetLocation(Action callback) {
            Action_Location = callback;
            // The ".svg" name sends this icon through the SVG loader, and the cell gets a width of
            // 75.
            ConstructContent("loc.svg", MyApp.GetPhraze("Locations"), onLocationTapped, false, 75);
        }

        public void SetPhotoView(Action callback) {
            Action_PhotoView = callback;
            ConstructContent("cameras.png", MyApp.GetPhraze("ViewIcon"), onPhotoViewTapped);
        }

        public void SetLeave(Action callback) {
            Action_Leave = callback;
            // Shares logout.png with SetSignOut; only the caption and the handler differ.
            ConstructContent("logout.png", MyApp.GetPhraze("Leave"), onLeaveTapped);
        }

        public void SetEdit(Action callback)
        {
            Action_Edit = callback;
            ConstructContent("edit.svg", MyApp.GetPhraze("Edit"), onEditTapped);
        }

        public void SetDuplicate(Action callback)
        {
            Action_Duplicate = callback;
            // The ".svg" name sends this icon through the SVG loader.
            ConstructContent("duplicate.svg", MyApp.GetPhraze("Copy"), onDuplicateTapped);
        }
    }
}

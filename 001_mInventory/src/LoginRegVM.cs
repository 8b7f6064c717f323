/*
 * Backs the welcome screen. It fills a three-slide carousel and the page texts, and offers
 * commands that push the login, registration and connection-test pages. The slides are fixed at
 * construction. Only the third slide carries a TitleLink, taken from Keys.Youtube_Channel. The
 * top-level IconName, Message, Title and MainTint repeat the first slide's values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Windows.Input;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace mInventory
{
    /// <summary>
    /// Plain data for one carousel slide: an icon file name, a hex tint string, a title, a message
    /// and an optional link. The link stays null unless it is set.
    /// </summary>
    public class WelcomeCarousalItem
    {
        public WelcomeCarousalItem()
        {

        }

        public string IconName { get; set;}
        public string MainTint { get; set;}
        public string Message { get; set; }
        public string Title { get; set;}
        public string TitleLink { get; set;}
    }

    public class LoginRegVM : BaseVM
    {
        /// <summary>
        /// Each get builds a new Command bound to the matching handler below.
        /// </summary>
        public ICommand LoginCommand
        {
            get{ 
                return new Command(Login_Handle_Clicked);
            }
        }

        public ICommand RegisterCommand
        {
            get{ 
                return new Command(Register_Handle_Clicked);
            }
        }

        public ICommand TestConnectionCommand
        {
            get{ 
                return new Command(TestConnection_Handle_Clicked);
            }
        }

        public string Phraze_Register { get; set; }
        public string Phraze_SignIn { get; set; }
        public string Phraze_WelcomeTxt { get; set; }
        public string Phraze_WelcomeTxt2 { get; set; }
        public string Phraze_PageTitle_LoginReg { get; set; }
        public string IconName { get; set;}
        public string Message { get; set; }
        public string Title { get; set;}
        public string MainTint { get; set;}

        public ObservableCollection<WelcomeCarousalItem> ItemsList
        {
            get { return _itemslist; }
            set { this.SetValue(ref _itemslist, value); }
        }

        /// <summary>
        /// Created with the field, so the constructor's Add calls have a collection to fill.
        /// </summary>
        private ObservableCollection<WelcomeCarousalItem> _itemslist = new ObservableCollection<WelcomeCarousalItem>();

        public LoginRegVM()
        {
            IconName = "re_order.png";
            Message = MyApp.GetPhraze("EverforgotMsg");
            Title = MyApp.GetPhraze("OrganizeYourItems");
            MainTint = "#25c999";

            // Slides are added in this order. Each tint is a hex RGB string such as #25c999.
            ItemsList.Add(new WelcomeCarousalItem(){
                                        IconName = "re_order.png",
                                        Message = MyApp.GetPhraze("EverforgotMsg"),
                                        Title = MyApp.GetPhraze("OrganizeYourItems"),
                                        MainTint = "#25c999"});
            ItemsList.Add(new WelcomeCarousalItem(){IconName = "organize.png",
                                        Message = MyApp.GetPhraze("CreateAccountsMsg"),
                                        Title = MyApp.GetPhraze("ComplexYetSimple"),
                                        MainTint = "#c3d71e"});
            ItemsList.Add(new WelcomeCarousalItem(){IconName = "faceexec.png",
                                        Message = MyApp.GetPhraze("UseAppWhileMsg"),
                                        Title = MyApp.GetPhraze("YoutubeCh"),
                                        MainTint = "#dc7b2c",
                                        TitleLink = Keys.Youtube_Channel});

            Phraze_PageTitle_LoginReg = MyApp.GetPhraze("PageLoginRegTitle");
            Phraze_Register = MyApp.GetPhraze("Register");
            Phraze_SignIn = MyApp.GetPhraze("Login");
            Phraze_WelcomeTxt = MyApp.GetPhraze("LRWelcomeTxt1");
            Phraze_WelcomeTxt2 = MyApp.GetPhraze("LRWelcomeTxt2");
        }

        // Command handlers
        private async void Login_Handle_Clicked(){
            // A new page instance is built on every tap, so no page state carries over between
            // visits.
            await NavHelper.PushAsync(new LoginPage(), false);
        }

        private async void Register_Handle_Clicked(){
            await NavHelper.PushAsync(new RegisterPage(), false);
        }

        private async void TestConnection_Handle_Clicked(){
            await NavHelper.PushAsync(new TestConnection(), false);
        }
    }
}

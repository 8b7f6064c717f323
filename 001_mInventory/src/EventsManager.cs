/*
 * Connects MessagingCenter messages to navigation. Init subscribes handlers that open pages for a
 * Product or Location, route sidebar selection strings to pages, open the master pane, and relay
 * page-change notices through AppCurrentPageChangedHandler. Every subscription uses this instance
 * as subscriber, and none is removed here; Reset has an empty body.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace mInventory 
{
    public class EventsManager
    {
        public App MyApp = Application.Current as App;

        public EventsManager()
        {
        }

        /// <summary>
        /// Must run before these messages are sent, because MessagingCenter delivers only to
        /// handlers already subscribed and does not queue earlier messages.
        /// </summary>
        public void Init()
        {
            // mInventory
            MessagingCenter.Subscribe<object,Product>(this, "InitProductAddModify", onInitProductAddModify);
            MessagingCenter.Subscribe<object,Location>(this, "InitLocationAddModify", onInitLocationAddModify);
            MessagingCenter.Subscribe<object,Location>(this, "InitLocationContentPage",onInitLocationContent);
            MessagingCenter.Subscribe<object,string>(this, "Navigate", OnNavigateRecieved);
            // Goes straight to NavHelper.PresentMaster, which opens the master pane only when the
            // main page is a MasterDetailPage.
            MessagingCenter.Subscribe<object>(this, "PresentMaster", NavHelper.PresentMaster);
            MessagingCenter.Subscribe<object,string>(this, "NotificationReceived", OnMessageRecieved);
            MessagingCenter.Subscribe<object>(this, "CurrentPageChanged", OnAppCurrentPageChanged);

        }

        public void Reset()
        {

        }

        public void SubscribeActivityTimerShow(Action<object,int> action)
        {
            // Attaches the given action to TimerTicked; its int argument is whatever the sender
            // attaches to that message.
            MessagingCenter.Subscribe(this, "TimerTicked", action);
        }


        /// <summary>
        /// Init receives the location before the push, so the page has its record when it appears.
        /// The push does not replace the Detail, and NavHelper drops it if another push is still in
        /// progress.
        /// </summary>
        public async void onInitLocationAddModify(object sender, Location _location)
        {
                // Add, modify
                var pg = new AddLocationPage();
                // Send record to the dialog
                pg.Init(_location);

                // Open Modify Add page on top of List page
                await NavHelper.PushAsync(pg,false);

        }


        /// <summary>
        /// Same sequence as the add/modify handler, but it opens the content view for the location.
        /// </summary>
        public async void onInitLocationContent(object sender, Location _location)
        {
            // Add, modify
            var pg = new LocationContentPage();
            // Send record to the dialog
            pg.Init(_location);

            // Open Modify Add page on top of List page
            await NavHelper.PushAsync(pg,false);
        }


        /// <summary>
        /// Same sequence for a product: init the page first, then push it above the current page.
        /// </summary>
        public async void onInitProductAddModify(object sender, Product _product)
        {
                // Add, modify
                var pg = new AddProductPage();
                // Send record to the dialog
                pg.Init(_product);

                // Open Modify Add page on top of List page
                await NavHelper.PushAsync(pg,false);
        }

        /// <summary>
        /// Lets another object attach its own handler to Navigate messages, with this instance as
        /// subscriber.
        /// </summary>
        public void Subsc_MastDetNavigation(Action<object,string> callback)
        {
            MessagingCenter.Subscribe(this, "Navigate", callback);
        }

        public void Subsc_MastDetPresentMaster(Action<object> callback)
        {
            MessagingCenter.Subscribe(this, "PresentMaster", callback);
        }
               
        // Callback from master details if a user selects a sidebar message
        public async void OnNavigateRecieved(object sender, string msg)
        {
            // Null and unmatched strings do nothing. Accounts goes through App.NavigateMainPage.
            // Every other known name creates a new page and calls PushAsync with replaceDetail
            // true, which swaps the Detail under a MasterDetailPage and otherwise pushes normally.
            if(msg != null) {
                    switch(msg) {
                        case "Accounts":
                                MyApp.NavigateMainPage("ReturnToAccounts");                                
                        break;

                        case "Inventories":
                            await NavHelper.PushAsync(new InventoryPage(),true);
                        break;

                        case "Products":
                            await NavHelper.PushAsync(new ProductsPage(),true);
                        break;

                        case "Transactions":
                            await NavHelper.PushAsync(new TransactionsPage(),true);
                        break;

                        case "Home":
                            await NavHelper.PushAsync(new MainHome(),true);
                        break;

                        case "Settings":
                            await NavHelper.PushAsync(new SettingsPage(),true);
                        break;
                    }
            }
        }


        public void OnMessageRecieved(object sender, string msg)
        {
            
        }

        /// <summary>
        /// Raised by OnAppCurrentPageChanged with the message sender as event sender and empty
        /// args; with no handler attached, nothing is called.
        /// </summary>
        public event EventHandler AppCurrentPageChangedHandler;
        // Callback when there is need to update sidebar
        public void OnAppCurrentPageChanged(object sender)
        {
            // Callback to update side bar caption
            AppCurrentPageChangedHandler?.Invoke(sender,EventArgs.Empty);
        }

    }
}

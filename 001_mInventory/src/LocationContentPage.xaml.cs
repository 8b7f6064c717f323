/*
 * Shows one location through its view model and draws a breadcrumb trail of the location path that
 * the view model reports. Init must be called after construction: it wires the footer buttons,
 * subscribes to SubLocationClicked and passes the location to the view model. Each event carries
 * the path as a list, and OnSubLocationClicked redraws the trail from it, building the breadcrumb
 * bar on first use. Tapping any crumb except the last finds that location in MyApp.Locations by
 * the id stored in the label's ClassId and re-initializes the view model with it.
 */
using mInventory.Includes;
using mInventory.Models;
using Plugin.Share;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationContentPage : BasePage
    {
        private LocationContentPageVM binded;
        public LocationContentPage()
        {
            // Reads the view model before InitializeComponent runs; the cast gives null if
            // BindingContext holds anything else at this point.
            binded = BindingContext as LocationContentPageVM;
            InitializeComponent();
        }

        public void Init(Location _location)
        {
            if (_location == null)
            {
                return;
            }

            _pageFooter.SetBackButton(() => Navigation.PopAsync());

            // Add and Edit buttons appear only when the app rules allow adding locations; Back is
            // always set.
            if (MyApp.Rules.CouldAddLocation())
            {
                _pageFooter.SetAdd(() => binded.Add_Handle_Tapped());
                _pageFooter.SetEdit(() => binded.ModifyThisLocation());
            }

            // Subscribed before binded.Init so that a SubLocationClicked raised during Init is
            // handled.
            binded.SubLocationClicked += OnSubLocationClicked;
            binded.Init(_location);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void OnSubLocationClicked(object sender, EventArgs e)
        {
            if (!(sender is List<Location> items))
                return;

            _breadcrumbStackLayout?.Children.Clear();

            // A path of zero or one entry removes the whole bar and clears the flag, so the next
            // longer path builds a fresh bar through AddNavbarItem.
            if (items.Count <= 1)
            {
                NavContent.Children.Clear();
                isNavbarCreated = false;
                return;
            }

            // Entries are matched by ==, so for path [A, B, C] the crumbs are "A" (tappable), "/
            // B" (tappable) and "/ C" (black, not tappable); the last-item check wins when both
            // match.
            foreach (var item in items)
            {
                if (item == items[items.Count-1])
                    AddNavbarItem(item, isLast: true);
                else if (item == items[0])
                    AddNavbarItem(item, isFirst: true);
                else
                    AddNavbarItem(item);
            }
        }

        bool isNavbarCreated = false;
        void CreateNavBar()
        {
            // A horizontal stack inside a horizontal ScrollView, so a long path scrolls sideways
            // instead of wrapping.
            _breadcrumbStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10,0,10,0),
                HeightRequest = 30,
            };

            _breadCrumbsScrollView = new ScrollView
            {
                Content = _breadcrumbStackLayout,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = ScrollOrientation.Horizontal,
            };

            NavContent.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = {
                    _breadCrumbsScrollView,
                },

            });

            BackgroundColor = Color.White;
        }

        ScrollView _breadCrumbsScrollView;
        StackLayout _breadcrumbStackLayout;

        void AddNavbarItem(Location location, bool isLast = false, bool isFirst = false)
        {
            // The bar is created lazily on the first crumb and reused until a short path clears
            // NavContent.
            if (!isNavbarCreated)
            {
                CreateNavBar();
                isNavbarCreated = true;
            }

            string prefix = isFirst
                ? ""
                : "/ ";
            var textColor = isLast
                ? Color.Black
                : (Color)Application.Current.Resources["CrownColor"];

            var nameLabel = new Label
            {
                Text = $"{prefix}{location.loc_name}",
                FontSize = 15,
                TextColor = textColor,
                ClassId = location.id.ToString(),
            };

            if (!isLast)
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += OnTitleTapped;
                tapGesture.NumberOfTapsRequired = 1;
                nameLabel.GestureRecognizers.Add(tapGesture);
            }

            _breadcrumbStackLayout.Children.Add(nameLabel);

            // Scrolls to the end so the newest crumb stays visible; the task is not awaited.
            _breadCrumbsScrollView.ScrollToAsync(_breadcrumbStackLayout, ScrollToPosition.End, true);
        }

        void ClearAllBreadcrumbsButtonOnClicked(object sender, EventArgs eventArgs)
        {
            // Replaces all crumbs with a single bold "Welcome!" label.
            _breadcrumbStackLayout.Children.Clear();

            var address = _breadcrumbStackLayout.Children;

            var _welcomeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Text = "Welcome!",
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
            };
            address.Add(_welcomeLabel);
        }

        public void OnTitleTapped(object sender, EventArgs e)
        {
            if (!(sender is Label label))
                return;

            // ClassId holds the location id written in AddNavbarItem, so parsing it recovers that
            // id.
            var location_id = int.Parse(label.ClassId);

            var tapped = Array.Find(MyApp.Locations, l => l.id == location_id);
            // A tap whose id matches no entry in MyApp.Locations is ignored.
            if (tapped != null)
            {
                binded.Init(tapped);
            }
        }
    }
}

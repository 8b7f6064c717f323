/*
 * Builds the settings page in code: a profile card over a scrolling list of tappable,
 * command-bound menu rows, then a footer.
 */
namespace mInventory
{
    using FFImageLoading.Svg.Forms;

    using mInventory.Includes;

    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Settings page.
    /// </summary>
    public partial class SettingsPage : BasePage
    {
        /// <summary>
        /// Both notification icons share one grid cell, and their bound visibility decides which
        /// tint shows.
        /// </summary>
        private TintedCachedImage notOn;
        private TintedCachedImage notOff;
        private PageFooter _pageFooter;

        private void InitializeComponent()
        {
            object FindResource(string key)
            {
                if (Resources != null && Resources.TryGetValue(key, out var value))
                {
                    return value;
                }

                return Application.Current.Resources[key];
            }

            Grid CreateIconRowGrid()
            {
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                return grid;
            }

            TintedCachedImage CreateImageIcon(string source)
            {
                var icon = new TintedCachedImage
                {
                    Source = source,
                    TintColor = (Color)FindResource("BrandColor"),
                };
                Grid.SetColumn(icon, 0);
                return icon;
            }

            TintedCachedImage CreateSvgIcon(string svgSource)
            {
                var icon = new TintedCachedImage();
                Grid.SetColumn(icon, 0);
                icon.SetValue(TintedCachedImage.SvgSourceProperty, svgSource);
                icon.TintColor = (Color)FindResource("BrandColor");
                return icon;
            }

            Label CreateMenuLabel(string textPath)
            {
                var label = new Label
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    Style = (Style)FindResource("Label_H2Dark"),
                    VerticalOptions = LayoutOptions.Center,
                };
                Grid.SetColumn(label, 1);
                label.SetBinding(Label.TextProperty, textPath);
                return label;
            }

            Frame CreateMenuFrame(int row, string commandPath, params View[] children)
            {
                var frame = new Frame
                {
                    BackgroundColor = (Color)FindResource("GrayGrade4"),
                    CornerRadius = 10,
                    HasShadow = false,
                    Padding = new Thickness(20, 10),
                    Margin = new Thickness(0, 2, 0, 0),
                };
                Grid.SetRow(frame, row);

                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
                frame.GestureRecognizers.Add(tap);

                var content = CreateIconRowGrid();
                foreach (var child in children)
                {
                    content.Children.Add(child);
                }

                frame.Content = content;
                return frame;
            }

            notOn = new TintedCachedImage { StyleId = "notOn" };
            notOff = new TintedCachedImage { StyleId = "notOff" };
            _pageFooter = new PageFooter { StyleId = "_pageFooter" };

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("notOn", notOn);
            nameScope.RegisterName("notOff", notOff);
            nameScope.RegisterName("_pageFooter", _pageFooter);

            this.SetBinding(TitleProperty, "Ph_PageTitle");

            var rootGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)FindResource("ListPageLayoutRowDef"),
                Style = (Style)FindResource("ActionPage_TopPadding"),
            };
            CompressedLayout.SetIsHeadless(rootGrid, true);

            var pageLayout = new StackLayout { Padding = new Thickness(0, 5, 0, 0) };
            Grid.SetRow(pageLayout, 0);
            CompressedLayout.SetIsHeadless(pageLayout, true);

            var contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2.5, GridUnitType.Star) });

            // User profile card
            var profileFrame = new Frame
            {
                BackgroundColor = (Color)FindResource("GrayGrade1"),
                CornerRadius = 10,
                HasShadow = false,
                Padding = new Thickness(20, 25),
            };
            Grid.SetRow(profileFrame, 0);

            var profileGrid = CreateIconRowGrid();
            profileGrid.Children.Add(CreateImageIcon("adduser.png"));

            var profileDetails = new StackLayout
            {
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetColumn(profileDetails, 1);

            var nameLabel = new Label
            {
                Style = (Style)FindResource("Label_H2Dark"),
                TextColor = (Color)FindResource("BrandOverlay2"),
                VerticalOptions = LayoutOptions.Center,
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            profileDetails.Children.Add(nameLabel);

            var emailLabel = new Label
            {
                Style = (Style)FindResource("Label_H3Default"),
                TextColor = (Color)FindResource("GrayGrade3"),
                VerticalOptions = LayoutOptions.Center,
            };
            emailLabel.SetBinding(Label.TextProperty, "Email");
            profileDetails.Children.Add(emailLabel);

            profileGrid.Children.Add(profileDetails);
            profileFrame.Content = profileGrid;
            contentGrid.Children.Add(profileFrame);

            // Menu entries
            var scrollView = new ScrollView { Margin = new Thickness(0, 10) };
            Grid.SetRow(scrollView, 1);

            var menuGrid = new Grid { RowSpacing = 5 };
            for (var i = 0; i < 10; i++)
            {
                menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
            }

            menuGrid.Children.Add(CreateMenuFrame(0, "WhatsAppReach", CreateSvgIcon("whatsapp.svg"), CreateMenuLabel("Ph_WhatsApp")));
            menuGrid.Children.Add(CreateMenuFrame(1, "YoutubeReach", CreateSvgIcon("youtube.svg"), CreateMenuLabel("Ph_Youtube")));
            menuGrid.Children.Add(CreateMenuFrame(2, "ReqBugCommand", CreateImageIcon("bug.png"), CreateMenuLabel("Ph_ReportBug")));
            menuGrid.Children.Add(CreateMenuFrame(3, "ReqIdeaCommand", CreateSvgIcon("idea.svg"), CreateMenuLabel("Ph_ReqFeature")));

            Grid.SetColumn(notOn, 0);
            notOn.Source = "notification.png";
            notOn.TintColor = (Color)FindResource("BrandColor");
            notOn.SetBinding(VisualElement.IsVisibleProperty, "isNotifIconOn");

            Grid.SetColumn(notOff, 0);
            notOff.Source = "notification.png";
            notOff.TintColor = (Color)FindResource("GrayGrade3");
            notOff.SetBinding(VisualElement.IsVisibleProperty, "isNotifIconOff");

            menuGrid.Children.Add(CreateMenuFrame(4, "NotificationComman", notOn, notOff, CreateMenuLabel("NotifButtonTitle")));
            menuGrid.Children.Add(CreateMenuFrame(5, "SupportForumCommand", CreateImageIcon("notes.png"), CreateMenuLabel("Ph_SuppForum")));
            menuGrid.Children.Add(CreateMenuFrame(6, "DownloadGuideCommand", CreateImageIcon("pdfdoc.png"), CreateMenuLabel("Ph_DownlGuid")));
            menuGrid.Children.Add(CreateMenuFrame(7, "RateAppCommand", CreateImageIcon("rating2.png"), CreateMenuLabel("Ph_RateAppTxt")));
            menuGrid.Children.Add(CreateMenuFrame(8, "ShareAppCommand", CreateImageIcon("share2.png"), CreateMenuLabel("Ph_ShareApp")));
            menuGrid.Children.Add(CreateMenuFrame(9, "CustomizeCommand", CreateSvgIcon("cust.svg"), CreateMenuLabel("Ph_Customize")));

            scrollView.Content = menuGrid;
            contentGrid.Children.Add(scrollView);

            pageLayout.Children.Add(contentGrid);
            rootGrid.Children.Add(pageLayout);

            // Footer
            var footerLayout = new StackLayout();
            Grid.SetRow(footerLayout, 1);
            CompressedLayout.SetIsHeadless(footerLayout, true);
            footerLayout.Children.Add(_pageFooter);
            rootGrid.Children.Add(footerLayout);

            Content = rootGrid;
        }
    }
}

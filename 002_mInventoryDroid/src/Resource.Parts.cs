// Parts of Resource.designer.cs that aapt generates on an Android build and that the kept file
// lacks: the layout ids (Resources/layout) and the declarations of the Styleable arrays that its
// static constructor fills. Debian's aapt cannot compile these resources (they need the AppCompat
// library's), so they are written here.
namespace mInventory.Droid
{
	public partial class Resource
	{
		public partial class Layout
		{
			// aapt resource value: 0x7f0b0000
			public const int Tabbar = 2131427328;
			// aapt resource value: 0x7f0b0001
			public const int Toolbar = 2131427329;
		}

		public partial class Styleable
		{
			public static int[]
				ActionBar, ActionBarLayout, ActionMenuItemView, ActionMenuView, ActionMode,
				ActivityChooserView, AlertDialog, AppBarLayout, AppBarLayoutStates, AppBarLayout_Layout,
				AppCompatImageView, AppCompatSeekBar, AppCompatTextHelper, AppCompatTextView,
				AppCompatTheme, BottomNavigationView, BottomSheetBehavior_Layout, ButtonBarLayout,
				CardView, CirclePageIndicator, CollapsingToolbarLayout, CollapsingToolbarLayout_Layout,
				ColorStateListItem, CompoundButton, CoordinatorLayout, CoordinatorLayout_Layout,
				DesignTheme, DrawerArrowToggle, FloatingActionButton,
				FloatingActionButton_Behavior_Layout, FontFamily, FontFamilyFont, ForegroundLinearLayout,
				LinearLayoutCompat, LinearLayoutCompat_Layout, ListPopupWindow, MediaRouteButton,
				MenuGroup, MenuItem, MenuView, NavigationView, PopupWindow, PopupWindowBackgroundState,
				RecycleListView, RecyclerView, ScrimInsetsFrameLayout, ScrollingViewBehavior_Layout,
				SearchView, SnackbarLayout, Spinner, SwitchCompat, TabItem, TabLayout, TextAppearance,
				TextInputLayout, Toolbar, View, ViewBackgroundHelper, ViewPagerIndicator, ViewStubCompat;
		}
	}
}

// Stand-in for Android.Resource (Mono.Android): the framework resource ids the app names.
// The layouts among them are built in (see LayoutInflater).
namespace Android
{
    public class Resource
    {
        public class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int Text1 = 16908308;
        }

        public class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleListItemChecked = 17367045;
            public const int SimpleListItemSingleChoice = 17367055;
            public const int SimpleSpinnerDropDownItem = 17367049;
            public const int SimpleSpinnerItem = 17367048;
        }

        public class Style
        {
            public const int TextAppearanceMedium = 16973892;
            public const int ThemeHoloLight = 16973934;
        }
    }
}

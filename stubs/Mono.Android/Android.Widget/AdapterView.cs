// Stand-in for Android.Widget adapter views (Mono.Android): ListView, GridView and Spinner show
// the rows their adapter makes. A click on a row raises ItemClick; a spinner's selection raises
// ItemSelected at the next layout pass (after the adapter is set or the selection moves), as on Android.
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public class AdapterView : ViewGroup
    {
        private int selected = -1, reported = -1;

        public AdapterView(Context context) : base(context) { }

        internal IAdapter RawAdapter;
        /// <summary>The adapter, whatever its kind (for the device).</summary>
        public IAdapter Items => RawAdapter;

        public int SelectedItemPosition => selected;

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal virtual void SetAdapter(IAdapter adapter)
        {
            RawAdapter = adapter;
            selected = this is AbsSpinner && adapter != null && adapter.Count > 0 ? 0 : -1;
            reported = -1;
        }

        internal void Select(int position)
        {
            if (RawAdapter == null || position < 0 || position >= RawAdapter.Count) return;
            selected = position;
        }

        /// <summary>Raises ItemSelected if the selection moved since it was last reported; true if it did.</summary>
        public bool Layout()
        {
            if (!(this is AbsSpinner) || selected == reported || selected < 0) return false;
            reported = selected;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, selected, selected));
            return true;
        }

        /// <summary>A tap on row N.</summary>
        public virtual void PerformItemClick(int position)
        {
            if (RawAdapter == null || position < 0 || position >= RawAdapter.Count) throw new ArgumentOutOfRangeException(nameof(position), "no row " + position);
            // The row view is passed as null here; Android passes the tapped row's view.
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, null, position, RawAdapter.GetItemId(position)));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class AbsListView : AdapterView
    {
        public AbsListView(Context context) : base(context) { }

        public ChoiceMode ChoiceMode { get; set; }
        public int CheckedItemPosition { get; private set; } = -1;

        public void SetItemChecked(int position, bool value)
        {
            // Android ignores this call when ChoiceMode is None; here the position is recorded
            // anyway.
            if (value) CheckedItemPosition = position;
            else if (CheckedItemPosition == position) CheckedItemPosition = -1;
        }

        public void SmoothScrollToPosition(int position) { }

        /// <summary>A new adapter clears the checked row, as Android's setAdapter does.</summary>
        internal override void SetAdapter(IAdapter adapter)
        {
            base.SetAdapter(adapter);
            CheckedItemPosition = -1;
        }

        public override void PerformItemClick(int position)
        {
            if (ChoiceMode == ChoiceMode.Single && RawAdapter != null && position >= 0 && position < RawAdapter.Count) CheckedItemPosition = position;
            base.PerformItemClick(position);
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }

        public IListAdapter Adapter
        {
            get { return (IListAdapter)RawAdapter; }
            set { SetAdapter(value); }
        }

        /// <summary>
        /// Does nothing here; Android selects the row and scrolls to it.
        /// </summary>
        public void SetSelection(int position) { }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }

        public IListAdapter Adapter
        {
            get { return (IListAdapter)RawAdapter; }
            set { SetAdapter(value); }
        }
    }

    public class AbsSpinner : AdapterView
    {
        public AbsSpinner(Context context) : base(context) { }

        public ISpinnerAdapter Adapter
        {
            get { return (ISpinnerAdapter)RawAdapter; }
            set { SetAdapter(value); }
        }

        public void SetSelection(int position) { Select(position); }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
    }
}

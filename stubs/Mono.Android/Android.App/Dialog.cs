// Stand-in for Android.App dialogs (Mono.Android): Dialog, AlertDialog and its Builder,
// ProgressDialog, DatePickerDialog. A shown dialog sits on top of the screen until it is
// dismissed; the device answers it (buttons, items, date).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { Context = context; }

        public Context Context { get; }
        internal DialogFragment Fragment;
        /// <summary>The dialog's own view (content or the builder's view), or null.</summary>
        public View ContentView { get; internal set; }
        public bool IsShowing => ActivityThread.Current.Dialogs.Contains(this);

        public void SetContentView(View view) { ContentView = view; }

        public void Show()
        {
            if (!IsShowing) ActivityThread.Current.Dialogs.Add(this);
        }

        public void Dismiss()
        {
            if (!ActivityThread.Current.Dialogs.Remove(this)) return;
            Fragment?.OnDismiss(this);
        }

        public void Cancel()
        {
            if (!IsShowing) return;
            Fragment?.OnCancel(this);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;

        internal AlertDialog(Context context) : base(context) { }

        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public View CustomTitle { get; internal set; }
        public string[] Items { get; internal set; }
        /// <summary>The checked item of a single-choice list, else -1.</summary>
        public int CheckedItem { get; internal set; } = -1;
        internal EventHandler<DialogClickEventArgs> ItemClick;
        internal readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        /// <summary>The button captions by kind: -1 positive, -2 negative, -3 neutral.</summary>
        public IEnumerable<KeyValuePair<int, string>> ButtonTexts
        {
            get { foreach (var kv in Buttons) yield return new KeyValuePair<int, string>(kv.Key, kv.Value.Text); }
        }

        /// <summary>Presses a button: its handler runs, then the dialog is dismissed.</summary>
        public void Press(int which)
        {
            if (!Buttons.TryGetValue(which, out var button)) throw new InvalidOperationException("the dialog has no such button");
            button.Handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        /// <summary>Chooses an item of the list; a plain list closes, a single-choice list checks it.</summary>
        public void Choose(int position)
        {
            if (Items == null || position < 0 || position >= Items.Length) throw new ArgumentOutOfRangeException(nameof(position), "the dialog has no item " + position);
            if (CheckedItem >= 0) CheckedItem = position;
            ItemClick?.Invoke(this, new DialogClickEventArgs(position));
            if (CheckedItem < 0) Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Builder SetTitle(int titleId) { return SetTitle(dialog.Context.GetString(titleId)); }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetCustomTitle(View customTitleView) { dialog.CustomTitle = customTitleView; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetView(View view) { dialog.ContentView = view; return this; }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Items = items;
                dialog.ItemClick = handler;
                return this;
            }

            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                SetItems(items, handler);
                // A checkedItem of -1 checks item 0 here, while Android leaves nothing checked.
                // The clamp keeps CheckedItem at 0 or more, which is how Choose tells a
                // single-choice list from a plain one.
                dialog.CheckedItem = Math.Max(checkedItem, 0);
                return this;
            }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetPositiveButton(dialog.Context.GetString(textId), handler); }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[ButtonPositive] = (text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNegativeButton(dialog.Context.GetString(textId), handler); }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[ButtonNegative] = (text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[ButtonNeutral] = (text, handler); return this; }

            public AlertDialog Create() { return dialog; }

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog(context) { Title = title, Message = message };
            dialog.Show();
            return dialog;
        }

        /// <summary>
        /// Ignored here. On Android the horizontal style shows a progress bar instead of a spinner.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }
    }

    public class DatePickerDialog : AlertDialog
    {
        private readonly IOnDateSetListener listener;

        /// <summary>month counts from 0, as on Android.</summary>
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            this.listener = listener;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, month, dayOfMonth);
            ContentView = DatePicker;
        }

        public DatePicker DatePicker { get; }

        /// <summary>Sets the date (month from 0) and confirms it.</summary>
        public void SetDate(int year, int month, int dayOfMonth)
        {
            DatePicker.UpdateDate(year, month, dayOfMonth);
            listener?.OnDateSet(DatePicker, year, month, dayOfMonth);
            Dismiss();
        }

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }
}

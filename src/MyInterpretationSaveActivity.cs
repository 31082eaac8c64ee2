using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Edits the user's own note for the interpretation MyInterpActivity.TypeInterp / IdInterp,
    /// titled TitleInterp: save inserts or updates it, delete removes it.
    /// </summary>
    [Activity]
    public class MyInterpretationSaveActivity : MyActivityText
    {
        /// <summary>
        /// The description of the interpretation row that opened this screen (null from the
        /// catalogue screens): it shows the note once saved. It is used by one opening only.
        /// </summary>
        public static TextView TextDescription { get; set; }

        TextView rowText;
        EditText etText;
        MyInterpretation note;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.Title = GetText(Resource.String.txtMyInterp);
            SetContentView(Resource.Layout.my_interpretation_save);
            rowText = TextDescription;
            TextDescription = null;

            int type = MyInterpActivity.TypeInterp;
            string id = MyInterpActivity.IdInterp;
            note = StaticAstroData.Ndc.Interpretations.FirstOrDefault(i => i.Type == type && i.Id == id);

            FindViewById<TextView>(Resource.Id.tvMyInterpTitle).Text = MyInterpActivity.TitleInterp;
            etText = FindViewById<EditText>(Resource.Id.etMyInterpText);
            if (note != null)
                etText.Text = note.Description;

            FindViewById<Button>(Resource.Id.buttonSave).Click += (a, b) => Save();
            var buttonDelete = FindViewById<Button>(Resource.Id.buttonDelete);
            buttonDelete.Enabled = note != null;
            buttonDelete.Click += (a, b) =>
            {
                StaticAstroData.Ndc.DeleteInterpretation(note);
                ShowInRow(string.Empty);
                Finish();
            };
            FindViewById<Button>(Resource.Id.buttonCancel).Click += (a, b) => OnBackPressed();
        }

        void Save()
        {
            bool isNew = note == null;
            if (isNew)
                note = new MyInterpretation { Type = MyInterpActivity.TypeInterp, Id = MyInterpActivity.IdInterp };
            note.Title = MyInterpActivity.TitleInterp;
            note.Description = etText.Text;
            if (isNew)
                StaticAstroData.Ndc.InsertInterpretation(note);
            else
                StaticAstroData.Ndc.UpdateInterpretation(note);
            ShowInRow(note.Description);
            Finish();
        }

        /// <summary>
        /// As InterpretationAdapter shows a description: hidden when empty.
        /// </summary>
        void ShowInRow(string text)
        {
            if (rowText != null)
            {
                rowText.Text = text;
                rowText.Visibility = string.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
            }
        }
    }
}

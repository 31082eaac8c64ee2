using System;
using System.IO;
using System.Linq;
using Android.App;
using Device;
using Xunit;

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// The form where the user writes a note of their own to an interpretation
    /// (MyInterpretationSaveActivity), driven on a phone booted in this process.
    /// </summary>
    public class OwnNoteTests
    {
        static readonly StringWriter screen = new StringWriter();
        static readonly Lazy<Phone> phone = new Lazy<Phone>(() =>
        {
            var p = new Phone(Path.Combine(Path.GetTempPath(), "astro-ui-" + Guid.NewGuid().ToString("N")), false, screen);
            p.Boot(typeof(Planet).Assembly);
            return p;
        });

        static Activity Do(params string[] commands)
        {
            var device = phone.Value;
            ActivityThread.Current.Loop.Attach();
            foreach (string c in commands)
                device.Command(c);
            return ActivityThread.Current.Top;
        }

        /// <summary>
        /// Opens the screen the way the interpretation screens do, once the app is up.
        /// </summary>
        static Activity Open(Type activity)
        {
            Do();
            ActivityThread.Current.Start(activity);
            return Do("show");
        }

        [Fact]
        public void ANoteIsWrittenOnceUnderItsKeyThenChangedThenDeleted()
        {
            MyInterpActivity.TypeInterp = -1;
            MyInterpActivity.IdInterp = "Algol.Sun";
            MyInterpActivity.TitleInterp = "Algol - Sun";
            Func<MyInterpretation[]> notes = () =>
                StaticAstroData.Ndc.Interpretations.Where(i => i.Type == -1 && i.Id == "Algol.Sun").ToArray();

            Open(typeof(MyInterpretationSaveActivity));
            Do("text etMyInterpText Sudden", "click buttonSave");
            Assert.Equal("Sudden", Assert.Single(notes()).Description);

            Assert.Equal("Sudden", Open(typeof(MyInterpretationSaveActivity)).FindViewById<Android.Widget.EditText>(Resource.Id.etMyInterpText).Text);
            Do("text etMyInterpText Sharp", "click buttonSave");
            Assert.Equal("Sharp", Assert.Single(notes()).Description);

            Open(typeof(MyInterpretationSaveActivity));
            Assert.IsNotType<MyInterpretationSaveActivity>(Do("click buttonDelete"));
            Assert.Empty(notes());
        }
    }
}

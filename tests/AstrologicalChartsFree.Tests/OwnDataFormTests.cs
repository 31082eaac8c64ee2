using System;
using System.IO;
using System.Linq;
using Android.App;
using Device;
using Xunit;

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// The forms where the user writes data of their own, driven on the device: a birth chart
    /// (EditNatalActivity, opened from the people screen) and a note to an interpretation
    /// (MyInterpretationSaveActivity). The app's state is static, so both share one booted phone.
    /// </summary>
    public class OwnDataFormTests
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
        public void ANewChartNeedsANameAndOnSaveBecomesThePerson()
        {
            var form = Do("menu item_natals", "menu item_natal_add", "menu saveChart");
            Assert.IsType<EditNatalActivity>(form);
            Assert.Contains("toast: Name is not set", screen.ToString());
            Assert.DoesNotContain(StaticAstroData.Ndc.Natals, n => string.IsNullOrEmpty(n.Name));

            var tabs = Do("text textViewName Ada Test", "click imageButtonSelectDate", "date 1990 5 17", "menu saveChart");
            Assert.IsType<NatalTabsLight>(tabs);
            var natal = StaticAstroData.Ndc.Natals.Single(n => n.Name == "Ada Test");
            Assert.Equal(new DateTime(1990, 5, 17), natal.DateTimeValue.Date);
            Assert.Equal(natal.IdNatal, SettingsDataContext.Sdc["Natal1"].ObjToInt());
            Assert.Equal(natal.DateTimeValue, StaticAstroData.PeopleBirthday);
            Do("back");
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

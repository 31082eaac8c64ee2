using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using System.Collections.Generic;
using System.Linq;
using AstrologicalChartsFree;
using Android.Content;
using Android.Views;

namespace AstrologicalChartsFree
{
	[Activity (ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.ScreenSize)]			
	public class FiguresInfoActivity : ThemeTextActivity
	{
		ListView lv;
		List<AspectFigure> listFig;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			lv = new ListView(this);
			SetContentView (lv);

			listFig = InitFigures();
            

            lv.Adapter = new FiguresListAdapter(this, listFig);
		}

        private List<AspectFigure> InitFigures()
        {
            // Only natal planet-to-planet aspects take part; any other AspectInfo subtype in the
            // shared list is ignored.
            var aspects = StaticAstroData.ListAspectInfo.Where(a => a is AspectInfoPlanetNatal).Select(s => s as AspectInfoPlanetNatal);

            List<AspectFigure> lstResult = new List<AspectFigure>();
            List<AspectFigure> lstResultRemove = new List<AspectFigure>();
            List<AspectFigure> lstResultK = new List<AspectFigure>();
            List<AspectFigure> lstResultB = new List<AspectFigure>();

            // The "< 10" test on the planet enum limits the search to the first ten planet values
            // on both ends of every aspect. acon is materialized because it is indexed by position
            // further down, while the other aspect sets stay lazy queries that are re-evaluated on
            // each use.
            List<AspectInfoPlanetNatal> acon = aspects.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp180 && (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10).ToList();
            var a90 = aspects.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp90 && (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10);
            var a120 = aspects.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp120 && (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10);
            var a60 = aspects.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp60 && (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10);
            var a150 = aspects.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp150 && (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10);
            var a30 = aspects.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp30 && (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10);
            var a135 = aspects.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp135 && (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10);
            var a45 = aspects.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp45 && (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10);

            // Each opposition is tried as the base of a three-planet figure: a planet that aspects
            // both ends of the opposition closes a triangle.
            foreach (var asp in acon)
            {
                //Тауквад
                var taukvadAsp = a90.Where(a =>
                        a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum);

                if(taukvadAsp.Any())
                {
                    var planets = new List<Planet>();

                    foreach (var aspT in taukvadAsp)
                    {
                        // GetOpositeInstance is called with each end of the opposition, and a
                        // non-null result is added to the list. A third planet that turns up twice
                        // has aspects to both ends.
                        var opInst1 = aspT.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                        if (opInst1 != null)
                            planets.Add(opInst1.PlanetEnum);

                        var opInst2 = aspT.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                        if (opInst2 != null)
                            planets.Add(opInst2.PlanetEnum);
                    }

                    var groupsOpos = planets.GroupBy(p => p).ToList();

                    foreach (var group in groupsOpos)
                    {
                        // Count > 1 means the planet was reached from both ends of the opposition
                        // (e.g. squares A-C and B-C for opposition A-B both add C), which closes
                        // the triangle.
                        if (group.Count() > 1)
                        {
                            var pl1 = asp.Instance1.Instance.PlanetEnum;
                            var pl2 = asp.Instance2.Instance.PlanetEnum;

                            // Collects the two squares that connect the third planet to the
                            // opposition's ends, and the opposition is appended last.
                            var aspList = taukvadAsp.Where(a =>
                                (a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2)) ||
                                (a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)))
                                .ToList();
                            aspList.Add(asp);

                            // Planet order is end, apex, end, so the apex is always in the middle.
                            lstResult.Add(new AspectFigure("Taukvad", Resource.String.Taukvad, aspList, new List<Planet> { pl1, group.Key, pl2 }, true));
                        }
                    }
                }

                //TVORCHISK
                var taukvadAspK = a60.Where(a =>
                        a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum);

                var taukvadAspKvad = a120.Where(a =>
                        a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum);

                // Both a sextile and a trine must touch the opposition, since this figure mixes
                // one of each. Their third planets are pooled into one list, so the apex may be
                // reached by a sextile on one side and a trine on the other.
                if (taukvadAspK.Any() && taukvadAspKvad.Any())
                {
                    var planets = new List<Planet>();

                    foreach (var aspT in taukvadAspK)
                    {
                        var opInst1 = aspT.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                        if (opInst1 != null)
                            planets.Add(opInst1.PlanetEnum);

                        var opInst2 = aspT.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                        if (opInst2 != null)
                            planets.Add(opInst2.PlanetEnum);
                    }

                    foreach (var aspT in taukvadAspKvad)
                    {
                        var opInst1 = aspT.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                        if (opInst1 != null)
                            planets.Add(opInst1.PlanetEnum);

                        var opInst2 = aspT.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                        if (opInst2 != null)
                            planets.Add(opInst2.PlanetEnum);
                    }

                    var groupsOpos = planets.GroupBy(p => p).ToList();

                    foreach (var group in groupsOpos)
                    {
                        if (group.Count() > 1)
                        {
                            var pl1 = asp.Instance1.Instance.PlanetEnum;
                            var pl2 = asp.Instance2.Instance.PlanetEnum;

                            // FirstOrDefault keeps at most one sextile and one trine. Either may
                            // be null when the apex was reached twice through aspects of the same
                            // kind, and the figure is still built with fewer aspects.
                            var aspList1 = taukvadAspK.FirstOrDefault(a =>
                                (a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2)) ||
                                (a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)));

                            var aspList2 = taukvadAspKvad.FirstOrDefault(a =>
                                (a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2)) ||
                                (a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)));

                            var asps = new List<AspectInfoPlanetNatal>();
                            asps.Add(asp);
                            if (aspList1 != null)
                                asps.Add(aspList1);
                            if (aspList2 != null)
                                asps.Add(aspList2);

                            var aspFig = new AspectFigure("Tvorchisk", Resource.String.Tvorchisk, asps, new List<Planet> { pl1, group.Key, pl2 }, true);
                            lstResult.Add(aspFig);
                            // Kept aside as well, for the pairing pass that merges two such
                            // figures sharing an opposition.
                            lstResultK.Add(aspFig);
                        }
                    }
                }
            }

            // Same triangle search as above, with the trine as the base and sextiles to the apex.
            foreach (var asp in a120)
            {
                //БИСЕКСТИЛ
                var taukvadAspB = a60.Where(a =>
                        a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum);

                if (taukvadAspB.Any())
                {
                    var planets = new List<Planet>();

                    foreach (var aspT in taukvadAspB)
                    {
                        var opInst1 = aspT.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                        if (opInst1 != null)
                            planets.Add(opInst1.PlanetEnum);

                        var opInst2 = aspT.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                        if (opInst2 != null)
                            planets.Add(opInst2.PlanetEnum);
                    }

                    var groupsOpos = planets.GroupBy(p => p).ToList();

                    foreach (var group in groupsOpos)
                    {
                        if (group.Count() > 1)
                        {
                            var pl1 = asp.Instance1.Instance.PlanetEnum;
                            var pl2 = asp.Instance2.Instance.PlanetEnum;

                            var aspList = taukvadAspB.Where(a =>
                                (a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2)) ||
                                (a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)))
                                .ToList();
                            aspList.Add(asp);

                            var aspFig = new AspectFigure("Bisekstil", Resource.String.Bisextil, aspList, new List<Planet> { pl1, group.Key, pl2 }, true);
                            lstResult.Add(aspFig);
                            // Kept aside so the later merge passes can find and drop these
                            // figures.
                            lstResultB.Add(aspFig);
                        }
                    }
                }

                // A triangle of trines needs at least three trines in the chart. a120 is
                // re-enumerated on every pass through this loop.
                if (a120.Count() >= 3)
                {
                    //ТРИГОН
                    var taukvadAspT = new List<Planet>();
                    var otherCons = new List<AspectInfoPlanetNatal>();
                    // Excludes the base trine itself by reference equality so that it cannot count
                    // as one of its own sides.
                    foreach (var cons in a120)
                        if (!object.Equals(cons, asp))
                            otherCons.Add(cons);

                    foreach (var axpo in otherCons)
                    {
                        var opInst1 = axpo.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                        if (opInst1 != null)
                            taukvadAspT.Add(opInst1.PlanetEnum);

                        var opInst2 = axpo.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                        if (opInst2 != null)
                            taukvadAspT.Add(opInst2.PlanetEnum);
                    }

                    var groupsOpos = taukvadAspT.GroupBy(p => p).ToList();

                    foreach (var group in groupsOpos)
                    {
                        if (group.Count() > 1)
                        {
                            var pl1 = asp.Instance1.Instance.PlanetEnum;
                            var pl2 = asp.Instance2.Instance.PlanetEnum;

                            var aspList = otherCons.Where(a =>
                                (a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2)) ||
                                (a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)))
                                .ToList();
                            aspList.Add(asp);

                            AspectFigure aspFig = new AspectFigure("Trigon", Resource.String.Trigon, aspList, new List<Planet> { pl1, group.Key, pl2 }, true);
                            // Every trine of a closed triangle is visited as the base, so the same
                            // triangle is found three times. The Id check keeps only one copy,
                            // provided Id is the same for the same set of planets.
                            if (!lstResult.Any(a => a.Id == aspFig.Id))
                                lstResult.Add(aspFig);
                        }
                    }

                }
            }

            var lstResultTauKorod = lstResult.Where(a => string.Equals(a.Type, "Taukvad")).ToList();

            // Four or more of these triangles are needed before two oppositions can close a
            // four-planet cross, since each opposition pairs with two squares.
            if (lstResultTauKorod.Count >= 4)
            {
                var asp180 = new List<AspectInfoPlanetNatal>();
                var aspConAndKvadr = new List<AspectInfoPlanetNatal>();
                foreach (var tau in lstResultTauKorod)
                {
                    foreach (var aspTK in tau.ListAsp)
                    {
                        if (aspTK.AspectPart.AspectWork.Type == AspectType.Asp180)
                        {
                            if (!asp180.Contains(aspTK))
                                asp180.Add(aspTK);
                        }
                        else
                        {
                            if (!aspConAndKvadr.Contains(aspTK))
                                aspConAndKvadr.Add(aspTK);
                        }
                    }
                }

                // Every unordered pair of distinct oppositions is tried once: the inner loop
                // starts after the current outer position.
                if (asp180.Count >= 2)
                {
                    int currIndex = 0;
                    foreach (var aspOpp in asp180)
                    {
                        currIndex++;
                        for (int i = currIndex; i < asp180.Count; i++)
                        {
                            if (aspOpp.Instance1.Instance.PlanetEnum != asp180[i].Instance1.Instance.PlanetEnum &&
                                aspOpp.Instance1.Instance.PlanetEnum != asp180[i].Instance2.Instance.PlanetEnum &&
                                aspOpp.Instance2.Instance.PlanetEnum != asp180[i].Instance1.Instance.PlanetEnum &&
                                aspOpp.Instance2.Instance.PlanetEnum != asp180[i].Instance2.Instance.PlanetEnum)
                            { //проверка что оппозиции строят 4 разных планеты
                                var asp1Opp1 = aspOpp;
                                var asp1Opp2 = asp180[i];

                                // The planets are ordered around the square: pl1-pl2-pl3-pl4
                                // alternate the two oppositions, and pl1-pl3 and pl2-pl4 are the
                                // oppositions themselves. All four adjacent sides are looked up
                                // next.
                                var pl1 = asp1Opp1.Instance1.Instance.PlanetEnum;
                                var pl2 = asp1Opp2.Instance1.Instance.PlanetEnum;
                                var pl3 = asp1Opp1.Instance2.Instance.PlanetEnum;
                                var pl4 = asp1Opp2.Instance2.Instance.PlanetEnum;

                                var asp1 = aspConAndKvadr.FirstOrDefault(a =>
                                    (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) ||
                                    (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));
                                var asp2 = aspConAndKvadr.FirstOrDefault(a =>
                                    (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl3) ||
                                    (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl2));
                                var asp3 = aspConAndKvadr.FirstOrDefault(a =>
                                    (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl4) ||
                                    (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl3));
                                var asp4 = aspConAndKvadr.FirstOrDefault(a =>
                                    (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl1) ||
                                    (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl4));

                                // All four sides must exist among the squares of the collected
                                // triangles for the cross to be complete.
                                if (asp1 != null && asp2 != null && asp3 != null && asp4 != null)
                                {
                                    // Triangles that are already part of this cross are queued for
                                    // removal, so only the larger figure stays.
                                    foreach (var tau in lstResult)
                                    {
                                        if (string.Equals(tau.Type, "Taukvad"))
                                        {
                                            if ((tau.ListAsp.Contains(asp1Opp1) && (tau.Planets.Contains(pl2) || tau.Planets.Contains(pl4))) ||
                                                (tau.ListAsp.Contains(asp1Opp2) && (tau.Planets.Contains(pl1) || tau.Planets.Contains(pl3))))
                                            {
                                                lstResultRemove.Add(tau);
                                            }
                                        }
                                    }

                                    var aspects1 = new List<AspectInfoPlanetNatal>();
                                    aspects1.Add(asp1);
                                    aspects1.Add(asp2);
                                    aspects1.Add(asp3);
                                    aspects1.Add(asp4);
                                    aspects1.Add(asp1Opp1);
                                    aspects1.Add(asp1Opp2);

                                    var aspFig = new AspectFigure("Krest", Resource.String.Krest, aspects1, new List<Planet> { pl1, pl2, pl3, pl4 }, true);

                                    lstResult.Add(aspFig);
                                }
                            }
                        }
                    }
                }
            }

            var lstResultKvadr = lstResult.Where(a => string.Equals(a.Type, "Tvorchisk")).ToList();

            // Same four-planet search as the cross, but for the mixed triangles. A closed
            // rectangle needs two sextile sides and two trine sides.
            if (lstResultKvadr.Count >= 4)
            {
                var asp180 = new List<AspectInfoPlanetNatal>();
                var asp120 = new List<AspectInfoPlanetNatal>();
                var aspConAndKvadr = new List<AspectInfoPlanetNatal>();
                foreach (var tau in lstResultKvadr)
                {
                    foreach (var aspTK in tau.ListAsp)
                    {
                        if (aspTK.AspectPart.AspectWork.Type == AspectType.Asp180)
                        {
                            if (!asp180.Contains(aspTK))
                                asp180.Add(aspTK);
                        }
                        else if (aspTK.AspectPart.AspectWork.Type == AspectType.Asp120)
                        {
                            if (!asp120.Contains(aspTK))
                                asp120.Add(aspTK);
                        }
                        else
                        {
                            if (!aspConAndKvadr.Contains(aspTK))
                                aspConAndKvadr.Add(aspTK);
                        }
                    }
                }

                if (asp180.Count >= 2)
                {
                    int currIndex = 0;
                    foreach (var aspOpp in asp180)
                    {
                        currIndex++;
                        for (int i = currIndex; i < asp180.Count; i++)
                        {
                            if (aspOpp.Instance1.Instance.PlanetEnum != asp180[i].Instance1.Instance.PlanetEnum &&
                                aspOpp.Instance1.Instance.PlanetEnum != asp180[i].Instance2.Instance.PlanetEnum &&
                                aspOpp.Instance2.Instance.PlanetEnum != asp180[i].Instance1.Instance.PlanetEnum &&
                                aspOpp.Instance2.Instance.PlanetEnum != asp180[i].Instance2.Instance.PlanetEnum)
                            { //проверка что оппозиции строят 4 разных планеты
                                var asp1Opp1 = aspOpp; //оппозиции
                                var asp1Opp2 = asp180[i];

                                var pl1 = asp1Opp1.Instance1.Instance.PlanetEnum;
                                var pl2 = asp1Opp2.Instance1.Instance.PlanetEnum;
                                var pl3 = asp1Opp1.Instance2.Instance.PlanetEnum;
                                var pl4 = asp1Opp2.Instance2.Instance.PlanetEnum;

                                var asp11 = aspConAndKvadr.FirstOrDefault(a =>
                                    (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) ||
                                    (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));
                                var asp22 = aspConAndKvadr.FirstOrDefault(a =>
                                    (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl3) ||
                                    (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl2));
                                var asp33 = aspConAndKvadr.FirstOrDefault(a =>
                                   (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl4) ||
                                   (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl3));
                                var asp44 = aspConAndKvadr.FirstOrDefault(a =>
                                    (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl1) ||
                                    (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl4));

                                var asp120pl1 = asp120.FirstOrDefault(a =>
                                    (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) ||
                                    (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));
                                var asp120pl2 = asp120.FirstOrDefault(a =>
                                    (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl3) ||
                                    (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl2));
                                var asp120pl3 = asp120.FirstOrDefault(a =>
                                    (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl4) ||
                                    (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl3));
                                var asp120pl4 = asp120.FirstOrDefault(a =>
                                    (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl1) ||
                                    (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl4));

                                // Fills up to two side slots of each kind in side order. A third
                                // match would overwrite the second slot, and the figure needs both
                                // slots of each kind filled.
                                AspectInfoPlanetNatal aspFill1 = null;
                                AspectInfoPlanetNatal aspFill2 = null;
                                AspectInfoPlanetNatal asp120Fill = null;
                                AspectInfoPlanetNatal asp120Fill2 = null;

                                if (asp11 != null)
                                    aspFill1 = asp11;

                                if (asp22 != null)
                                {
                                    if (aspFill1 == null)
                                        aspFill1 = asp22;
                                    else
                                        aspFill2 = asp22;
                                }

                                if (asp33 != null)
                                {
                                    if (aspFill1 == null)
                                        aspFill1 = asp33;
                                    else
                                        aspFill2 = asp33;
                                }

                                if (asp44 != null)
                                {
                                    if (aspFill1 == null)
                                        aspFill1 = asp44;
                                    else
                                        aspFill2 = asp44;
                                }

                                if (asp120pl1 != null)
                                    asp120Fill = asp120pl1;

                                if (asp120pl2 != null)
                                {
                                    if (asp120Fill == null)
                                        asp120Fill = asp120pl2;
                                    else
                                        asp120Fill2 = asp120pl2;
                                }

                                if (asp120pl3 != null)
                                {
                                    if (asp120Fill == null)
                                        asp120Fill = asp120pl3;
                                    else
                                        asp120Fill2 = asp120pl3;
                                }

                                if (asp120pl4 != null)
                                {
                                    if (asp120Fill == null)
                                        asp120Fill = asp120pl4;
                                    else
                                        asp120Fill2 = asp120pl4;
                                }

                                // With exactly two sextiles and two trines on the four sides,
                                // every side is covered, so the rectangle is closed.
                                if (aspFill1 != null && aspFill2 != null && asp120Fill != null && asp120Fill2 != null)
                                {

                                    foreach (var tau in lstResult)
                                    {
                                        if (string.Equals(tau.Type, "Tvorchisk"))
                                        {
                                            if ((tau.ListAsp.Contains(asp1Opp1) && (tau.Planets.Contains(pl2) || tau.Planets.Contains(pl4))) ||
                                                (tau.ListAsp.Contains(asp1Opp2) && (tau.Planets.Contains(pl1) || tau.Planets.Contains(pl3))))
                                            {
                                                lstResultRemove.Add(tau);
                                            }
                                        }
                                    }

                                    var aspects1 = new List<AspectInfoPlanetNatal>();
                                    aspects1.Add(aspFill1);
                                    aspects1.Add(asp120Fill);
                                    aspects1.Add(aspFill2);
                                    aspects1.Add(asp120Fill2);
                                    aspects1.Add(asp1Opp1);
                                    aspects1.Add(asp1Opp2);

                                    var aspFig = new AspectFigure("Priamoug", Resource.String.Priamougolnyk, aspects1, new List<Planet> { pl1, pl2, pl3, pl4 }, true);

                                    lstResult.Add(aspFig);
                                }
                            }

                        }
                    }
                }
            }

            // Pairs of mixed triangles that share the same opposition object are combined into a
            // trapezoid when their two apexes are also linked by a sextile.
            int currIndexK = 0;
            foreach (var tvor in lstResultK)
            {
                currIndexK++;
                for (int i = currIndexK; i < lstResultK.Count; i++)
                {
                    var asp181 = tvor.ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp180);
                    var asp182 = lstResultK[i].ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp180);

                    if (asp181 != null && asp182 != null && object.Equals(asp181, asp182))
                    {
                        // The apex is the one figure planet that is not an end of the shared
                        // opposition.
                        var pl1 = tvor.Planets.FirstOrDefault(p => p != asp181.Instance1.Instance.PlanetEnum && p != asp181.Instance2.Instance.PlanetEnum);
                        var pl2 = lstResultK[i].Planets.FirstOrDefault(p => p != asp181.Instance1.Instance.PlanetEnum && p != asp181.Instance2.Instance.PlanetEnum);

                        var asp60 = a60.FirstOrDefault(a =>
                            (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) ||
                            (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));

                        if (asp60 != null)
                        {
                            var asp60First = tvor.ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp60);
                            var asp60Second = lstResultK[i].ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp60);
                            var asp120First = tvor.ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp120);
                            var asp120Second = lstResultK[i].ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp120);

                            // Both triangles must carry one sextile and one trine each; triangles
                            // built with only one aspect kind are skipped.
                            if (asp60First != null && asp60Second != null && asp120First != null && asp120Second != null)
                            {
                                var pl3 = asp181.Instance1.Instance.PlanetEnum;
                                var pl4 = asp181.Instance2.Instance.PlanetEnum;

                                // Trine-sextile triangles lying on three of the trapezoid's
                                // planets are dropped along with the two triangles.
                                var bisec1 = lstResultB.FirstOrDefault(a => a.Planets.Contains(pl1) && a.Planets.Contains(pl2) && a.Planets.Contains(pl3));
                                var bisec2 = lstResultB.FirstOrDefault(a => a.Planets.Contains(pl1) && a.Planets.Contains(pl2) && a.Planets.Contains(pl4));

                                var aspList = new List<AspectInfoPlanetNatal>();
                                aspList.Add(asp181);
                                aspList.Add(asp60First);
                                aspList.Add(asp60);
                                aspList.Add(asp60Second);
                                aspList.Add(asp120First);
                                aspList.Add(asp120Second);

                                // Planet order runs end, apex, apex, end around the trapezoid.
                                var aspFig = new AspectFigure("Trapets", Resource.String.Trapets, aspList, new List<Planet> { pl3, pl1, pl2, pl4 }, true);

                                lstResult.Add(aspFig);
                                lstResultRemove.Add(tvor);
                                lstResultRemove.Add(lstResultK[i]);
                                if (bisec1 != null)
                                    lstResultRemove.Add(bisec1);
                                if (bisec2 != null)
                                    lstResultRemove.Add(bisec2);
                            }
                        }
                    }
                }
            }

            var lstResultBisec = lstResult.Where(a => string.Equals(a.Type, "Bisekstil")).ToList();

            // A trine-sextile triangle and a trine triangle that share the same trine combine into
            // a sail when their free apexes are in opposition.
            foreach (var bisec in lstResultBisec)
            {
                var asp120 = bisec.ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp120);

                if (asp120 != null)
                {
                    var listTrigons = lstResult.Where(a => string.Equals(a.Type, "Trigon") && a.ListAsp.Contains(asp120)).ToList();

                    foreach (var trig in listTrigons)
                    {
                        var pl1 = bisec.Planets.FirstOrDefault(p => p != asp120.Instance1.Instance.PlanetEnum && p != asp120.Instance2.Instance.PlanetEnum);
                        var pl2 = trig.Planets.FirstOrDefault(p => p != asp120.Instance1.Instance.PlanetEnum && p != asp120.Instance2.Instance.PlanetEnum);
                        var machta = acon.FirstOrDefault(a =>
                            (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) ||
                            (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));

                        if (machta != null)
                        {
                            // Mixed triangles built on that same opposition and touching the
                            // shared trine are also absorbed into the sail.
                            var taukvadAspKvad = lstResult.Where(a =>
                                string.Equals(a.Type, "Tvorchisk") &&
                                a.ListAsp.Contains(machta) &&
                                (a.Planets.Contains(asp120.Instance1.Instance.PlanetEnum) ||
                                 a.Planets.Contains(asp120.Instance2.Instance.PlanetEnum)))
                                .ToList();

                            var asps = new List<AspectInfoPlanetNatal>();

                            // The shared trine is skipped here and appended once further down, so
                            // it does not appear twice.
                            foreach (var asp in trig.ListAsp)
                            {
                                if (!object.Equals(asp, asp120))
                                    asps.Add(asp);
                            }

                            asps.AddRange(bisec.ListAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp60));
                            asps.Add(asp120);
                            asps.Add(machta);

                            AspectFigure aspFig = new AspectFigure("Parus", Resource.String.Parus, asps, new List<Planet> { pl1, asp120.Instance1.Instance.PlanetEnum, pl2, asp120.Instance2.Instance.PlanetEnum }, true);

                            lstResult.Add(aspFig);
                            lstResultRemove.Add(trig);
                            lstResultRemove.Add(bisec);
                            lstResultRemove.AddRange(taukvadAspKvad);
                        }
                    }
                }
            }

            // This block is entered when either minor aspect exists, because each of the two
            // triangle kinds needs only one of them.
            if (a30.Any() || a150.Any())
            {
                var lstResultTrigons30 = new List<AspectFigure>();
                var lstResultTrigons150 = new List<AspectFigure>();

                // Semi-sextile and quincunx triangles are both built on a sextile base, using the
                // same counting rule as the major figures.
                foreach (var asp in a60)
                {
                    var asp30Corners = a30.Where(a =>
                        a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum);

                    if (asp30Corners.Any())
                    {
                        var planets = new List<Planet>();

                        foreach (var asp6 in asp30Corners)
                        {
                            var opInst1 = asp6.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                            if (opInst1 != null)
                                planets.Add(opInst1.PlanetEnum);

                            var opInst2 = asp6.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                            if (opInst2 != null)
                                planets.Add(opInst2.PlanetEnum);
                        }

                        var groupsOpos = planets.GroupBy(p => p).ToList();

                        foreach (var group in groupsOpos)
                        {
                            if (group.Count() > 1)
                            {
                                var pl1 = asp.Instance1.Instance.PlanetEnum;
                                var pl2 = asp.Instance2.Instance.PlanetEnum;

                                var aspList = asp30Corners.Where(a =>
                                    (a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2)) ||
                                    (a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)))
                                    .ToList();
                                aspList.Add(asp);

                                var aspFig = new AspectFigure("Krishka", Resource.String.Krishka, aspList, new List<Planet> { pl1, group.Key, pl2 }, false);
                                lstResult.Add(aspFig);
                                lstResultTrigons30.Add(aspFig);
                            }
                        }
                    }

                    var asp150Corners = a150.Where(a =>
                       a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                       a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                       a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum ||
                       a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum);

                    if (asp150Corners.Any())
                    {
                        var planets = new List<Planet>();

                        foreach (var asp6 in asp150Corners)
                        {
                            var opInst1 = asp6.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                            if (opInst1 != null)
                                planets.Add(opInst1.PlanetEnum);

                            var opInst2 = asp6.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                            if (opInst2 != null)
                                planets.Add(opInst2.PlanetEnum);
                        }

                        var groupsOpos = planets.GroupBy(p => p).ToList();

                        foreach (var group in groupsOpos)
                        {
                            if (group.Count() > 1)
                            {
                                var pl1 = asp.Instance1.Instance.PlanetEnum;
                                var pl2 = asp.Instance2.Instance.PlanetEnum;

                                var aspList = asp150Corners.Where(a =>
                                    (a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2)) ||
                                    (a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)))
                                    .ToList();
                                aspList.Add(asp);

                                var aspFig = new AspectFigure("Perst", Resource.String.Perst, aspList, new List<Planet> { pl1, group.Key, pl2 }, false);
                                lstResult.Add(aspFig);
                                lstResultTrigons150.Add(aspFig);
                            }
                        }
                    }
                }

                // A quincunx triangle and a semi-sextile triangle that share a sextile combine
                // into a boomerang when their apexes are in opposition.
                foreach (var trig150 in lstResultTrigons150)
                {
                    var asp60 = trig150.ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp60);

                    if (asp60 != null)
                    {
                        foreach (var trig30 in lstResultTrigons30.Where(a => a.ListAsp.Contains(asp60)))
                        {
                            var pl1 = trig150.Planets.FirstOrDefault(p => p != asp60.Instance1.Instance.PlanetEnum && p != asp60.Instance2.Instance.PlanetEnum);
                            var pl2 = trig30.Planets.FirstOrDefault(p => p != asp60.Instance1.Instance.PlanetEnum && p != asp60.Instance2.Instance.PlanetEnum);
                            var machta = acon.FirstOrDefault(a =>
                                (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) ||
                                (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));

                            if (machta != null)
                            {
                                var asps = new List<AspectInfoPlanetNatal>();

                                asps.AddRange(trig150.ListAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp150));
                                asps.AddRange(trig30.ListAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp30));
                                asps.Add(asp60);
                                asps.Add(machta);

								AspectFigure aspFig = new AspectFigure("Bumerang", Resource.String.Bumerang, asps, new List<Planet> { pl1, asp60.Instance1.Instance.PlanetEnum, pl2, asp60.Instance2.Instance.PlanetEnum }, false);

                                lstResult.Add(aspFig);
                                lstResultRemove.Add(trig150);
                                lstResultRemove.Add(trig30);
                            }
                        }
                    }
                }
            }

            // Fence needs both 30 and 150 aspects on the sides of two oppositions.
            if (a30.Any() && a150.Any())
            {
                int currIndex = 0;
                foreach (var cons in acon)
                {
                    currIndex++;

                    // Each unordered pair of oppositions is visited once; acon is a list, so
                    // indexing is stable.
                    for (int i = currIndex; i < acon.Count; i++)
                    {
                        if (cons.Instance1.Instance.PlanetEnum != acon[i].Instance1.Instance.PlanetEnum &&
                                cons.Instance1.Instance.PlanetEnum != acon[i].Instance2.Instance.PlanetEnum &&
                                cons.Instance2.Instance.PlanetEnum != acon[i].Instance1.Instance.PlanetEnum &&
                                cons.Instance2.Instance.PlanetEnum != acon[i].Instance2.Instance.PlanetEnum)
                        { //проверка что оппозиции строят 4 разных планеты
                            var asp1Opp1 = cons;
                            var asp1Opp2 = acon[i];

                            var pl1 = asp1Opp1.Instance1.Instance.PlanetEnum;
                            var pl2 = asp1Opp2.Instance1.Instance.PlanetEnum;
                            var pl3 = asp1Opp1.Instance2.Instance.PlanetEnum;
                            var pl4 = asp1Opp2.Instance2.Instance.PlanetEnum;

                            var aspPl1 = a30.FirstOrDefault(a =>
                                (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) ||
                                (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));

                            var aspPl2 = a30.FirstOrDefault(a =>
                                (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl3) ||
                                (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl2));

                            var aspPl3 = a30.FirstOrDefault(a =>
                                (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl4) ||
                                (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl3));

                            var aspPl4 = a30.FirstOrDefault(a =>
                                (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl1) ||
                                (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl4));

                            var aspPl150 = a150.FirstOrDefault(a =>
                                (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) ||
                                (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));

                            var aspPl2150 = a150.FirstOrDefault(a =>
                                (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl3) ||
                                (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl2));

                            var aspPl3150 = a150.FirstOrDefault(a =>
                               (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl4) ||
                               (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl3));

                            var aspPl4150 = a150.FirstOrDefault(a =>
                                (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl1) ||
                                (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl4));

                            // Uses the same two-slot fill as the rectangle: it is complete only
                            // with two semi-sextile sides and two quincunx sides.
                            AspectInfoPlanetNatal asp30Fill1 = null;
                            AspectInfoPlanetNatal asp30Fill2 = null;
                            AspectInfoPlanetNatal asp150Fill1 = null;
                            AspectInfoPlanetNatal asp150Fill2 = null;

                            if (aspPl1 != null)
                                asp30Fill1 = aspPl1;

                            if (aspPl2 != null)
                            {
                                if (asp30Fill1 == null)
                                    asp30Fill1 = aspPl2;
                                else
                                    asp30Fill2 = aspPl2;
                            }

                            if (aspPl3 != null)
                            {
                                if (asp30Fill1 == null)
                                    asp30Fill1 = aspPl3;
                                else
                                    asp30Fill2 = aspPl3;
                            }

                            if (aspPl4 != null)
                            {
                                if (asp30Fill1 == null)
                                    asp30Fill1 = aspPl4;
                                else
                                    asp30Fill2 = aspPl4;
                            }

                            if (aspPl150 != null)
                                asp150Fill1 = aspPl150;

                            if (aspPl2150 != null)
                            {
                                if (asp150Fill1 == null)
                                    asp150Fill1 = aspPl2150;
                                else
                                    asp150Fill2 = aspPl2150;
                            }

                            if (aspPl3150 != null)
                            {
                                if (asp150Fill1 == null)
                                    asp150Fill1 = aspPl3150;
                                else
                                    asp150Fill2 = aspPl3150;
                            }

                            if (aspPl4150 != null)
                            {
                                if (asp150Fill1 == null)
                                    asp150Fill1 = aspPl4150;
                                else
                                    asp150Fill2 = aspPl4150;
                            }

                            if (asp30Fill1 != null && asp30Fill2 != null && asp150Fill1 != null && asp150Fill2 != null)
                            {
                                var aspsPl = new List<AspectInfoPlanetNatal>();
                                aspsPl.Add(asp30Fill1);
                                aspsPl.Add(asp150Fill1);
                                aspsPl.Add(asp30Fill2);
                                aspsPl.Add(asp150Fill2);
                                aspsPl.Add(asp1Opp1);
                                aspsPl.Add(asp1Opp2);

                                var aspFig = new AspectFigure("Ograda", Resource.String.Ograda, aspsPl, new List<Planet> { pl1, pl2, pl3, pl4 }, false);

                                lstResult.Add(aspFig);
                            }

                        }
                    }
                }
            }

            // The semi-square and sesquiquadrate triangles are built on a square base. Either
            // minor aspect kind is enough to start the search.
            if (a45.Any() || a135.Any())
            {
                var lstResultTrigons45 = new List<AspectFigure>();
                var lstResultTrigons135 = new List<AspectFigure>();

                foreach (var asp in a90)
                {
                    var asp45Corners = a45.Where(a =>
                        a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                        a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum ||
                        a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum);

                    if (asp45Corners.Any())
                    {
                        var planets = new List<Planet>();

                        foreach (var aspT in asp45Corners)
                        {
                            var opInst1 = aspT.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                            if (opInst1 != null)
                                planets.Add(opInst1.PlanetEnum);

                            var opInst2 = aspT.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                            if (opInst2 != null)
                                planets.Add(opInst2.PlanetEnum);
                        }

                        var groupsOpos = planets.GroupBy(p => p).ToList();

                        foreach (var group in groupsOpos)
                        {
                            if (group.Count() > 1)
                            {
                                var pl1 = asp.Instance1.Instance.PlanetEnum;
                                var pl2 = asp.Instance2.Instance.PlanetEnum;

                                var aspList = asp45Corners.Where(a =>
                                    (a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2)) ||
                                    (a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)))
                                    .ToList();

                                aspList.Add(asp);

                                var aspFig = new AspectFigure("Drotic", Resource.String.Drotic, aspList, new List<Planet> { pl1, group.Key, pl2 }, false);
                                lstResult.Add(aspFig);
                                lstResultTrigons45.Add(aspFig);
                            }
                        }
                    }

                    var asp135Corners = a135.Where(a =>
                          a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                          a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum ||
                          a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum ||
                          a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum);

                    if (asp135Corners.Any())
                    {
                        var planets = new List<Planet>();

                        foreach (var aspT in asp135Corners)
                        {
                            var opInst1 = aspT.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                            if (opInst1 != null)
                                planets.Add(opInst1.PlanetEnum);

                            var opInst2 = aspT.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                            if (opInst2 != null)
                                planets.Add(opInst2.PlanetEnum);
                        }

                        var groupsOpos = planets.GroupBy(p => p).ToList();

                        foreach (var group in groupsOpos)
                        {
                            if (group.Count() > 1)
                            {
                                var pl1 = asp.Instance1.Instance.PlanetEnum;
                                var pl2 = asp.Instance2.Instance.PlanetEnum;

                                var aspList = asp135Corners.Where(a =>
                                    (a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2)) ||
                                    (a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)))
                                    .ToList();
                                aspList.Add(asp);

                                var aspFig = new AspectFigure("Sekira", Resource.String.Sekira, aspList, new List<Planet> { pl1, group.Key, pl2 }, false);
                                lstResult.Add(aspFig);
                                lstResultTrigons135.Add(aspFig);
                            }
                        }
                    }
                }

                // Pairing rule matches the boomerang, with the square as the shared side and an
                // opposition between the apexes.
                foreach(var trig135 in lstResultTrigons135)
                {
                    var asp90 = trig135.ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp90);

                    if (asp90 != null)
                    {
                        foreach (var trig45 in lstResultTrigons45.Where(a => a.ListAsp.Contains(asp90)))
                        {
                            var pl1 = trig135.Planets.FirstOrDefault(p => p != asp90.Instance1.Instance.PlanetEnum && p != asp90.Instance2.Instance.PlanetEnum);
                            var pl2 = trig45.Planets.FirstOrDefault(p => p != asp90.Instance1.Instance.PlanetEnum && p != asp90.Instance2.Instance.PlanetEnum);
                            var machta = acon.FirstOrDefault(a =>
                                (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) ||
                                (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));

                            if(machta!=null)
                            {
                                var aspList = new List<AspectInfoPlanetNatal>();
                                aspList.AddRange(trig135.ListAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp135));
                                aspList.AddRange(trig45.ListAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp45));
                                aspList.Add(asp90);
                                aspList.Add(machta);

                                var aspFig = new AspectFigure("Kinjal", Resource.String.Kinjal, aspList, new List<Planet> { pl1, asp90.Instance1.Instance.PlanetEnum, pl2, asp90.Instance2.Instance.PlanetEnum }, false);

                                lstResult.Add(aspFig);
                                lstResultRemove.Add(trig135);
                                lstResultRemove.Add(trig45);
                            }
                        }
                    }
                }
            }

            if (lstResult.Any())
            {
                // Removal is deferred to this point so that every combining pass above could still
                // see the smaller figures it needed. The same figure can be queued more than once;
                // Contains guards those repeats, and Remove drops only the first matching entry.
                foreach (var asp in lstResultRemove)
                {
                    if (lstResult.Contains(asp))
                        lstResult.Remove(asp);
                }

                // Sort key is a string: "0" or "1" for has/lacks interpretation, then 9 minus the
                // aspect count, then the type name. A figure with text and 6 aspects gives
                // "03Krest", so interpreted figures come first and larger figures before smaller
                // ones. The single digit assumes no figure holds more than 9 aspects; with 10 or
                // more the subtraction goes negative and the "-" character breaks the ordering.
                lstResult = lstResult.OrderBy(o => (string.IsNullOrEmpty(o.InterpText) ? 1 : 0).ToString() + (9 - o.ListAsp.Count).ToString() + o.Type).ToList();

                AspectFigure last = null;

                // Only the last figure of each run of equal Type gets InterpVisible, so a shared
                // interpretation is shown once below its group. This relies on the sort above
                // having put figures of the same type next to each other.
                for (int i = 0; i < lstResult.Count; i++)
                {
                    // The final element has no successor to trigger the type-change check below,
                    // so it is handled here.
                    if (i == lstResult.Count - 1 && !string.IsNullOrEmpty(lstResult[i].InterpText))
                        lstResult[i].InterpVisible = true;

                    // When the type changes, the previous figure closes its group; a figure with
                    // empty InterpText never gets the flag.
                    if (last != null && !string.Equals(last.Type, lstResult[i].Type) && !string.IsNullOrEmpty(last.InterpText))
                        last.InterpVisible = true;

                    last = lstResult[i];
                }
            }
            else
            {
                // The placeholder has null aspects and planets, so the list adapter has to cope
                // with null lists for this entry. The code never reaches the sort for it.
                lstResult.Add(new AspectFigure("NoFig", Resource.String.NoFiguresFound, null, null, true));
            }

            return lstResult;
        }
    }
}

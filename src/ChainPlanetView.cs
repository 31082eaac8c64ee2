using Android.Content;
using Android.Graphics;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Lays out the chart's links as a diagram of planet icons on a grid of 15 rows by 20 columns.
    /// Linked planets are placed next to each other, and an arrow is drawn for each link.
    /// </summary>
    public class ChainPlanetView : View
    {
        private List<ChainPlanetItem> items;
        /// <summary>
        /// The fixed set of planets that can appear. Every ChainPlanetItem endpoint must be one of
        /// these, or the dictionary lookups below throw KeyNotFoundException.
        /// </summary>
        private static IEnumerable<SkyInstance> instances = SkyInstance.Planets10;
        /// <summary>
        /// These sizes are static, so the most recently built view sets them for every instance.
        /// </summary>
        public static int ImageSize { get; private set; }
        public static int CellSize { get; private set; }
        public static int OtstSize { get; private set; }

        public static int Sdvig0 { get; private set; }
        public static int Sdvig { get; private set; }
        public static int Sdvig2 { get; private set; }
        public static int Sdvig3 { get; private set; }

        public static int Mnogetel { get; private set; }

        private Paint paintLine = new Paint();

        private List<List<ChainPlanetItem>> itemGroup = new List<List<ChainPlanetItem>>();

        private List<List<CellCanvas>> cellsMap = new List<List<CellCanvas>>();

        /// <summary>
        /// Each planet has exactly one SkyInstanceCell. Its Cell stays null until the planet is
        /// placed, and OnDraw skips planets that were never placed.
        /// </summary>
        private Dictionary<Planet, SkyInstanceCell> dictObj = new Dictionary<Planet, SkyInstanceCell>();
        /// <summary>
        /// Keeps a full copy of the links, because items and the grouped lists are emptied while
        /// the layout is built.
        /// </summary>
        private List<ChainPlanetItem> itemsLine = new List<ChainPlanetItem>();

        /// <summary>
        /// Row of the current group's centre planet. It starts at 1 so that the first group lands
        /// on row 2, which leaves room for the row above it.
        /// </summary>
        private int top = 1;

        public ChainPlanetView(Context context, List<ChainPlanetItem> list) : base(context)
        {
            items = list;
            paintLine.SetStyle(Paint.Style.Stroke);
            paintLine.Color = Color.Black;

            if (StaticAstroData.IsDarkMode)
            {
                SetBackgroundColor(Color.Gray);
            }
            else
            {
                SetBackgroundColor(StaticAstroData.Background);
            }

            if (StaticAstroData.IsTablet)
            {
                ImageSize = (int)Math.Round(1.5f * StaticAstroData.Size, 0);
                CellSize = 2 * ImageSize;
                OtstSize = ImageSize / 2;
                paintLine.StrokeWidth = StaticAstroData.Thickness;
                Sdvig0 = OtstSize;
            }
            else
            {
                DisplayMetrics metrics = Resources.DisplayMetrics;
                var width = Math.Min(metrics.WidthPixels, metrics.HeightPixels);

                // Sizes derive from the shorter screen side divided by 36, rounded up. For
                // example, 720 px gives OtstSize 20, ImageSize 40, CellSize 80 and Sdvig0 10. A
                // width of 1000 px gives 27.78, which rounds up to OtstSize 28.
                float size = (float)width / 36;

                if (size > Math.Floor(size)) OtstSize = (int)Math.Floor(size) + 1;
                else OtstSize = (int)size;

                ImageSize = 2 * OtstSize;
                CellSize = 4 * OtstSize;
                Sdvig0 = OtstSize / 2;

                if (StaticAstroData.IsFablet == true && width > 1000)
                {
                    paintLine.StrokeWidth = 1.5f * StaticAstroData.Thickness;
                }
                else
                {
                    paintLine.StrokeWidth = StaticAstroData.Thickness;
                }
            }
            // With OtstSize 20: Sdvig = 23, Sdvig2 = 10 and Sdvig3 = 7 (6.67 rounded).
            Sdvig = (int)Math.Round((OtstSize * 1.15f), 0);
            Sdvig2 = (int)Math.Round((OtstSize / 2f), 0);
            Sdvig3 = (int)Math.Round((OtstSize / 3f), 0);

            if (CellSize < 48)
            {
                Mnogetel = 1;
            }
            else
            {
                // One unit per 48 px of cell. CellSize 80 gives 1.67, which rounds to 2.
                // Math.Round uses banker's rounding, so 2.5 becomes 2.
                Mnogetel = (int)Math.Round((float)CellSize / 48);
            }

            Initialize();
        }

        /// <summary>
        /// Алгоритм сложных связей
        /// </summary>
        private void Initialize()
        {
            foreach (SkyInstance item in instances)
            {
                dictObj.Add(item.PlanetEnum, new SkyInstanceCell(item));
            }

            for (int y = 0; y < 15; y++)
            {
                List<CellCanvas> list = new List<CellCanvas>();
                cellsMap.Add(list);

                for (int x = 0; x < 20; x++)
                {
                    list.Add(new CellCanvas(x, y));
                }
            }

            itemsLine.AddRange(items);


            // Splits the links into connected groups. Each pass seeds a new group with the first
            // remaining link, then GroupNext pulls every link that shares a planet into that same
            // last group. The loop ends because every pass removes at least the seed link.
            while (items.Count > 0)
            {
                ChainPlanetItem item = items.FirstOrDefault();

                if (item != null)
                {
                    itemGroup.Add(new List<ChainPlanetItem>() { item });
                    items.Remove(item);

                    GroupNext(items, item);
                }
            }

            // Largest groups come first, so the biggest chain gets the top rows and the most room.
            itemGroup = itemGroup.OrderByDescending(o => o.Count).ToList();

            int key1 = 0;
            foreach (List<ChainPlanetItem> groupItem in itemGroup)
            {
                // Counts how many link endpoints each planet has within this group. The planet
                // with the highest count becomes the group's centre.
                Dictionary<Planet, int> dictPlanetItem = new Dictionary<Planet, int>();
                foreach (SkyInstance item in instances)
                {
                    dictPlanetItem.Add(item.PlanetEnum, 0);
                }

                foreach (ChainPlanetItem item in groupItem)
                {
                    dictPlanetItem[item.PlanetObj] += 1;
                    dictPlanetItem[item.PlanetZod] += 1;
                }

                var findItems = dictPlanetItem.Where(p => p.Value > 0).OrderByDescending(d => d.Value).ToList();
                // isEqual is true when every planet in the group has the same number of endpoints,
                // for example a plain two-planet link where each planet has count 1. In that case
                // a lone second planet goes above the centre instead of to its right.
                bool isEqual = true;
                for(int x = 0; x < findItems.Count - 1; x++)
                {
                    if(findItems[x].Value != findItems[x + 1].Value)
                    {
                        isEqual = false;
                    }
                }

                // Row per group: the first group uses row 2, the second row 6, the third row 8,
                // and each later group moves one row further down.
                if (key1 == 1) top = 6;
                else if (key1 == 2) top = 8;
                else top++;

                // The centre column is the group size capped at 9. Since a group holds at least
                // one link, this is at least 1, so the column to its left exists. A cap of 9
                // leaves columns on both sides for neighbours.
                int cross = groupItem.Count > 9 ? 9 : groupItem.Count;

                Planet planetOne = findItems[0].Key;

                if (top < cellsMap.Count && cross < cellsMap[top].Count)
                {
                    CellCanvas neuCell = cellsMap[top][cross];
                    SkyInstanceCell cell = dictObj[planetOne];

                    // A planet is placed only once. If it was already placed by an earlier group,
                    // or the target cell is taken, this group is not laid out.
                    if (neuCell.Planeta == null && cell.Cell == null)
                    {
                        neuCell.SetPlanet(cell);

                        // Links that touch the centre planet. For each direct neighbour, this
                        // collects the group's links that reach that neighbour without passing
                        // through the centre. Those links are used later to place the planets one
                        // step further out.
                        List<ChainPlanetItem> planetChainsCenter = groupItem.Where(i => i.PlanetObj == planetOne || i.PlanetZod == planetOne).ToList();
                        Dictionary<Planet, List<ChainPlanetItem>> dictPlanetChain = new Dictionary<Planet, List<ChainPlanetItem>>();

                        foreach (ChainPlanetItem itemCenter in planetChainsCenter)
                        {
                            if (itemCenter.PlanetObj == planetOne && itemCenter.PlanetZod != planetOne)
                            {
                                if (!dictPlanetChain.ContainsKey(itemCenter.PlanetZod))
                                {
                                    dictPlanetChain.Add(itemCenter.PlanetZod, new List<ChainPlanetItem>());
                                    var listPlanet = groupItem.Where(i => (i.PlanetObj != planetOne && i.PlanetZod == itemCenter.PlanetZod) || (i.PlanetZod != planetOne && i.PlanetObj == itemCenter.PlanetZod));
                                    if (listPlanet.Any())
                                    {
                                        dictPlanetChain[itemCenter.PlanetZod].AddRange(listPlanet);
                                    }
                                }
                            }
                            else if (itemCenter.PlanetZod == planetOne && itemCenter.PlanetObj != planetOne)
                            {
                                if (!dictPlanetChain.ContainsKey(itemCenter.PlanetObj))
                                {
                                    dictPlanetChain.Add(itemCenter.PlanetObj, new List<ChainPlanetItem>());

                                    var listPlanet = groupItem.Where(i => (i.PlanetObj != planetOne && i.PlanetZod == itemCenter.PlanetObj) || (i.PlanetZod != planetOne && i.PlanetObj == itemCenter.PlanetObj));
                                    if (listPlanet.Any())
                                    {
                                        dictPlanetChain[itemCenter.PlanetObj].AddRange(listPlanet);
                                    }
                                }
                            }
                            // Links to the centre are removed here so that SetNextPlanets and the
                            // spiral checks only see links that lie further out.
                            groupItem.Remove(itemCenter);
                        }

                        // Neighbours with the most onward links come first and take the closest
                        // cells. The first one always goes directly left of the centre.
                        var dictItemSort = dictPlanetChain.OrderByDescending(o => o.Value.Count).ToList();

                        if (dictItemSort.Any())
                        {
                            Planet planetOne1 = dictItemSort[0].Key;
                            CellCanvas neuCell1 = cellsMap[top][cross - 1];
                            SkyInstanceCell cell1 = dictObj[planetOne1];

                            neuCell1.SetPlanet(cell1);



                            // With three or more neighbours, isSpiral decides whether the second
                            // neighbour goes above the centre and the third to its right, or the
                            // reverse. It becomes true when the onward links of the first two
                            // neighbours share a link, meet at the same planet, or connect through
                            // one or two intermediate links. Placing the second neighbour above
                            // then keeps the connected planets close together.
                            if (dictItemSort.Count > 2)
                            {
                                bool isSpiral = false;

                                foreach (ChainPlanetItem item1 in dictItemSort[0].Value)
                                {
                                    if (dictItemSort[1].Value.Contains(item1))
                                    {
                                        isSpiral = true;
                                    }
                                    Planet planetSpiral = item1.PlanetObj == dictItemSort[0].Key ? item1.PlanetZod : item1.PlanetObj;

                                    foreach (ChainPlanetItem item2 in dictItemSort[1].Value)
                                    {
                                        Planet planetRecurce = item2.PlanetObj == dictItemSort[1].Key ? item2.PlanetZod : item2.PlanetObj;
                                        if (planetRecurce == planetSpiral) { isSpiral = true; }
                                        else
                                        {
                                            var item2One = groupItem.FirstOrDefault(i => i.PlanetObj == planetRecurce);
                                            var item2Two = groupItem.Where(i => i.PlanetZod == planetSpiral);
                                            if(item2One != null && item2Two.Any())
                                            {
                                                foreach(var item2TwoOne in item2Two)
                                                {
                                                    if(item2One.PlanetZod == item2TwoOne.PlanetObj || item2One.Equals(item2TwoOne))
                                                    {
                                                        isSpiral = true;
                                                    }
                                                    else
                                                    {
                                                        var item2TwoTwo = groupItem.FirstOrDefault(i => i.PlanetObj == planetSpiral);
                                                        var item2TwoThree = groupItem.Where(i => i.PlanetZod == planetRecurce);

                                                        if(item2TwoTwo != null && item2TwoThree.Any())
                                                        {
                                                            foreach (var item2TwoFoure in item2TwoThree)
                                                            {
                                                                if (item2TwoTwo.PlanetZod == item2TwoFoure.PlanetObj || item2TwoTwo.Equals(item2TwoFoure))
                                                                {
                                                                    isSpiral = true;
                                                                }
                                                                else
                                                                {
                                                                    if (CheckChain(item2One, item2TwoOne, item2TwoTwo, item2TwoFoure, groupItem))
                                                                    {
                                                                        isSpiral = true;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                var itemCheckOne = groupItem.Where(i => i.PlanetZod == planetRecurce);
                                                var itemCheckPlanetOne = groupItem.FirstOrDefault(i => i.PlanetObj == planetSpiral);
                                                if (itemCheckOne.Any() && itemCheckPlanetOne != null)
                                                {
                                                    foreach (var itemCheckZerroOne in itemCheckOne)
                                                    {
                                                        if (itemCheckZerroOne.PlanetObj == itemCheckPlanetOne.PlanetZod || itemCheckZerroOne.Equals(itemCheckPlanetOne))
                                                        {
                                                            isSpiral = true;
                                                        }
                                                        else
                                                        {
                                                            var itemCheckOneOne = groupItem.Where(i => i.PlanetZod == planetSpiral);
                                                            var itemCheckPlanetTwo = groupItem.FirstOrDefault(i => i.PlanetObj == planetRecurce);

                                                            if(itemCheckOneOne.Any() && itemCheckPlanetTwo != null)
                                                            {
                                                                foreach(var itemCheckOneOneOne in itemCheckOneOne)
                                                                {
                                                                    if(itemCheckOneOneOne.PlanetObj == itemCheckPlanetTwo.PlanetZod || itemCheckOneOneOne.Equals(itemCheckPlanetTwo))
                                                                    {
                                                                        isSpiral = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (CheckChain(itemCheckZerroOne, itemCheckPlanetOne, itemCheckOneOneOne, itemCheckPlanetTwo, groupItem))
                                                                        {
                                                                            isSpiral = true;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // If the first two neighbours are not connected, the same
                                // shared-link or shared-planet test is applied to the third and
                                // fourth neighbours.
                                if (!isSpiral && dictItemSort.Count > 3)
                                {
                                    foreach (var item3 in dictItemSort[2].Value)
                                    {
                                        if (dictItemSort[3].Value.Contains(item3))
                                        {
                                            isSpiral = true;
                                        }
                                        Planet planetSpiral1 = item3.PlanetObj == dictItemSort[2].Key ? item3.PlanetZod : item3.PlanetObj;

                                        foreach (var item4 in dictItemSort[3].Value)
                                        {
                                            Planet planetRecurce1 = item4.PlanetObj == dictItemSort[3].Key ? item4.PlanetZod : item4.PlanetObj;
                                            if (planetRecurce1 == planetSpiral1)
                                            {
                                                isSpiral = true;
                                            }
                                        }
                                    }
                                }

                                Planet planetTwo = dictItemSort[1].Key;
                                SkyInstanceCell cell2 = dictObj[planetTwo];

                                Planet planetTri = dictItemSort[2].Key;
                                SkyInstanceCell cell3 = dictObj[planetTri];

                                CellCanvas neuCell2;
                                CellCanvas neuCell3;
                                if (isSpiral)
                                {
                                    neuCell2 = cellsMap[top - 1][cross];
                                    neuCell3 = cellsMap[top][cross + 1];
                                }
                                else
                                {
                                    neuCell2 = cellsMap[top][cross + 1];
                                    neuCell3 = cellsMap[top - 1][cross];
                                }

                                neuCell2.SetPlanet(cell2);
                                neuCell3.SetPlanet(cell3);

                                // The fourth neighbour and later ones fill the remaining cells
                                // around the centre, in this order: below, below-right,
                                // below-left, above-right, above-left.
                                if (dictItemSort.Count > 3)
                                {
                                    Planet planetFour = dictItemSort[3].Key;
                                    CellCanvas neuCell4 = cellsMap[top + 1][cross];
                                    SkyInstanceCell cell4 = dictObj[planetFour];
                                    neuCell4.SetPlanet(cell4);

                                    if (dictItemSort.Count > 4)
                                    {
                                        Planet planetFive = dictItemSort[4].Key;
                                        CellCanvas neuCell5 = cellsMap[top + 1][cross + 1];
                                        SkyInstanceCell cell5 = dictObj[planetFive];
                                        neuCell5.SetPlanet(cell5);

                                        if (dictItemSort.Count > 5 && cross > 0)
                                        {
                                            Planet planetSix = dictItemSort[5].Key;
                                            CellCanvas neuCell6 = cellsMap[top + 1][cross - 1];
                                            SkyInstanceCell cell6 = dictObj[planetSix];
                                            neuCell6.SetPlanet(cell6);

                                            if (dictItemSort.Count > 6 && top > 0)
                                            {
                                                Planet planetSeven = dictItemSort[6].Key;
                                                CellCanvas neuCell7 = cellsMap[top - 1][cross + 1];
                                                SkyInstanceCell cell7 = dictObj[planetSeven];
                                                neuCell7.SetPlanet(cell7);

                                                if (dictItemSort.Count > 7)
                                                {
                                                    Planet planetEight = dictItemSort[7].Key;
                                                    CellCanvas neuCell8 = cellsMap[top - 1][cross - 1];
                                                    SkyInstanceCell cell8 = dictObj[planetEight];
                                                    neuCell8.SetPlanet(cell8);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (dictItemSort.Count > 1)
                            {
                                Planet planetTwo = dictItemSort[1].Key;
                                // A lone second neighbour goes above the centre when all endpoint
                                // counts are equal, and to the right otherwise.
                                CellCanvas neuCell2 = (isEqual) ? cellsMap[top - 1][cross] : cellsMap[top][cross + 1];
                                SkyInstanceCell cell2 = dictObj[planetTwo];

                                neuCell2.SetPlanet(cell2);
                            }

                            // Places the planets further out, one ring per recursive call,
                            // starting from the neighbours placed above.
                            SetNextPlanets(dictPlanetChain, groupItem);
                        }

                    }
                }

                key1++;
            }

            // Shifts rows 0 to 4, which hold the first group, left one column at a time until
            // column 0 has a planet in some row. This removes the empty margin left by the cross
            // offset.
            if (itemGroup.Count > 0)
            {
                while (cellsMap[0][0].Planeta == null && cellsMap[1][0].Planeta == null &&
                    cellsMap[2][0].Planeta == null && cellsMap[3][0].Planeta == null &&
                    cellsMap[4][0].Planeta == null)
                {
                    for (int x = 0; x < 19; x++)
                    {
                        cellsMap[0][x].SetPlanet(cellsMap[0][x + 1]);
                        cellsMap[1][x].SetPlanet(cellsMap[1][x + 1]);
                        cellsMap[2][x].SetPlanet(cellsMap[2][x + 1]);
                        cellsMap[3][x].SetPlanet(cellsMap[3][x + 1]);
                        cellsMap[4][x].SetPlanet(cellsMap[4][x + 1]);
                    }
                }
            }

            // The same left shift applies to rows 5 to 7, which hold the second group, but only
            // within the first 13 columns.
            if (itemGroup.Count > 1)
            {
                while (cellsMap[5][0].Planeta == null && cellsMap[6][0].Planeta == null && cellsMap[7][0].Planeta == null)
                {
                    for (int x = 0; x < 12; x++)
                    {
                        cellsMap[5][x].SetPlanet(cellsMap[5][x + 1]);
                        cellsMap[6][x].SetPlanet(cellsMap[6][x + 1]);
                        cellsMap[7][x].SetPlanet(cellsMap[7][x + 1]);
                    }
                }

                bool checkDown = false;
                int keyY = 4;
                // If row 0 is empty, rows 1 to 10 move up one row. The row that separates the
                // groups then becomes 3 instead of 4.
                for (int x = 0; x < 20; x++)
                {
                    if (cellsMap[0][x].Planeta != null)
                    {
                        checkDown = true;
                    }
                }
                if (!checkDown)
                {
                    keyY = 3;
                    for (int x = 0; x < 20; x++)
                    {
                        cellsMap[0][x].SetPlanet(cellsMap[1][x]);
                        cellsMap[1][x].SetPlanet(cellsMap[2][x]);
                        cellsMap[2][x].SetPlanet(cellsMap[3][x]);
                        cellsMap[3][x].SetPlanet(cellsMap[4][x]);
                        cellsMap[4][x].SetPlanet(cellsMap[5][x]);
                        cellsMap[5][x].SetPlanet(cellsMap[6][x]);
                        cellsMap[6][x].SetPlanet(cellsMap[7][x]);
                        cellsMap[7][x].SetPlanet(cellsMap[8][x]);
                        cellsMap[8][x].SetPlanet(cellsMap[9][x]);
                        cellsMap[9][x].SetPlanet(cellsMap[10][x]);
                    }
                }
                // Up to twice, if the separating row is empty, the seven rows below it move up
                // one, which closes the vertical gap between groups.
                for (int y = 0; y < 2; y++)
                {
                    checkDown = false;
                    for (int x = 0; x < 20; x++)
                    {
                        if (cellsMap[keyY][x].Planeta != null)
                        {
                            checkDown = true;
                        }
                    }
                    if (!checkDown)
                    {
                        for (int x = 0; x < 20; x++)
                        {
                            cellsMap[keyY][x].SetPlanet(cellsMap[keyY + 1][x]);
                            cellsMap[keyY + 1][x].SetPlanet(cellsMap[keyY + 2][x]);
                            cellsMap[keyY + 2][x].SetPlanet(cellsMap[keyY + 3][x]);
                            cellsMap[keyY + 3][x].SetPlanet(cellsMap[keyY + 4][x]);
                            cellsMap[keyY + 4][x].SetPlanet(cellsMap[keyY + 5][x]);
                            cellsMap[keyY + 5][x].SetPlanet(cellsMap[keyY + 6][x]);
                        }
                    }
                }
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // Each placed planet's icon is decoded and scaled on every draw, then drawn at its
            // cell's top-left position. The scaled copy is disposed straight away.
            foreach (KeyValuePair<Planet, SkyInstanceCell> item in dictObj)
            {
                if(item.Value.Cell != null)
                {
                    Bitmap dvigatel = Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, item.Value.Instance.ResourceId), ImageSize, ImageSize, false);
                    canvas.DrawBitmap(dvigatel, item.Value.Cell.Position.X, item.Value.Cell.Position.Y, null);
                    dvigatel.Dispose();
                }
            }

            // Links from a planet to itself are skipped. The arrowhead's two strokes end at
            // points.X2/Y2, so the arrow points toward the PlanetZod cell.
            foreach (ChainPlanetItem item in itemsLine)
            {
                if(item.PlanetObj != item.PlanetZod)
                {
                    CellCanvas cellObj = dictObj[item.PlanetObj].Cell;
                    CellCanvas cellZod = dictObj[item.PlanetZod].Cell;

                    if (cellObj != null && cellZod != null)
                    {
                        DualPoint points = cellObj.GetNearestPoints(cellZod);
                        DualPoint pointsArrow = cellObj.GetArrowPoints(cellZod, points);

                        canvas.DrawLine(points.X1, points.Y1, points.X2, points.Y2, paintLine);
                        canvas.DrawLine(pointsArrow.X1, pointsArrow.Y1, points.X2, points.Y2, paintLine);
                        canvas.DrawLine(pointsArrow.X2, pointsArrow.Y2, points.X2, points.Y2, paintLine);
                    }
                }
            }
        }

        /// <summary>
        /// Places the planet at the far end of each collected link next to the planet that the
        /// link's key names. Used links are removed from listItem, and the links that reach one
        /// step further are gathered into a new dictionary for the next recursive call. Recursion
        /// stops once no further links remain.
        /// </summary>
        private void SetNextPlanets(Dictionary<Planet, List<ChainPlanetItem>> dictPlanetChain, List<ChainPlanetItem> listItem)
        {
            Dictionary<Planet, List<ChainPlanetItem>> dictPlanetChain1 = new Dictionary<Planet, List<ChainPlanetItem>>();
            foreach (var kvp in dictPlanetChain)
            {
                foreach (ChainPlanetItem item in kvp.Value)
                {
                    listItem.Remove(item);
                    
                    Planet pl;
                    // pl is the link's other endpoint, the planet being placed.
                    if (item.PlanetZod == kvp.Key) { pl = item.PlanetObj; }
                    else { pl = item.PlanetZod; }

                    var dictPl = listItem.Where(i => i.PlanetObj == pl || i.PlanetZod == pl);
                    if(dictPl.Any() && !dictPlanetChain1.ContainsKey(pl))
                    {
                        dictPlanetChain1.Add(pl, dictPl.ToList());
                    }

                    var cell = dictObj[kvp.Key].Cell;
                    // Column 0 has no cell to its left, so a planet sitting there places nothing
                    // in this pass.
                    if(cell != null && cell.X > 0)
                    {
                        var neuCell = cellsMap[cell.Y][cell.X - 1];
                        if(neuCell.Planeta == null)
                        {
                            neuCell.SetPlanet(dictObj[pl]);
                        }
                        else
                        {
                            // The cell to the left is taken. If the planet there is linked to the
                            // key planet, the right-hand cell is tried first, then above, then
                            // below. Otherwise the order is above, right, below. Both orders fall
                            // back to the diagonals.
                            var somePlanet = neuCell.Planeta.Instance.PlanetEnum;
                            var itemWith = itemsLine.FirstOrDefault(i => (i.PlanetObj == kvp.Key && i.PlanetZod == somePlanet)
                                 || (i.PlanetZod == kvp.Key && i.PlanetObj == somePlanet));
                            if (itemWith ==null)
                            {
                                // The above, right and below search runs only when the key planet
                                // is not in row 0.
                                if (cell.Y > 0)
                                {
                                    neuCell = cellsMap[cell.Y - 1][cell.X];

                                    if (neuCell.Planeta == null)
                                    {
                                        neuCell.SetPlanet(dictObj[pl]);
                                    }
                                    else
                                    {
                                        neuCell = cellsMap[cell.Y][cell.X + 1];
                                        if (neuCell.Planeta == null)
                                        {
                                            neuCell.SetPlanet(dictObj[pl]);
                                        }
                                        else
                                        {
                                            neuCell = cellsMap[cell.Y + 1][cell.X];
                                            if (neuCell.Planeta == null)
                                            {
                                                neuCell.SetPlanet(dictObj[pl]);
                                            }
                                            else
                                            {
                                                neuCell = GetEmptyCell(cell.X, cell.Y);
                                                if (neuCell != null)
                                                {
                                                    neuCell.SetPlanet(dictObj[pl]);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                neuCell = cellsMap[cell.Y][cell.X + 1];
                                if (neuCell.Planeta == null)
                                {
                                    neuCell.SetPlanet(dictObj[pl]);
                                }
                                else
                                {
                                    if (cell.Y > 0)
                                    {
                                        neuCell = cellsMap[cell.Y - 1][cell.X];

                                        if (neuCell.Planeta == null)
                                        {
                                            neuCell.SetPlanet(dictObj[pl]);
                                        }
                                        else
                                        {
                                            neuCell = cellsMap[cell.Y + 1][cell.X];
                                            if (neuCell.Planeta == null)
                                            {
                                                neuCell.SetPlanet(dictObj[pl]);
                                            }
                                            else
                                            {
                                                neuCell = GetEmptyCell(cell.X, cell.Y);
                                                if (neuCell != null)
                                                {
                                                    neuCell.SetPlanet(dictObj[pl]);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (dictPlanetChain1.Count > 0)
            {
                SetNextPlanets(dictPlanetChain1, listItem);
            }
        }

        /// <summary>
        /// Returns the first free diagonal neighbour, in the order below-right, below-left,
        /// above-right, above-left, or null if all four are taken.
        /// </summary>
        private CellCanvas GetEmptyCell(int x, int y)
        {
            var neuCell = cellsMap[y + 1][x + 1];
            if (neuCell.Planeta == null)
            {
                return neuCell;
            }
            neuCell = cellsMap[y + 1][x - 1];
            if (neuCell.Planeta == null)
            {
                return neuCell;
            }
            neuCell = cellsMap[y - 1][x + 1];
            if (neuCell.Planeta == null)
            {
                return neuCell;
            }
            neuCell = cellsMap[y - 1][x - 1];
            if (neuCell.Planeta == null)
            {
                return neuCell;
            }

            return null;
        }

        /// <summary>
        /// Moves every link that shares any planet with item from chains into the last group, then
        /// repeats from each moved link. Because moved links leave chains, each link is visited
        /// once and the recursion ends.
        /// </summary>
        private void GroupNext(List<ChainPlanetItem> chains, ChainPlanetItem item)
        {
            var itemNext = chains.Where(i => i.PlanetObj == item.PlanetObj || i.PlanetObj == item.PlanetZod ||
                i.PlanetZod == item.PlanetObj || i.PlanetZod == item.PlanetZod).ToList();

            if (itemNext.Any())
            {
                var group = itemGroup.LastOrDefault();

                foreach (ChainPlanetItem item1 in itemNext)
                {
                    chains.Remove(item1);
                    group?.Add(item1);
                }
                foreach (ChainPlanetItem item1 in itemNext)
                {
                    GroupNext(chains, item1);
                }
            }
        }


        /// <summary>
        /// Returns true if the remaining links join the pairs one step further, either item1 to
        /// item2 or item3 to item4. This covers the case where a link starts at the end planet of
        /// the first and a link ends at the start planet of the second, and those two links meet at
        /// a common planet or are the same link.
        /// </summary>
        private bool CheckChain(ChainPlanetItem item1, ChainPlanetItem item2, ChainPlanetItem item3,
            ChainPlanetItem item4, List<ChainPlanetItem> listItem)
        {
            var item1One = listItem.FirstOrDefault(i => i.PlanetObj == item1.PlanetZod);
            var item1Two = listItem.Where(i => i.PlanetZod == item2.PlanetObj);

            if(item1One !=null && item1Two.Any())
            {
                foreach (var item1TwoOne in item1Two)
                {
                    if (item1One.PlanetZod == item1TwoOne.PlanetObj || item1One.Equals(item1TwoOne))
                    {
                        return true;
                    }
                    var item1TwoTwo = listItem.FirstOrDefault(i => i.PlanetObj == item3.PlanetZod);
                    var item1TwoThree = listItem.Where(i => i.PlanetZod == item4.PlanetObj);

                    if (item1TwoTwo != null && item1TwoThree.Any())
                    {
                        foreach (var item1TwoFoure in item1TwoThree)
                        {
                            if (item1TwoTwo.PlanetZod == item1TwoFoure.PlanetObj || item1TwoTwo.Equals(item1TwoFoure))
                            {
                                return true;
                            }
                        }
                    }

                }
            }

            return false;
        }
    }
}

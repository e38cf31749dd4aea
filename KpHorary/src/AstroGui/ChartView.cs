namespace AstroGui
{
    using System.Drawing;
    using EphCalc;
    using EphStrings;

    /// <summary>
    /// A chart drawn South Indian (fixed signs round a 4x4 frame) or North Indian (a diamond, the
    /// ascendant's sign at the top, the signs counted on against the clock).
    /// </summary>
    public class ChartView
    {
        public EphCalcPlanet pChart;

        private bool northIndian;

        // South Indian cell (column, row) of each sign from Aries.
        private static readonly int[] siCol = { 1, 2, 3, 3, 3, 3, 2, 1, 0, 0, 0, 0 };
        private static readonly int[] siRow = { 0, 0, 0, 1, 2, 3, 3, 3, 3, 2, 1, 0 };
        // North Indian centre of each house from the first, as parts of the frame.
        private static readonly float[] niX = { .5f, .25f, .1f, .25f, .1f, .25f, .5f, .75f, .9f, .75f, .9f, .75f };
        private static readonly float[] niY = { .25f, .1f, .25f, .5f, .75f, .9f, .75f, .9f, .75f, .5f, .25f, .1f };

        public ChartView(bool northIndian)
        {
            this.northIndian = northIndian;
        }

        public void Draw(Graphics g, Rectangle r)
        {
            float w = r.Width - 1, h = r.Height - 1;
            g.FillRectangle(Brushes.White, r);
            g.DrawRectangle(Pens.Black, r.X, r.Y, w, h);
            if (northIndian)
            {
                g.DrawLine(Pens.Black, r.X, r.Y, r.X + w, r.Y + h);
                g.DrawLine(Pens.Black, r.X + w, r.Y, r.X, r.Y + h);
                g.DrawPolygon(Pens.Black, new PointF[] { new PointF(r.X + w / 2, r.Y), new PointF(r.X + w, r.Y + h / 2),
                                                         new PointF(r.X + w / 2, r.Y + h), new PointF(r.X, r.Y + h / 2) });
            }
            StringFormat centre = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            for (int sign = 0; sign < 12; sign++)
            {
                RectangleF cell = new RectangleF(r.X + siCol[sign] * w / 4, r.Y + siRow[sign] * h / 4, w / 4, h / 4);
                if (!northIndian)
                    g.DrawRectangle(Pens.Black, cell.X, cell.Y, cell.Width, cell.Height);
                if (pChart == null)
                    continue;
                int ascSign = pChart.pCusps[0].rasiId;
                string text = sign == ascSign ? "Asc " : "";
                for (int p = 0; p < 9; p++)
                    if (pChart.pPlanets[p].rasiId == sign)
                        text += DisplayNames.GetPlanetShortName(p) + (pChart.pPlanets[p].retro ? "(R) " : " ");
                if (northIndian)
                {
                    int house = (sign - ascSign + 12) % 12;
                    cell = new RectangleF(r.X + niX[house] * w - w / 8, r.Y + niY[house] * h - h / 10, w / 4, h / 5);
                    text = (sign + 1) + "\n" + text;
                }
                g.DrawString(text, SystemFonts.DefaultFont, Brushes.Black, cell, centre);
            }
        }
    }
}

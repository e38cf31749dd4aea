/*
 * Decides for each painted cell of the cusp significator grid whether its background turns yellow.
 * SetHighLight stores the mode and invalidates the grid, so every cell repaints through
 * UpdateCuspSgnf, which reads that mode together with the analysis's cusp list or its selected
 * objects.
 */
namespace AstroGui
{
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using EphStrings;
    using VedicBpUtil;
    using ZenrolorAnalysis;

    /// <summary>
    /// Colours the cusp significator grid: the cells that name a ruling planet (RP) or a DBAS
    /// lord, or the rows of the event's cusps (SGNF).
    /// </summary>
    public class CuspSgnf
    {
        private CZenrolorAnalysis pZenrolorAnalysis;

        private eObjectHighlight highLight;

        public CuspSgnf(CZenrolorAnalysis pZenrolorAnalysis)
        {
            this.pZenrolorAnalysis = pZenrolorAnalysis;
        }

        public void SetHighLight(DataGridView grid, eObjectHighlight hl)
        {
            highLight = hl;
            grid.Invalidate();
        }

        public void UpdateCuspSgnf(DataGridView grid, DataGridViewCellPaintingEventArgs e)
        {
            // The header row (index -1) and rows from NB_CUSPS on keep their default colour.
            if (e.RowIndex < 0 || e.RowIndex >= eObject.NB_CUSPS)
                return;
            bool mark = false;
            // In SGNF mode the whole row is marked from the cusp's entry, so every cell of a row
            // gets the same colour.
            if (highLight == eObjectHighlight.SGNF)
                mark = (bool)pZenrolorAnalysis.GetCuspsList()[e.RowIndex];
            else if (highLight != eObjectHighlight.NONE)
            {
                eObjectType type = highLight == eObjectHighlight.RP ? eObjectType.OBJECT_TYPE_PLANET : eObjectType.OBJECT_TYPE_DBAS;
                // Concatenating with "" turns a null value into an empty string, and splitting on
                // spaces means a name only matches as a whole token.
                string[] names = ("" + e.Value).Split(' ');
                foreach (sZenrolorAnalysisObj obj in pZenrolorAnalysis.objSelectList)
                    if (obj.type == type)
                        mark |= obj.idList.Cast<byte>().Any(id => names.Contains(DisplayNames.GetPlanetShortName(id)));
            }
            if (mark)
                e.CellStyle.BackColor = Color.Yellow;
        }
    }
}

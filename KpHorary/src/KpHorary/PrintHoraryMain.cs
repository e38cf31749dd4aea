/*
 * Renders a cast chart and its event analysis into a one-page A4 PDF with iTextSharp. PrintChart
 * opens a document, draws the chart into a 400 by 400 bitmap and embeds it as a PNG scaled to 300
 * points at the top-left margin corner. PrepareEventAnalysis then writes the table by absolute
 * position below the chart. pDoc and pWriter are replaced on each call, and PrepareEventAnalysis
 * reads pDoc, so it must run while PrintChart's document is open.
 */
namespace KpHorary {
	using System;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Windows.Forms;
	using iTextSharp.text;
	using iTextSharp.text.pdf;
	using AstroGui;
	using EphCalc;
	using ZenrolorAnalysis;
	using KpHoraryAnalysis;
	using VedicBpBaseSettings;
	using VedicBpUtil;

     class PrintHoraryMain {
                             
                   
        // Public members
        public Label pStatus;

        public PrintHoraryMain ()  {               
            pStatus = null;          
        }

        public void SetStatusWindow( Label sWin ) {               
            pStatus = sWin;          
        }

        public Document  pDoc;

        public PdfWriter pWriter;

        // A PDF under Reports/ with the chart drawn in the chosen style (1 South Indian, else
        // North Indian) and the event's analysis table below it.
        public void PrintChart( EphCalcPlanet pChart, int eventId, CZenrolorAnalysis pZenrolorAnalysis, int chStyle ) {
            pDoc    = new Document( PageSize.A4 );
            // FileMode.Create overwrites an earlier PDF for the same event id, such as
            // Reports/HoraryEvent3.pdf.
            System.IO.FileStream pFile = new System.IO.FileStream( "Reports/HoraryEvent" + eventId + ".pdf",
                                                                   System.IO.FileMode.Create );
            pWriter = PdfWriter.GetInstance( pDoc, pFile );
            pDoc.Open( );
            // Style 1 builds the view with false, matching the form's pChartSI.
            ChartView pView = new ChartView( chStyle != 1 );
            pView.pChart    = pChart;
            Bitmap bmChart  = new Bitmap( 400, 400 );
            using( Graphics grx = Graphics.FromImage( bmChart ) ) {
                pView.Draw( grx, new System.Drawing.Rectangle( 0, 0, 400, 400 ) );
            }
            System.IO.MemoryStream pPng = new System.IO.MemoryStream( );
            bmChart.Save( pPng, System.Drawing.Imaging.ImageFormat.Png );
            bmChart.Dispose( );
            iTextSharp.text.Image pImg = iTextSharp.text.Image.GetInstance( pPng.ToArray( ) );
            // With A4's height of 842 points and iTextSharp's default 36 point margins, Top is
            // 806, so the chart spans y 506 to 806.
            float size = 300f, yChart = pDoc.Top - size;
            pImg.ScaleAbsolute( size, size );
            pImg.SetAbsolutePosition( pDoc.Left, yChart );
            pDoc.Add( pImg );
            String[] pTabStr = pZenrolorAnalysis.GetEventAnalysis( pChart );
            // nRules counts the six-cell rows between the title entry and the remark: 14 entries
            // give 2.
            PrepareEventAnalysis( pWriter.DirectContent, pDoc.Left, yChart - size, pDoc.Right - pDoc.Left, size,
                                  pTabStr, 6, ( pTabStr.Length - 2 ) / 6 );
            pDoc.Close( );
            pFile.Close( );
        }

        //
        // Analysis Tables 
        // offset = y-ht of chart
        //
        private void PrepareEventAnalysis( PdfContentByte grx, float xChart, float yChart,
                                           float wdtChart, float hgtChart,
                                           String[] pTabStr, int nCols, int nRules ){
            iTextSharp.text.Font hFont      = iTextSharp.text.FontFactory.GetFont( "Times-Roman", 8 );
            PdfPTable table                 = new PdfPTable( nCols );
            float[] p = new float[nCols];
            // These are relative column widths; the last column takes 50 of 73 parts.
            p[0] = 5;
            p[1] = 3;     p[2] = 6;     p[3] = 6;     p[4] = 3;     p[5] = 50;
            
            table.SetWidths(p);
            table.WidthPercentage = 100;
            String[] hStr                   = new String [nCols];
            hStr[0] = "Object";     hStr[1] = "SubL";     hStr[2] = "  +H  ";
            hStr[3] = "  -H  ";     hStr[4] = "Y/N";      hStr[5] = "Analysis: ";
            hStr[5] += pTabStr[0];
            for( int r = 0; r < nCols; r++ ) {
                table.AddCell( new Phrase( hStr[r], hFont ) );
            }

            int maxrules = pTabStr.Length-1;
            int row = 0; String gStr = "";
            foreach( String pGr in pTabStr ) {
                gStr = pGr;
                // Every entry except the first and last becomes a cell, and the table wraps each
                // six cells into a row.
                if( row != 0 && row != maxrules ) {
                    table.AddCell( new Phrase( gStr, hFont ) );
                }
                
                row++;
            }

            gStr = "Rem";
            table.AddCell( new Phrase( gStr, hFont ) );
            gStr = " ";
            
            // The Rem row is Rem, four blanks and the last entry; index 6*nRules+1 is that entry
            // when the count minus 2 divides by 6, such as 13 of 14.
            for( int r = 0; r < nCols-2; r++ ) {
                table.AddCell( new Phrase( gStr, hFont ) );
            }

            gStr = pTabStr[ nCols*nRules+1 ];
            table.AddCell( new Phrase( gStr, hFont ) );
            table.TotalWidth = wdtChart;
            // WriteSelectedRows needs TotalWidth set first. The top edge is the given y plus the
            // height less 12, which is 494 in the example above, 12 points under the chart.
            table. WriteSelectedRows( 0, -1, pDoc.Left, hgtChart + yChart-12f, grx);
            grx.Stroke( );
            return;
        }
    };
} // namespace 

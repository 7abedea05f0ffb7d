/*
 * Fills a grid with a 17-by-10 table of three-digit values, with row headers from 500 to 8000, and
 * tints each cell by its value band. trace_Tick reads DRPM and DMAP, maps each to a row and a
 * column by inclusive upper bounds, and moves the grid's current cell there, so the table must be
 * loaded first or the move is silently skipped. StartTable and StopTable only switch the trace
 * component's Enabled flag. ToolTipsStuck leaves the debug, flash and table tabs out of ScanTabs,
 * and Dispose releases the form's components.
 */
namespace ScanTool
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class ScanToolGUI : System.Windows.Forms.Form
    {
        private void LoadTableTemp_Click(object sender, System.EventArgs e)
        {

            // The row headers hold the labels set after each Add, up to four characters such as
            // 8000.
            dataGridView1.RowHeadersWidth = 70;

            // Each Add appends one row of ten text values, one per column 0 to 9. The header set
            // right after it uses a fixed index, so indexes 0 to 16 match the new rows only when
            // the grid holds no rows beforehand.
            dataGridView1.Rows.Add(new object[] { "006", "129", "210", "313", "367", "448", "522", "579", "634", "693" });
            dataGridView1.Rows[0].HeaderCell.Value = "500";
           
            dataGridView1.Rows.Add(new object[] { "006", "129", "225", "317", "380", "458", "537", "579", "634" , "693" });
            dataGridView1.Rows[1].HeaderCell.Value = "700";

            dataGridView1.Rows.Add(new object[] { "006", "142", "240", "333", "389", "470", "552", "598", "634", "693", });
            dataGridView1.Rows[2].HeaderCell.Value = "1000";
         
            dataGridView1.Rows.Add(new object[] { "012", "150", "239", "324", "416", "488", "561", "598", "634", "693", });
            dataGridView1.Rows[3].HeaderCell.Value = "1500";

            dataGridView1.Rows.Add(new object[] { "021", "153", "239", "331", "420", "490", "577", "600", "640", "700", });
            dataGridView1.Rows[4].HeaderCell.Value = "2000";

            dataGridView1.Rows.Add(new object[] { "024", "155", "241", "350", "460", "522", "600", "623", "693", "710", });
            dataGridView1.Rows[5].HeaderCell.Value = "2592";

            dataGridView1.Rows.Add(new object[] { "024", "155", "250", "370", "460", "530", "621", "689", "711", "735", });
            dataGridView1.Rows[6].HeaderCell.Value = "3000";

            dataGridView1.Rows.Add(new object[] { "024", "164", "260", "398", "477", "550", "621", "690", "770", "770", });
            dataGridView1.Rows[7].HeaderCell.Value = "3400";

            dataGridView1.Rows.Add(new object[] { "024", "164", "260", "401", "500", "594", "633", "693", "774", "833", });
            dataGridView1.Rows[8].HeaderCell.Value = "4000";

            dataGridView1.Rows.Add(new object[] { "024", "155", "240", "401", "488", "594", "633", "711", "774", "840", });
            dataGridView1.Rows[9].HeaderCell.Value = "4450";

            dataGridView1.Rows.Add(new object[] { "024", "155", "240", "398", "482", "600", "616", "711", "760", "788", });
            dataGridView1.Rows[10].HeaderCell.Value = "5000";

            dataGridView1.Rows.Add(new object[] { "024", "155", "240", "370", "470", "600", "613", "689", "739", "809", });
            dataGridView1.Rows[11].HeaderCell.Value = "5600";

            dataGridView1.Rows.Add(new object[] { "024", "155", "240", "370", "470", "594", "600", "670", "740", "851", });
            dataGridView1.Rows[12].HeaderCell.Value = "6000";

            dataGridView1.Rows.Add(new object[] { "024", "155", "240", "370", "470", "594", "600", "670", "740", "851", });
            dataGridView1.Rows[13].HeaderCell.Value = "6500";

            dataGridView1.Rows.Add(new object[] { "024", "155", "240", "370", "470", "594", "600", "669", "711", "851", });
            dataGridView1.Rows[14].HeaderCell.Value = "7000";

            dataGridView1.Rows.Add(new object[] { "024", "155", "240", "370", "470", "594", "600", "669", "711", "851", });
            dataGridView1.Rows[15].HeaderCell.Value = "7500";

            dataGridView1.Rows.Add(new object[] { "024", "155", "240", "370", "470", "584", "590", "649", "701", "841", });
            dataGridView1.Rows[16].HeaderCell.Value = "8000";

            // Colouring runs only after all rows exist, because each DGColourTable call walks
            // every row of one column, here columns 0 through 9.
            DGColourTable(0);
            DGColourTable(1);
            DGColourTable(2);
            DGColourTable(3);
            DGColourTable(4);
            DGColourTable(5);
            DGColourTable(6);
            DGColourTable(7);
            DGColourTable(8);
            DGColourTable(9);
        }

        

        /// <summary>
        /// Sets the background of every cell in column i by value band: below 100 AliceBlue, below
        /// 200 LightBlue, below 400 LightGreen, below 600 LightGoldenrodYellow, below 700
        /// LightPink, below 9999 LightSalmon, while 9999 or more keeps its style. Example: "313"
        /// converts to 313, fails the below-200 test, passes the below-400 test and turns
        /// LightGreen.
        /// </summary>
        private void DGColourTable(int i)
        {
            try
            {
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {

                    // Convert.ToInt32 parses the stored strings, so "006" reads as 6, and a null
                    // value reads as 0 and lands in the first band.
                    if (Convert.ToInt32(row.Cells[i].Value) < 100)
                    {

                        row.Cells[i].Style.BackColor = Color.AliceBlue;
                    }
                    else if (Convert.ToInt32(row.Cells[i].Value) < 200)
                    {

                        row.Cells[i].Style.BackColor = Color.LightBlue;
                    }
                    else if (Convert.ToInt32(row.Cells[i].Value) < 400)
                    {
                        row.Cells[i].Style.BackColor = Color.LightGreen;

                    }
                    else if (Convert.ToInt32(row.Cells[i].Value) < 600)
                    {
                        row.Cells[i].Style.BackColor = Color.LightGoldenrodYellow;

                    }
                    else if (Convert.ToInt32(row.Cells[i].Value) < 700)
                    {
                        row.Cells[i].Style.BackColor = Color.LightPink;

                    }
                    else if (Convert.ToInt32(row.Cells[i].Value) < 9999)
                    {
                        row.Cells[i].Style.BackColor = Color.LightSalmon;

                    }


                }
            }
            catch
            {
                // A cell that will not convert ends the loop for this column, leaving the rows
                // after it uncoloured, and this message appears once per such column.
                MessageBox.Show("e1");
            }
           
        }

        
        private void BlueTooth_CheckedChanged(object sender, System.EventArgs e)
        {
            
        }

        /// <summary>
        /// Removes the three tabs, adds them back at the end of ScanTabs, then removes them again,
        /// so the net result is that all three are absent.
        /// </summary>
        private void ToolTipsStuck(object sender, System.EventArgs e)
        {
            
            
            ScanTabs.TabPages.Remove(tabDebug);
            ScanTabs.TabPages.Remove(tabFlash);
            ScanTabs.TabPages.Remove(tabTable);

            ScanTabs.TabPages.Add(tabDebug);
            ScanTabs.TabPages.Add(tabFlash);
            ScanTabs.TabPages.Add(tabTable);

            ScanTabs.TabPages.Remove(tabDebug);
            ScanTabs.TabPages.Remove(tabFlash);
            ScanTabs.TabPages.Remove(tabTable);
            

        }

        private void trace_Tick(object sender, System.EventArgs e)
        {
            int col, row, rpm, map;

            // A null lrpm gives a speed of 0, which selects row 0; otherwise DRPM is converted.
            if (lrpm == null)
                rpm = 0;
            else
                rpm = Convert.ToInt32(DRPM);

            // Same rule for the second axis: a null lmap gives 0 and so column 0.
            if (lmap == null)
                map = 0;
            else
                map = Convert.ToInt32(DMAP);


            // Upper bounds are inclusive and follow the row headers. Any speed above 7500 lands on
            // row 16 (8000). Negative values fall to row 0. Example: 2100 gives row 5 (2592).
            if (rpm <= 500)
                row = 0;
            else if (rpm <= 700)
                row = 1;
            else if (rpm <= 1000)
                row = 2;
            else if (rpm <= 1500)
                row = 3;
            else if (rpm <= 2000)
                row = 4;
            else if (rpm <= 2592)
                row = 5;
            else if (rpm <= 3000)
                row = 6;
            else if (rpm <= 3400)
                row = 7;
            else if (rpm <= 4000)
                row = 8;
            else if (rpm <= 4450)
                row = 9;
            else if (rpm <= 5000)
                row = 10;
            else if (rpm <= 5600)
                row = 11;
            else if (rpm <= 6000)
                row = 12;
            else if (rpm <= 6500)
                row = 13;
            else if (rpm <= 7000)
                row = 14;
            else if (rpm <= 7500)
                row = 15;
            else if (rpm >= 7501)
                row = 16;
            else
                row = 0;


            // Columns also use inclusive upper bounds. Values of 11 or less, negatives included,
            // give column 0, and anything above 98 gives column 9. Example: 50 passes the 42 test,
            // stops at 58 and gives column 4.
            if (map <= 11)
                col = 0;
            else if (map <= 20)
                col = 1;
            else if (map <= 28)
                col = 2;
            else if (map <= 42)
                col = 3;
            else if (map <= 58)
                col = 4;
            else if (map <= 75)
                col = 5;
            else if (map <= 87)
                col = 6;
            else if (map <= 92)
                col = 7;
            else if (map <= 98)
                col = 8;
            else if (map <= 100)
                col = 9;
            else if (map >= 101)
                col = 9;
            else
                col = 0;   
            
            try
            {
                // Setting CurrentCell highlights the looked-up cell. If the table has not been
                // loaded, Rows[row] throws and the empty catch drops the move for this tick.
                dataGridView1.CurrentCell = dataGridView1.Rows[row].Cells[col];          
            }
            catch
            {

            }



        }

        private void StartTable_Click(object sender, System.EventArgs e)
        {           
            // Sets trace.Enabled to true; StopTable_Click sets it back to false.
            this.trace.Enabled = true;
        }

        private void StopTable_Click(object sender, System.EventArgs e)
        {           
            this.trace.Enabled = false;
        }
        /// <summary>
        /// The components container is disposed only when disposing is true, that is on an explicit
        /// dispose rather than from a finalizer, and the base form always disposes its own
        /// resources afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

      
    }
}

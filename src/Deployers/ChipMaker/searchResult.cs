/*
 * Lists chips as rows of a read-only grid, in a window that does not block and is reused.
 * ViewSearchResult clears the rows, refills them and shows the window, or logs and hides it when
 * the list is null or empty. Every click on cell content goes on to the owner's handler, which is
 * where a chip gets loaded. A click on a name button in a data row hides this window first. When
 * the user closes the window it is only hidden, so the same instance serves the next search.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NAND_Prog.WebAPI.Models;

namespace NAND_Prog.Deployers.ChipMaker
{
    /// <summary>
    /// Chips found on the chip server; a click on a name loads the chip
    /// </summary>
    public class searchResult : Form
    {
        private DataGridView dataGridView1;

        public searchResult(global::NAND_Prog.ChipMaker owner)
        {
            dataGridView1 = new DataGridView();
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView1.Columns.Add(new DataGridViewButtonColumn { Name = "ChipName", HeaderText = "Chip" });
            dataGridView1.Columns.Add("Author", "Author");
            dataGridView1.Columns.Add("chipID", "Chip ID");
            dataGridView1.Columns.Add("Id", "Id");
            dataGridView1.Columns.Add(new DataGridViewLinkColumn { Name = "Source", HeaderText = "Source" });
            dataGridView1.CellContentClick += (object sender, DataGridViewCellEventArgs e) =>
            {
                // RowIndex is -1 for the header row, so only a name button in a data row hides the
                // window. The owner still receives header clicks and clicks in other columns.
                if (e.RowIndex != -1 && dataGridView1.Columns[e.ColumnIndex].Name == "ChipName")
                    Hide();
                owner.dataGridView1_CellContentClick(sender, e);
            };

            ClientSize = new Size(700, 250);
            Controls.Add(dataGridView1);
            StartPosition = FormStartPosition.CenterScreen;
        }

        public void ViewSearchResult(List<DBChipInfo> chips)
        {
            if (chips == null || chips.Count == 0)
            {
                LogHelper.Log("No chip found" + Environment.NewLine);
                Hide();
                return;
            }

            dataGridView1.Rows.Clear();
            foreach (DBChipInfo chip in chips)
                dataGridView1.Rows.Add(chip.Name, chip.Author, chip.chipID, chip.Id, chip.Source.ToString());
            LogHelper.Log(chips.Count + " chip(s) found" + Environment.NewLine);
            Show();
            BringToFront();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}

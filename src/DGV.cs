/*
 * Lists the control marks in a grid with one row per mark. Row i is expected to describe
 * mainForm.ControlMarks[i], with the selected row tracked in mainForm.CurrentMarkerNum. Entering a
 * row or right-clicking it makes that mark current and refreshes the map's working box. Leaving a
 * cell or the grid reformats the coordinate text, copies the row values back into the marks
 * through Misc.UpdateMarksFromDataView and reruns the fit. After a header-click sort, ControlMarks
 * is rebuilt in the new row order so rows and marks keep matching.
 */
using System.Windows.Forms;
using System;

namespace ZalsaTec {
    public class DGV : DataGridView {
        /// <summary>
        /// The owning form; the handlers below read and write its ControlMarks list and
        /// CurrentMarkerNum, which must stay aligned with the row order.
        /// </summary>
        private MainForm mainForm;

        public DGV(MainForm mainForm) {
            this.mainForm = mainForm;

            // Parent and Size
            Parent = mainForm.PnlBottomRight;

            // Other attributes
            RowHeadersVisible = false;
            // Rows come only from the mark list, so the user can neither add nor delete them here;
            // an extra row would break the row-to-mark index match.
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            EditMode = DataGridViewEditMode.EditOnEnter;

            // Placement
            Location = new System.Drawing.Point(6, 28);
            Size = new System.Drawing.Size(250, 175);
            TabIndex = 1;

            // Events
            this.CellLeave += new DataGridViewCellEventHandler(DGV_CellLeave);
            this.CellMouseDown += new DataGridViewCellMouseEventHandler(DGV_CellMouseDown);
            this.RowEnter += new DataGridViewCellEventHandler(DGV_RowEnter);
            this.Leave += new System.EventHandler(DGV_Leave);
            this.Enter += new System.EventHandler(DGV_Enter);

            // Header visual styles are off so that the header BackColor set by addHighlight and
            // removeHighlight is actually drawn.
            EnableHeadersVisualStyles = false;
            // A custom comparison is needed because coordinate cells hold formatted text, which
            // would otherwise sort as plain strings.
            SortCompare += new DataGridViewSortCompareEventHandler(DGV_SortCompare);
            this.CellClick += new DataGridViewCellEventHandler(markBoxGridView_CellClick);
            Sorted += new System.EventHandler(DGV_Sorted);
        }

        /// <summary>
        /// Escape leaves the grid and returns focus to the current mark, if there is one; returning
        /// true stops the grid from also handling the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData) {
            if(keyData == Keys.Escape) {
                // With a negative CurrentMarkerNum the key is still consumed, but focus stays
                // where it is.
                if (mainForm.CurrentMarkerNum >= 0) mainForm.ControlMarks[mainForm.CurrentMarkerNum].Focus();
                return true;
            } else
                return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// An edit begins only while the grid holds the focus, as EditOnEnter does on .NET; Mono's grid
        /// would begin one, and take the keyboard, whenever the map view sets the current cell.
        /// </summary>
        public override bool BeginEdit(bool selectAll) {
            return ContainsFocus && base.BeginEdit(selectAll);
        }

        /// <summary>
        /// Losing the focus leaves the current cell first, as .NET's grid does; Mono's only ends
        /// the edit.
        /// </summary>
        protected override void OnLeave(EventArgs e) {
            // The runtime check keeps .NET, which already raises CellLeave itself, from running
            // DGV_CellLeave twice.
            if (Type.GetType("Mono.Runtime") != null && CurrentCell != null)
                OnCellLeave(new DataGridViewCellEventArgs(CurrentCell.ColumnIndex, CurrentCell.RowIndex));
            base.OnLeave(e);
        }
     
        private void DGV_CellMouseDown(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e) {
            // A right-click repeats the RowEnter steps for the clicked row before the menu opens,
            // so the menu acts on that mark.
            if (e.Button == MouseButtons.Right) {                
                // Header clicks report RowIndex -1 and are ignored.
                if(e.RowIndex >= 0) {
                    mainForm.CurrentMarkerNum = e.RowIndex;
                    Misc.clearWorkingBoxPanel();
                    Misc.assignWorkingBoxPanel(mainForm.CurrentMarkerNum, "marker");
                    ClearSelection();
                    Rows[mainForm.CurrentMarkerNum].Selected = true; 
                    Misc.ensureMarkerVisibility();
                    mainForm.NavPanel.donePanning();
                    Misc.redrawWorkingBox();

                    ContextMenu contextMenu = new ContextMenu();
            
                    // With no marks the menu gets no items, and the bulk-delete item is added only
                    // when there are at least two marks.
                    if(mainForm.ControlMarks.Count > 0) {
                        contextMenu.MenuItems.Add(new MenuItem("Search for this mark", new EventHandler(DGV_ContextMenu_Click)));
                        contextMenu.MenuItems.Add(new MenuItem("Delete Control Point", new EventHandler(DGV_ContextMenu_Click)));
                        if(mainForm.ControlMarks.Count > 1)
                            contextMenu.MenuItems.Add(new MenuItem("Delete All Control Points", new EventHandler(DGV_ContextMenu_Click)));
                    }
                    // A click outside any column reports ColumnIndex -1, so Math.Max clamps it to
                    // the first column before that cell becomes current.
                    DataGridViewCell c = (sender as DataGridView).Rows[e.RowIndex].Cells[Math.Max(0,e.ColumnIndex)];

                    this.CurrentCell = c;

                    // Cursor.Position is in screen coordinates, but the menu is placed relative to
                    // the grid.
                    System.Drawing.Point pt = this.PointToClient(Cursor.Position);
                    contextMenu.Show(this, pt);
                }
            }
        }

        /// <summary>
        /// Items are told apart by their caption text, which MenuItem.ToString includes, so these
        /// substrings must stay in step with the captions set in DGV_CellMouseDown.
        /// </summary>
        protected void DGV_ContextMenu_Click(object sender, System.EventArgs e) {
            if (sender.ToString().Contains("Search")) {
                mainForm.BTN_Search_Click(this, new System.EventArgs());
            } else if(sender.ToString().Contains("Delete Control Point")) {
                Misc.deleteCurrentMarkBox(); 
                mainForm.BTN_Fit_Click(this, new System.EventArgs());
            } else {
                string label;
                // With 5 marks the prompt reads "Remove all 5 control points?"; with exactly two
                // it uses "both".
                if(mainForm.ControlMarks.Count == 2) label = "Remove both control points?"; else label = "Remove all " + mainForm.ControlMarks.Count.ToString() + " control points?";
                if (System.Windows.Forms.MessageBox.Show(label,
                                                         "Confirm control point deletions",
                                                         System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes) {
                    Misc.deleteAllMarkBoxes(); 
                    mainForm.BTN_Fit_Click(this, new System.EventArgs());
                }
            }
        }

        protected void DGV_Delete_Marks_Click(object sender, System.EventArgs e) {
            if(sender.ToString().Contains("Delete Control Point")) {
                Misc.deleteCurrentMarkBox();
                mainForm.BTN_Fit_Click(this, new System.EventArgs());
            } else {
                string label;
                if(mainForm.ControlMarks.Count == 2) label = "Remove both control points?"; else label = "Remove all " + mainForm.ControlMarks.Count.ToString() + " control points?";
                if(System.Windows.Forms.MessageBox.Show(label,
                                                        "Confirm control point deletions",
                                                         MessageBoxButtons.YesNo)
                    == DialogResult.Yes) {
                    Misc.deleteAllMarkBoxes();
                    mainForm.BTN_Fit_Click(this, new System.EventArgs());
                }
            }
        }

        /// <summary>
        /// Builds one column per header, in order. The grid must start with no columns, because the
        /// image column's caption is set through Columns[i].
        /// </summary>
        public void insertColumnLabels(string[] columnHeaders) {
            for(int i = 0; i < columnHeaders.Length; i++) {
                DataGridViewColumn dataGridViewColumn = new DataGridViewColumn();
                DataGridViewCell dataGridViewCell = new DataGridViewTextBoxCell();
                dataGridViewColumn.CellTemplate = dataGridViewCell;
                dataGridViewColumn.HeaderText = columnHeaders[i];
                dataGridViewColumn.Name = columnHeaders[i];
                dataGridViewColumn.Visible = true;
                // U, V and any header containing ERR in any case, such as Error, become read-only.
                if(dataGridViewColumn.HeaderText.ToUpper() == "U" ||
                   dataGridViewColumn.HeaderText.ToUpper() == "V" ||
                   dataGridViewColumn.HeaderText.ToUpper().Contains("ERR")) {
                    dataGridViewColumn.ReadOnly = true;
                }
				// The Mark Type column is an image column seeded with a blank picture from an
				// embedded resource; markBoxGridView_CellClick opens a picker on it.
				if (columnHeaders[i] == "Mark Type") {
                    dataGridViewColumn.Width = 68;

                    DataGridViewImageColumn markBoxImageColumn = new DataGridViewImageColumn();
                    System.IO.Stream Strm = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("NotAquad.Graphics.Blank.gif");
                    markBoxImageColumn.Image = System.Drawing.Image.FromStream(Strm);
                    markBoxImageColumn.Width = 68;
                    Columns.Add(markBoxImageColumn);
                    Columns[i].HeaderText = columnHeaders[i];
                    Columns[i].Name = columnHeaders[i];
                } else {
                    dataGridViewColumn.Width = 60;
                    if (dataGridViewColumn.Name == "Longitude" || dataGridViewColumn.Name == "Latitude") dataGridViewColumn.Width = 88;
                    Columns.Add(dataGridViewColumn);
                    // Typed cells let Error hold a double for the cast in shadeErrorCell and let U
                    // and V hold integers; coordinates stay strings because they are shown as DMS
                    // or decimal text.
                    if (dataGridViewColumn.Name == "Error") Columns[dataGridViewColumn.Name].CellTemplate.ValueType = typeof(System.Double);
                    else if (dataGridViewColumn.Name == "U" || dataGridViewColumn.Name == "V") Columns[dataGridViewColumn.Name].CellTemplate.ValueType = typeof(System.Int32);
                    else Columns[dataGridViewColumn.Name].CellTemplate.ValueType = typeof(string);
                    // Automatic mode lets a header click sort the rows, with the order decided by
                    // DGV_SortCompare.
                    Columns[dataGridViewColumn.Name].SortMode = DataGridViewColumnSortMode.Automatic;
                }
                // The Error tooltip's wording follows the WantCVErrors preference as it stands
                // when the columns are built.
                if (dataGridViewColumn.Name == "Longitude") dataGridViewColumn.ToolTipText = "Click to sort by longitude value";
                else if (dataGridViewColumn.Name == "Latitude") dataGridViewColumn.ToolTipText = "Click to sort by latitude value";
                else if (dataGridViewColumn.Name == "U") dataGridViewColumn.ToolTipText = "Click to sort by image U value";
                else if (dataGridViewColumn.Name == "V") dataGridViewColumn.ToolTipText = "Click to sort by image V value";
                else if (dataGridViewColumn.Name == "Error") {if(mainForm.Preferences.WantCVErrors) dataGridViewColumn.ToolTipText = "Click to sort by CV error value"; else dataGridViewColumn.ToolTipText = "Click to sort by prediction error value";}
            }
        }

        private void DGV_SortCompare(object sender, DataGridViewSortCompareEventArgs e) {
            double a, b;
            if (e.Column.Name=="Longitude" || e.Column.Name=="Latitude") {
                a = DMSDD.ToDD(e.CellValue1.ToString());
                b = DMSDD.ToDD(e.CellValue2.ToString());
                // Equal coordinates are tie-broken on the other coordinate. For example, two rows
                // with longitude -12.5 compare by latitude, 40.1 against 39.9, so the second row
                // comes first in ascending order.
                if (a == b) {
                    if (e.Column.Name== "Longitude") {
                        a = DMSDD.ToDD(Rows[e.RowIndex1].Cells["Latitude"].Value.ToString());
                        b = DMSDD.ToDD(Rows[e.RowIndex2].Cells["Latitude"].Value.ToString());
                    }  else if (e.Column.Name== "Latitude") {
                        a = DMSDD.ToDD(Rows[e.RowIndex1].Cells["Longitude"].Value.ToString());
                        b = DMSDD.ToDD(Rows[e.RowIndex2].Cells["Longitude"].Value.ToString());
                    }
                }
            } else {
                a = Convert.ToDouble(e.CellValue1);
                b = Convert.ToDouble(e.CellValue2);
            }
            if (a < b)
                e.SortResult = -1;
            else if (a > b)
                e.SortResult = 1;
            else
                e.SortResult = 0;
            // Handled tells the grid to use this SortResult instead of its own comparison.
            e.Handled = true;
        }

        private void DGV_Sorted(object sender, EventArgs e) {
            // Sorting reorders rows, so check that marks and data are still in the same order.
            if(mainForm.ControlMarks.Count < 2) return;
            
            // The rebuilt list follows row order: each row's U and V cells are matched against a
            // mark's MarkUV, and the first matching mark is taken.
            System.Collections.Generic.List<MarkBox> NewMarks = new System.Collections.Generic.List<MarkBox>();
            for(int i = 0; i < mainForm.ControlMarks.Count; i++) {
                // Only the first ControlMarks.Count rows are read, so the row count must equal the
                // mark count.
                int u = Convert.ToInt32(Rows[i].Cells["U"].Value.ToString());
                int v = Convert.ToInt32(Rows[i].Cells["V"].Value.ToString());
                System.Drawing.Point uv = new System.Drawing.Point(u, v);

                // Find the mark with same u,v value as row, and transfer the mark to NewMarks list.
                foreach(MarkBox mark in mainForm.ControlMarks) {
                    if(mark.MarkUV == uv) {
                        NewMarks.Add(mark);
                        break;
                    }
                }
            }
            // Continue if NewMarks contains all the previous marks.
            if(!(NewMarks.Count == mainForm.ControlMarks.Count)) {
                // If any row matched no mark, ControlMarks is left untouched.
                MessageBox.Show("Error after sort");
            } else {                
                // CurrentMarkerNum is not remapped, so it now refers to whichever mark sits at
                // that row index after the sort, and that row is reselected.
                mainForm.ControlMarks = NewMarks;

                Misc.clearWorkingBoxPanel();
                Misc.assignWorkingBoxPanel(mainForm.CurrentMarkerNum, "marker");
                ClearSelection();
                Rows[mainForm.CurrentMarkerNum].Selected = true;
                mainForm.NavPanel.donePanning();
            }
        }

        /// <summary>
        /// Out-of-range indexes wrap around: -1 becomes the last mark, and an index at or past the
        /// mark count becomes 0. For example, with 3 marks, index 3 selects mark 0.
        /// </summary>
        private void DGV_RowEnter(object sender, DataGridViewCellEventArgs e) {
            mainForm.CurrentMarkerNum = e.RowIndex;
            if(mainForm.CurrentMarkerNum < 0) {
                mainForm.CurrentMarkerNum = mainForm.ControlMarks.Count - 1;
            }
            if(!(mainForm.CurrentMarkerNum < mainForm.ControlMarks.Count)) {
                mainForm.CurrentMarkerNum = 0;
            }
            Misc.clearWorkingBoxPanel();
            Misc.assignWorkingBoxPanel(mainForm.CurrentMarkerNum, "marker");
            ClearSelection();
            // Selection is reset so that only the current mark's row is shown as selected.
            Rows[mainForm.CurrentMarkerNum].Selected = true; 
            Misc.ensureMarkerVisibility();
            mainForm.NavPanel.donePanning();
            Misc.redrawWorkingBox();
        }

        /// <summary>
        /// Clicking a Mark Type cell opens a borderless MarkTypePanel over it and passes the cell
        /// to the panel.
        /// </summary>
        private void markBoxGridView_CellClick(object sender, DataGridViewCellEventArgs e) {
            if(e.ColumnIndex >= 0 && e.RowIndex >= 0) {
                if(Columns[e.ColumnIndex].HeaderText=="Mark Type") {
                    // Cells whose value is not a Bitmap get no picker.
                    if(Rows[e.RowIndex].Cells[e.ColumnIndex].Value.GetType() == typeof(System.Drawing.Bitmap)) {
                    DataGridViewCell dataGridViewCell;
                        System.Drawing.Rectangle r;
                        r = GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                        // The cell rectangle is in grid coordinates; PointToScreen converts it
                        // because the panel is a separate form placed on the screen.
                        int iX = this.PointToScreen(new System.Drawing.Point(r.X, r.Y)).X;
                        int iY = this.PointToScreen(new System.Drawing.Point(r.X, r.Y)).Y;

                        System.Drawing.Point startPointForDisplayingButtons = new System.Drawing.Point(iX, iY);
                        dataGridViewCell = Rows[e.RowIndex].Cells[e.ColumnIndex];
                        System.Windows.Forms.DataGridViewImageCell imageCell;
                        imageCell = dataGridViewCell as System.Windows.Forms.DataGridViewImageCell;

                         MarkTypePanel markTypePanel = new MarkTypePanel(mainForm, imageCell);

                         markTypePanel.ControlBox = false;
                         markTypePanel.FormBorderStyle = FormBorderStyle.None;
                         markTypePanel.Visible = true;
                         markTypePanel.Size = new System.Drawing.Size(64, 85);
                         // The 64x85 panel is centred on the cell and then shifted 11 pixels down.
                         // A 68x22 cell at screen (100,200) gives X = 100-32+34 = 102 and Y =
                         // 200-42+11+11 = 180.
                         int LocationX = (startPointForDisplayingButtons.X - markTypePanel.Size.Width/2 + imageCell.Size.Width/2);
                         int LocationY = (startPointForDisplayingButtons.Y - markTypePanel.Size.Height/2 + imageCell.Size.Height/2 + 11);
                         markTypePanel.Location = new System.Drawing.Point(LocationX, LocationY);
                     }
                }
            }
        }

        /// <summary>
        /// Runs when the current cell changes or the grid loses it. Coordinate cells are normalised
        /// first, then the marks are synced from the rows, the working box is redrawn and the fit
        /// is rerun.
        /// </summary>
        private void DGV_CellLeave(object sender, DataGridViewCellEventArgs e) {
            int r = e.RowIndex;
            int c = e.ColumnIndex;
            if (c >= 0 && r >= 0) {
                if (Columns[c].HeaderText == "Longitude" || Columns[c].HeaderText == "Latitude") {
                    // EndEdit commits the typed text before it is read, so the new value is the
                    // one that gets reformatted.
                    EndEdit();
                    string value;
                    // An empty coordinate cell is treated as 0 degrees.
                    if (Rows[r].Cells[c].Value != null) {
                        value = Rows[r].Cells[c].Value.ToString();
                    } else
                        value = "00 00 00";
                    // Parsing and reformatting shows the value in the user's chosen form; with
                    // WantDMS on, "12.51" becomes "12 30 36.000".
                    Rows[r].Cells[c].Value = DMSDD.ToDisplayString(value, mainForm.Preferences.WantDMS); 
                }
            }

            // Vital for proper sync between rown data and mark list
            Misc.UpdateMarksFromDataView();

            Misc.redrawWorkingBox();

            mainForm.BTN_Fit_Click(this, new System.EventArgs());
            // Grid building is enabled only with at least MinNeededForGridBuild marks and an
            // existing grid, and this is rechecked after every cell change.
            if (mainForm.ControlMarks.Count >= mainForm.MinNeededForGridBuild && mainForm.MapInfo.GridExists)
                mainForm.BtnMakeGrid.Enabled = true;
            else
                mainForm.BtnMakeGrid.Enabled = false;
        }

        private void DGV_Enter(object sender, System.EventArgs e) {
            addHighlight();
        }

        private void DGV_Leave(object sender, System.EventArgs e) {
            // EndEdit runs first so an edit in progress is committed before every row's
            // coordinates are reformatted.
            EndEdit();
            for(int i = 0; i < mainForm.ControlMarks.Count; i++) {
                // A null coordinate becomes "00", that is 0 degrees, so the ToString call below
                // has a value to work on.
                if(Rows[i].Cells["Latitude"].Value == null)
                     Rows[i].Cells["Latitude"].Value = "00";
                Rows[i].Cells["Latitude"].Value = DMSDD.ToDisplayString(Rows[i].Cells["Latitude"].Value.ToString(), mainForm.Preferences.WantDMS);
                if(Rows[i].Cells["Longitude"].Value == null)
                     Rows[i].Cells["Longitude"].Value = "00";
                Rows[i].Cells["Longitude"].Value = DMSDD.ToDisplayString(Rows[i].Cells["Longitude"].Value.ToString(), mainForm.Preferences.WantDMS);
            }

            // Vital for proper sync between rown data and mark list
            Misc.UpdateMarksFromDataView();

            if (mainForm.ControlMarks.Count >= mainForm.MinNeededForGridBuild && mainForm.MapInfo.GridExists)
                mainForm.BtnMakeGrid.Enabled = true;
            else
                mainForm.BtnMakeGrid.Enabled = false;

			removeHighlight();
        }

        /// <summary>
        /// Scrolls only when the current mark's row is outside the visible rows. With rows 4 to 9
        /// shown and mark 12 current, row 12 becomes the top row.
        /// </summary>
        public void scrollGridView() {
            int n = DisplayedRowCount(true);
            int rowNum1 = FirstDisplayedCell.RowIndex;
            int rowNum2 = rowNum1 + n - 1;
            if(mainForm.CurrentMarkerNum < rowNum1 || mainForm.CurrentMarkerNum > rowNum2) {
                FirstDisplayedScrollingRowIndex = mainForm.CurrentMarkerNum;
            }
        }

        /// <summary>
        /// Stores the chosen image as the cell's value and its name in the cell's Tag.
        /// </summary>
        public void updateMarkerTypeCell(DataGridViewImageCell imageCell, System.Drawing.Image selectedImage, string tagName) {
            imageCell.Value = selectedImage;
            imageCell.Tag = tagName;
        }

		/// <summary>
		/// The header colour shows that the grid has focus; DGV_Enter and DGV_Leave switch it on
		/// and off.
		/// </summary>
		public void addHighlight() {
			foreach (DataGridViewColumn c in Columns) {
				c.HeaderCell.Style.BackColor = mainForm.HighlightColor;
			}
		}

        /// <summary>
        /// Colours one Error cell by threshold bands: up to Threshold1, then Threshold2, then
        /// Threshold3, and anything above gets Threshold4Color. With thresholds 1, 2 and 3, an
        /// error of 2.5 gets Threshold3Color.
        /// </summary>
        public void shadeErrorCell(int row) {
            // A missing or non-double value throws on the cast and is swallowed, leaving that cell
            // unshaded.
            try {
                double currentErr = (double)Rows[row].Cells["Error"].Value;
                System.Drawing.Color shadeColor = mainForm.Preferences.Threshold4Color;
                if (currentErr <= mainForm.Preferences.Threshold1)
                    shadeColor = mainForm.Preferences.Threshold1Color;
                else if (currentErr <= mainForm.Preferences.Threshold2)
                    shadeColor = mainForm.Preferences.Threshold2Color;
                else if (currentErr <= mainForm.Preferences.Threshold3)
                    shadeColor = mainForm.Preferences.Threshold3Color;
                Rows[row].Cells["Error"].Style.BackColor = shadeColor;
            } catch {}

        }
        /// <summary>
        /// Applies shadeErrorCell to every row.
        /// </summary>
        public void shadeErrorCells() {
            for (int i = 0; i < Rows.Count; i++)
                shadeErrorCell(i);
		}

		/// <summary>
		/// Restores the default header colour, undoing addHighlight.
		/// </summary>
		public void removeHighlight() {
			foreach (DataGridViewColumn c in Columns)
				c.HeaderCell.Style.BackColor =
					System.Drawing.SystemColors.Control;
		}

		/// <summary>
		/// Sets every Error cell back to white, undoing shadeErrorCells.
		/// </summary>
		public void resetErrorShading() {
			foreach (DataGridViewRow r in Rows)
				r.Cells["Error"].Style.BackColor =
					System.Drawing.Color.White;
		}

    }
}

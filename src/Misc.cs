/*
 * Static helpers that act on one MainForm, which Parent must assign before any method other than
 * alignComponents runs, since the others use it without a null check. The main path keeps the
 * control marks and the data grid in step. UpdateMarksFromDataView reads grid rows into marks,
 * projects their lon/lat and then has the form recompute the scan angle. UpdateGridViewFromMarks
 * writes marks back, decoding mark-type icons from embedded GIF streams through ImageFromStart.
 * Other helpers estimate the scan angle, round lon/lat to minute intervals, check that marks cover
 * all four corners, and handle selection, deletion and panel layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using OSGeo.OSR;

namespace ZalsaTec
{
	class Misc
	{
		/// <summary>
		/// Shared scan state: jebSetScanAngle and alignComponents read its ScanWidth and
		/// ScanHeight, and jebSetScanAngle writes ScanAngle.
		/// </summary>
		public static ImageFile imageFile = new ImageFile();

		public static Assembly thisExe = Assembly.GetExecutingAssembly();
		public static AssemblyName thisName =  thisExe.GetName();
		public static String n2 = Assembly.GetExecutingAssembly().ToString() ;

		/// <summary>
		/// Each mark type has a plain and a Lit icon stream, opened once when the class is first
		/// used and kept for its lifetime. GetManifestResourceStream gives null when no resource
		/// has that name, so an icon is missing only when it is decoded.
		/// </summary>
		public static System.IO.Stream streamPlus = thisExe.GetManifestResourceStream("NotAquad.Graphics.Plus.gif");
		public static System.IO.Stream streamPlusLit = thisExe.GetManifestResourceStream("NotAquad.Graphics.PlusLit.gif");

		public static System.IO.Stream streamTopTee = thisExe.GetManifestResourceStream("NotAquad.Graphics.TopTee.gif");
		public static System.IO.Stream streamTopTeeLit = thisExe.GetManifestResourceStream("NotAquad.Graphics.TopTeeLit.gif");

		public static System.IO.Stream streamBotTee = thisExe.GetManifestResourceStream("NotAquad.Graphics.BotTee.gif");
		public static System.IO.Stream streamBotTeeLit = thisExe.GetManifestResourceStream("NotAquad.Graphics.BotTeeLit.gif");

		public static System.IO.Stream streamLeftTee = thisExe.GetManifestResourceStream("NotAquad.Graphics.LeftTee.gif");
		public static System.IO.Stream streamLeftTeeLit = thisExe.GetManifestResourceStream("NotAquad.Graphics.LeftTeeLit.gif");
		public static System.IO.Stream streamRightTee = thisExe.GetManifestResourceStream("NotAquad.Graphics.RightTee.gif");
		public static System.IO.Stream streamRightTeeLit = thisExe.GetManifestResourceStream("NotAquad.Graphics.RightTeeLit.gif");
		public static System.IO.Stream streamTopLeftCorn = thisExe.GetManifestResourceStream("NotAquad.Graphics.TopLeftCorn.gif");
		public static System.IO.Stream streamTopLeftCornLit = thisExe.GetManifestResourceStream("NotAquad.Graphics.TopLeftCornLit.gif");

		public static System.IO.Stream streamBotLeftCorn = thisExe.GetManifestResourceStream("NotAquad.Graphics.BotLeftCorn.gif");
		public static System.IO.Stream streamBotLeftCornLit = thisExe.GetManifestResourceStream("NotAquad.Graphics.BotLeftCornLit.gif");
		public static System.IO.Stream streamTopRightCorn = thisExe.GetManifestResourceStream("NotAquad.Graphics.TopRightCorn.gif");
		public static System.IO.Stream streamTopRightCornLit = thisExe.GetManifestResourceStream("NotAquad.Graphics.TopRightCornLit.gif");
		public static System.IO.Stream streamBotRightCorn = thisExe.GetManifestResourceStream("NotAquad.Graphics.BotRightCorn.gif");
		public static System.IO.Stream streamBotRightCornLit = thisExe.GetManifestResourceStream("NotAquad.Graphics.BotRightCornLit.gif");
		public static System.IO.Stream streamNone = thisExe.GetManifestResourceStream("NotAquad.Graphics.None.gif");
		public static System.IO.Stream streamNoneLit = thisExe.GetManifestResourceStream("NotAquad.Graphics.NoneLit.gif");

		/// <summary>
		/// Decodes an image from the start of one of the shared image streams, which an earlier
		/// decode has read to its end.
		/// </summary>
		public static Image ImageFromStart(Stream stream)
		{
			stream.Position = 0;
			return Image.FromStream(stream);
		}

		/// <summary>
		/// origNavPanelSize and origNavPanelHolderSize are the base of the NavPanel scaling in
		/// alignComponents, so the holder size needs nonzero width and height before that code
		/// runs.
		/// </summary>
		public static System.Drawing.Rectangle	activeRegion;
		public static System.Drawing.Size origNavPanelSize;
		public static System.Drawing.Size origNavPanelHolderSize;

		/// <summary>
		/// Set only through the write-only Parent property and used by every method below.
		/// </summary>
		private static MainForm mainForm; 
		public static MainForm Parent {set{mainForm = value;}}

//		****************************************************************Utils
		public static int ExportToProj4(OSGeo.OSR.SpatialReference SRS, out string Proj4Text)
			{
			// Exports to PROJ.4 text, then makes +lon_0 and +lat_0 agree with the projection's own
			// central meridian and latitude of origin. -999 marks a parameter the SRS lacks, and
			// then that token is left alone. For example, a central_meridian of 10 with text
			// holding "+lon_0=12 " becomes "+lon_0=10 ".
			double centralMeridian, latOfOrigin, latOfCenter;
			string cs;

			
			// Returns 0 if successful, otherwise throws exception
			int retVal = SRS.ExportToProj4(out Proj4Text);

			// Sometimes, e.g., with the ulm crs, it seems the prime meridian is being included where it shouldn't be.
			// The following fixes that mismatch, ensuring that the central meridian in Proj4Parms agrees with 
			// if there is a "central meridian" or "longitude of origin" parameter in the projection parameter components 



			if (retVal == 0)
			{
				int i,j;
				double lon, lat;
				// Falls back to longitude_of_origin only when central_meridian is absent;
				// latitude_of_center is used the same way below.
				centralMeridian = SRS.GetProjParm("central_meridian", -999d);
				if (centralMeridian == -999) 
					centralMeridian = SRS.GetProjParm("longitude_of_origin", -999d);
				latOfOrigin = SRS.GetProjParm("latitude_of_origin", -999d);
				if (latOfOrigin == -999) 
					latOfOrigin = SRS.GetProjParm("latitude_of_center", -999d);

				// The token must appear after the first character. Its value is read up to the
				// next space, and 7 is the length of "+lon_0=".
				if ( centralMeridian != -999 && (i = Proj4Text.IndexOf("+lon_0=")) > 0)
					{
					j = Proj4Text.IndexOf(" ", i);
					// cs holds the whole token, such as "+lon_0=12", so Replace swaps the full
					// text and not only the number.
					cs = Proj4Text.Substring(i, j - i);
					lon = Convert.ToDouble(Proj4Text.Substring(i+7, j - i -7), CultureInfo.InvariantCulture);
					
					if (lon != centralMeridian)
						{
						Proj4Text = Proj4Text.Replace(cs, "+lon_0=" + centralMeridian.ToString(CultureInfo.InvariantCulture));
						}
					}
				if ( latOfOrigin != -999 && (i = Proj4Text.IndexOf("+lat_0=")) > 0)
					{
					j = Proj4Text.IndexOf(" ", i);
					cs = Proj4Text.Substring(i, j - i);
					lat = Convert.ToDouble(Proj4Text.Substring(i+7, j - i -7), CultureInfo.InvariantCulture);
					
					if (lat != latOfOrigin)
						{
						Proj4Text = Proj4Text.Replace(cs, "+lat_0=" + latOfOrigin.ToString(CultureInfo.InvariantCulture));
						}
					}

				}



			return	retVal;
		}
		
		/// <summary>
		/// Sets imageFile.ScanAngle and returns it in radians. A valid least-squares fit takes
		/// precedence over the mark-pair average.
		/// </summary>
		public static double jebSetScanAngle()
		{													// Override the basic scan angle estimate using the least-squares fit.
			double angle = 0.0;
			
			if (mainForm.LSfit.IsValid)
			{
				double xm, ym;
				
				// Maps the scan's bottom edge into map coordinates and negates its direction
				// angle. A bottom left at (0,0) and a bottom right at (100,10) give
				// -atan2(10,100), about -0.0997.
				mainForm.LSfit.uv2xy(0, imageFile.ScanHeight, out xm, out ym);		// Use bottom left corner
				double x2, y2;
				mainForm.LSfit.uv2xy(imageFile.ScanWidth, imageFile.ScanHeight, out x2, out y2);	// Bottom right corner
				
				angle = -(Math.Atan2(y2 - ym, x2 - xm));
			}
			else
			{
				// Averages, over each pair of marks, the negated angle between their pixel
				// positions minus the angle between their map positions. Three usable marks give
				// three pairs.
				int n = 0;
				double sum = 0.0;
				
				for (int i = 0; i < mainForm.ControlMarks.Count - 1; i++)
				{
					MarkBox m1 = mainForm.ControlMarks[i];
					
					for (int j = i + 1; j < mainForm.ControlMarks.Count; j++)
					{
						MarkBox m2 = mainForm.ControlMarks[j];

						// Any mark with U or V at zero or below is skipped. Zero is what
						// UpdateMarksFromDataView stores for an empty U or V cell.
						if (m1.MarkUV.X > 0 && m1.MarkUV.Y > 0 && m2.MarkUV.X > 0 && m2.MarkUV.Y > 0)		//Ignore the (0,0)'s
						{
							double yDiff = m1.MarkUV.Y - m2.MarkUV.Y;
							double xDiff = m1.MarkUV.X - m2.MarkUV.X;
							
							double underOverAngle = -(Math.Atan2((double)yDiff,(double)xDiff));
							
							double yDiff2 = m1.MarkXY.Y - m2.MarkXY.Y;
							double xDiff2 = m1.MarkXY.X - m2.MarkXY.X;
							
							double fourtiethNAngle = Math.Atan2(yDiff2,xDiff2);
							
							double difference = underOverAngle - fourtiethNAngle;
							
							// Wraps the difference into about ±π. For example, 3.0 - (-3.0) = 6.0
							// becomes 6.0 - 2π ≈ -0.283, and -6.0 becomes 0.283, so pairs near
							// ±180° don't skew the mean.
							if (Math.Abs(difference) > Math.PI)
							{
								difference -= Math.Sign(difference) * 2 * Math.PI;
							}
							
							sum += difference;
							n++;
						}
					}
				}
	
				// With no usable pair, n is 0, sum is 0 and the angle is 0 rather than a division
				// by zero.
				angle = sum / Math.Max(1,n);
			}

			imageFile.ScanAngle = angle;
			return angle;
		}

		/// <summary>
		/// Copies each grid row into the mark at the same index, so the grid needs at least as many
		/// rows as there are marks. Saving and searching need one mark, and fitting needs three.
		/// </summary>
		public static void UpdateMarksFromDataView()
		{
			if (mainForm.ControlMarks.Count < 1) mainForm.SaveControlPoints.Enabled = false;
			else  mainForm.SaveControlPoints.Enabled = true;

			if (mainForm.ControlMarks.Count < 1)
				mainForm.BtnSearchActive.Enabled = mainForm.BtnSearch.Enabled = false;
			else  
				mainForm.BtnSearchActive.Enabled = mainForm.BtnSearch.Enabled = true;

			if (mainForm.ControlMarks.Count < 3) mainForm.BtnFit.Enabled = false; else mainForm.BtnFit.Enabled = true;
			
			for (int i = 0; i < mainForm.ControlMarks.Count; i++)
			{
				int j = i;
				string latString, lonString;
				// A null latitude or longitude cell is passed on as the text -999.
				if (mainForm.dgv.Rows[j].Cells["Latitude"].Value != null)
					latString = mainForm.dgv.Rows[j].Cells["Latitude"].Value.ToString();
				else latString = "-999";

				if (mainForm.dgv.Rows[j].Cells["Longitude"].Value != null)
					lonString = mainForm.dgv.Rows[j].Cells["Longitude"].Value.ToString();
				else lonString = "-999";

				mainForm.ControlMarks[i].MarkLonLat = new Pointd(DMSDD.ToDD(lonString), DMSDD.ToDD(latString));
				
				// Only longitudes of at least -180 and latitudes of at least -90 are projected,
				// through the first projection in the list. Any other point gets the -1E10
				// sentinel XY.
				if (mainForm.ControlMarks[i].MarkLonLat.X >= -180 && mainForm.ControlMarks[i].MarkLonLat.Y >= -90)
				{
					mainForm.ControlMarks[i].MarkXY = mainForm.MapInfo.ProjList[0].LLtoXY(mainForm.ControlMarks[i].MarkLonLat);
				}
				else mainForm.ControlMarks[i].MarkXY = new Pointd(-1E10, -1E10);
				
				int u,v;

				// An empty U or V becomes 0. Text that is not an integer makes Convert.ToInt32
				// throw.
				if (mainForm.dgv.Rows[j].Cells["U"].Value != null) 
					u = Convert.ToInt32(mainForm.dgv.Rows[j].Cells["U"].Value.ToString());
				else u = 0;
				if (mainForm.dgv.Rows[j].Cells["V"].Value != null) 
					v = Convert.ToInt32(mainForm.dgv.Rows[j].Cells["V"].Value.ToString());
				else v = 0;

				mainForm.ControlMarks[i].MarkUV = new Point(u, v);
				
				// The type comes from the cell's Tag text by substring, so a tag that only
				// contains a type name, such as TopRightCornn, still maps to it. A null or
				// unmatched tag leaves Type as it was.
				DataGridViewImageCell z = ((DataGridViewImageCell)mainForm.dgv.Rows[i].Cells["Mark Type"]);
				string marker = (string)z.Tag;
				if (marker != null)
				{
					if (marker.Contains("Plus"))
						mainForm.ControlMarks[i].Type = MarkType.Plus;
					else if (marker.Contains("BotLeftCorn")) 
						mainForm.ControlMarks[i].Type = MarkType.BotLeftCorn;
					else if (marker.Contains("TopLeftCorn"))
						mainForm.ControlMarks[i].Type = MarkType.TopLeftCorn;
					else if (marker.Contains("BotRightCorn")) 
						mainForm.ControlMarks[i].Type = MarkType.BotRightCorn;
					else if (marker.Contains("TopRightCorn"))
						mainForm.ControlMarks[i].Type = MarkType.TopRightCorn;
					else if (marker.Contains("LeftTee")) 
						mainForm.ControlMarks[i].Type = MarkType.LeftTee;
					else if (marker.Contains("RightTee"))
						mainForm.ControlMarks[i].Type = MarkType.RightTee;
					else if (marker.Contains("BotTee")) 
						mainForm.ControlMarks[i].Type = MarkType.BotTee;
					else if (marker.Contains("TopTee"))
						mainForm.ControlMarks[i].Type = MarkType.TopTee;
					else if (marker.Contains("None"))
						mainForm.ControlMarks[i].Type = MarkType.None;
				}
			}

			// Runs only after every mark is refreshed, so the angle sees the new UV and XY values.
			mainForm.FindScanAngle();
		}
		
		/// <summary>
		/// Reverse of UpdateMarksFromDataView: writes each mark's lon/lat display text, Lit type
		/// icon, error and U/V into its row. Marks with no row are skipped.
		/// </summary>
		public static void UpdateGridViewFromMarks()
		{
			if (mainForm.ControlMarks.Count < 1) mainForm.SaveControlPoints.Enabled = false;
			else  mainForm.SaveControlPoints.Enabled = true;

			if (mainForm.ControlMarks.Count < 1)
				mainForm.BtnSearchActive.Enabled = mainForm.BtnSearch.Enabled = false;
			else  
				mainForm.BtnSearchActive.Enabled = mainForm.BtnSearch.Enabled = true;

			if (mainForm.ControlMarks.Count < 3) mainForm.BtnFit.Enabled = false; else mainForm.BtnFit.Enabled = true;			

			for (int i = 0; i < mainForm.ControlMarks.Count; i++)
			{
				int j = i;
				if (j < mainForm.dgv.RowCount)
				{
					// Preferences.WantDMS selects degrees-minutes-seconds or decimal text.
					string latString = DMSDD.ToDisplayString(mainForm.ControlMarks[i].MarkLonLat.Y, mainForm.Preferences.WantDMS);
					string lonString = DMSDD.ToDisplayString(mainForm.ControlMarks[i].MarkLonLat.X, mainForm.Preferences.WantDMS);
					mainForm.dgv.Rows[j].Cells["Latitude"].Value = latString;
					mainForm.dgv.Rows[j].Cells["Longitude"].Value = lonString;
					
					DataGridViewImageCell z = ((DataGridViewImageCell)mainForm.dgv.Rows[j].Cells["Mark Type"]);

					if (mainForm.ControlMarks[i].Type == MarkType.Plus)
						mainForm.updateMarkerTypeCell(z, ImageFromStart(streamPlusLit), "Plus");
					else if (mainForm.ControlMarks[i].Type == MarkType.BotLeftCorn)	
						mainForm.updateMarkerTypeCell(z, ImageFromStart(streamBotLeftCornLit), "BotLeftCorn");
					else if (mainForm.ControlMarks[i].Type == MarkType.TopLeftCorn)
						mainForm.updateMarkerTypeCell(z, ImageFromStart(streamTopLeftCornLit), "TopLeftCorn");
					else if (mainForm.ControlMarks[i].Type == MarkType.BotRightCorn)	
						mainForm.updateMarkerTypeCell(z, ImageFromStart(streamBotRightCornLit), "BotRightCorn");
					else if (mainForm.ControlMarks[i].Type == MarkType.TopRightCorn)
						mainForm.updateMarkerTypeCell(z, ImageFromStart(streamTopRightCornLit), "TopRightCornn");
					else if (mainForm.ControlMarks[i].Type == MarkType.LeftTee)
						mainForm.updateMarkerTypeCell(z, ImageFromStart(streamLeftTeeLit), "LeftTee");
					else if (mainForm.ControlMarks[i].Type == MarkType.RightTee)
						mainForm.updateMarkerTypeCell(z, ImageFromStart(streamRightTeeLit), "RightTee");
					else if (mainForm.ControlMarks[i].Type == MarkType.BotTee)
						mainForm.updateMarkerTypeCell(z, ImageFromStart(streamBotTeeLit), "BotTee");
					else if (mainForm.ControlMarks[i].Type == MarkType.TopTee)
						mainForm.updateMarkerTypeCell(z, ImageFromStart(streamTopTeeLit), "TopTee");
					else if (mainForm.ControlMarks[i].Type == MarkType.None)
						mainForm.updateMarkerTypeCell(z, ImageFromStart(streamNoneLit), "None");
					
					MarkBox mb = mainForm.ControlMarks[j];
					// A cross-validated error is shown only when the preference is on and a CV
					// prediction exists (X above 0). Otherwise the plain fit error is shown if a
					// prediction exists. Otherwise the cell is emptied and set white.
					if (mainForm.Preferences.WantCVErrors && mb.MarkUVHatCross.X > 0)
					{
						// Rounded to two places, so 1.23456 shows as 1.23.
						mainForm.dgv.Rows[j].Cells["Error"].Value = Math.Round(mainForm.ControlMarks[j].PixelErrorCV, 2);
						mainForm.dgv.shadeErrorCell(j);
					}
					else if (mb.MarkUVHat.X > 0)
					{
						mainForm.dgv.Rows[j].Cells["Error"].Value = Math.Round(mainForm.ControlMarks[j].PixelError, 2);
						mainForm.dgv.shadeErrorCell(j);
					}
					else 
					{
						mainForm.dgv.Rows[j].Cells["Error"].Value = null;
						mainForm.dgv.Rows[j].Cells["Error"].Style.BackColor = Color.White;
					}
					
					mainForm.dgv.Rows[j].Cells["U"].Value = mainForm.ControlMarks[i].MarkUV.X;
					mainForm.dgv.Rows[j].Cells["V"].Value = mainForm.ControlMarks[i].MarkUV.Y;
				}
			}
		}
		
		/// <summary>
		/// Rounds degrees Z to the nearest multiple of RoundMinutes minutes, symmetrically about
		/// zero. IEEERemainder can be negative, so values can round up. For 10.24 with 15 minutes:
		/// 36864 s has a remainder of -36 against 900 s, giving 36900 s, which is 10.25. A
		/// non-positive interval returns Z unchanged.
		/// </summary>
		public static double RoundToMinutes(double Z, double RoundMinutes)
		{	double roundLonMinutes = mainForm.MapInfo.RoundLonLatMinutes;

	
			if (RoundMinutes <= 0) return Z;
			double absZ = Math.Abs(Z) * 3600;
			double rVal = Math.IEEERemainder(absZ, RoundMinutes * 60); // should be 0  for even intervals.
			return Math.Sign(Z) * ((absZ - rVal) / 3600);												// change back to degrees
		}
		
		/// <summary>
		/// Longitude and latitude each get their own interval.
		/// </summary>
		public static Pointd RoundToMinutes(Pointd P, double RoundLonMinutes, double RoundLatMinutes)
		{
			return new Pointd(RoundToMinutes(P.X, RoundLonMinutes), RoundToMinutes(P.Y, RoundLatMinutes));
		}
		
		/// <summary>
		/// Same rounding as above, using the map's RoundLonLatMinutes as the interval.
		/// </summary>
		public static double RoundToMinutes(double Z)
		{
			double roundingValue = mainForm.MapInfo.RoundLonLatMinutes;

			if (roundingValue <= 0) return Z;
			double absZ = Math.Abs(Z) * 3600;
			
			double rVal = Math.IEEERemainder(absZ, roundingValue * 60); // should be 0 for even intervals.
			return Math.Sign(Z) * ((absZ - rVal) / 3600);
		}
		
		public static Pointd RoundToMinutes(Pointd P)
		{
			return new Pointd(RoundToMinutes(P.X), RoundToMinutes(P.Y));
		}
	
		/// <summary>
		/// Returns only whether all four corners are present, discarding the extents.
		/// </summary>
		public static bool FindLonLatQuad(List <MarkBox> mBox)
		{
			double lonMin, latMin, lonMax, latMax;
			return FindLonLatQuad(mBox, out lonMin, out latMin, out lonMax, out latMax);
		}
		
		public static bool FindLonLatQuad(List <MarkBox> mBox, out double lonMin, out double latMin, out double lonMax, out double latMax)
		{
			bool topLeft, topRight, botLeft, botRight;
			
			return FindLonLatQuad(mBox, out lonMin, out latMin, out lonMax, out latMax, out topLeft, out topRight, out botLeft, out botRight);
		}
		
		/// <summary>
		/// Adds one line per missing corner to messages, which stays empty when all four are found.
		/// </summary>
		public static bool FindLonLatQuad(List <MarkBox> mBox, out double lonMin, out double latMin, out double lonMax, out double latMax, out String messages)
		{
			bool retVal;
			bool topLeft, topRight, botLeft, botRight;

			retVal = FindLonLatQuad(mBox, out lonMin, out latMin, out lonMax, out latMax, out topLeft, out topRight, out botLeft, out botRight);
			messages = "";
			if (!topLeft) messages += "Missing top left\n";
			if (!topRight) messages += "Missing top right\n";
			if (!botLeft) messages += "Missing bottom left\n";
			if (!botRight) messages += "Missing bottom right\n";
			return	retVal;
		}

		/// <summary>
		/// First finds the lon/lat bounding box of all marks. A corner counts only if some mark
		/// sits exactly on it. Marks at (10,50), (11,50), (10,49) and (11,49.5) find no bottom
		/// right. With fewer than four marks, the second loop never runs and the result is false.
		/// </summary>
		private static bool FindLonLatQuad(List <MarkBox> mBox, out double lonMin, out double latMin, out double lonMax, out double latMax,
		                                                   out bool topLeft, out bool topRight, out bool botLeft, out bool botRight)
			{
			botLeft = botRight = topLeft = topRight = false;
			latMin = lonMin = 1E10;
			latMax = lonMax = -1E10;
			
			for (int i = 0; i < mBox.Count; i++)
			{
					lonMin = Math.Min(lonMin, mBox[i].MarkLonLat.X);
					lonMax = Math.Max(lonMax, mBox[i].MarkLonLat.X);
					latMin = Math.Min(latMin, mBox[i].MarkLonLat.Y);
					latMax = Math.Max(latMax, mBox[i].MarkLonLat.Y);
				}
			for (int i = 0; i < mBox.Count && !(mBox.Count < 4); i++)
				{
					if (mBox[i].MarkLonLat.X == lonMin && mBox[i].MarkLonLat.Y == latMax) topLeft = true;
					if (mBox[i].MarkLonLat.X == lonMax && mBox[i].MarkLonLat.Y == latMax) topRight = true;
					if (mBox[i].MarkLonLat.X == lonMin && mBox[i].MarkLonLat.Y == latMin) botLeft = true;
					if (mBox[i].MarkLonLat.X == lonMax && mBox[i].MarkLonLat.Y == latMin) botRight = true;
				}
			return topLeft && topRight && botLeft && botRight;
		}

		/// <summary>
		/// The count is taken before removing, and index 0 is removed each time because the
		/// collection shrinks with each removal.
		/// </summary>
		public static void clearWorkingBoxPanel()
		{
			if (mainForm.WorkingBoxPanel.HasChildren)
			{
				int j = mainForm.WorkingBoxPanel.Controls.Count;
				
				for (int i = 0; i < j; i++)
				{
					mainForm.WorkingBoxPanel.Controls.RemoveAt(0);
				}
			}	
		}
		
		public static void redrawWorkingBox()
		{
			// A negative CurrentMarkerNum means no mark is selected.
			if (mainForm.CurrentMarkerNum >= 0)
			{
				mainForm.ControlMarks[mainForm.CurrentMarkerNum].DrawPointsOfInterest();
			}
		}
		
		/// <summary>
		/// Callers clear the panel first and pass CurrentMarkerNum, so the mark drawn and the mark
		/// added are the same MarkBox control.
		/// </summary>
		public static void assignWorkingBoxPanel(int selectedWorkingBox, string type)
		{
			if (mainForm.CurrentMarkerNum < 0)
			{
				return;
			}
			mainForm.ControlMarks[mainForm.CurrentMarkerNum].DrawPointsOfInterest();
			
			mainForm.WorkingBoxPanel.Controls.Add(mainForm.ControlMarks[selectedWorkingBox]);
		}
		
		/// <summary>
		/// Has an event-handler signature so it can be attached to resize events. It returns early
		/// until Parent is set.
		/// </summary>
		public static void alignComponents(object sender, EventArgs e)
		{
			if (mainForm == null) return;
			
			if (mainForm.WorkingBoxPanel != null && mainForm.WorkingBoxPanelHolder != null)
			{
				// The working box is sized from preferences and centred in its holder using
				// integer halves.
				mainForm.WorkingBoxPanel.Size = new Size(mainForm.Preferences.markDisplayWindowSize.Pixels, mainForm.Preferences.markDisplayWindowSize.Pixels);
				
				int i = (mainForm.WorkingBoxPanelHolder.Width / 2) -  (mainForm.WorkingBoxPanel.Width / 2);
				int j = (mainForm.WorkingBoxPanelHolder.Height / 2) - (mainForm.WorkingBoxPanel.Height / 2);
				mainForm.WorkingBoxPanel.Location = new System.Drawing.Point(i,j);
				if (mainForm.dgv != null) mainForm.dgv.Width = mainForm.WorkingBoxPanelHolder.Width - 12;
			}

			if (mainForm.NavPanel != null && mainForm.NavPanelHolder != null)
			{
				// Scales NavPanel by how far the holder has grown. An original panel of 400x300 in
				// a 500x400 holder becomes 800x600 once the holder is 1000x800. The multiplication
				// comes before the integer division.
				mainForm.NavPanel.Width = origNavPanelSize.Width * mainForm.NavPanelHolder.Size.Width / origNavPanelHolderSize.Width;
				mainForm.NavPanel.Height = origNavPanelSize.Height * mainForm.NavPanelHolder.Size.Height / origNavPanelHolderSize.Height;

				// Redraws only when a scan is loaded.
				if ((imageFile.ScanWidth > 0) && (imageFile.ScanHeight) > 0)
				{
					mainForm.NavPanel.drawComponents(true);
				}
				
				int i = (mainForm.NavPanelHolder.Width / 2) -  (mainForm.NavPanel.Width / 2);
				int j = (mainForm.NavPanelHolder.Height / 2) - (mainForm.NavPanel.Height / 2);
				mainForm.NavPanel.Location = new System.Drawing.Point (i, j);
			}

			if (mainForm.NavPanelHolder != null &&
			    mainForm.dgv != null &&
			    mainForm.BtnMakeGrid != null &&
			    mainForm.BtnFit != null &&
			    mainForm.BtnSearch != null &&
			    mainForm.CbShowPredictions != null)
			{
//(Bottom Right Controls within the NavPanelHolder) ***********************************Bottom Right Controls
				Button mmg = mainForm.BtnMakeGrid;
				Button mef = mainForm.BtnFit;
				Button mea = mainForm.BtnSearch;

				// Puts the bottom row of buttons and the checkbox 10 pixels above PnlBottomRight's
				// bottom edge. The grid then fills down to 10 pixels above them.
				mmg.Top = mef.Top = mea.Top = mainForm.CbShowPredictions.Top = mainForm.BtnSearchActive.Top 
					= mainForm.PnlBottomRight.Bottom - mainForm.BtnMakeGrid.Height - 10; 

				mainForm.dgv.Height = mainForm.BtnMakeGrid.Top - 10 - mainForm.dgv.Top; 

				mainForm.CbShowPredictions.Left = mainForm.BtnFit.Right + 10;
			} //****************************************************************************Bottom Right Controls

			if (mainForm.NavPanelHolder != null) mainForm.AdjustHelpControls();
		}
	
		/// <summary>
		/// Shows the grid's and the make-grid button's bounds in a message box.
		/// </summary>
		public static void checkSize()
		{
			if (mainForm.dgv != null)
			{
				int h = mainForm.dgv.Height;
				int w = mainForm.dgv.Width;
				int t = mainForm.dgv.Top;
				int b = mainForm.dgv.Bottom;
				int l = mainForm.dgv.Left;
				int r = mainForm.dgv.Right;

				string s = string.Format("grid top,left,right,bottom, width, height: {0} {1} {2} {3} {4} {5}\n" , t,l,r,b,w,h);

				h = mainForm.BtnMakeGrid.Height;
				w = mainForm.BtnMakeGrid.Width;
				t = mainForm.BtnMakeGrid.Top;
				b = mainForm.BtnMakeGrid.Bottom;
				l = mainForm.BtnMakeGrid.Left;
				r = mainForm.BtnMakeGrid.Right;
				s += string.Format("button top,left,right,bottom, width, height: {0} {1} {2} {3} {4} {5}\n" , t,l,r,b,w,h);
				MessageBox.Show(s);
			}
		}

		public static void ensureMarkerVisibility()
		{
			mainForm.NavPanel.ensureMarkerInView();
		}

		public static void updateDrawingViews()
		{
			mainForm.NavPanel.updateDrawingView();			
		}


		
		public static void scrollGridView()
		{
			// DisplayedRowCount(true) also counts partly shown rows. For example, with first 5 and
			// count 10, rows 5 to 14 are visible, and selecting 20 scrolls row 20 to the top.
			int numVis = mainForm.dgv.DisplayedRowCount(true);
			int firstVis = mainForm.dgv.FirstDisplayedScrollingRowIndex;
			int lastVis = firstVis + numVis - 1;
			
			if (mainForm.CurrentMarkerNum < firstVis || mainForm.CurrentMarkerNum > lastVis)
			{
				mainForm.dgv.FirstDisplayedScrollingRowIndex = mainForm.CurrentMarkerNum;
			}
		}
		
		/// <summary>
		/// Moves the selection by Increment with wraparound. With 5 marks, 4+1 becomes 0, and 0-1
		/// gives -1 under C#'s %, which the next check turns into 4. It then syncs the panel, grid
		/// row and current cell, and the navigation view.
		/// </summary>
		public static void cycleWorkingBox(int Increment)
		{
				if (mainForm.ControlMarks.Count > 0)
				{
					clearWorkingBoxPanel();
					int target = mainForm.CurrentMarkerNum + Increment;
					target %= mainForm.ControlMarks.Count;					
					if (target >= mainForm.ControlMarks.Count) target = 0;
					if (target < 0) target = mainForm.ControlMarks.Count - 1;
					mainForm.CurrentMarkerNum = target;
					assignWorkingBoxPanel(mainForm.CurrentMarkerNum, "marker");
					scrollGridView();
					
					mainForm.dgv.ClearSelection();
					mainForm.dgv.Rows[mainForm.CurrentMarkerNum].Selected = true;
					// The current cell is set in column 1 of the selected row.
					mainForm.dgv.CurrentCell = mainForm.dgv[1, mainForm.CurrentMarkerNum];
					
					mainForm.ControlMarks[mainForm.CurrentMarkerNum].DrawPointsOfInterest();
					mainForm.NavPanel.donePanning();
				}
		}
		
		public static void deleteCurrentMarkBox()
		{
			if (mainForm.CurrentMarkerNum >= 0)
			{
				// The mark and its grid row are removed at the same index to keep the two lists
				// aligned. The row goes first: the grid leaves its current cell (which reads every row
				// back into the marks) and enters another row while the row is removed.
				int deleted = mainForm.CurrentMarkerNum;
				mainForm.dgv.Rows.RemoveAt(deleted);
				mainForm.ControlMarks.RemoveAt(deleted);
				// Resets from the saved index so the steps below start from the deleted position,
				// whatever the row change left in CurrentMarkerNum.
				mainForm.CurrentMarkerNum = deleted;
				
				if (mainForm.ControlMarks.Count < 3) mainForm.BtnFit.Enabled = false; else mainForm.BtnFit.Enabled = true;
				if (mainForm.ControlMarks.Count < 1) mainForm.SaveControlPoints.Enabled = false; 

				clearWorkingBoxPanel();
				// Selection moves to the previous row: deleting index 3 of 5 selects 2. Deleting
				// index 0 keeps 0, which is the former second mark. Deleting the last remaining
				// mark leaves -1.
				if (mainForm.CurrentMarkerNum > 0)
				{
					mainForm.CurrentMarkerNum = mainForm.CurrentMarkerNum - 1;
					assignWorkingBoxPanel(mainForm.CurrentMarkerNum, "marker");
				}
				else
				{
					if (mainForm.ControlMarks.Count > 0)
					{
						mainForm.CurrentMarkerNum = 0;
						assignWorkingBoxPanel(mainForm.CurrentMarkerNum, "marker");
					}
					else
					{
						if (mainForm.ControlMarks.Count == 0) clearWorkingBoxPanel();
						mainForm.CurrentMarkerNum -= 1;
					}
				}
				
				if (mainForm.CurrentMarkerNum >= 0)
				{
					scrollGridView();
					mainForm.dgv.ClearSelection();
					mainForm.dgv.Rows[mainForm.CurrentMarkerNum].Selected = true;
					mainForm.ControlMarks[mainForm.CurrentMarkerNum].DrawPointsOfInterest();
				}

				// Any change to the marks makes the existing fit stale.
				mainForm.LSfit.IsValid = false;

				
				mainForm.NavPanel.donePanning();
				EnableButtons();
			}
		}		

		/// <summary>
		/// Hides the grid and panel while clearing them. Rows are cleared before marks, as in
		/// single deletion, and the index becomes -1. DoEvents then lets pending repaints run
		/// before returning.
		/// </summary>
		public static void deleteAllMarkBoxes()
		{	
		mainForm.LSfit.IsValid = false;
		mainForm.dgv.Visible = false;
		mainForm.WorkingBoxPanel.Visible = false;
		mainForm.dgv.Rows.Clear();
		mainForm.ControlMarks.Clear();
		mainForm.CurrentMarkerNum = -1;
		clearWorkingBoxPanel();
		mainForm.NavPanel.drawComponents(false);
		mainForm.NavPanel.Refresh();
		mainForm.dgv.Visible = true;
		mainForm.WorkingBoxPanel.Visible = true;
		
		mainForm.BtnFit.Enabled = false;
		mainForm.BtnSearch.Enabled = mainForm.BtnSearchActive.Enabled = false;
		
		mainForm.LSfit.IsValid = false;
			
		Application.DoEvents();	
		}
		
		/// <summary>
		/// Searching needs at least one mark and fitting needs three. Making a grid needs at least
		/// four marks and a map grid.
		/// </summary>
		public static void EnableButtons()
		{

		if (mainForm.ControlMarks.Count < 1)	mainForm.BtnSearch.Enabled = mainForm.BtnSearchActive.Enabled = false;
		else mainForm.BtnSearch.Enabled = mainForm.BtnSearchActive.Enabled = true;
		
		if (mainForm.ControlMarks.Count < 3) mainForm.BtnFit.Enabled = false; else mainForm.BtnFit.Enabled = true;
		
		if (mainForm.ControlMarks.Count > 3 && mainForm.MapInfo.GridExists) mainForm.BtnMakeGrid.Enabled = true; else mainForm.BtnMakeGrid.Enabled = false;
		}

		/// <summary>
		/// Relabels the predictions checkbox for CV or plain errors and re-runs the fit with
		/// Preferences as sender. It then pushes colour and sizes to every mark, refreshes the grid
		/// so the error column matches the new mode, and re-lays out and redraws the view when a
		/// scan is loaded.
		/// </summary>
		public static void applyPreferences()
		{

			if (mainForm.Preferences.WantCVErrors) 
			{
				mainForm.CbShowPredictions.Text = "Show CV Predictions";
				mainForm.btnTips.SetToolTip(mainForm.CbShowPredictions, "Draw cross-validated locations in active mark window");
			}
			else 
			{
				mainForm.CbShowPredictions.Text = "Show Predictions";
				mainForm.btnTips.SetToolTip(mainForm.CbShowPredictions, "Draw predicted locations in active mark window");
			}
			
			mainForm.BTN_Fit_Click(mainForm.Preferences, new EventArgs());
			foreach (MarkBox m in mainForm.ControlMarks)
			{
				m.MarkColor = mainForm.Preferences.MarkColor;
				m.TicLength = mainForm.Preferences.markSize.Pixels / 2;
				m.TicLength = mainForm.Preferences.markSize.Pixels;
				m.updatePropertiesAndDraw(mainForm.Preferences.markDisplayWindowSize.Pixels, mainForm.Preferences.markSearchRadius.Pixels);
			}
			UpdateGridViewFromMarks();
			alignComponents (null, null);
			if (Misc.imageFile.ScanWidth != 0) mainForm.NavPanel.updateDrawingView();
		}		
	}
}

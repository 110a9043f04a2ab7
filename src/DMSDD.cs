/*
 * Converts coordinates between degree-minute-second text and decimal degrees, and formats them as
 * DMS or decimal text according to the user's preference.
 */
using System;

namespace ZalsaTec {
	static class DMSDD {
		static char[] NegFlags = "-WSws".ToCharArray();

		// Get string of double in either decimal or DMS, depending on how user wants it.
		public static string ToDisplayString(double DD, bool WantDMS) {
			if (WantDMS)
				return ToDMS(DD);
			else
				return Convert.ToString(DD);
		}

		// string S input is assumed to be in DMS
		public static string ToDisplayString(string S, bool WantDMS) {
			double DD = ToDD(S);

			if (WantDMS)
				return ToDMS(DD);
			else
				return Convert.ToString(DD);
		}

		public static string ToDMS(string Text) {
			return ToDMS(ToDD(Text));
		}

		public static double ToDD(string DMS)
		{
			bool West=false;

			// A '-', W or S in either case makes the value negative; "12 30 36W" yields -12.51,
			// and text that fails to parse yields -999.
			if (DMS.IndexOfAny (NegFlags) >= 0)
			{
				West = true;
				DMS = DMS.ToUpper().Replace('-',' ').Replace('W',' ').Replace('S',' ');
			}
		
			double d;
			try
			{
				string[] S = DMS.Trim().Split (new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
				d = Convert.ToDouble(S[0]);
				if (S.Length>1) d += Convert.ToDouble(S[1])/60.0;
				if (S.Length>2) d += Convert.ToDouble(S[2])/3600.0;
				if (West) d = -d;
			}
			catch
			{
				d=-999;
			}
			return d;
		}
	
		private static string ToDMS(double DD)
		{
			int deg, min;
			double sec;
			string S;

			if (DD >= 0.0)
			{
				S="";
			}
			else
			{
				S="-";
				DD = Math.Abs(DD);
			}
			deg = (int) Math.Floor(DD);
			sec = 60.0 * (DD - deg);
			min = (int) Math.Floor(sec);
			sec = 60.0 * (sec-min);
		
			// Seconds are rounded to three places before carrying, so 59.9996 seconds becomes 0
			// seconds and one more minute.
			sec = Math.Round(sec, 3);
			while (sec >= 60.0)
			{
				min ++;
				sec -= 60;
			}
			while (min >= 60)
			{
				deg ++;
				min -= 60;
			}
			S += String.Format("{0:d2} {1:d2} {2:f3}",deg, min, sec);
			return S;
		}
	}
}

using System;
using System.Linq;

namespace ZalsaTec
{
    // class that is only concerned with getting a string into an appropriate numeric value
    // NOT MATH RELATED...SIMPLE TOKENS ONLY
    // some possible text values
    // 1pt ==> number = 1, text = "pt" (point)
    // 1in ==> number = 1,,need dots per Inch to make actual inches, so text = "in" and dpi will be based on image res or user setting
    // 25.4mm ==> number = 25.4, text "mm"
    // 25 ==> number = 25, text "" ... pixel unit
    // "" ==> number 0 (not aa number, no text) text = "" ==> pixel unit

    public class MapLength
    {
        string text; //1pt, 1in, 1, 1.5, mm
        double numericValue;
        int dpi;
        int pixels;

        public MapLength(string S) 
        {
            //no inherent DPI value give or guessable
            // we cannot infer pixels from 
            text = S;
            numericValue = extractValue();
            // Pixels stay 0 until DPI or Text is assigned.
            pixels = 0;
            dpi = 0;
        }

        public MapLength (string S, int DPI)
        {
            //we know dpi and tokenized input
            //we can guess at pixels
            text = S;
            // dpi and numericValue must be set before pixelCount, which reads both.
            dpi = DPI;
            numericValue = extractValue();
            pixels = pixelCount();
        }

        public int Pixels
        {
            get { return pixels; }
            set {pixels = value;}
        }

        public double Value
        {
            get { return numericValue; }
            set { return; }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                numericValue = extractValue();
                pixels = pixelCount();
            }
        }

        public int DPI
        {
            get { return dpi; }
            set
            {
                dpi = value;
                pixels = pixelCount();
            }
        }

        /// <summary>
        /// E.g. 2mm at 300 dpi is 23.6, rounded to 24; "pt" falls through to the pixel branch, so
        /// 1pt is 1 pixel.
        /// </summary>
        private int pixelCount()
        {
            // Text that failed to parse gives -1, so it ends up as 0 pixels.
            if (numericValue <= 0) return 0;
                
            else if (text.ToUpper().Contains("MM")) // 1 mm => dpi/25.4
                return (int)Math.Round((double)numericValue * dpi / 25.4);
                
            else if (text.ToUpper().Contains("IN")) // 1 in => dpi pixels
                return (int)Math.Round((double)numericValue * dpi);
                
            else //assume pixel units
                return (int)Math.Round((double)numericValue);
        }

        private double extractValue()
        {
            // Units are matched case-insensitively in this order; "p" catches both "pt" and "px".
            // The number is whatever precedes the first match.
            int i = text.ToLower().IndexOf("in");
            if (i < 0) i = text.ToLower().IndexOf("mm");
            if (i < 0) i = text.ToLower().IndexOf("p");

            //assume numeric
            if (i < 0) i = text.Length;

            // Empty or non-numeric text gives -1; parsing follows the current culture's decimal
            // separator.
            try
            {
                return System.Convert.ToDouble(text.Substring(0, i));
            }
            catch { return -1; }

        }
    }
}

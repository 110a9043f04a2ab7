/*
 * Wraps one mutable Point, given at construction and read or replaced through markXY.
 */
using System.Drawing;

namespace ZalsaTec
{
	class ControlMark
	{
		private Point markXYInternal;
		public ControlMark(Point markXY)
		{
			markXYInternal = markXY;
		}
		public Point markXY
		{
			get {return this.markXYInternal;}
			set {markXYInternal = value;}
		}
	}
}

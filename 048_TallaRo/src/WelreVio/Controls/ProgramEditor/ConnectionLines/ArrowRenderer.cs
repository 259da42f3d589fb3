/*
 * Draws and measures the end markers of connection lines: an optional conversion dot, then a
 * plain, open or doubled arrowhead, and for singleton markers a bar across the line. ElementCursor
 * starts at the tip. Each drawing step places its shape behind the current position and then moves
 * the position back along the line, so elements stack away from the tip in the order they are
 * drawn. MeasureArrowLength adds up the same element sizes without drawing, and both paths reject
 * the flag combinations that ValidateElements forbids.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallaRo.Controls;

namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
	public static class ArrowRenderer
	{
		/// <summary>
		/// Rejects OpenArrow unless it stands alone or only with Singleton, and rejects
		/// LeadingArrow, TrailingArrow and Singleton set all together.
		/// </summary>
		private static void ValidateElements(ArrowElement elements)
		{
			if (elements != ArrowElement.OpenArrow && elements != (ArrowElement.OpenArrow | ArrowElement.Singleton)
			    && (elements & ArrowElement.OpenArrow) == ArrowElement.OpenArrow)
				throw new ArgumentException("Open arrow cannot be combined with any other type of arrow element");
			if ((elements & (ArrowElement.LeadingArrow | ArrowElement.TrailingArrow | ArrowElement.Singleton))
			    == (ArrowElement.LeadingArrow | ArrowElement.TrailingArrow | ArrowElement.Singleton))
				throw new ArgumentException("Arrows cannot be array and singleton at the same time");
		}

		public static float MeasureArrowLength(ArrowElement elements, float scale)
		{
			return MeasureArrowLength(elements, scale, ArrowDirection.Right);
		}

		public static float MeasureArrowLength(ArrowElement elements, float scale, ArrowDirection direction)
		{
			ValidateElements(elements);
			if (elements == ArrowElement.None) return 0;
			// The cursor is built only to reuse its size properties; its start point and white
			// color play no part in the sum, and sizes do not depend on direction.
			var cursor = new ElementCursor(
				PointF.Empty, direction, HighDPIHelper.Rescale(8) * scale, Color.White);

			float length = 0.0f;
			// Worked example with a base size of 8: conversion adds 8/1.8 ≈ 4.44, an array adds
			// two arrowheads of 5, a singleton adds 5 plus two spans of 1, and anything else adds
			// 10, so Conversion with Array gives about 14.44.
			if ((elements & ArrowElement.Conversion) == ArrowElement.Conversion)
				length += cursor.ConversionSize;
			if ((elements & ArrowElement.Array) == ArrowElement.Array)
				length += cursor.ArrayArrowSize*2;
			else if ((elements & ArrowElement.Singleton) == ArrowElement.Singleton)
				length += cursor.ArrayArrowSize + cursor.SpanSize*2;
			else
				length += cursor.NormalArrowSize;
			return length;
		}

		/// <summary>
		/// Width across the line equals the base arrowhead height; Left and Right lay the length
		/// along X, Down along Y, and any other direction yields an empty size.
		/// </summary>
		public static SizeF MeasureArrow(ArrowElement elements, ArrowDirection direction, float scale)
		{
			float length = MeasureArrowLength(elements, scale, direction);
			float width = HighDPIHelper.Rescale(8) * scale;
			switch (direction)
			{
				case ArrowDirection.Left:
				case ArrowDirection.Right:
					return new SizeF(length, width);
				case ArrowDirection.Down:
					return new SizeF(width, length);
				default:
					return SizeF.Empty;
			}
		}

		/// <summary>
		/// The tip is drawn at location, and each element after the first starts where the previous
		/// one left the cursor; None returns before validation.
		/// </summary>
		public static void DrawArrow(PaintEventArgs args, ArrowElement elements, ArrowDirection direction, Point location, Color color,
		                             float scale,
		                             Color backgroundColor)
		{
			if (elements == ArrowElement.None) return;
			ValidateElements(elements);

			var cursor = new ElementCursor(
				location, direction, HighDPIHelper.Rescale(8) * scale, color);

			// The conversion dot is drawn first, so it sits at the tip and pushes the arrowheads
			// back by its diameter.
			if ((elements & ArrowElement.Conversion) == ArrowElement.Conversion)
				cursor.DrawConversion(args);
			// Array draws two half-length arrowheads one behind the other: the first is hollow
			// only when all ElementNullability bits are set, the second is hollow when any
			// Nullability bit is set.
			if ((elements & ArrowElement.Array) == ArrowElement.Array)
			{
				cursor.DrawArrayArrow(args,
				                      (elements & ArrowElement.ElementNullability)
				                      != ArrowElement.ElementNullability,
				                      backgroundColor);
				cursor.DrawArrayArrow(args,
				                      (elements & ArrowElement.Nullability) == 0,
				                      backgroundColor);
			}
			else if ((elements & ArrowElement.Singleton) == ArrowElement.Singleton)
			{
				if ((elements & ArrowElement.OpenArrow) == ArrowElement.OpenArrow)
					cursor.DrawOpenArrow(args, backgroundColor);
				else
					cursor.DrawArrayArrow(args,
					                      (elements & ArrowElement.Nullability) == 0,
					                      backgroundColor);
			}
			else if ((elements & ArrowElement.OpenArrow) == ArrowElement.OpenArrow)
				cursor.DrawOpenArrow(args, backgroundColor);
			else
				cursor.DrawNormalArrow(args,
				                       (elements & ArrowElement.Nullability) == 0,
				                       backgroundColor);

			// The singleton bar follows the arrowhead after a gap of two pen widths.
			if ((elements & ArrowElement.Singleton) == ArrowElement.Singleton)
			{
				cursor.AddSpan();
				cursor.DrawSingleton(args);
			}
		}

		/// <summary>
		/// Mutable value type used through one local variable per call, so each draw or move on
		/// that variable advances the same position.
		/// </summary>
		private struct ElementCursor
		{
		    #region Variables 
		    
			/// <summary>
			/// Full arrowhead height across the line; every other dimension is derived from it.
			/// </summary>
			private readonly float size;
			private readonly ArrowDirection direction;
			private readonly Color color;
			private PointF currentPosition;
			#endregion

		    #region Constructors

			public ElementCursor(PointF startPosition, ArrowDirection direction, float size,
			                     Color color)
			{
				currentPosition = startPosition;
				this.direction = direction;
				this.size = size;
				this.color = color;
			}

            #endregion

		    #region Properties

			public float Size => size;

			public PointF CurrentPosition => currentPosition;

			/// <summary>
			/// With size 8: conversion ≈ 4.44, normal arrow 10, array and open arrows 5, pen width
			/// and span 1.
			/// </summary>
			public float ConversionSize => size/1.8f;

			public float NormalArrowSize => size*1.25f;

			public float ArrayArrowSize => NormalArrowSize/2;

			public float OpenArrowSize => NormalArrowSize/2;

			private float PenWidth => size/8;

			public float SpanSize => PenWidth;

			#endregion

		    #region Public methods

			/// <summary>
			/// Steps away from the tip, opposite to direction, by whole pixels; a direction other
			/// than the three listed leaves the position unchanged.
			/// </summary>
			private void Move(int size)
			{
				switch (direction)
				{
					case ArrowDirection.Right:
						currentPosition.X -= size;
						break;
					case ArrowDirection.Left:
						currentPosition.X += size;
						break;
					case ArrowDirection.Down:
						currentPosition.Y -= size;
						break;
				}
			}

			/// <summary>
			/// The move is truncated: a pen width of 1.25 moves 2, not 2.5.
			/// </summary>
			public void AddSpan()
			{
				Move((int)(PenWidth*2));
			}

			public void DrawOpenArrow(PaintEventArgs args, Color backgroundColor)
			{
				DrawArrow(args, false, false, OpenArrowSize, backgroundColor);
			}

			public void DrawNormalArrow(PaintEventArgs args, bool filled, Color backgroundColor)
			{
				DrawArrow(args, filled, true, NormalArrowSize, backgroundColor);
			}

			public void DrawArrayArrow(PaintEventArgs args, bool filled, Color backgroundColor)
			{
				DrawArrow(args, filled, true, ArrayArrowSize, backgroundColor);
			}

			/// <summary>
			/// Builds a triangle with its point at the cursor and its base length behind, spanning
			/// size across the line, with all points shifted half a pen width across. Closed shapes
			/// are filled with color, or with backgroundColor when hollow, and then outlined; open
			/// ones draw only the two sides with a doubled pen. The cursor then moves back by
			/// length; an unknown direction draws nothing and does not move it.
			/// </summary>
			private void DrawArrow(PaintEventArgs args, bool filled, bool closed, float length, Color backgroundColor)
			{
				PointF[] arrowPoints = null;
				float smoothing = (PenWidth/2);
				switch (direction)
				{
					case ArrowDirection.Right:
						arrowPoints = new[]
						              {
							              new PointF(currentPosition.X - length,
							                         currentPosition.Y + size/2 - smoothing),
							              new PointF(currentPosition.X, currentPosition.Y - smoothing),
							              new PointF(currentPosition.X - length,
							                         currentPosition.Y - size/2 - smoothing)
						              };
						currentPosition.X -= length;
						break;
					case ArrowDirection.Left:
						arrowPoints = new[]
						              {
							              new PointF(currentPosition.X + length,
							                         currentPosition.Y - size/2 - smoothing),
							              new PointF(currentPosition.X, currentPosition.Y - smoothing),
							              new PointF(currentPosition.X + length,
							                         currentPosition.Y + size/2 - smoothing)
						              };
						currentPosition.X += length;
						break;
					case ArrowDirection.Down:
						arrowPoints = new[]
						              {
							              new PointF(currentPosition.X - size/2 - smoothing,
							                         currentPosition.Y - length),
							              new PointF(currentPosition.X - smoothing, currentPosition.Y),
							              new PointF(currentPosition.X + size/2 - smoothing,
							                         currentPosition.Y - length)
						              };
						currentPosition.Y -= length;
						break;
				}
				if (arrowPoints != null)
				{
					if (closed)
					{
						using (var backgroundBrush = new SolidBrush(filled ? color : backgroundColor))
							args.Graphics.FillPolygon(backgroundBrush, arrowPoints);
					}
					using (var arrowPen = new Pen(color, closed ? PenWidth : PenWidth*2))
					{
						arrowPen.LineJoin = LineJoin.MiterClipped;
						arrowPen.MiterLimit = 1.5f;

						if (closed) args.Graphics.DrawPolygon(arrowPen, arrowPoints);
						else args.Graphics.DrawLines(arrowPen, arrowPoints);
					}
				}
			}

			/// <summary>
			/// Draws a bar across the line at the cursor, size plus one pen width long, using the
			/// configured connection line width; smoothing switches to HighSpeed for the stroke and
			/// is then restored.
			/// </summary>
			private void DrawSingletonLine(PaintEventArgs args, Color color)
			{
				SmoothingMode state = args.Graphics.SmoothingMode;
				args.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
				float smoothing = (PenWidth/2f);

				using (var singletonLinePen = new Pen(color, DRAMEVANSettings.Instance.Options.ProgramEditorSettings.ProgramEditorConnectionLineWidth
				))

				{
					switch (direction)
					{
						case ArrowDirection.Left:
						case ArrowDirection.Right:
							args.Graphics.DrawLine(singletonLinePen,
							                       currentPosition.X,
							                       currentPosition.Y - size/2 - singletonLinePen.Width/2 - smoothing,
							                       currentPosition.X,
							                       currentPosition.Y + size/2 + singletonLinePen.Width/2 - smoothing);
							break;
						case ArrowDirection.Down:
							args.Graphics.DrawLine(singletonLinePen,
							                       currentPosition.X - size/2 - singletonLinePen.Width/2 - smoothing,
							                       currentPosition.Y,
							                       currentPosition.X + size/2 + singletonLinePen.Width/2 - smoothing,
							                       currentPosition.Y);
							break;
					}
				}

				args.Graphics.SmoothingMode = state;
			}

			public void DrawSingleton(PaintEventArgs args)
			{
				// The cast binds before the division, so this divides integers: a line width of
				// 3.5 moves (int)3.5/2 = 1 pixel.
				Move((int)DRAMEVANSettings.Instance.Options.ProgramEditorSettings.ProgramEditorConnectionLineWidth/2);
				DrawSingletonLine(args, color);
				AddSpan();
			}

			/// <summary>
			/// Places a square of side ConversionSize directly behind the cursor, paints it with
			/// the AppWorkspace system brush and fills a circle in color on top, then moves back by
			/// ConversionSize; an unknown direction fills an empty rectangle and leaves the cursor
			/// in place.
			/// </summary>
			public void DrawConversion(PaintEventArgs args)
			{
				float halfSize = ConversionSize/2;
				float smoothing = (PenWidth/2);

                RectangleF rectangle;
				switch (direction)
				{
					case ArrowDirection.Right:
						rectangle = new RectangleF(
							currentPosition.X - halfSize - halfSize,
							currentPosition.Y - halfSize - smoothing,
							halfSize + halfSize,
							halfSize + halfSize);
						currentPosition.X -= ConversionSize;
						break;
					case ArrowDirection.Left:
						rectangle = new RectangleF(
							currentPosition.X,
							currentPosition.Y - halfSize - smoothing,
							halfSize + halfSize,
							halfSize + halfSize);
						currentPosition.X += ConversionSize;
						break;
					case ArrowDirection.Down:
						rectangle = new RectangleF(
							currentPosition.X - halfSize - smoothing,
							currentPosition.Y - halfSize - halfSize,
							halfSize + halfSize,
							halfSize + halfSize);
						currentPosition.Y -= ConversionSize;
						break;
					default:
						rectangle = Rectangle.Empty;
						break;
				}

				args.Graphics.FillRectangle(SystemBrushes.AppWorkspace, rectangle);
				using (var conversionBrush = new SolidBrush(color))
					args.Graphics.FillEllipse(conversionBrush, rectangle);
			}

            #endregion
		}
	}
}

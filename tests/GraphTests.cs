/*
 * Renders a Graph into a bitmap and checks pixel colors against where the graph's private CScale
 * maps points and edges. Each test builds the graph with NewGraph and draws it with Render. It
 * then reads the scale by reflection, which is valid only after a draw or InitScale. Grid-step
 * tests install label converters that record each value the graph asks them to format.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using Xunit;

namespace ECU_Calib.Tests
{
	public class GraphTests
	{
		private const int Width = 600;
		private const int Height = 400;

		// Серии x, y через один, как их передает хост
		private static Graph NewGraph(params double[][] series)
		{
			Graph graph = new Graph();
			graph.MaxX = 100;
			graph.MaxY = 100;
			// A red border lets AssertBorder tell the frame apart from the white bitmap
			// background.
			graph.BorderColor = System.Drawing.Color.Red;
			ArrayList all = new ArrayList();
			foreach (double[] s in series)
			{
				// Each double[] is wrapped as an ArrayList of boxed doubles, the same flat x, y
				// layout the example program uses.
				all.Add(new ArrayList(s));
			}
			graph.Drop2Array(all);
			return graph;
		}

		private static Bitmap Render(Graph graph, int width, int height)
		{
			// The size is set before drawing, so the scale is computed from the bitmap size.
			graph.Size = new System.Drawing.Size(width, height);
			Bitmap bmp = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(System.Drawing.Color.White);
				graph.Draw(g);
			}
			return bmp;
		}

		private static CScale ScaleOf(Graph graph)
		{
			// Reads the private field named "scale" by reflection, so renaming that field breaks
			// every test that uses this helper.
			return (CScale)typeof(Graph).GetField("scale", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(graph);
		}

		// Цвет пикселя близок к c (текст сглажен)
		private static bool Is(Bitmap bmp, int x, int y, System.Drawing.Color c)
		{
			System.Drawing.Color p = bmp.GetPixel(x, y);
			// A difference below 64 on each channel still counts as a match, so anti-aliased edges
			// of text and markers pass.
			return Math.Abs(p.R - c.R) < 64 && Math.Abs(p.G - c.G) < 64 && Math.Abs(p.B - c.B) < 64;
		}

		// Цвет маркера точки (x, y), куда ее ставит CScale
		private static bool MarkerIs(Bitmap bmp, CScale scale, double x, double y, System.Drawing.Color c)
		{
			return Is(bmp, scale.G2S_X(x), scale.G2S_Y(y), c);
		}

		private static int Count(Bitmap bmp, Rectangle area, System.Drawing.Color c)
		{
			int n = 0;
			for (int x = area.Left; x < area.Right; x++)
			{
				for (int y = area.Top; y < area.Bottom; y++)
				{
					if (Is(bmp, x, y, c))
					{
						n++;
					}
				}
			}
			return n;
		}

		private static Rectangle PlotArea(CScale scale)
		{
			// The screen bounds are truncated to int, and Right and Bottom are exclusive in the
			// rectangles that Count scans.
			return Rectangle.FromLTRB((int)scale.MinX_Screen, (int)scale.MinY_Screen, (int)scale.MaxX_Screen, (int)scale.MaxY_Screen);
		}

		// Рамка толщиной 2 по краям области графика; сетка поверх нее пунктиром
		private static void AssertBorder(Bitmap bmp, Rectangle plot)
		{
			// Each strip is 2 pixels wide and straddles an edge. Only more than half of it must be
			// red, because the dashed grid covers part of the border.
			Assert.True(Count(bmp, new Rectangle(plot.Left - 1, plot.Top, 2, plot.Height), System.Drawing.Color.Red) > plot.Height / 2);
			Assert.True(Count(bmp, new Rectangle(plot.Right - 1, plot.Top, 2, plot.Height), System.Drawing.Color.Red) > plot.Height / 2);
			Assert.True(Count(bmp, new Rectangle(plot.Left, plot.Top - 1, plot.Width, 2), System.Drawing.Color.Red) > plot.Width / 2);
			Assert.True(Count(bmp, new Rectangle(plot.Left, plot.Bottom - 1, plot.Width, 2), System.Drawing.Color.Red) > plot.Width / 2);
		}

		[Fact]
		public void FrameHasBorderTitleAndCaptions()
		{
			Graph graph = NewGraph();
			graph.TextColor = System.Drawing.Color.Blue;
			graph.Title = "Title";
			graph.AxisX = "Axis X";
			graph.AxisY = "Axis Y";
			Bitmap bmp = Render(graph, Width, Height);

			AssertBorder(bmp, PlotArea(ScaleOf(graph)));
			// The top 50 rows must hold the title, the bottom 30 the X caption, and the left 25
			// columns the Y caption.
			Assert.True(Count(bmp, new Rectangle(0, 0, Width, 50), System.Drawing.Color.Blue) > 20);
			Assert.True(Count(bmp, new Rectangle(0, Height - 30, Width, 30), System.Drawing.Color.Blue) > 10);
			Assert.True(Count(bmp, new Rectangle(0, 50, 25, Height - 100), System.Drawing.Color.Blue) > 10);
		}

		[Fact]
		public void ResizedGraphFillsNewSize()
		{
			Graph graph = NewGraph();
			Render(graph, 300, 200);
			Bitmap bmp = Render(graph, Width, Height);
			Rectangle plot = PlotArea(ScaleOf(graph));

			// After growing from 300x200 to 600x400, the plot is expected to end at 580 and 350,
			// so the scale is rebuilt from the new size.
			Assert.Equal(Width - 20, plot.Right);
			Assert.Equal(Height - 50, plot.Bottom);
			AssertBorder(bmp, plot);
		}

		[Fact]
		public void TwoSeriesArePlottedWhereScalePutsThem()
		{
			// The test expects the first series in orange and the second in green.
			Graph graph = NewGraph(new double[] { 10, 80, 50, 90, 90, 70 }, new double[] { 10, 20, 50, 10, 90, 30 });
			Bitmap bmp = Render(graph, Width, Height);
			CScale scale = ScaleOf(graph);

			Assert.True(MarkerIs(bmp, scale, 10, 80, System.Drawing.Color.Orange));
			Assert.True(MarkerIs(bmp, scale, 50, 90, System.Drawing.Color.Orange));
			Assert.True(MarkerIs(bmp, scale, 90, 70, System.Drawing.Color.Orange));
			Assert.True(MarkerIs(bmp, scale, 10, 20, System.Drawing.Color.Green));
			Assert.True(MarkerIs(bmp, scale, 50, 10, System.Drawing.Color.Green));
			Assert.True(MarkerIs(bmp, scale, 90, 30, System.Drawing.Color.Green));
		}

		[Fact]
		public void ClosePointsMergeAndNothingLeavesPlotArea()
		{
			// 10.1 ляжет на тот же пиксель, что и 10; 150 и 130 - за пределами осей
			Graph graph = NewGraph(new double[] { 10, 50, 10.1, 90, 30, 50, 150, 130 });
			Bitmap bmp = Render(graph, Width, Height);
			CScale scale = ScaleOf(graph);
			Rectangle plot = PlotArea(scale);

			Assert.True(MarkerIs(bmp, scale, 10, 50, System.Drawing.Color.Orange));
			// Because 10.1 maps to the same pixel column as 10, the test expects no orange marker
			// at the second point. The last assertion requires every orange pixel in the bitmap to
			// lie inside the plot area, so out-of-range points are not drawn outside it.
			Assert.False(MarkerIs(bmp, scale, 10.1, 90, System.Drawing.Color.Orange));
			Assert.True(MarkerIs(bmp, scale, 30, 50, System.Drawing.Color.Orange));
			Assert.True(Count(bmp, plot, System.Drawing.Color.Orange) > 0);
			Assert.Equal(Count(bmp, new Rectangle(0, 0, Width, Height), System.Drawing.Color.Orange), Count(bmp, plot, System.Drawing.Color.Orange));
		}

		// Конвертеры запоминают, какие значения у них просят; первое - для замера ширины подписи
		private static double LabelStep(ArrayList asked, double max)
		{
			// Converter call 0 formats the maximum, and labels start at call 1 with value 0. For
			// that reason call 2 holds the step. For max 100, the values 100, 0, 25, 50, 75, 100
			// pass this check and give a step of 25.
			Assert.Equal(max, (double)asked[0]);
			double step = (double)asked[2];
			for (int i = 1; i < asked.Count; i++)
			{
				Assert.Equal((i - 1) * step, (double)asked[i], 6);
			}
			double last = (double)asked[asked.Count - 1];
			// The last label must not exceed the maximum, and one more step must go past it.
			Assert.True(last <= max && last + step > max);
			return step;
		}

		private static double[] GridSteps(double maxX, double maxY)
		{
			Graph graph = NewGraph();
			graph.MaxX = maxX;
			graph.MaxY = maxY;
			ArrayList xs = new ArrayList();
			ArrayList ys = new ArrayList();
			// Each converter records the values it is asked to format and returns the plain number
			// as text.
			graph.SetConvertX(delegate(double x) { xs.Add(x); return x.ToString(); });
			graph.SetConvertY(delegate(double y) { ys.Add(y); return y.ToString(); });
			Render(graph, Width, Height);
			return new double[] { LabelStep(xs, maxX), LabelStep(ys, maxY) };
		}

		[Fact]
		public void GridStepHalvesWhileLabelsHaveRoom()
		{
			foreach (double step in GridSteps(100, 100))
			{
				Assert.True(step < 100);
				// The step must be 100 divided by a power of two. For example, 12.5 gives log2(8)
				// = 3, which has no fractional part.
				Assert.Equal(0, Math.Log(100 / step, 2) % 1, 6);
			}
		}

		[Fact]
		public void GridStepGrowsWhenLabelsWouldNotFit()
		{
			foreach (double step in GridSteps(10000, 5000))
			{
				Assert.True(step > 100);
				// For large ranges the step must be above 100 and a whole multiple of 100.
				Assert.Equal(0, step % 100);
			}
		}

		[Fact]
		public void NegativeMinimaMoveTheAxes()
		{
			Graph graph = NewGraph(new double[] { -40, -40, 90, 90 });
			graph.MinX = -50;
			graph.MinY = -50;
			Bitmap bmp = Render(graph, Width, Height);
			CScale scale = ScaleOf(graph);

			Assert.Equal(-50, scale.MinX_Graph);
			// Both markers are checked at the mapped pixels, so the axes shift with the negative
			// minima.
			Assert.True(MarkerIs(bmp, scale, -40, -40, System.Drawing.Color.Orange));
			Assert.True(MarkerIs(bmp, scale, 90, 90, System.Drawing.Color.Orange));

			// на 2100 единиц подписи через 100 не поместятся: шаг растет
			ArrayList xs = new ArrayList();
			// The X range becomes -2000..100, or 2100 units. The test expects the second formatted
			// label to still be below -100.
			graph.MinX = -2000;
			graph.SetConvertX(delegate(double x) { xs.Add(x); return x.ToString(); });
			Render(graph, Width, Height);
			Assert.True((double)xs[2] < -100);
		}

		[Fact]
		public void PointsComeBackAfterMinXOrDataChange()
		{
			Graph graph = NewGraph(new double[] { 10, 10, 30, 30, 60, 60, 90, 90 });
			graph.MinX = 50;
			Render(graph, Width, Height);
			// After MinX returns to 0, the point at x = 10, which was hidden by MinX 50, must be
			// drawn again.
			graph.MinX = 0;
			Bitmap bmp = Render(graph, Width, Height);
			Assert.True(MarkerIs(bmp, ScaleOf(graph), 10, 10, System.Drawing.Color.Orange));

			// новые данные после того, как начало сдвинулось
			graph.MinX = 50;
			Render(graph, Width, Height);
			// New data is loaded while MinX is 50. After the next draw, its first point must show.
			graph.Drop2Array(new ArrayList(new object[] { new ArrayList(new double[] { 70, 20, 80, 30 }) }));
			bmp = Render(graph, Width, Height);
			Assert.True(MarkerIs(bmp, ScaleOf(graph), 70, 20, System.Drawing.Color.Orange));
		}

		[Fact]
		public void WithMoreThanSixSeriesLaterStartOfFirstOrSeventhSetsPointCount()
		{
			double[] none = new double[0];

			// [6] начинается правее: две его точки ограничивают [0]
			Graph graph = NewGraph(new double[] { 0, 10, 20, 10, 40, 10, 60, 10 }, none, none, none, none, none, new double[] { 20, 50, 40, 50 });
			Bitmap bmp = Render(graph, Width, Height);
			Assert.True(MarkerIs(bmp, ScaleOf(graph), 20, 10, System.Drawing.Color.Orange));
			Assert.False(MarkerIs(bmp, ScaleOf(graph), 40, 10, System.Drawing.Color.Orange));

			// [0] начинается правее: две его точки ограничивают [6]
			graph = NewGraph(new double[] { 30, 10, 50, 10 }, none, none, none, none, none, new double[] { 0, 90, 20, 90, 40, 90, 60, 90 });
			bmp = Render(graph, Width, Height);
			Assert.True(MarkerIs(bmp, ScaleOf(graph), 20, 90, System.Drawing.Color.Green));
			Assert.False(MarkerIs(bmp, ScaleOf(graph), 40, 90, System.Drawing.Color.Green));
		}

		[Fact]
		public void EmptyListAndOddCountDrawWithoutThrowing()
		{
			Graph graph = NewGraph();
			Bitmap bmp = Render(graph, Width, Height);
			Rectangle plot = PlotArea(ScaleOf(graph));
			AssertBorder(bmp, plot);
			// With no data, the grid in GreedColor is still drawn and no orange marker appears.
			Assert.True(Count(bmp, plot, graph.GreedColor) > 0);
			Assert.Equal(0, Count(bmp, plot, System.Drawing.Color.Orange));

			// у последней точки нет y
			graph = NewGraph(new double[] { 10, 20, 30, 40, 50 });
			bmp = Render(graph, Width, Height);
			Assert.True(MarkerIs(bmp, ScaleOf(graph), 10, 20, System.Drawing.Color.Orange));
			Assert.True(MarkerIs(bmp, ScaleOf(graph), 30, 40, System.Drawing.Color.Orange));
		}

		[Fact]
		public void ScaleConvertsBothWaysWithYUpsideDown()
		{
			Graph graph = NewGraph();
			graph.Size = new System.Drawing.Size(Width, Height);
			// InitScale builds the scale without drawing, so the mapping can be checked directly.
			graph.InitScale();
			CScale scale = ScaleOf(graph);

			Assert.Equal((int)scale.MinX_Screen, scale.G2S_X(0));
			Assert.Equal((int)scale.MaxX_Screen, scale.G2S_X(100));
			// Y is inverted: graph 0 maps to the bottom screen edge and graph 100 to the top.
			Assert.Equal((int)scale.MaxY_Screen, scale.G2S_Y(0));
			Assert.Equal((int)scale.MinY_Screen, scale.G2S_Y(100));
			for (double v = 0; v <= 100; v += 25)
			{
				Assert.Equal(v, scale.S2G_X(scale.G2S_X(v)), 6);
				Assert.Equal(v, scale.S2G_Y(scale.G2S_Y(v)), 6);
			}
			// G2S отбрасывает дробную часть пикселя
			for (int p = 50; p <= 350; p += 60)
			{
				// G2S truncates, so a screen-to-graph-to-screen round trip may land one pixel
				// lower.
				Assert.InRange(scale.G2S_X(scale.S2G_X(p)), p - 1, p);
				Assert.InRange(scale.G2S_Y(scale.S2G_Y(p)), p - 1, p);
			}
		}

		[Fact]
		public void BackGroundColorPaintsBackground()
		{
			Graph graph = NewGraph();
			graph.Size = new System.Drawing.Size(Width, Height);
			graph.BackGroundColor = System.Drawing.Color.Navy;
			Bitmap bmp = new Bitmap(Width, Height);
			// DrawToBitmap goes through the control's own painting, so the background color is
			// applied. The corner pixel (2,2) must come out navy.
			graph.DrawToBitmap(bmp, new Rectangle(0, 0, Width, Height));

			Assert.True(Is(bmp, 2, 2, System.Drawing.Color.Navy));
		}
	}
}

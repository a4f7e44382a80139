/*
 * Opens a window filled by a Graph scaled to 0..60 on X and 0..100 on Y, gives it two point series
 * and runs the message loop until the window closes.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using ECU_Calib;

namespace ECU_Calib.Example
{
	/// <summary>
	/// Пример: форма с графиком из двух серий.
	/// </summary>
	public class Program
	{
		[STAThread]
		public static void Main()
		{
			Form form = new Form();
			form.Text = "ECU_Calib Graph";
			form.Size = new System.Drawing.Size(640, 480);

			Graph graph = new Graph();
			graph.Dock = DockStyle.Fill;
			graph.Title = "Lambda";
			graph.AxisX = "RPM, x100";
			graph.AxisY = "Load, %";
			graph.MaxX = 60;
			graph.MaxY = 100;

			// Серии: x и y через один
			ArrayList first = new ArrayList();
			ArrayList second = new ArrayList();
			// Steps of 5 from 0 through 60 give 13 points per series. Each point is pushed as x
			// then y into one flat list.
			for (int i = 0; i <= 60; i += 5)
			{
				first.Add((double)i);
				first.Add(50 + 40 * Math.Sin(i / 10.0));
				second.Add((double)i);
				second.Add(i * 1.5);
			}

			ArrayList series = new ArrayList();
			series.Add(first);
			series.Add(second);
			// Drop2Array takes a list whose items are the flat x, y lists, one per series.
			graph.Drop2Array(series);

			form.Controls.Add(graph);
			Application.Run(form);
		}
	}
}

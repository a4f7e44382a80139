/*
 * Draws its own Text in a settable color from the control's top-left corner, and repaints whenever
 * the color changes.
 */
using System.Windows.Forms;

namespace ECU_Calib
{
	/// <summary>
	/// Легенда графика: выводит свой текст цветом Color.
	/// </summary>
	public class LegendControl : System.Windows.Forms.UserControl
	{
		private System.Drawing.Color color = System.Drawing.Color.Black;

		// Цвет текста легенды
		public System.Drawing.Color Color
		{
			get
			{
				return color;
			}

			set
			{
				color = value;
				// Invalidate queues a repaint, so the new color shows without waiting for another
				// paint.
				this.Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(color);
			e.Graphics.DrawString(this.Text, this.Font, textBrush, 0, 0);
			// The brush is created on every paint and released right after use.
			textBrush.Dispose();
		}
	}
}

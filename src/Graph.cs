/*
 * A Windows Forms control that paints a line chart: a title band, axis names, a bordered plot
 * area, labelled dotted grid lines, and each series as a polyline with square markers.
 * OnSizeChanged copies the control size into GraphXWidth and GraphXHeigth. OnPaint calls Draw,
 * which draws the title, then the Y axis (which also draws the border and widens the left margin),
 * then the X axis, then the series, all through one shared CScale. Series arrive through
 * Drop2Array as lists of alternating x, y doubles, and label text comes from replaceable converter
 * delegates.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ECU_Calib
{
	/// <summary>
	/// Summary description for Graph.
	/// </summary>
	public class Graph : System.Windows.Forms.UserControl
	{
		protected System.Drawing.Font	titleFont  = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 18, System.Drawing.FontStyle.Bold);
		protected System.Drawing.Font	textFont   = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Regular);
		protected System.Drawing.Font	axisFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, System.Drawing.FontStyle.Regular);

		//+++
		public int GraphXWidth  = 0;
		/// <summary>
		/// Together with GraphXWidth, this is the control size as copied by OnSizeChanged; every
		/// margin and the plot rectangle are derived from the two, so they are 0 until the first
		/// resize.
		/// </summary>
		public int GraphXHeigth = 0;

		private string axisX = "<no name>";
		private string axisY = "<no name>";
		private string title = "<no name>";
		
		protected Point LastPoint = new Point();
		protected Point OldLegendPoint = new Point(-1, -1);
		
		private System.Drawing.Color markColor = System.Drawing.Color.Brown;
		
		public CGraphs gr = new CGraphs();

		/// <summary>
		/// Plot edges are textFieldX on the left (recomputed by DrawBorder), GraphXWidth -
		/// RightOffset on the right, ThresholdUpY at the top and GraphXHeigth - textFieldY at the
		/// bottom.
		/// </summary>
		private int RightOffset = 20;
		private int textFieldY  = 50;
		private int textFieldX  = 20;

		//+++
		private Pen	AxisPen;
		private Pen	BorderPen;
		private Pen GreedPen;

		private Point m_OldPnt;

		//+++
		private System.Drawing.Brush textBrush		= System.Drawing.Brushes.Black;

		private System.Drawing.Color  textColor		= System.Drawing.Color.FromArgb(255,255,255);
		private System.Drawing.Color  greedColor	= System.Drawing.Color.FromArgb(0,255,0);
		private System.Drawing.Color  borderColor	= System.Drawing.Color.FromArgb(0,255,0);
		private System.Drawing.Color  axislineColor	= System.Drawing.Color.FromArgb(0,255,0);
		private System.Drawing.Color  bkgcolor		= System.Drawing.Color.FromArgb(0,0,0);

		private float axisWidth = 3;
		private float greedWidth= 1;
		private float borderWidth=2;

		private float	ThresholdUpY = 50;

		private bool	bRightRect = false;

		private System.ComponentModel.IContainer components = null;
		
		private double m_grMax_X   = 100;	
		private double m_grMin_X   = 0;	
		private double m_grMin_Y   = 0;	
		private double m_grMax_Y   = 100;	

		/// <summary>
		/// Requested grid steps in data units; the axis methods work on a local copy that they may
		/// enlarge or halve, so these fields keep the requested value.
		/// </summary>
		private double m_grGreedX  = 100;	
		private double m_grGreedY  = 100;

		private double m_grSStepLineY =0;
		private double m_YWidth=30;

		private int m_grNumLinesY_1 =0;
		private int m_grNumLinesY_2 =0;

		private LegendControl _TransparentLegend = new LegendControl();
		private LegendControl _XLegend;
		private LegendControl _YLegend;

		private ValueXConvert _vxc=null;
		private ValueYConvert _vyc=null;

		public delegate string ValueXConvert(double oX);
		public delegate string ValueYConvert(double oY);
		
		private CScale scale = new CScale();
		
		public Graph()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			bkgcolor = System.Drawing.Color.FromArgb(0,0,0);
			axislineColor = System.Drawing.Color.FromArgb(0,255,0);

			textColor = System.Drawing.Color.FromArgb(255,255,255);
			
			greedColor = System.Drawing.Color.FromArgb(0,255,0);
			
			borderColor = System.Drawing.Color.FromArgb(0,255,0);

			markColor = System.Drawing.Color.FromArgb (50, System.Drawing.Color.Azure);
			
			// UserPaint with AllPaintingInWmPaint routes all drawing through OnPaint, and
			// ResizeRedraw repaints the whole control after each resize.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, false);
			this.SetStyle(ControlStyles.ResizeRedraw, true);

			// A Pen keeps the colour and width it was built with, so the property setters build
			// new pens instead of editing these.
			AxisPen = new Pen(AxisLineColor, AxisWidth);
			AxisPen.StartCap = LineCap.ArrowAnchor;
			GreedPen= new Pen(greedColor, greedWidth);
			GreedPen.DashStyle = DashStyle.Dot;
			BorderPen= new Pen(BorderColor, BorderWidth);

			m_OldPnt=new Point(-1,-1);

			// Default label formatters; the axis methods call whatever delegate GetConvertX/Y
			// returns.
			this.SetConvertX(new ValueXConvert(One2OneConvert));
			this.SetConvertY(new ValueYConvert(One2OneConvert));

			// Поставим в соответствие транспарант легенду
			_TransparentLegend.Left = -1000;
			_TransparentLegend.Top  = -1000;
			_TransparentLegend.Visible=true;
			_TransparentLegend.BackColor = Color.Transparent;
			_TransparentLegend.ForeColor = Color.Transparent;

			// Создаем дочерние легенды осей
			_XLegend = new LegendControl();
			_YLegend = new LegendControl();

			// Спрячем их
			_XLegend.Left = -1000;
			_XLegend.Top  = -1000;

			_YLegend.Left = -1000;
			_YLegend.Top  = -1000;

			// Пожелаем им Быть
			_XLegend.Visible=true;
			_YLegend.Visible=true;

			_XLegend.Color = Color.Black;
			_YLegend.Color = Color.Black;
			// Привяжем их к общей легенды
			this.Controls.Add(_TransparentLegend);
			this.Controls.Add(_XLegend);
			this.Controls.Add(_YLegend);

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		
		/// <summary>
		/// Index of the first x, y pair to draw, kept between paints so the scan in Draw resumes
		/// where it stopped; Drop2Array and the MinX setter reset it to 0.
		/// </summary>
		private int LastBegin = 0;
		private int End = 0;

		public void Draw(Graphics g)
		{
			// UpdateAxisY calls DrawBorder, which sets textFieldX from the label width, and then
			// reruns InitScale, so the series use this paint's margins. If UpdateAxisY returns
			// early, the margin from the previous paint stays in use.
			DrawTitleAndAxis(g);
			
			InitScale();
			
			UpdateAxisY(m_grGreedY, m_grMax_Y, m_grMin_Y, g);

			UpdateAxisX(m_grGreedX, m_grMax_X, m_grMin_X, g);
			
			// With more than six series, whichever of series 0 and series 6 has the larger first x
			// supplies the start index and End for every series; otherwise series 0 does.
			if (gr.GraphArray.Count != 0)
			{
				ArrayList cActive;

				if (gr.GraphArray.Count > 6)
				{
					if (((double)((ArrayList)gr.GraphArray[0])[0]) >= ((double)((ArrayList)gr.GraphArray[6])[0]))
					{
						cActive = (ArrayList)gr.GraphArray[0];
					}
					else 
					{
						cActive = (ArrayList)gr.GraphArray[6];
					}
				}
				else 
				{
					cActive = (ArrayList)gr.GraphArray[0];
				}

				
				int arrsize = cActive.Count;

				// Steps forward by pairs from LastBegin to the first x at or right of the visible
				// minimum, then backs LastBegin up one pair so a line can enter from the left
				// edge. Example: x 0, 10, 20, 30 at indices 0, 2, 4, 6 with MinX_Graph 15 stops i
				// at 4 and sets LastBegin to 2.
				int i = LastBegin;
				while (i < arrsize && (double)cActive[i] < scale.MinX_Graph)
					i += 2;

				if (Math.Abs(LastBegin - i) >= 2)
					LastBegin = i - 2;

				// Every series is read with cActive's indices; a read past the end of a shorter
				// series throws, and the catch below ends that series.
				End = arrsize;

				int curind = 0;
				
				g.CompositingQuality = CompositingQuality.HighSpeed;
				Region oldregion = g.Clip;
				// Clips series drawing to the plot rectangle; the previous clip is restored after
				// the loop.
				Region r = new Region(new Rectangle(textFieldX, (int)ThresholdUpY, GraphXWidth - RightOffset - textFieldX, GraphXHeigth - (int)ThresholdUpY - this.TextFieldY));
				g.Clip = r;

				for (int iAr = 0; iAr < gr.GraphArray.Count; iAr ++)
				{
					ArrayList InCAL = (ArrayList)gr.GraphArray[iAr];

					curind = LastBegin;

					int predx = curind;

					// Each pass draws the segment from the last drawn point (predx) to the current
					// one, plus a 6x6 marker centred on it, and then skips the following points
					// that land within 2 pixels on screen. On the first pass predx equals curind,
					// so that segment has zero length.
					while (curind <= End)
					{
						try
						{
							ScrPointX = scale.G2S_X((double)InCAL[curind]);
							
							// max and min collect the y range of the current point and of the
							// points skipped after it.
							max = (double)InCAL[curind+1];
							min = (double)InCAL[curind+1];
							SavedIndex = curind;

							int gr_x = scale.G2S_X((double)InCAL[predx]),
								gr_y = scale.G2S_Y((double)InCAL[predx+1]),
								gr_y1 = scale.G2S_Y((double)InCAL[SavedIndex+1]);

							// The pair kept before the visible range maps left of the plot;
							// clamping x to the left edge makes its segment start on the border.
							gr_x = gr_x < (int)scale.MinX_Screen ? (int)scale.MinX_Screen:gr_x;
							ScrPointX = ScrPointX < (int)scale.MinX_Screen ? (int)scale.MinX_Screen:ScrPointX;

							if (iAr == 0)
								g.DrawLine(new Pen(System.Drawing.Color.Orange, 1.5f), gr_x, gr_y, ScrPointX, gr_y1);
							else 
								g.DrawLine(new Pen(System.Drawing.Color.Green, 1.5f), gr_x, gr_y, ScrPointX, gr_y1);


							int gr_x_2 = scale.G2S_X((double)InCAL[curind]),
								gr_y_2 = scale.G2S_Y((double)InCAL[curind+1]);

							if (iAr == 0)
								g.FillRectangle(Brushes.Orange, gr_x_2 - 3, gr_y_2 - 3, 6, 6);
							else 
								g.FillRectangle(Brushes.Green, gr_x_2 - 3, gr_y_2 - 3, 6, 6);

							curind += 2;

							if (curind >= End) // предыдущий номером был последним
							{
								break;
							}

							NextPoint = scale.G2S_X((double)InCAL[curind]);

							// Points within 2 screen pixels of the drawn point are not drawn.
							// Example: with a point drawn at x 100, followers at 101 and 102 are
							// skipped and one at 104 is drawn next.
							while(Math.Abs(ScrPointX - NextPoint) <= 2)
							{
								if ((double)InCAL[curind+1] > max)
									max = (double)InCAL[curind+1];

								if ((double)InCAL[curind+1] < min)
									min = (double)InCAL[curind+1];

								curind += 2;

								if (curind >= End)
								{
									break;
								}

								NextPoint = scale.G2S_X((double)InCAL[curind]);
							}
							
							if (SavedIndex >= End)
							{
								break;
							}

							predx = SavedIndex;
						}
						catch
						{
							// Any failed read or cast, such as an index past the end or a
							// non-double element, stops this series and moves on to the next.
							break;
						}
					}
				}
				g.Clip = oldregion;
				r.Dispose();
			}
		}

		public void Drop2Array(ArrayList al)
		{
			// Indices into the old list mean nothing for the new one, so the scan restarts at 0;
			// Invalidate schedules a repaint.
			gr.GraphArray = al;
			LastBegin = 0;
			this.Invalidate();
		}

		// устанавливаем максимальные параметры дисплея
		public void InitScale()
		{
			scale.MinX_Screen = textFieldX;
			scale.MaxX_Screen = GraphXWidth - RightOffset;
		
			scale.MinY_Screen = ThresholdUpY;
			scale.MaxY_Screen = GraphXHeigth - textFieldY;

			scale.MaxX_Graph = m_grMax_X;
			// The Y graph bounds are swapped so that larger values land higher on screen. Example:
			// Y 0..100 onto pixels 50..350 gives G2S_Y(100) = 50 and G2S_Y(0) = 350.
			scale.MaxY_Graph = m_grMin_Y;
			scale.MinY_Graph = m_grMax_Y;
			scale.MinX_Graph = m_grMin_X;
		}


		/// <summary>
		/// Picks a Y grid step whose labels do not overlap, draws the border, and labels and grids
		/// the Y axis outward from zero; it also stores the range and reruns InitScale.
		/// </summary>
		protected void UpdateAxisY(double greedy, double Max_Y, double Min_Y, System.Drawing.Graphics g)
		{
			if (g == null)
				return;

			g.CompositingQuality = CompositingQuality.HighSpeed;

			// A range narrower than 0.001, or a non-positive step, returns before anything is
			// drawn, border included.
			if (Math.Abs(Max_Y - Min_Y) < 0.001)
				return;

			if (Max_Y == Min_Y)  Max_Y += 10;
			if (greedy <= 0) return;

			int iOffset = 5;

			// вычисление количества линий, которые нужно нарисовать

			int  y = (int)(Min_Y/greedy);
			// Counts the step multiples inside the range. Example: Min_Y 25, Max_Y 100 and step 10
			// give first index 3 and last index 10, so 7 lines are wanted.
			if(Min_Y%greedy!=0)y++;
			
			int ub = (int)(Max_Y/greedy);
				
			int countlocgreedy_2 = ub - y;

			// Находим ширину надписей по Y

			double max_oY = Math.Max(Math.Abs(Min_Y), Math.Abs(Max_Y));
			
			// The label of the larger-magnitude bound is measured as the widest; its height plus 5
			// is the spacing one label row needs.
			string oY = GetConvertY()(max_oY);

			SizeF measure = g.MeasureString(oY, AxisFont);
			measure.Height+=iOffset;

			int halfH = (int)measure.Height/2;
			// The label width plus 5 becomes m_YWidth, which DrawBorder adds to the left margin,
			// so it must be set before that call.
			m_YWidth = (int)measure.Width + 5;

			DrawBorder(g);

			// значение шага линейки по Y
			double locgreedy = greedy;

			// запоминаем результаты
			m_grMax_Y = Max_Y;
			m_grMin_Y = Min_Y;

			// установим параметры линейки
			InitScale();

			// поместимся на сколько клеток
			int countlocgreedy = (int)((scale.MaxY_Screen - scale.MinY_Screen)/(measure.Height));
			
			// горизонт - на сколько клеток по y
			double dStepOnScreen = Math.Abs(scale.S2G_Y((int)(measure.Height + scale.MinY_Screen)) - scale.S2G_Y((int)(scale.MinY_Screen)));

			// на экране не хватит клеточек, чтобы вывести все подписи
			if(countlocgreedy_2>countlocgreedy)
			{
				int cnt_koeff = (int)(dStepOnScreen/locgreedy);        // целая часть - сколько лент внизу
				double t = dStepOnScreen%locgreedy;// остаток - сколько клеток не влазит на экран

				// остаток есть - нужно увеличить масштаб
				if (t != 0)
				{	// увеличим масштаб
					cnt_koeff = cnt_koeff+1;
					locgreedy = cnt_koeff*locgreedy ;
				}	
				else
					locgreedy = cnt_koeff*locgreedy ;
			}
			else
			{
				// попробуем уменьшить масштаб, если не очень
				while (locgreedy <= dStepOnScreen || locgreedy >= 2 * dStepOnScreen)
				{
					// Otherwise the step is halved while half of it still exceeds dStepOnScreen; a
					// step already at or below dStepOnScreen is kept. Example: step 100 with
					// dStepOnScreen 15 ends at 25.
					if (locgreedy / 2 <= dStepOnScreen) break;
				
					locgreedy = locgreedy / 2;
				}
			}

			// коэффициент масштабирования
			double d = Max_Y - Min_Y;
			if (d == 0) d = 0.0001;

			double dQwant = (scale.MaxY_Screen - scale.MinY_Screen)/d;
			// dQwant is pixels per data unit, and dLengthGreedY is the pixel distance between grid
			// lines.
			double dLengthGreedY = (locgreedy)*dQwant;

			// если только можно - ось У самая левая
			if (Min_Y <= 0 && Max_Y >= 0)
			{
				// Labels and grid lines are laid out outward from the zero line, so they are drawn
				// only when the range contains 0; otherwise only the border appears.
				double y_0 = scale.G2S_Y(0);
				// Number of lines that fit above zero. Example: zero at y 350, top margin 50 and
				// 60 pixels per step give 5.
				int N_locgreedy = (int)((y_0 - ThresholdUpY)/dLengthGreedY);
				
				double realValue = 0;
				string measureString = GetConvertY()(realValue);

				g.DrawString(measureString, AxisFont, textBrush, (float)(textFieldX - m_YWidth), (int)(y_0 - halfH));
				g.DrawLine(GreedPen, textFieldX, (int)y_0, (int)(scale.MaxX_Screen), (int)y_0);

				// нарисуем для положительной части ось У
				m_grNumLinesY_1 = N_locgreedy;
				m_grSStepLineY = dLengthGreedY;

				int s;
				for (s= 1; s <= N_locgreedy; s++)
				{
					realValue+=locgreedy;
					measureString = GetConvertY()(realValue);
					g.DrawString(measureString, AxisFont, textBrush, (float)(textFieldX - m_YWidth), (float)(y_0 - halfH - s*dLengthGreedY));
				}

				// Labels are drawn outside the clip, while grid lines are clipped to the plot
				// rectangle; ResetClip removes the clip afterwards.
				g.Clip = new Region(new Rectangle(textFieldX, (int)ThresholdUpY, GraphXWidth - RightOffset - textFieldX, GraphXHeigth - (int)ThresholdUpY - this.TextFieldY));

				for (s=1; s <= N_locgreedy; s++)
				{
					g.DrawLine(GreedPen, (float)textFieldX, (float)(y_0 - s*dLengthGreedY), (float)(scale.MaxX_Screen), (float)(y_0 - s*dLengthGreedY));
				}

				g.ResetClip();

				realValue = 0;
				// The same count for the space below zero down to the bottom margin; those labels
				// are negative multiples.
				N_locgreedy = (int)((GraphXHeigth - y_0 - TextFieldY)/dLengthGreedY);

				m_grNumLinesY_2 = N_locgreedy;

				// нарисуем для отрицательной части ось У
				for (s=1; s <= N_locgreedy; s++)
				{
					realValue-=locgreedy;
					measureString = GetConvertY()(realValue);
					g.DrawString(measureString, AxisFont, textBrush, (float)(textFieldX - m_YWidth), (float)(y_0 - halfH + s*dLengthGreedY));
				}

				g.Clip = new Region(new Rectangle(textFieldX, (int)ThresholdUpY, GraphXWidth - RightOffset - textFieldX, GraphXHeigth - (int)ThresholdUpY - this.TextFieldY));

				for (s=1; s <= N_locgreedy; s++)
				{
					g.DrawLine(GreedPen, (float)textFieldX, (float)(y_0 + s*dLengthGreedY), (float)(scale.MaxX_Screen), (float)(y_0 + s*dLengthGreedY));
				}

				g.ResetClip();

			}
		}

		/// <summary>
		/// X counterpart of UpdateAxisY, using label column widths instead of row heights; it does
		/// not draw the border.
		/// </summary>
		protected void UpdateAxisX(double greedx, double Max_X, double Min_X, System.Drawing.Graphics g)
		{
			if (g == null)
				return;

			g.CompositingQuality = CompositingQuality.HighSpeed;

			int iOffset = 5;

			// X ranges narrower than 0.01, or a non-positive step, draw nothing.
			if (Max_X - Min_X < 0.01)
				return;

			if (greedx <= 0)
				return;

			// вычисление количества линий, которые нужно нарисовать
			long  x = (long)(Min_X/greedx);
			if(Min_X%greedx!=0)x++;
			
			long ub = (long)(Max_X/greedx);
				
			int countlocgreedy_2 = (int)(ub - x);

			// Находим ширину надписей по X

			double max_oX = Math.Max(Math.Abs(Min_X), Math.Abs(Max_X));
			
			string oX = GetConvertX()(max_oX);

			SizeF measure = g.MeasureString(oX, AxisFont);
			// The widest label's width plus 5 is the spacing one label column needs; halfW centres
			// each label under its line.
			measure.Width+=iOffset;

			double halfW = measure.Width/2;

			// значение шага линейки по X
			double locgreedy = greedx;

			// запоминаем результаты
			m_grMin_X = Min_X;
			m_grMax_X = Max_X;

			// установим параметры линейки
			InitScale();

			// поместимся на сколько клеток
			int countlocgreedy = (int)((scale.MaxX_Screen - scale.MinX_Screen)/(measure.Width));

			double dStepOnScreen;
			double dLengthGreedX;

			// горизонт - на сколько клеток по x
			dStepOnScreen = scale.S2G_X((int)(measure.Width + scale.MinX_Screen)) - Min_X;

			// на экране не хватит клеточек, чтобы вывести все подписи
			if(countlocgreedy_2>countlocgreedy)
			{
				int cnt_koeff = (int)(dStepOnScreen/locgreedy);        // целая часть - сколько лент внизу
				double t = dStepOnScreen%locgreedy;// остаток - сколько клеток не влазит на экран

				// остаток есть - нужно увеличить масштаб
				if (t != 0)
				{	// увеличим масштаб
					cnt_koeff = cnt_koeff+1;
					locgreedy = cnt_koeff*locgreedy ;
				}	
				else
					locgreedy = cnt_koeff*locgreedy ;
				
				// Pixel length of the enlarged step, taken through the scale and so truncated to
				// whole pixels.
				dLengthGreedX = scale.G2S_X(Min_X+locgreedy) - scale.MinX_Screen;
			}
			else
			{
				dStepOnScreen = scale.S2G_X((int)(measure.Width + scale.MinX_Screen)) - scale.S2G_X((int)(scale.MinX_Screen));

				// попробуем уменьшить масштаб, если не очень
				while (locgreedy <= dStepOnScreen || locgreedy >= 2*dStepOnScreen)
				{
					if (locgreedy*0.5 <= dStepOnScreen) break;

					locgreedy *= 0.5;
				}

				double d = Max_X - Min_X;
				if (d == 0) d = 0.001;

				dLengthGreedX = (scale.MaxX_Screen - scale.MinX_Screen)/d*locgreedy;
			}


			// если только можно - ось Х самая нижняя
			if (Min_X <= 0 && Max_X >= 0)
			{
				// X labels and lines are also laid out outward from x = 0 and are drawn only when
				// the range contains 0; labels sit 5 pixels below the plot bottom.
				double x_0 = scale.G2S_X(0);
				int N_locgreedx = (int)((x_0 - textFieldX)/dLengthGreedX);
				
				double realValue = 0;
				string measureString = GetConvertX()(realValue);

				g.DrawString(measureString, AxisFont, textBrush, (float)(x_0 - halfW), (float)scale.MaxY_Screen + 5f);
				g.DrawLine(GreedPen, (int)(x_0), (int)(ThresholdUpY), (int)(x_0), (int)(GraphXHeigth - textFieldY));

				// нарисуем для левой части ось Х
				int s;
				for (s= 1; s <= N_locgreedx; s++)
				{
					realValue-=locgreedy;
					measureString = GetConvertX()(realValue);
					g.DrawString(measureString, AxisFont, textBrush, (float)(x_0 - halfW - s*dLengthGreedX), (float)(scale.MaxY_Screen + 5));
				}

				g.Clip = new Region(new Rectangle(textFieldX, (int)ThresholdUpY, GraphXWidth - RightOffset - textFieldX, GraphXHeigth - (int)ThresholdUpY - this.TextFieldY));

				for (s=1; s <= N_locgreedx; s++)
				{
					g.DrawLine(GreedPen, (float)(x_0 - s*dLengthGreedX), ThresholdUpY, (float)(x_0 - s*dLengthGreedX), (float)(GraphXHeigth - textFieldY));
				}

				g.ResetClip();

				realValue = 0;
				N_locgreedx = (int)((scale.MaxX_Screen - x_0)/dLengthGreedX);

				// нарисуем для правой части ось Х
				for (s=1; s <= N_locgreedx; s++)
				{
					realValue+=locgreedy;
					measureString = GetConvertX()((realValue));
					g.DrawString(measureString, AxisFont, textBrush, (float)(x_0 - halfW + s*dLengthGreedX), (float)(scale.MaxY_Screen + 5));
					g.DrawLine(GreedPen, (float)(x_0 + s*dLengthGreedX), ThresholdUpY, (float)(x_0 + s*dLengthGreedX), (float)(GraphXHeigth - textFieldY));
				}

				g.Clip = new Region(new Rectangle(textFieldX, (int)ThresholdUpY, GraphXWidth - RightOffset - textFieldX, GraphXHeigth - (int)ThresholdUpY - this.TextFieldY));

				for (s=1; s <= N_locgreedx; s++)
				{
					g.DrawLine(GreedPen, (float)(x_0 + s*dLengthGreedX), ThresholdUpY, (float)(x_0 + s*dLengthGreedX), (float)(GraphXHeigth - textFieldY));
				}

				g.ResetClip();
			}
		}

		public ValueXConvert GetConvertX()
		{
			return _vxc;
		}

		public ValueYConvert GetConvertY()
		{
			return _vyc;
		}

		/// <summary>
		/// Replaces the formatter for every X label; it takes effect at the next paint, because no
		/// repaint is requested here.
		/// </summary>
		public void SetConvertX(ValueXConvert vxc)
		{
			_vxc = vxc;
		}

		public void SetConvertY(ValueYConvert vyc)
		{
			_vyc = vyc;
		}



		protected void DrawTitleAndAxis(System.Drawing.Graphics g)
		{
			SolidBrush textBrush = new SolidBrush(textColor);
			Rectangle rect = new Rectangle(0, 0, GraphXWidth, (int)ThresholdUpY);

			//for the style of the title
			StringFormat style = new StringFormat();
			style.Alignment = StringAlignment.Center;
			style.LineAlignment = StringAlignment.Center;
			//fill up the title
			g.DrawString(title, titleFont, textBrush, rect, style);

			//fill up the vertical axis axis
			float m = g.MeasureString(axisY, this.textFont).Width / 2;
			// Text rotated by -90 runs upward from its origin, so the origin is placed half the
			// text width below the middle of the plot. Example: height 400, margins 50 and 50 and
			// half width 30 give 230, which centres the name on 200.
			g.TranslateTransform(5, ((GraphXHeigth - ThresholdUpY - this.TextFieldY) / 2) + ThresholdUpY + m);
			g.RotateTransform(-90);
			g.DrawString(axisY, textFont, textBrush, 0, 0);
			g.ResetTransform();

			//fill up the horizontal axis
			Point tPoint = new Point(textFieldX, GraphXHeigth - this.TextFieldY + 20);
			Size tSize = new Size(GraphXWidth - textFieldX - this.RightOffset, 20);
			Rectangle hstringrect = new Rectangle(tPoint, tSize);

			g.DrawString(axisX, textFont, textBrush, hstringrect, style);
		}

		protected void DrawBorder(System.Drawing.Graphics g)
		{
			// Найдем ширину надписей по оси Y
			SizeF measure = g.MeasureString(axisY, textFont);
			// The left margin fits the rotated axis name (its text height becomes its width), plus
			// 10 pixels, plus the tick label strip m_YWidth.
			textFieldX = (int)(measure.Height + 10 + m_YWidth);

			// Four sides of the plot rectangle, in the order left, bottom, top, right.
			g.DrawLine(BorderPen, textFieldX, ThresholdUpY, textFieldX, GraphXHeigth - textFieldY);
			g.DrawLine(BorderPen, GraphXWidth - RightOffset, GraphXHeigth - textFieldY, textFieldX, GraphXHeigth - textFieldY);
			g.DrawLine(BorderPen, GraphXWidth - RightOffset, ThresholdUpY, textFieldX, ThresholdUpY);
			g.DrawLine(BorderPen, GraphXWidth - RightOffset, ThresholdUpY, GraphXWidth - RightOffset, GraphXHeigth - textFieldY);
		}


		private string One2OneConvert(double oX)
		{
			// Fixed-point with the culture's default number of decimals, padded to at least 2
			// characters; under the invariant culture 3.5 becomes 3.50.
			return String.Format("{0,2:F}", oX);
		}

		//+++
		[Description("Цвет фона")]
		[Category("UserDefined")]
		public System.Drawing.Color BackGroundColor
		{
			get
			{
				return bkgcolor;
			}

			set
			{
				bkgcolor = value;
				this.BackColor = value;
				this.Invalidate();
			}
		}
		//+++
		[Description("Цвет линий")]
		[Category("UserDefined")]
		public System.Drawing.Color AxisLineColor
		{
			get
			{
				return axislineColor;
			}

			set
			{
				axislineColor = value;
				// Rebuilds the pen because a Pen keeps its original colour; the width, border and
				// grid setters do the same.
				AxisPen = new Pen(axislineColor, AxisWidth);
				AxisPen.StartCap = LineCap.ArrowAnchor;
				this.Invalidate();
			}
		}
		//+++
		[Description("Шрифт надписей осей")]
		[Category("UserDefined")]
		public System.Drawing.Font AxisFont
		{
			get
			{
				return axisFont;
			}

			set
			{
				axisFont = value;
				this.Invalidate();
			}
		}
		//+++
		[Description("Толщина линий осей")]
		[Category("UserDefined")]
		public float AxisWidth
		{
			get
			{
				return axisWidth;
			}

			set
			{
				axisWidth = value;
				AxisPen = new Pen(axislineColor, axisWidth);
				AxisPen.StartCap = LineCap.ArrowAnchor;
				this.Invalidate();
			}
		}
		//+++
		[Description("Строка - название оси Х")]
		[Category("UserDefined")]
		public string AxisX
		{
			get
			{
				return axisX;
			}

			set
			{
				axisX = value;
				this.Invalidate();
			}
		}
		//+++
		[Description("Строка - название оси Y")]
		[Category("UserDefined")]
		public string AxisY
		{
			get
			{
				return axisY;
			}

			set
			{
				axisY = value;
				this.Invalidate();
			}
		}
		//+++
		[Description("Цвет границы графика")]
		[Category("UserDefined")]
		public System.Drawing.Color BorderColor
		{
			get
			{
				return borderColor;
			}

			set
			{
				borderColor = value;
				BorderPen = new Pen(borderColor, BorderWidth);
				this.Invalidate();
			}
		}
		//+++
		[Description("Толщина линий границы")]
		[Category("UserDefined")]
		public float BorderWidth
		{
			get
			{
				return borderWidth;
			}

			set
			{
				borderWidth = value;
				BorderPen = new Pen(BorderColor, borderWidth);
				this.Invalidate();
			}
		}
		//+++
		[Description("Цвет сетки")]
		[Category("UserDefined")]
		public System.Drawing.Color GreedColor
		{
			get
			{
				return greedColor;
			}

			set
			{
				greedColor = value;
				GreedPen = new Pen(greedColor, greedWidth);
				GreedPen.DashStyle = DashStyle.Dot;
				this.Invalidate();
			}
		}
		
		[Description("Толщина линий сетки")]
		[Category("UserDefined")]
		public float GreedWidth
		{
			get
			{
				return greedWidth;
			}

			set
			{
				greedWidth = value;
				GreedPen = new Pen(greedColor, greedWidth);
				GreedPen.DashStyle = DashStyle.Dot;
				this.Invalidate();
			}
		}

		[Description("Смещение для вывода цвета графика")]
		[Category("UserDefined")]
		public int TextFieldY
		{
			get
			{
				return textFieldY;
			}

			set
			{
				textFieldY = value;
				this.Invalidate();
			}
		}

		[Description("Цвет текста")]
		[Category("UserDefined")]
		public System.Drawing.Color TextColor
		{
			get
			{
				return textColor;
			}

			set
			{
				textColor = value;
				this.Invalidate();
			}
		}

		[Category("UserDefined")]
		[Description("Шрифт текста окна")]
		public System.Drawing.Font TextFont
		{
			get
			{
				return textFont;
			}

			set
			{
				textFont = value;
				this.Invalidate();
			}
		}

		[Description("Строка - название графика")]
		[Category("UserDefined")]
		public string Title
		{
			get
			{
				return title;
			}

			set
			{
				title = value;
				this.Invalidate();
			}
		}

		[Category("UserDefined")]
		[Description("Шрифт заголовка")]
		public System.Drawing.Font TitleFont
		{
			get
			{
				return titleFont;
			}

			set
			{
				titleFont = value;
				this.Invalidate();
			}
		}

		[Category("UserDefined")]
		[Description("Цвет выделения области")]
		public System.Drawing.Color MarkColor
		{
			get
			{
				return markColor;
			}

			set
			{
				markColor = value;
				this.Invalidate();
			}
		}

		private bool IsRightRect()
		{
			return bRightRect;
		}
		private void SetRightRect(bool rightrect)
		{
			bRightRect = rightrect;
		}

		[Description("Максимальное значение по оси X")]
		[Category("ComponentControls")]
		public double MaxX
		{
			get
			{
				return m_grMax_X;
			}

			set
			{
				// The MaxX, MaxY and MinY setters do not request a repaint; a new range appears at
				// the next paint.
				m_grMax_X = value;
			}
		}

		[Description("Максимальное значение по оси Y")]
		[Category("ComponentControls")]
		public double MaxY
		{
			get
			{
				return m_grMax_Y;
			}

			set
			{
				m_grMax_Y = value;
			}
		}

		[Description("Минимальное значение по оси X")]
		[Category("ComponentControls")]
		public double MinX
		{
			get
			{
				return m_grMin_X;
			}

			set
			{
				// Resets the scan start because Draw only moves LastBegin forward; a smaller
				// minimum would otherwise start drawing too far right.
				m_grMin_X = value;
				LastBegin = 0;
			}
		}

		[Description("Минимальное значение по оси Y")]
		[Category("ComponentControls")]
		public double MinY
		{
			get
			{
				return m_grMin_Y;
			}

			set
			{
				m_grMin_Y = value;
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion

		#region События
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			
			Graphics g = e.Graphics;

			Draw(g);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);

			this.GraphXHeigth = this.Size.Height;
			this.GraphXWidth  = this.Size.Width;
		}
		#endregion
		private int PredX = 0;
		/// <summary>
		/// Scratch fields for the series loop in Draw; max and min are set at each drawn point
		/// before they are compared.
		/// </summary>
		private int ScrPointX = 0;
		private int NextPoint = 0;

		private int SavedIndex = 0;

		private double max = -9.99999999e+08;
		private double min = 9.99999999e+08;
	}
}

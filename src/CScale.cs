/*
 * CScale maps one axis value at a time between graph units and screen pixels by linear
 * interpolation between that axis's Min/Max pairs. G2S truncates toward zero to a whole pixel, and
 * S2G is its inverse. CGraphs holds the series list as an ArrayList that can be replaced whole.
 */
namespace ECU_Calib
{
	/// <summary>
	/// Summary description for CScale.
	/// </summary>
	public class CScale
	{
		public double MaxX_Graph   = 0;	
		public double MaxX_Screen  = 0;

		public double MaxY_Graph   = 0;
		public double MaxY_Screen  = 0;

		public double MinX_Graph   = 0;
		public double MinX_Screen  = 0;
		
		public double MinY_Graph   = 0;
		public double MinY_Screen  = 0;

		public int G2S_X(double x)
		{
			double dDataX = (MaxX_Graph - MinX_Graph);
		
			// Example: graph 0..100 onto screen 20..420 maps x = 50 to 400/100*50 + 20 = 220.
			return (int)(((MaxX_Screen - MinX_Screen)/dDataX) * (x - MinX_Graph) + MinX_Screen);
		}

		public int G2S_Y(double y)
		{
			double dDataY = (MaxY_Graph - MinY_Graph);

			return (int)(((MaxY_Screen - MinY_Screen)/dDataY) * (y - MinY_Graph) + MinY_Screen);
		}

		public double S2G_X(int X)
		{
			return (MaxX_Graph - MinX_Graph) / (MaxX_Screen - MinX_Screen) * (X - MinX_Screen) + MinX_Graph; 
		}

		public double S2G_Y(int Y)
		{
			return (MaxY_Graph - MinY_Graph) / (MaxY_Screen - MinY_Screen) * (Y - MinY_Screen) + MinY_Graph; 
		}
	}

	public class CGraphs
	{
		private System.Collections.ArrayList _GraphArray = new System.Collections.ArrayList();

		public System.Collections.ArrayList GraphArray
		{
			get
			{
				return _GraphArray;
			}

			set
			{
				_GraphArray = value;
			}
		}
	}
}

/*
 * A diagnostic popup that lists process memory, vertex-array, image, texture and resource totals,
 * draw and refresh counts, draw timing, and display DPI and scale values. The constructor creates
 * prompt and value label pairs in the scroll area, and Refresh lays them out as two columns.
 * Update fills in the texts from static GetInfo calls, the current Process and
 * Environment.TickCount. Each call to Update counts as one draw in a timing series that starts at
 * the first call.
 */
namespace IxlaRel.OpenGL.UI.Controls
{
	using System;
	using System.Drawing;
	using System.Diagnostics;

	using IxlaRel.OpenGL.Res;
	using IxlaRel.OpenGL.UI;

	public class FNStatePopup : FNPopup
	{
		/// <summary>
		/// Scaled sizes: popup width, gap between rows, and gap between the prompt column and the
		/// value column.
		/// </summary>
		public static int DefaultWidth = FNCanvas.Scale(360);
		public static int DefaultVerticalSpacing = FNCanvas.Scale(4);
		public static int DefaultHorizontalSpacing = FNCanvas.Scale(10);

		protected FNLabel numArraysPromptLabel;
		protected FNLabel numArraysLabel;
		protected FNLabel arrayCountsLabel;
		protected FNLabel numRefreshesPromptLabel;
		protected FNLabel numRefreshesLabel;
		protected FNLabel numImagesPromptLabel;
		protected FNLabel numImagesLabel;
		protected FNLabel numResourcesLabel;
		protected FNLabel numDrawsPromptLabel;
		protected FNLabel numDrawsLabel;
		protected FNLabel elapsedDrawTimePromptLabel;
		protected FNLabel elapsedDrawTimeLabel;
		protected FNLabel timePerDrawPromptLabel;
		protected FNLabel timePerDrawLabel;
		protected FNLabel drawTimeRangePromptLabel;
		protected FNLabel drawTimeRangeLabel;
		protected FNLabel dpiPromptLabel;
		protected FNLabel dpiLabel;
		protected FNLabel memoryPromptLabel;
		protected FNLabel memoryLabel;

		/// <summary>
		/// Timing state for the series: tick of the first Update, number of Update calls, tick of
		/// the previous call, and the min/max gap between calls.
		/// </summary>
		protected int drawStartTickCount;
		protected int drawCount;
		protected int lastTickCount;
		protected int minDrawTime;
		protected int maxDrawTime;

		protected Process process;

		public FNStatePopup(FNCanvas canvas) : base(canvas, "statePopup", FNRes.Str.SystemState, null, DefaultWidth)
		{
			// Value labels start as "0" until the first Update.
			memoryPromptLabel = FNUtils.CreateLabel(canvas, "memoryPromptLabel", FNRes.Str.MemoryUsed + ":");
			ScrollArea.Add(memoryPromptLabel);
			memoryLabel = FNUtils.CreateLabel(canvas, "memoryLabel", "0");
			ScrollArea.Add(memoryLabel);
			numArraysPromptLabel = FNUtils.CreateLabel(canvas, "numArraysPromptLabel", FNRes.Str.NumArrays + ":");
			ScrollArea.Add(numArraysPromptLabel);
			numArraysLabel = FNUtils.CreateLabel(canvas, "numArraysLabel", "0");
			ScrollArea.Add(numArraysLabel);
			// arrayCountsLabel and numResourcesLabel have no prompt; they form a second value row
			// under the label before them.
			arrayCountsLabel = FNUtils.CreateLabel(canvas, "arrayCountsLabel", "0");
			ScrollArea.Add(arrayCountsLabel);
			numImagesPromptLabel = FNUtils.CreateLabel(canvas, "numImagesPromptLabel", FNRes.Str.NumImages + ":");
			ScrollArea.Add(numImagesPromptLabel);
			numImagesLabel = FNUtils.CreateLabel(canvas, "numImagesLabel", "0");
			ScrollArea.Add(numImagesLabel);
			numResourcesLabel = FNUtils.CreateLabel(canvas, "numResourcesLabel", "0");
			ScrollArea.Add(numResourcesLabel);
			numDrawsPromptLabel = FNUtils.CreateLabel(canvas, "numDrawsPromptLabel", FNRes.Str.NumDraws + ":");
			ScrollArea.Add(numDrawsPromptLabel);
			numDrawsLabel = FNUtils.CreateLabel(canvas, "numDrawsLabel", "0");
			ScrollArea.Add(numDrawsLabel);
			numRefreshesPromptLabel = FNUtils.CreateLabel(canvas, "numRefreshesPromptLabel", FNRes.Str.NumRefreshes + ":");
			ScrollArea.Add(numRefreshesPromptLabel);
			numRefreshesLabel = FNUtils.CreateLabel(canvas, "numRefreshesLabel", "0");
			ScrollArea.Add(numRefreshesLabel);
			elapsedDrawTimePromptLabel = FNUtils.CreateLabel(canvas, "elapsedDrawTimePromptLabel", FNRes.Str.TotalDrawTime + ":");
			ScrollArea.Add(elapsedDrawTimePromptLabel);
			elapsedDrawTimeLabel = FNUtils.CreateLabel(canvas, "elapsedDrawTimeLabel", "0");
			ScrollArea.Add(elapsedDrawTimeLabel);
			timePerDrawPromptLabel = FNUtils.CreateLabel(canvas, "timePerDrawPromptLabel", FNRes.Str.TimePerDraw + ":");
			ScrollArea.Add(timePerDrawPromptLabel);
			timePerDrawLabel = FNUtils.CreateLabel(canvas, "timePerDrawLabel", "0");
			ScrollArea.Add(timePerDrawLabel);
			drawTimeRangePromptLabel = FNUtils.CreateLabel(canvas, "drawTimeRangePromptLabel", FNRes.Str.DrawTimeRange + ":");
			ScrollArea.Add(drawTimeRangePromptLabel);
			drawTimeRangeLabel = FNUtils.CreateLabel(canvas, "drawTimeRangeLabel", "0");
			ScrollArea.Add(drawTimeRangeLabel);
			dpiPromptLabel = FNUtils.CreateLabel(canvas, "dpiPromptLabel", FNRes.Str.DpiAndScale + ":");
			ScrollArea.Add(dpiPromptLabel);
			dpiLabel = FNUtils.CreateLabel(canvas, "dpiLabel", "0");
			ScrollArea.Add(dpiLabel);
			// Sentinel values, so the first measured gap sets both min and max.
			minDrawTime = Int32.MaxValue;
			maxDrawTime = Int32.MinValue;
			// Kept so that Update can call Refresh on it and read current memory figures.
			process = Process.GetCurrentProcess();
			CloseOnEscape = true;
			ShowOkButton();
		}

		public override void Refresh(bool force = false)
		{
			if (needsRefresh || force)
			{
				// dpiLabel is created last in the constructor, so this check skips layout while
				// the labels don't all exist yet.
				if (dpiLabel != null)
				{
					int x = 0;
					int y = FNPopup.DefaultPadding;
					// All values share one column, whose x is numRefreshesPromptLabel's width plus
					// the horizontal spacing.
					int labelX = numRefreshesPromptLabel.Width + DefaultHorizontalSpacing;
					memoryPromptLabel.Location = new Point(x, y);
					memoryLabel.Location = new Point(labelX, y);
					// Each row advances y by the value label's height plus the vertical spacing.
					y += memoryLabel.Height + DefaultVerticalSpacing;
					numArraysPromptLabel.Location = new Point(x, y);
					numArraysLabel.Location = new Point(labelX, y);
					y += numArraysLabel.Height + DefaultVerticalSpacing;
					arrayCountsLabel.Location = new Point(labelX, y);
					y += arrayCountsLabel.Height + DefaultVerticalSpacing;
					numImagesPromptLabel.Location = new Point(x, y);
					numImagesLabel.Location = new Point(labelX, y);
					y += numImagesLabel.Height + DefaultVerticalSpacing;
					numResourcesLabel.Location = new Point(labelX, y);
					y += numResourcesLabel.Height + DefaultVerticalSpacing;
					numDrawsPromptLabel.Location = new Point(x, y);
					numDrawsLabel.Location = new Point(labelX, y);
					y += numDrawsLabel.Height + DefaultVerticalSpacing;
					numRefreshesPromptLabel.Location = new Point(x, y);
					numRefreshesLabel.Location = new Point(labelX, y);
					y += numRefreshesLabel.Height + DefaultVerticalSpacing;
					elapsedDrawTimePromptLabel.Location = new Point(x, y);
					elapsedDrawTimeLabel.Location = new Point(labelX, y);
					y += elapsedDrawTimeLabel.Height + DefaultVerticalSpacing;
					timePerDrawPromptLabel.Location = new Point(x, y);
					timePerDrawLabel.Location = new Point(labelX, y);
					y += timePerDrawLabel.Height + DefaultVerticalSpacing;
					drawTimeRangePromptLabel.Location = new Point(x, y);
					drawTimeRangeLabel.Location = new Point(labelX, y);
					y += drawTimeRangeLabel.Height + DefaultVerticalSpacing;
					dpiPromptLabel.Location = new Point(x, y);
					dpiLabel.Location = new Point(labelX, y);

					// The base refresh runs only after the positions are set, and not at all while
					// dpiLabel is null.
					base.Refresh(force);
				}
			}
		}

		public override int CalculatedContentHeight
		{
			get
			{
				// Assumes eleven rows (nine prompted rows plus the two unprompted ones) that share
				// numArraysLabel's height. With height 20 and spacing 4, this gives 264 plus the
				// padding.
				return (numArraysLabel.Height + DefaultVerticalSpacing) * 11 + FNPopup.DefaultPadding;
			}
		}

		public void Update()
		{
			process.Refresh();
			// Integer division by 1024 twice, so 157,286,400 bytes shows as 150 followed by the MB
			// string.
			memoryLabel.Text = (process.PrivateMemorySize64 / 1024 / 1024).ToString() + FNRes.Str.MB;

			int arrays, vertices, arrayCount, vertexCount, vertexBytes, indexCount, tempCount;
			FNArrays.GetInfo(out arrays, out vertices, out arrayCount, out vertexCount, out vertexBytes, out indexCount, out tempCount);
			// The label shows arrayCount, arrays, vertices, which is not the out-parameter order.
			numArraysLabel.Text = String.Format("{0}, {1}, {2}", arrayCount, arrays, vertices);
			arrayCountsLabel.Text = String.Format("{0}, {1}, {2}, {3}", vertexCount, vertexBytes, indexCount, tempCount);

			int imageBytes;
			FNImage.GetInfo(out imageBytes);
			int textureCount, textureBytes;
			FNTexture.GetInfo(out textureCount, out textureBytes);
			numImagesLabel.Text = String.Format("{0}, {1}, {2}", imageBytes, textureCount, textureBytes);

			int resourceCount, resourceBytes;
			FNResLoaderBase.GetInfo(out resourceCount, out resourceBytes);
			numResourcesLabel.Text = String.Format("{0}, {1}", resourceCount, resourceBytes);

			// Get the current time
			int tickCount = Environment.TickCount;

			// If we're starting a new series of ticks, remember the starting values
			if (drawCount == 0)
			{
				// On the first call, the start tick and last tick are both now. The first gap is
				// therefore zero, and no time-per-draw is shown yet.
				drawStartTickCount = tickCount;
				lastTickCount = tickCount;
			}

			// Calculate elapsed time for this series
			drawCount++;
			// Environment.TickCount is in milliseconds and can wrap, but int subtraction still
			// gives the right difference across a single wrap.
			int drawTickCount = tickCount - drawStartTickCount;
			elapsedDrawTimeLabel.Text = drawTickCount.ToString() + FNRes.Str.MS;
			numDrawsLabel.Text = drawCount.ToString();
			// SetNeedsRefreshCount appears in parentheses after the refresh count.
			numRefreshesLabel.Text = FNControl.RefreshCount.ToString() + " (" + FNControl.SetNeedsRefreshCount.ToString() + ")";

			// Calculate ticks per draw for the series
			if (drawTickCount != 0)
			{
				// The gap since the previous Update. A zero gap, from two calls within the same
				// tick, leaves the timing labels unchanged. lastTickCount is only updated after
				// this comparison.
				int deltaTickCount = tickCount - lastTickCount;
				if (deltaTickCount != 0)
				{
					// The average uses integer division: 1,005 ms over 100 draws shows 10 ms,
					// followed by the latest gap in parentheses.
					timePerDrawLabel.Text = (drawTickCount / drawCount).ToString() + FNRes.Str.MS + " (" + deltaTickCount.ToString() + FNRes.Str.MS + ")";
					// On every 100th draw whose gap is nonzero, min and max are reset before the
					// current gap is applied. The range then restarts from that draw's gap.
					if (drawCount % 100 == 0)
					{
						minDrawTime = Int32.MaxValue;
						maxDrawTime = Int32.MinValue;
					}
					if (deltaTickCount < minDrawTime)
						minDrawTime = deltaTickCount;
					if (deltaTickCount > maxDrawTime)
						maxDrawTime = deltaTickCount;
					drawTimeRangeLabel.Text = minDrawTime.ToString() + FNRes.Str.MS + "  -  " + maxDrawTime.ToString() + FNRes.Str.MS;
				}
			}

			// Display the relative dots per inch and scale of the screen
			dpiLabel.Text = String.Format("{0}  {1},{2}  ({3},{4})", canvas.DpiName, canvas.DPI, canvas.ScaleFactor, canvas.RealDPI, canvas.RealScaleFactor);

			// Remember the current ticks count for the next draw
			lastTickCount = tickCount;
		}
	}
}
